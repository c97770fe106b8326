using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Network;

namespace Quarotor.Common.Resource
{
	/// <summary>
	/// AssetBundle管理.
	/// Holds the CRC list (bundle path → CRC; it is also the list of every bundle), the loaders of
	/// the bundles a view asked for (LoaderList, by the path as asked, kept until
	/// ReleaseLoaderList), and the download of bundles into the cache.
	/// </summary>
	public class AssetBundlesManager : SingletonMonoBehaviour<AssetBundlesManager>
	{
		#region Definition
		/// <summary>
		/// キャッシュ用ロードの状態.
		/// </summary>
		public enum CacheLoadState
		{
			Ready,
			Loading,
			Finish,
		}

		/// <summary>
		/// キャッシュ用ロードの同時実行数.
		/// </summary>
		private const int CacheLoadParallel = 4;
		#endregion // Definition

		#region Member
		private Dictionary<string, uint> crcDict = null;
		private bool isLoadedCRCList = false;
		private Dictionary<string, AssetBundleLoader> loaderList = new Dictionary<string, AssetBundleLoader>();

		private Queue<string> cacheQueue = new Queue<string>();
		private List<AssetBundleLoader> cacheLoaders = new List<AssetBundleLoader>();
		private int cacheTotal;
		private int cacheDone;
		private CacheLoadState cacheState = CacheLoadState.Ready;
		#endregion // Member

		#region Property
		/// <summary>
		/// CRC一覧. Keys are lower-case bundle paths without the leading "/".
		/// </summary>
		public Dictionary<string, uint> CRCDict
		{
			get
			{
				return crcDict;
			}
		}

		public bool IsLoadedCRCList
		{
			get
			{
				return isLoadedCRCList;
			}
		}

		/// <summary>
		/// ロード中/ロード済みのローダー.
		/// </summary>
		public Dictionary<string, AssetBundleLoader> LoaderList
		{
			get
			{
				return loaderList;
			}
		}
		#endregion // Property

		#region Unity
		private void Awake()
		{
			if (this != Instance)
			{
				Destroy(this);
			}
		}
		#endregion // Unity

		#region Method
		/// <summary>
		/// CRC一覧の読み込み.
		/// The crc_list bundle holds the text asset crc_list: the JSON of CacheWWWC.AbCrcList
		/// (assetNames and crcs in step). It is fetched directly, since every loader waits for it.
		/// </summary>
		public IEnumerator LoadCRCList(bool isUseCache)
		{
			isLoadedCRCList = false;
			string url = ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + ABDef.CRCDataPath;
			CacheWWWC www = isUseCache
				? CacheWWWC.LoadFromCacheOrDownload(url, ABDef.BundleVersion, 0)
				: new CacheWWWC(url + WWWDef.GetMobileQuery(url));
			yield return www;

			AssetBundle bundle = (www.error == null) ? www.assetBundle : null;
			if (bundle == null)
			{
				DebugEx.LogError("LoadCRCList: " + www.error + " " + url);
				www.Dispose();
				yield break;
			}
			TextAsset textAsset = bundle.LoadAsset<TextAsset>(ABDef.CRCDataAssetName);
			CacheWWWC.AbCrcList list = JsonUtil.Deserialize<CacheWWWC.AbCrcList>(textAsset.text);
			if (list == null)
			{
				DebugEx.LogError("LoadCRCList: the bundle holds no CRC list: " + url);
				www.Dispose();
				yield break;
			}
			crcDict = new Dictionary<string, uint>();
			for (int i = 0; i < Math.Min(list.assetNames.Count, list.crcs.Count); i++)
			{
				crcDict[list.assetNames[i]] = list.crcs[i];
			}
			bundle.Unload(true);
			www.Dispose();
			isLoadedCRCList = true;
		}

		/// <summary>
		/// 全バンドル名の一覧 (the CRC list's keys) を、読み込み後にコールバックで返す.
		/// </summary>
		public IEnumerator GetBundleManifest(Action<string[]> callback)
		{
			while (!isLoadedCRCList)
			{
				yield return null;
			}
			callback(new List<string>(crcDict.Keys).ToArray());
		}

		/// <summary>
		/// CRC一覧のキー (lower case, no leading "/").
		/// </summary>
		private static string ToKey(string bundlePath)
		{
			return bundlePath.TrimStart('/').ToLower();
		}

		/// <summary>
		/// バンドルがサーバーにあるか (listed in the CRC list).
		/// </summary>
		public bool IsAssetExist(string bundlePath)
		{
			return crcDict != null && crcDict.ContainsKey(ToKey(bundlePath));
		}

		/// <summary>
		/// バンドルがキャッシュにあるか. A bundle the CRC list lacks has nothing to download,
		/// so it counts as a hit.
		/// </summary>
		public bool CheckCacheHit(string bundlePath)
		{
			string key = ToKey(bundlePath);
			if (crcDict == null || !crcDict.ContainsKey(key))
			{
				return true;
			}
			string url = ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + "/" + key;
			return CacheWWWC.IsAssetExistInCache(url, ABDef.BundleVersion, crcDict[key]);
		}

		/// <summary>
		/// キャッシュを全て削除.
		/// </summary>
		public void ClearAllCache()
		{
			CacheWWWC.CleanCache();
		}

		/// <summary>
		/// バンドルのロード開始. A path already in LoaderList is not loaded again.
		/// </summary>
		public void LoadAssetBundle(string bundlePath, bool isUseCache)
		{
			if (loaderList.ContainsKey(bundlePath))
			{
				return;
			}
			AssetBundleLoader loader = gameObject.AddComponent<AssetBundleLoader>();
			loaderList.Add(bundlePath, loader);
			loader.LoadStart(bundlePath, isUseCache);
		}

		/// <summary>
		/// 複数バンドルのロード開始. isUseCache is the cache flag of LoadAssetBundle, for each path.
		/// </summary>
		public void LoadAssetBundles(string[] bundlePaths, bool isUseCache)
		{
			foreach (string bundlePath in bundlePaths)
			{
				LoadAssetBundle(bundlePath, isUseCache);
			}
		}

		/// <summary>
		/// LoaderList全体の状態: Error if one failed, Connecting while one loads, Success when
		/// all have loaded (also when none was asked for: every bundle was held already).
		/// </summary>
		public ABDef.LoadState UpdateLoadState()
		{
			ABDef.LoadState result = ABDef.LoadState.Success;
			foreach (AssetBundleLoader loader in loaderList.Values)
			{
				if (loader.State == ABDef.LoadState.Error)
				{
					return ABDef.LoadState.Error;
				}
				if (loader.State != ABDef.LoadState.Success)
				{
					result = ABDef.LoadState.Connecting;
				}
			}
			return result;
		}

		/// <summary>
		/// ローダーを全て破棄 (assets already taken from them stay loaded).
		/// </summary>
		public void ReleaseLoaderList()
		{
			foreach (AssetBundleLoader loader in loaderList.Values)
			{
				Destroy(loader);
			}
			loaderList.Clear();
		}

		/// <summary>
		/// キャッシュ用ロードの要求. UpdateLoadBundleForCache runs it.
		/// </summary>
		public void RequestLoadBundlesForCache(string[] bundlePaths)
		{
			CancelLoadBundlesForCache();
			foreach (string bundlePath in bundlePaths)
			{
				cacheQueue.Enqueue("/" + bundlePath.TrimStart('/'));
			}
			cacheTotal = bundlePaths.Length;
			cacheDone = 0;
			cacheState = CacheLoadState.Loading;
		}

		/// <summary>
		/// キャッシュ用ロードを進める (a few bundles at a time; a failed one is logged and
		/// counted as done).
		/// </summary>
		public CacheLoadState UpdateLoadBundleForCache()
		{
			if (cacheState != CacheLoadState.Loading)
			{
				return cacheState;
			}
			for (int i = cacheLoaders.Count - 1; i >= 0; i--)
			{
				AssetBundleLoader loader = cacheLoaders[i];
				if (loader.State == ABDef.LoadState.Success || loader.State == ABDef.LoadState.Error)
				{
					if (loader.State == ABDef.LoadState.Error)
					{
						DebugEx.LogError("Cache load failed: " + loader.Error);
					}
					Destroy(loader);
					cacheLoaders.RemoveAt(i);
					cacheDone++;
				}
			}
			while (cacheLoaders.Count < CacheLoadParallel && cacheQueue.Count > 0)
			{
				AssetBundleLoader loader = gameObject.AddComponent<AssetBundleLoader>();
				cacheLoaders.Add(loader);
				loader.LoadStart(cacheQueue.Dequeue(), true);
			}
			if (cacheDone >= cacheTotal)
			{
				cacheState = CacheLoadState.Finish;
			}
			return cacheState;
		}

		/// <summary>
		/// キャッシュ用ロードの進捗 (0 to 1).
		/// </summary>
		public float GetCacheLoadProgress()
		{
			return (cacheTotal <= 0) ? 1f : (float)cacheDone / cacheTotal;
		}

		/// <summary>
		/// キャッシュ用ロードの中止.
		/// </summary>
		public void CancelLoadBundlesForCache()
		{
			foreach (AssetBundleLoader loader in cacheLoaders)
			{
				loader.StopRoutine();
				Destroy(loader);
			}
			cacheLoaders.Clear();
			cacheQueue.Clear();
			cacheState = CacheLoadState.Ready;
		}
		#endregion // Method
	}
}
