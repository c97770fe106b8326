/*
 * Shows a PvP battle result: the win or lose caption, the class icon, the point breakdown and an
 * animated count-up of points. SetData fills the labels and spawns one detail row per dtl entry.
 * It also computes the bonus sum and the total's starting value. StartPointUp starts a step
 * machine that Update advances once per frame. The bonus counts from 0 to its sum in GetPoint, and
 * after a 0.7-second wait the total counts up in TotalPoint. After another wait, Finish sets
 * brstat to BATTLE_RESULT_STAT_NEXT. A tap on any frame sets elapsedTime to 90, which completes
 * the current count or wait at once. StartClassUp plays the class-up animation, and
 * CallBackChangeClass then shows the new class and the reward.
 */
using UnityEngine;
using Quarotor.Common.Network;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.Audio;

/// <summary>
/// Battle Result 用のポイント表示クラス。
/// </summary>
public class BRSetPoint : MonoBehaviour
{
  /// <summary>
  /// ポイントの灰色の部分の表示位置。
  /// </summary>
  [SerializeField]
  private Transform transDtlPointRoot = null;


  #region Result
  /// <summary>
  /// Result あたりの参照用変数。
  /// </summary>
  private BattleResultView refbtlResultView = null;
  /// <summary>
  /// Winなのか、Loseなのか。
  /// </summary>
  private UnityEngine.UI.Image refResultImg = null;
  /// <summary>
  /// Result 画像の位置。
  /// </summary>
  [HeaderAttribute("Result")]
  [SerializeField]
  private Transform transResultImg = null;
  #endregion

  #region Class
  /// <summary>
  /// Class アップ時のキラキラ。
  /// </summary>
  private UnityEngine.UI.Image refClassChange = null;
  /// <summary>
  /// 所属情報あたりの位置。
  /// </summary>
  [HeaderAttribute("Class")]
  [SerializeField]
  private Transform transClass = null;
  /// <summary>
  /// クラスアイコン表示用。
  /// </summary>
  private UnityEngine.UI.Image refClassImg = null;
  /// <summary>
  /// クラスアイコンのオーバーレイ表示用。
  /// </summary>
  private UnityEngine.UI.Image refClassOverlay = null;
  /// <summary>
  /// クラスアイコン表示アニメーション参照用。
  /// </summary>
  private readonly int HashIDScaling = Animator.StringToHash("Scaling");
  /// <summary>
  /// クラスアップ表示アニメーション参照用。
  /// </summary>
  private readonly int HashIDKomaAction = Animator.StringToHash("KomaAction");
  #endregion

  #region Point
  /// <summary>
  /// 参加ポイント表示用。
  /// </summary>
  [HeaderAttribute("Point")]
  [SerializeField]
  private Text lblEntryPoint = null;
  /// <summary>
  /// 勝利ポイント表示用。
  /// </summary>
  [SerializeField]
  private Text lblWinPoint = null;
  /// <summary>
  /// ボーナスポイント表示用。
  /// </summary>
  [SerializeField]
  private Text lblBonusPoint = null;
  /// <summary>
  /// 灰色の部分の Text。
  /// </summary>
  private UnityEngine.UI.Text refGetPoint = null;
  /// <summary>
  /// 茶色の部分の Text。
  /// </summary>
  private UnityEngine.UI.Text refTotalPoint = null;
  /// <summary>
  /// [Animator] ポイント取得用。
  /// </summary>
  [SerializeField]
  private Animator TotalPointAnimator;
  #endregion

  #region Reward
  /// <summary>
  /// Rankダウンした場合の報酬ウィンドウ表示。
  /// </summary>
  [SerializeField]
  [HeaderAttribute("Reward")]
  private GameObject objRwdWindow = null;
  /// <summary>
  /// 全体。
  /// Rankが変わった時に表示。
  /// </summary>
  [SerializeField]
  private GameObject objReward = null;
  /// <summary>
  /// [Image] 報酬画像。
  /// </summary>
  [SerializeField]
  private UnityEngine.UI.Image imgReward = null;
  /// <summary>
  /// [Text] 報酬説明。
  /// </summary>
  [SerializeField]
  private UnityEngine.UI.Text lblReward = null;
  #endregion

  #region Effect
  /// <summary>
  /// クラスアップ演出用。
  /// </summary>
  private GameObject refEffClassUpObj = null;
  /// <summary>
  /// クラスアップ演出用
  /// </summary>
  private UnityEngine.Animation refClassUpAnim = null;
  #endregion

  #region SE
  /// <summary>
  /// [AudioSource] SE再生用の AudioSource。
  /// </summary>
  private AudioSource oneShotSE = null;
  /// <summary>
  /// ポイントアップ時に再生する音。
  /// </summary>
  [SerializeField]
  [HeaderAttribute("SE")]
  private AudioClip soundScoreUp = null;
  /// <summary>
  /// ポイントアップフィニッシュ時に再生する音。
  /// </summary>
  [SerializeField]
  private AudioClip soundScoreUpFinish = null;
  #endregion

  /// <summary>
  /// ポイントGet演出管理用。
  /// </summary>
  private GetPointStep getPointStep;

  /// <summary>
  /// 演出がどのフェイズまで行ったのかの一時保存用。
  /// </summary>
  private GetPointStep nextStep;

  /// <summary>
  /// 最終的な表示番号格納用
  /// </summary>
  private int dispNum = 0;
  /// <summary>
  /// 待機時間
  /// </summary>
  private float standByTime = 0f;
  /// <summary>
  /// 経過時間格納用
  /// </summary>
  private float elapsedTime = 0f;

  /// <summary>
  /// ボーナスポイントの合計。
  /// </summary>
  private int bonusPointSum = 0;
  /// <summary>
  /// 茶色の部分の表示開始番号。
  /// </summary>
  private int totalStartNum = 0;
  /// <summary>
  /// 茶色の部分の合計。
  /// </summary>
  private int totalPointSum = 0;
  /// <summary>
  /// 次のクラス。
  /// </summary>
  private int nextClassNum = -1;

  #region public function
  /// <summary>
  /// Each of these properties caches its reference on first access. BtlResultView reads from
  /// Camera.main, and the others from fixed child paths under this transform.
  /// </summary>
  public BattleResultView BtlResultView
  {
    get
    {
      if(refbtlResultView == null)
      {
        refbtlResultView = Camera.main.GetComponent<BattleResultView>();
      }
      return refbtlResultView;
    }
  }

  public Image ResultImg
  {
    get
    {
      if (refResultImg == null)
      {
        refResultImg = this.transform.FindChild("Result/ResultImg").GetComponent<Image>();
      }
      return refResultImg;
    }
  }

  public Image ClassChange
  {
    get
    {
      if (refClassChange == null)
      {
        refClassChange = this.transform.FindChild("Class/ClassChange").GetComponent<Image>();
      }
      return refClassChange;
    }
  }

  public Image ClassImg
  {
    get
    {
      if(refClassImg == null)
      {
        refClassImg = this.transform.FindChild("Class/ClassImg").GetComponent<Image>();
      }
      return refClassImg;
    }
  }

  public Image ClassOverlay
  {
    get
    {
      if(refClassOverlay == null)
      {
        refClassOverlay = this.transform.FindChild("Class/ClassOverlay").GetComponent<Image>();
      }
      return refClassOverlay;
    }
  }

  public Text GetPoint
  {
    get
    {
      if(refGetPoint == null)
      {
        refGetPoint = this.transform.FindChild("Total/GetPoint").GetComponent<Text>();
      }
      return refGetPoint;
    }
  }

  public Text TotalPoint
  {
    get
    {
      if (refTotalPoint == null)
      {
        refTotalPoint = this.transform.FindChild("Total/TotalPoint").GetComponent<Text>();
      }
      return refTotalPoint;
    }
  }

  public GameObject EffClassUpObj
  {
    get
    {
      if (refEffClassUpObj == null)
      {
        refEffClassUpObj = this.transform.FindChild("Class/EffClassUp").gameObject;
      }
      return refEffClassUpObj;
    }
  }

  public Animation ClassUpAnim
  {
    get
    {
      if(refClassUpAnim == null)
      {
        refClassUpAnim = EffClassUpObj.transform.FindChild("anim1").GetComponent<Animation>();
      }
      return refClassUpAnim;
    }
  }

  /// <summary>
  /// タッチチェック用。
  /// </summary>
  private CustomInputManager inputManager = null;
  private CustomInputManager InputeManager
  {
    get
    {
      if(inputManager == null)
      {
        inputManager = Quarotor.Foundation.SingletonMonoBehaviour<CustomInputManager>.Instance;
      }
      return inputManager;
    }
  }

  /// <summary>
  /// 各データをセットします。
  /// </summary>
  /// <param name="resData">戦果通知データ。</param>
  public void SetData(Quarotor.Common.Network.CombatResult.ResPVPResult resData)
  {

    if (resData.isWin)
    {
      ResultImg.sprite = Resources.Load<Sprite>("Images/CombatView/Captions/Win");
    } else
    {
      ResultImg.sprite = Resources.Load<Sprite>("Images/CombatView/Captions/Lose");
    }

    ClassChange.enabled = false;
    // cls_now and cls_next index PVPDef.ClassImgPathList. The overlay is given the next class's
    // icon.
    ClassImg.sprite = Resources.Load<Sprite>(PVPDef.ClassImgPathList[resData.result.cls_now]);
    ClassOverlay.sprite = Resources.Load<Sprite>(PVPDef.ClassImgPathList[resData.result.cls_next]);
    // Class が上がったので、取得。
    if(resData.result.is_up == 1)
    {
      ClassChange.sprite = Resources.Load<Sprite>("Images/BattleResult/PointGet/class_up");
      // nextClassNum is set only on a class up. CallBackChangeClass indexes the list with it, so
      // that method must only follow an up; otherwise the index is -1.
      nextClassNum = resData.result.cls_next;
    // Class が下がったので、取得。
    } else if(resData.result.is_up < 0)
    {
      // is_up of 0 leaves the ClassChange sprite untouched. ClassChange stays disabled either way
      // until CallBackChangeClass enables it.
      ClassChange.sprite = Resources.Load<Sprite>("Images/BattleResult/PointGet/class_down");
    }

    ///// ポイント関連の初期セット。 /////
    this.lblEntryPoint.text = resData.point.entry.ToString("N0");
    // "N0" formats with group separators and no decimals under the current culture. For example,
    // 12345 becomes "12,345".
    this.lblWinPoint.text = resData.point.win.ToString("N0");
    this.lblBonusPoint.text = resData.point.bonus.ToString("N0");
    // ポイントの灰色の部分を生成
    for(int i = 0; i < resData.point.dtl.Count; ++i)
    {
      // プレハブの取得
      Transform transDtlPointObj = Instantiate(Resources.Load<Transform>("Prefabs/BattleResult/DetailPoint"));
      // ポイントの灰色の部分の位置を調整
      transDtlPointObj.SetParent(transDtlPointRoot);
      // SetParent keeps the world transform, so the scale is reset to one to undo the parent's
      // scale.
      transDtlPointObj.localScale = Vector3.one;
      // テキストの取得
      Text lblBonusLabel = transDtlPointObj.FindChild("BonusPointLabel").GetComponent<Text>();
      // This local shadows the lblBonusPoint field; inside the loop it refers to the detail row's
      // own Text.
      Text lblBonusPoint = transDtlPointObj.FindChild("Point").GetComponent<Text>();
      // セット
      lblBonusLabel.text = resData.point.dtl[i].name;
      lblBonusPoint.text = resData.point.dtl[i].pt.ToString("N0");
    }

    // ポイントの演出用
    this.bonusPointSum = resData.point.win + resData.point.bonus + resData.point.entry;
    this.totalPointSum = resData.point.total;
    // For example, with total 5200, entry 100, win 300 and bonus 50, the bonus sum is 450, so
    // TotalPoint starts at 4,750 and counts up to 5,200.
    this.totalStartNum = totalPointSum - bonusPointSum;
    TotalPoint.text = totalStartNum.ToString("N0");

  }

  /// <summary>
  /// ポイント演出開始。
  /// </summary>
  public void StartPointUp()
  {
    // getPointStep defaults to None, so Update does nothing until this assignment.
    getPointStep = GetPointStep.BonusSet;

    // ボーナスポイントがない場合。
    if(bonusPointSum == 0)
    {
      // With no bonus, both the bonus count and its sound are skipped. totalStartNum then equals
      // totalPointSum, so TotalGet finishes on its first frame.
      getPointStep = GetPointStep.TotalGet;
      GetPoint.text = "0";
    }
  }

  /// <summary>
  /// クラスアップ演出開始。
  /// </summary>
  public void StartClassUp()
  {
    EffClassUpObj.SetActive(true);
    // Plays the "KomaAction" state on this object's own Animator. CallBackChangeClass is meant to
    // run when that effect ends.
    this.GetComponent<Animator>().Play(HashIDKomaAction);
  }
  #endregion

  private void Update()
  {
    GetPointPerform();
  }

  private void GetPointPerform()
  {
    // At most one step is handled per frame, so a state change takes effect on the next Update.
    switch (getPointStep)
    {
      // 「あつめたチカラ」の音をだす前。
      case GetPointStep.BonusSet:
        // 「あつめたチカラ」のSEを再生
        oneShotSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(this.soundScoreUp);
        // Resets the shared timer so that PointUp counts from 0.
        this.elapsedTime = 0f;
        getPointStep = GetPointStep.BounusGet;
        break;

      // ボーナスポイント獲得中。
      case GetPointStep.BounusGet:

        // PointUp adds this frame's deltaTime to elapsedTime and returns a value clamped at
        // bonusPointSum. The >= test therefore fires on the frame the count reaches its end.
        dispNum = this.PointUp(0, bonusPointSum);
        if(dispNum >= bonusPointSum)
        {
          // 「あつめたチカラ終わり」の音を再生
          oneShotSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(this.soundScoreUpFinish);
          getPointStep = GetPointStep.Wait;
          nextStep = GetPointStep.TotalSet;
          elapsedTime = 0f;
          // Wait then moves to nextStep once elapsedTime exceeds 0.7 seconds.
          standByTime = 0.7f;
        }
        GetPoint.text = dispNum.ToString("N0");
        break;

      case GetPointStep.TotalSet:
        // 「あつめたチカラ」のSEを再生
        oneShotSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(this.soundScoreUp);
        // The timer is reset again, so a tap during the earlier wait does not carry into the total
        // count.
        elapsedTime = 0f;
        getPointStep = GetPointStep.TotalGet;
        break;

      case GetPointStep.TotalGet:
        // Counts from totalStartNum to totalPointSum. With the example above and elapsedTime 0.5,
        // this gives 4750 + 225 = 4975.
        dispNum = PointUp(totalStartNum, totalPointSum);
        if (dispNum >= totalPointSum)
        {
          // 「あつめたチカラ終わり」の音を再生
          oneShotSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(this.soundScoreUpFinish);
          getPointStep = GetPointStep.Wait;
          elapsedTime = 0f;
          standByTime = 0.7f;
          nextStep = GetPointStep.Finish;
          // Plays the "Scaling" state once the total reaches its final value.
          TotalPointAnimator.Play (HashIDScaling);
        }
        TotalPoint.text = dispNum.ToString("N0");

        break;

      // 処理を一旦待機する。
      case GetPointStep.Wait:
        elapsedTime += Time.deltaTime;
        // The comparison is strict, so elapsedTime must pass standByTime.
        if(elapsedTime > standByTime)
        {
          getPointStep = nextStep;
        }
        break;

      // 終了
      case GetPointStep.Finish:
        // Switching to None leaves later Updates idle, so brstat is set to NEXT once per
        // StartPointUp.
        getPointStep = GetPointStep.None;
        // 次のステータスへ。
        BtlResultView.brstat = BattleResultView.BATTLE_RESULT_STAT_NEXT;
        break;

    }

    // 画面が押された場合は演出短縮
    if (InputeManager.GetSingleTouchUp())
    {
      // 待機時間をエグくしてあげることで、即時に次へ
      elapsedTime = 90f;

      // 演出の音を止める
      if (oneShotSE != null)
      {
        // Destroying the AudioSource's object stops the sound effect in progress. This check runs
        // every frame, even when getPointStep is None.
        Destroy(oneShotSE.gameObject);
      }
    }

  }

  /// <summary>
  /// クラスチェンジの演出終了時に呼ぶ。
  /// </summary>
  public void CallBackChangeClass()
  {
    // Relies on nextClassNum having been set by SetData for a class up.
    ClassImg.sprite = Resources.Load<Sprite>(PVPDef.ClassImgPathList[nextClassNum]);
    SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(GenAudioRes.JingleClip.ClassUp);
    ClassChange.enabled = true;
    // Moves the result caption and the class block to the rank-up layout positions defined in
    // BRDefine.
    transResultImg.localPosition = BRDefine.RankUpResultImgPos;
    transClass.localPosition = BRDefine.RankUpClassPos;
    
    // 最初にResultからReward情報を全部取ってきているので、数と中身を見て処理
    objReward.SetActive(true);
    // Only the first reward is named, even when rwd holds more.
    if(BtlResultView.pvpResultData.rwd.Count > 0)
    {
      lblReward.text = "クラスアップ報酬:\n" + "『" + BtlResultView.pvpResultData.rwd[0].name + "』が報酬に送られました。";
      imgReward.sprite = BtlResultView.SpriteClassUpItem;
    }
    else
    {
      // With no rewards, objReward stays active but its window, text and image are hidden.
      objRwdWindow.SetActive(false);
      lblReward.enabled = false;
      imgReward.enabled = false;
    }
  }

  /// <summary>
  /// 1秒で achievedValue に達する。
  /// </summary>
  /// <param name="startValue">開始値。</param>
  /// <param name="achievedValue">到達する値。</param>
  private int PointUp(int startValue, int achievedValue, float waitTime = 1f)
  {
    // elapsedTime is the shared field, so each caller resets it between phases and a tap pushes it
    // to 90. For example, start 0, target 450 and elapsedTime 0.5 give 225, and any elapsedTime of
    // 1 or more returns 450.
    elapsedTime += Time.deltaTime;
    int dispNum = (int)(elapsedTime / waitTime * (achievedValue - startValue));
    dispNum += startValue;
    if (dispNum > achievedValue)
    {
      return achievedValue;
    }
    return dispNum;
  }

  /// <summary>
  /// ポイント獲得演出用フェイズデータ。
  /// </summary>
  private enum GetPointStep
  {
    /// <summary>No process</summary>
    None,
    /// <summary>To make bonus point.</summary>
    BonusSet,
    /// <summary>Produced bonus point decision.</summary>
    BounusGet,
    /// <summary>To make Total point.</summary>
    TotalSet,
    /// <summary>Produced Total point decision.</summary>
    TotalGet,
    /// <summary>Finish point getting.</summary>
    Finish,
    /// <summary>Waiting.</summary>
    Wait,
  }
}
