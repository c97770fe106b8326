/*
 * Runs the asset bundle preload screen as a step machine. StartPreloader finds the UI parts and
 * starts fetching the bundle manifest. The host must call StartPreloader first and then call
 * UpdateLoaderStep every frame until it returns true. Each call moves the machine forward: wait
 * for the manifest, check the cache in a coroutine, ask the manager to download the missing
 * bundles while showing progress, then finish. Coroutine callbacks fill the shared fields
 * assetBundlesPathList, isCachedResourcesChecked and needLoadBundleList, and UpdateLoaderStep
 * polls them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Audio;
using Quarotor.Common.Resource;
using Quarotor.Common.GUI;


public class AssetBundlePreloader : MonoBehaviour
{
	/// <summary>
	/// Sets how many bundles are checked between yields on a full load. The test is count &gt;
	/// checkCount, so a yield comes after 51 items here, and after every 2 items on a partial load
	/// where checkCount is 1.
	/// </summary>
	const int CheckCountFull = 50;
	const int CheckCount = 50;
	
	[SerializeField]
	float tipsBlinkTime = 2.0f;	//追加 1/5


	enum LoaderStep
	{
		None,
		WaitAssetList,
		ResourceCheckStart,
		ResourceChecking,
		LoadCacheData,
		FinishPreload,
	}

	/// <summary>
	/// While the step is None, UpdateLoaderStep does nothing and returns false, so StartPreloader
	/// has to move it on.
	/// </summary>
	LoaderStep loaderStep = LoaderStep.None;

	string[] assetBundlesPathList = null;
	/// <summary>
	/// CheckCachedResources fills this list with the lower-cased names of bundles that were not
	/// found in the cache.
	/// </summary>
	List<string> needLoadBundleList = new List<string>();

	bool isCachedResourcesChecked = false;


	UnityEngine.UI.Image imgProgressBar;	//追加 1/5
	/// <summary>
	/// Holds the full width of the bar, read before the bar is shrunk; SetProgressWidth scales this
	/// value.
	/// </summary>
	float bassProgressWidth;	//追加 1/5
	UnityEngine.UI.Text lblMessage;	//追加 1/5

	UnityEngine.UI.Text lblLoadingTips;	//追加 1/5

	AssetBundlesManager bundleManager;	//追加 1/5

	float tipsBlinkTimeCount = 0.0f;	//追加 1/5

	//追加 1/5 開始
	float				loadTotalTime = 0.0f;
	bool 				isFullLoad = false;
	/// <summary>
	/// Must run before UpdateLoaderStep, because it sets bundleManager and the labels that the
	/// later steps use.
	/// </summary>
	public void StartPreloader(bool fullLoad)
	{
		isFullLoad = fullLoad;
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		imgProgressBar = transform.FindChild("LoadIndicator").transform.FindChild("imgProgressFill").GetComponent<UnityEngine.UI.Image>();

		// This read has to come before SetProgressWidth(0); otherwise the saved full width would
		// be zero and the bar could never grow.
		bassProgressWidth = imgProgressBar.rectTransform.sizeDelta.x;
		SetProgressWidth(0);
		lblMessage = transform.FindChild("lblMessage").GetComponent<UnityEngine.UI.Text>();
		lblMessage.text = string.Empty;

		lblLoadingTips = transform.FindChild("lblLoadingTips").GetComponent<UnityEngine.UI.Text>();
		lblLoadingTips.enabled = false;

		LoadCircleUGUI indicator = transform.FindChild("LoadCircle").GetComponent<LoadCircleUGUI>();
		indicator.ShowUp(0f);


		loaderStep = LoaderStep.WaitAssetList;
		// Clearing the list makes the WaitAssetList step wait until the manifest callback delivers
		// a fresh array.
		assetBundlesPathList = null;
		StartCoroutine(
			bundleManager.GetBundleManifest((string[] act) =>
			{
				assetBundlesPathList = act;
			})
		);
		// Stores the start time; FinishPreload replaces it with the elapsed time.
		loadTotalTime = Time.realtimeSinceStartup;
	}
	//追加 1/5 終了

	public bool UpdateLoaderStep()
	{
		// Each call handles one step. Only FinishPreload returns true.
		switch(loaderStep)
		{
		case LoaderStep.None:
			break;
		case LoaderStep.WaitAssetList:
			if(assetBundlesPathList != null)
			{
				isCachedResourcesChecked = false;
				loaderStep = LoaderStep.ResourceCheckStart;
			}
			break;
		// The step changes at once to ResourceChecking, so the check coroutine starts only once.
		case LoaderStep.ResourceCheckStart:
			StartCoroutine(
				CheckCachedResources((bool act) =>
				{
					isCachedResourcesChecked = act;
				})
			);
			loaderStep = LoaderStep.ResourceChecking;
			break;
		case LoaderStep.ResourceChecking:
			if(isCachedResourcesChecked)
			{
				// If every bundle was already cached, the download step is skipped and the machine
				// goes straight to finish.
				if(needLoadBundleList.Count > 0)
				{
					bundleManager.RequestLoadBundlesForCache(needLoadBundleList.ToArray());
					lblLoadingTips.enabled = true; 	//追加 1/5
					StartCoroutine(TipsBlinkRoutin()); 	//追加 1/5
					loaderStep = LoaderStep.LoadCacheData;
				} else 
				{
					loaderStep = LoaderStep.FinishPreload;
				}
			}
			break;
		case LoaderStep.LoadCacheData:
			SetProgressWidth(bundleManager.GetCacheLoadProgress());	//追加 1/5
			// The manager's progress is scaled by 100 and cut to an int, so 0.427 shows as 42%.
			lblMessage.text = string.Format("データDL:{0}%", (int)(bundleManager.GetCacheLoadProgress() * 100.0f));	//追加 1/5
			if(
				(bundleManager.UpdateLoadBundleForCache() == AssetBundlesManager.CacheLoadState.Finish
				)
			){
				loaderStep = LoaderStep.FinishPreload;
			}
			break;
		case LoaderStep.FinishPreload:
			//追加 1/5 開始
			if(string.IsNullOrEmpty(SingletonMonoBehaviour<AppData>.Instance.PlayerID))
			{
				loadTotalTime = Time.realtimeSinceStartup - loadTotalTime;
				GoogleAnalyticsEventSender.SendLoadTime(loadTotalTime);
			}
			//追加 1/5 終了
			return true;
		}

		return false;
	}

	//追加 1/5 開始
	IEnumerator CheckCachedResources(System.Action<bool> Checked)
	{
		int count = 0;
		// A partial load checks the first-load list from ABDef; a full load filters the manifest,
		// as MakeDownLoadList shows.
		List<string> checkResourceList = MakeDownLoadList();

		int checkCount = 1;
		if(isFullLoad)
		{
			checkCount = CheckCountFull;
		}
		for (int i=0; i<checkResourceList.Count; ++i)
		{
			// i / Count never reaches 1 inside the loop. With 200 items, i = 50 gives 25%. An
			// empty list skips the loop and still reports that the check is done.
			float progress = (float)i / checkResourceList.Count;
			SetProgressWidth(progress);
			lblMessage.text = string.Format("リソースチェック{0}%", (int)(progress * 100.0f));
			// The name is lower-cased both for the cache lookup and when it is stored, so the
			// download request uses the same form.
			if(!bundleManager.CheckCacheHit(checkResourceList[i].ToLower()))
			{
				needLoadBundleList.Add(checkResourceList[i].ToLower());
			}

			count++;
			if(count > checkCount)
			{
				count = 0;
				yield return null;
			}
		}


		DebugEx.Log("Check Need Load:".Color(Color.green) + needLoadBundleList.Count);

		// Called only after the whole list has been checked; ResourceChecking waits for this flag.
		Checked(true);
	}
	//追加 1/5 終了


	//修正 5/16 開始
	List<string> MakeDownLoadList()
	{
		if(!isFullLoad)
		{
			// A partial load ignores the manifest and uses the fixed first-load list.
			return ABDef.MakeFirstLoadAssetPathList();
		}
		
		var bundleList = new List<string>();
		for( int assetIndex=0 ; assetIndex<assetBundlesPathList.Length ; assetIndex++ ){

			bool isLoadTarget = false;
			// A bundle is taken if it starts with the first target prefix. If it starts with the
			// second prefix, it is taken only when its path contains the string form of one of the
			// FirstLoadVoices entries.
			if(assetBundlesPathList[assetIndex].StartsWith(ABDef.FirstDLTargetBundles[0]))
			{
				isLoadTarget = true;
			}
			if(assetBundlesPathList[assetIndex].StartsWith(ABDef.FirstDLTargetBundles[1]))
			{
				for(int voiceNum=0 ; voiceNum<ABDef.FirstLoadVoices.Length ; voiceNum++)
				{
					if(assetBundlesPathList[assetIndex].Contains(ABDef.FirstLoadVoices[voiceNum].ToString()))
					{
						isLoadTarget = true;
					}
				}
			}
			
			if(isLoadTarget)
			{
				bundleList.Add(assetBundlesPathList[assetIndex]);
			}
		}

		return bundleList;
	}
	//修正 5/16 終了

	//追加 1/5 開始
	void SetProgressWidth(float ratio)
	{
		// sizeDelta is a Vector2 that is widened to a Vector3 here; only x is changed, so the
		// height stays the same.
		UnityEngine.Vector3 sizeV3 = imgProgressBar.rectTransform.sizeDelta;
		sizeV3.x = bassProgressWidth * ratio;
		imgProgressBar.rectTransform.sizeDelta = sizeV3;
	}

	private IEnumerator TipsBlinkRoutin()
	{
		while(true)
		{
			// The counter runs at half speed and wraps at tipsBlinkTime, and alpha is |sin|, which
			// peaks twice per wrap. With 2.0 the counter wraps every 4 s, and alpha peaks at 1 s
			// and 3 s, once every 2 s.
			tipsBlinkTimeCount += Time.deltaTime/2f;
			if(tipsBlinkTimeCount >= tipsBlinkTime)
			{
				tipsBlinkTimeCount = 0;
			}

			float alpha = Mathf.Sin(Mathf.Deg2Rad*(360.0f*(tipsBlinkTimeCount/tipsBlinkTime)));
			if(alpha < 0)
			{
				alpha *= -1;
			}

			lblLoadingTips.SetAlpha(alpha);
			// The loop has no exit; it runs until the coroutine is stopped or the object is
			// disabled.
			yield return new WaitForEndOfFrame();
		}
	}
	//追加 1/5 終了

}
