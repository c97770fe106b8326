/*
 * Preloads reward icon asset bundles and caches the first Sprite of each bundle in a dictionary
 * keyed by bundle name, reached through a static Instance set in Awake. Call StartPreloadABIcons,
 * then poll IsPreloadABIcons, for example once per frame, until it returns true. Only after that
 * can GetDicIcon or DBGDictionary be used. Release frees the loader list, and ClearMemory drops
 * every reference, including Instance.
 */
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using static Quarotor.Common.Resource.ABDef;
using UnityEngine;

//イメージ

public class HMRewardResourceManager : MonoBehaviour
{
  //報酬の種類パート名
  private enum Type : int
  {
    Fuel = 0,     // 燃料(fu)
    Amm,      // 弾薬(am)
    Steel,      // 鋼材(st)
    Item,     // 装備開発資材(it)
    Chara,      // 艦娘(ch)
    Arms,     // 武器(ar)
    Vehicle,    // 艦船(ve)
    Armor,      // 装甲(ar)
    Fitment,    // 艤装(fi)
    Equip,      // 設備(ef)
    Plant,      // 植木鉢(pl)
    Other,    // その他(ot)
    Count,
  }

  //マネージャー
  AssetBundlesManager bundleManager;

  private Sprite[] imagesIcon;
  private string[] bundleNames;

  //ローカルキャッシュ
  private Dictionary<string, Sprite> imagesIconDic;

  // シングルトン
  public static HMRewardResourceManager Instance = null;

  void Awake()
  {
    bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
    // The most recent Awake wins if more than one instance exists.
    Instance = this;
  }

  //　アイコンバンドル全DL開始
  public void StartPreloadABIcons(List<string> bundleNames_)
  {
    // Kept so the dictionary keys match the names the loader was given.
    bundleNames = bundleNames_.ToArray();
    bundleManager.LoadAssetBundles(bundleNames_.ToArray(), true);
  }

  //　ロード完了したならtrue;
  public bool IsPreloadABIcons()
  {
    // Each call checks the load state once and does not wait.
    LoadState result = bundleManager.UpdateLoadState();
    if (result == LoadState.Success)
    {
      // Rebuilt from scratch on every call that sees Success.
      imagesIconDic = new Dictionary<string, Sprite>();

			//情報整理
			DebugEx.Log("ロード完了時バンドル長："+bundleNames.Length);
			for(int i = 0; i < bundleNames.Length; ++i )
			{
				DebugEx.Log("辞書追加["+i+"]："+bundleNames[i]);
				// Dictionary.Add throws ArgumentException on a duplicate key, so the bundle names
				// passed in must be distinct.
				imagesIconDic.Add(
					bundleNames[i],
					bundleManager.LoaderList[bundleNames[i]].GetBundleAssets<Sprite>()[0]
				);
			}
			return true;
    }
    return false;
  }

  //旧型／アイコンは数的に保持されている
  public Sprite GetIcon(int type)
  {
    // type is 1-based: type 1 reads index 0, and type 0 throws IndexOutOfRangeException.
    return imagesIcon[type - 1];
  }
  //今の型／アイコンは辞書から取得
  public Sprite GetDicIcon(string key)
  {
		return imagesIconDic[key];
  }

	//辞書の現状を出力する。
	public void DBGDictionary()
	{
		DebugEx.Log("セット前辞書サイズ: "+imagesIconDic.Count);
		int i = 0;
		foreach(KeyValuePair<string, Sprite> item in imagesIconDic) {
			DebugEx.Log("セット前辞書キー["+i+"]: " + item.Key);
			++i;
		}
	}

  //メモリ開放
  public void Release()
  {
    bundleManager.ReleaseLoaderList();
  }

  //ビュー送りまで任せるとGCが遅いので、自前で開放する。
  public void ClearMemory()
  {
    // Call Release before this, because bundleManager is set to null here.
    imagesIconDic = null;
    imagesIcon = null;
    bundleManager = null;
    bundleNames = null;
    Instance = null;
    // Forces a collection at once so the dropped sprites can be reclaimed without waiting for the
    // next scene change.
    System.GC.Collect();
  }
}
