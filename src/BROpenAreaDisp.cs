/*
 * Plays the effect for a newly liberated prefecture. CreateOpenAreaEffect instantiates the prefab
 * under this object and looks up resultData.liberate.pref_id in
 * BRResDefine.LIBERATE_PREF_IMG_INFO. It then loads the sprite named in that row from the regional
 * sheet path that GetAreaPath returns. DispOpenAreaName and PlayEffOutAnime act on the object made
 * last, so they only do something after CreateOpenAreaEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.Audio;

/// <summary>
/// 解放エリア表示クラス
/// </summary>
public class BROpenAreaDisp : BRBaseView
{
  // データ格納用変数 //

  // 各オブジェクトの生成処理で使用するプレハブ //
  // 解放エリア表示用
  public GameObject openAreaEffPrefab;

  // 生成中の解放エリアエフェクトオブジェクト
  private GameObject openAreaEffObj;

  // 戦果データをいじるのにmain.resultDataを使いたかったので、作りました
  protected GameObject env;
  private BattleResultView main;

  /// <summary>
  /// 戦果データをいじるのにmain.resultDataを使いたかったので、作りました
  /// </summary>
  private BattleResultView Main
  {
    // Lazily finds the BattleResultView on the object named "MainCamera". If it is not found, the
    // lookup is retried on every access and null is returned.
    get
    {
      if (main == null)
      {
        env = GameObject.Find("MainCamera");
        if (env != null)
        {
          main = env.GetComponent<BattleResultView>();
        }
      }
      return main;
    }
  }

  /// <summary>
  /// 解放エリア表示用エフェクトの生成
  /// </summary>
  public void CreateOpenAreaEffect()
  {
    // 解放エリアエフェクト表示オブジェクトを生成
    openAreaEffObj = Instantiate(openAreaEffPrefab);

    // 登場位置
    openAreaEffObj.transform.SetParent(this.transform);

    // 解放した地区の画像定義（多次元配列で定義してます）から要素番号を抜くためのカウント
    int setCnt = -1;

    // 渡された解放地区IDと同じIDの都道府県を探すループ
    for (int i = 0; i < BRResDefine.LIBERATE_PREF_IMG_INFO.GetLength(0); i++)
    {
      // Each row's first column is parsed as an int and compared with pref_id. For example,
      // pref_id 13 matches row 15 {"13","Tokyo"}, so setCnt is 15 and the sprite "Tokyo" is loaded
      // from the jur01area path.
      if (this.Main.resultData.liberate.pref_id == int.Parse(BRResDefine.LIBERATE_PREF_IMG_INFO[i, 0]))
      {
        // 同じだったらもらっておく
        setCnt = i;
        // ループ終了
        break;
      }
    }

    // An id not in the table leaves setCnt at -1. The effect still exists, but both sprites keep
    // whatever the prefab holds.
    if (setCnt >= 0)
    {
      // エフェクトのスプライトを設定（定義されたパス、定義された名前で読み込む）（地図チップ画像を表示）
      openAreaEffObj.transform.FindChild("openMapChipEff/anime/mapChipBefore").GetComponent<SpriteRenderer>().sprite
        = CommonDef.LoadMultiple(BRResDefine.GetAreaPath(this.Main.resultData.liberate.pref_id) , BRResDefine.LIBERATE_PREF_IMG_INFO[setCnt, 1]);
      // エフェクトのスプライトを設定（定義されたパス、定義された名前で読み込む）(黒抜き画像を表示)
      openAreaEffObj.transform.FindChild("openMapChipEff/anime/Brink/mapEff_Back").GetComponent<SpriteRenderer>().sprite
        = CommonDef.LoadMultiple(BRResDefine.GetAreaPath(this.Main.resultData.liberate.pref_id) , BRResDefine.LIBERATE_PREF_IMG_INFO[setCnt, 1]);
    }
  }

  /// <summary>
  /// 解放した地区名を表示する処理（けっこう短いです）
  /// </summary>
  public void DispOpenAreaName()
  {
    // Null until CreateOpenAreaEffect has run, in which case no name is shown.
    if (openAreaEffObj != null)
    {
      // 解放した地区名を表示
      openAreaEffObj.transform.FindChild("TextImg").FindChild("NextExplainStr").GetComponent<TextMesh>().text
         = this.Main.resultData.liberate.pref_name + "が選択可能になりました。";
    }
  }

  /// <summary>
  /// 解放エリア用エフェクトの退場アニメーションの再生
  /// </summary>
  public void PlayEffOutAnime()
  {
    if (openAreaEffObj != null)
    {
      openAreaEffObj.transform.GetComponent<Animator>().Play("OpenArea_Out");
    }
  }
}
