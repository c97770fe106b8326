/*
 * Provides the "next" button of the battle result sequence. A press while off switches it on,
 * swaps to the on sprite, hides the overlay and sets the BattleResultView's brstat to
 * BATTLE_RESULT_STAT_NEXT so the sequence advances. While on, further presses and pointer enter
 * and exit are ignored until the caller sets IsOn back to false.
 */
using Quarotor.Common.GUI;
using UnityEngine;

/// <summary>
/// 次へボタンクラス
/// </summary>
public class BRNextBtn : SpriteMenuButton
{
  // 有効スプライト //
  [SerializeField]
  private Sprite onSprite;

  // 無効スプライト //
  [SerializeField]
  private Sprite offSprite;

  // 戦果データをいじるのにmain.resultDataを使いたかったので、作りました
  protected GameObject env;
  /// <summary>
  /// Found in Start by looking up the object's name, "MainCamera", not its tag. ActionDone uses it
  /// without a null check.
  /// </summary>
  private BattleResultView main;

  // ボタンがOnにされているかどうか
  private bool isOn;

  /// <summary>
  /// Awake
  /// </summary>
  protected override void Awake()
  {
    // Label comes from the base class, so base.Awake runs first, before its renderer is given the
    // "UI" sorting layer.
    base.Awake();
    // ラベルレンダラーのソーティングレイヤー指定
    Label.GetComponent<Renderer>().sortingLayerName = "UI";
  }

  /// <summary>
  /// Start
  /// </summary>
  protected override void Start()
  {
    base.Start();
    // 戦果データをいじるのにmain.resultDataを使いたかったので、作りました
    env = GameObject.Find("MainCamera");
    if (env != null)
    {
      main = env.GetComponent<BattleResultView>();
    }
  }

  /// <summary>
  /// ボタンがOnにされているかどうか
  /// </summary>
  public bool IsOn
  {
    get
    {
      return this.isOn;
    }
    set
    {
      this.isOn = value;

      // The setter only swaps visuals and stores the flag. It does not call ActionDone or change
      // brstat.
      if (this.isOn)
      {
        // ボタンを有効状態にする
        ButtonImage.sprite = onSprite;
        // Setting the overlay alpha to 0 clears any highlight when switching on. While on, the
        // pointer enter and exit handlers skip the base code.
        Color color = OverlaySprite.color;
        color.a = 0f;
        OverlaySprite.color = color;
      }
      else
      {
        // ボタンを無効状態にする
        ButtonImage.sprite = offSprite;
      }
    }
  }

  /// <summary>
  /// アクション処理を行ったとき
  /// </summary>
  protected override void ActionDone()
  {
    // ボタンがOnのときは処理を通さない
    if (this.isOn)
    {
      // Keeps a second press from setting NEXT again while the button is already on.
      return;
    }

    // このオブジェクトのフォーカスを解除
    isFocuce = false;

    // ボタンのステータス更新
    IsOn = !isOn;

    // ボタン押下時、シーケンスを次に進める
    main.brstat = BattleResultView.BATTLE_RESULT_STAT_NEXT;
  }

  /// <summary>
  /// ポインターがオブジェクトに入ったとき
  /// </summary>
  protected override void OnPointerEnter()
  {
    // ボタンがOnの時は呼び出さない
    if (isOn == false)
    {
      // 親クラスの実装処理を呼び出す
      base.OnPointerEnter();
    }
  }

  /// <summary>
  /// ポインターがオブジェクトから出たとき
  /// </summary>
  protected override void OnPointerExit()
  {
    // ボタンがOnの時は呼び出さない
    if (isOn == false)
    {
      // 親クラスの実装処理を呼び出す
      base.OnPointerExit();
    }
  }
}
