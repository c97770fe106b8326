/*
 * Shows the characters captured in a battle, one at a time, using the cap_id list from the
 * BattleResultView's resultData. Start finds that view on the object tagged MainCamera, and Init
 * copies the list and resets both counters. The caller then repeats IsExistNext,
 * CreateSpoilsChara, PlayEffOutAnime and DeleteSpoilsChara. CreateSpoilsChara builds the entry at
 * spoilsCnt and then advances spoilsCnt. IsPurgation reads entry spoilsCnt - 1, so it describes
 * the most recently created character and needs at least one CreateSpoilsChara first. voiceCnt
 * starts at -1, so the first entry whose after_voice starts with "wg_" brings it to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Foundation;

/// <summary>
/// 鹵獲キャラ取得画面のクラス
/// </summary>
public class BRGetSpoilsDisp : BRBaseView
{
  // データ格納用変数 //

  // 各オブジェクトの生成処理で使用するプレハブ //
  // 鹵獲キャラ表示用
  public GameObject spoilsCharaPrefab;
  // 鹵獲キャラ覚醒表示用
  public GameObject spoilsCharaPurgationPrefab;

  // 戦果データをいじるのにmain.resultDataを使いたかったので、作りました
  protected GameObject env;
  /// <summary>
  /// Set only by Start, and only when a MainCamera-tagged object exists. Init reads main.resultData
  /// without a check, so Start must have found the view before Init runs.
  /// </summary>
  private BattleResultView main;

  // 鹵獲キャラ情報格納用
  private List<Quarotor.Common.Network.CombatResult.Cap_id> capData;
  // 生成中の鹵獲キャラ
  private GameObject spoilsCharaObj;
  // 生成数カウント用
  private int spoilsCnt;

  // 鹵獲キャラ覚醒時ボイス再生フラグ
  public bool isPlayVoice;
  // オペレーター通信再生カウント用
  public int voiceCnt = -1;

  /// <summary>
  /// 立ち絵の弱らせエフェクト
  /// </summary>
  private CharacterStandDamageSmoke damageSmoke;

  /// <summary>
  /// Unity runs Start once, before the component's first Update. That is why Init, which depends on
  /// main, has to come later.
  /// </summary>
  private void Start()
  {
    // 戦果データをいじるのにmain.resultDataを使いたかったので、作りました
    env = GameObject.FindGameObjectWithTag("MainCamera");
    // With no tagged object, env and main stay null.
    if (env != null)
    {
      main = env.GetComponent<BattleResultView>();
    }
  }

  /// <summary>
  /// 初期化
  /// </summary>
  public void Init()
  {
    // 鹵獲情報取得
    capData = main.resultData.cap_id;

    // カウント初期化
    spoilsCnt = 0;
    // ボイス用カウント初期化
    voiceCnt = -1;
  }

  /// <summary>
  /// 次がある場合はtrue
  /// </summary>
  /// <returns>次があるかどうか</returns>
  public bool IsExistNext()
  {
    // nullはないだろうけど念のため
    // 格納用Listの要素数が、生成数カウントより大きければ、
    // まだ表示すべきデータがあるはずなのでtrue
    if (capData != null && capData.Count > spoilsCnt)
    {
      // spoilsCnt is the number already created, so it is also the next index. For example, Count
      // 3 and spoilsCnt 2 means index 2 is still pending. Before Init, capData is null and the
      // result is false.
      return true;
    }

    // 表示すべきデータがなければfalse
    return false;
  }

  /// <summary>
  /// 覚醒イベントの場合はtrue
  /// </summary>
  /// <returns>覚醒イベントかどうか</returns>
  public bool IsPurgation()
  {
    // 覚醒しているかどうか、キャラが変わっているかどうか
    if (capData[spoilsCnt - 1].after_img.StartsWith("wg_") && capData[spoilsCnt - 1].before_img != capData[spoilsCnt - 1].after_img)
    {
      // true
      return true;
    }

    // false
    return false;
  }

  /// <summary>
  /// 鹵獲キャラ生成
  /// </summary>
  public void CreateSpoilsChara()
  {
    // ボイス再生フラグを初期化
    isPlayVoice = false;

    // 生成数が格納用Listの要素数より少ないか
    if (spoilsCnt < capData.Count)
    {
      // 覚醒しているかどうか、キャラが変わっているかどうか
      if (capData[spoilsCnt].after_img.StartsWith("wg_") && capData[spoilsCnt].before_img != capData[spoilsCnt].after_img)
      {
        // 鹵獲キャラ覚醒表示オブジェクトを生成
        spoilsCharaObj = Instantiate(spoilsCharaPurgationPrefab);
      }
      else
      {
        // 鹵獲キャラ表示オブジェクトを生成
        spoilsCharaObj = Instantiate(spoilsCharaPrefab);
      }

      // 登場位置
      spoilsCharaObj.transform.SetParent(this.transform);

      // キャラ変更前のスプライトを設定
      spoilsCharaObj.transform.FindChild("chara").FindChild("charaBefore").GetComponent<SpriteRenderer>().sprite 
        = BRUnitResManager.Instance.GetSpoilsCharaSprite(spoilsCnt,true);
      // キャラ変更前のスプライトを設定(瞬き)
      spoilsCharaObj.transform.FindChild("chara").FindChild("charaBefore_Blink").GetComponent<SpriteRenderer>().sprite
        = BRUnitResManager.Instance.GetSpoilsCharaSprite(spoilsCnt, true);
      // キャラ変更後のスプライトを設定
      spoilsCharaObj.transform.FindChild("chara").FindChild("charaAfter").GetComponent<SpriteRenderer>().sprite 
        = BRUnitResManager.Instance.GetSpoilsCharaSprite(spoilsCnt,false);

      // 覚醒しているかどうか、キャラが変わっているかどうか
      if (capData[spoilsCnt].after_img.StartsWith("wg_") && capData[spoilsCnt].before_img != capData[spoilsCnt].after_img)
      {
        // 覚醒時のメッセージを設定
        spoilsCharaObj.transform.FindChild("messageCanvas").FindChild("imgPanelBack").FindChild("Text").GetComponent<Text>().text
               = capData[spoilsCnt].after_name + "を鹵獲し即時覚醒させました";
      }
      else
      {
        // 鹵獲時のメッセージを設定
        spoilsCharaObj.transform.FindChild("messageCanvas").FindChild("imgPanelBack").FindChild("Text").GetComponent<Text>().text
               = capData[spoilsCnt].after_name + "を鹵獲しました";
      }

      // 覚醒後のキャラがwg_なら覚醒ボイスが再生されるため、カウントをあげる
      if (capData[spoilsCnt].after_voice.StartsWith("wg_"))
      {
        // ボイス用カウントをあげる
        voiceCnt++;
        // ボイス再生フラグをtrue
        isPlayVoice = true;
      }

      // 立ち絵の弱らせエフェクト生成
      MakeDamageSmoke();

      // 鹵獲キャラ生成数カウントをインクリメント
      spoilsCnt++;
    }
  }

  /// <summary>
  /// エフェクトの退場アニメーションの再生
  /// </summary>
  public void PlayEffOutAnime()
  {
    // Only the latest created object is held here, because each CreateSpoilsChara overwrites the
    // field.
    if (spoilsCharaObj != null)
    {
      // The state "SpoilsCharaDisp_Out" must exist in the controller of the instantiated prefab's
      // Animator.
      spoilsCharaObj.transform.GetComponent<Animator>().Play("SpoilsCharaDisp_Out");
    }
  }

  /// <summary>
  /// 鹵獲キャラの削除
  /// </summary>
  public void DeleteSpoilsChara()
  {
    // After Destroy, Unity's overloaded null comparison treats the field as null, so later calls
    // to this method or PlayEffOutAnime skip it. The smoke effect is parented inside this object,
    // so it is destroyed along with it.
    if (spoilsCharaObj != null)
    {
      Destroy(spoilsCharaObj);
    }
  }

  /// <summary>
  /// 弱らせエフェクトの生成
  /// </summary>
  private void MakeDamageSmoke()
  {
    // マリアージュホーム演出フラグがOFFなら処理をしない
    if(!SingletonMonoBehaviour<AppData>.Instance.savedata.isMariageHomeEff)
    {
      // With the save flag off, no smoke is created and damageSmoke is left as it is.
      return;
    }

    // エフェクトがnullじゃないなら
    if (damageSmoke != null)
    {
      // Only one smoke effect is kept, so any previous one is removed before a new one is made for
      // the current character.
      Destroy(damageSmoke.gameObject);
      damageSmoke = null;
    }

    // 立ち絵取得
    SpriteRenderer charaImg = spoilsCharaObj.transform.FindChild("chara/charaBefore").GetComponent<SpriteRenderer>();
    // エフェクトをResourcesから取得する
    damageSmoke = Instantiate(Resources.Load<CharacterStandDamageSmoke>("Prefabs/Common/Effect/Unit/Mobile/StandBadlyDamageSmoke"));
    // ソートを設定する
    damageSmoke.SetSortWithBaseRenderer(charaImg);
    // 親を設定する
    damageSmoke.transform.SetParent(charaImg.transform);
    // 座標の計算
    float posY = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)).y;
    // Y is the world position of viewport (0,0), the bottom edge of the main camera's view, so the
    // smoke sits at the screen bottom. X follows the character's "charaBefore" sprite.
    float posX = charaImg.transform.position.x;
    // 座標の設定
    damageSmoke.transform.position = new Vector3(posX, posY, 0f);
  }

  /// <summary>
  /// 立ち絵弱らせエフェクトを削除する
  /// </summary>
  public void RemoveDamageSmoke()
  {
    // nullチェック
    if (damageSmoke != null)
    {
      // Can be called at any time. Setting the field to null afterwards makes repeated calls, and
      // the next MakeDamageSmoke, skip the destroy.
      Destroy(damageSmoke.gameObject);
      damageSmoke = null;
    }
  }
}
