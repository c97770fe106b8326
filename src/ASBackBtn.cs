/*
 * Back button that reports its release to the AreaSelectView on the object named MainCamera and,
 * once its press animation ends, asks that view to go back. IsOn swaps between the on and off
 * sprites. While IsOn is true, hover handling and the back action are skipped. The view is looked
 * up once in Start. If the object or component is missing, the button still animates but nothing
 * is passed on.
 */
using UnityEngine;
using Quarotor.Unity3D;
using Quarotor.Common.GUI;

public class ASBackBtn : SpriteMenuButton
{
	#region Private field
	protected GameObject env;

	private AreaSelectView areaSelectView;

	/// <summary>
	/// 押された状態画像
	/// </summary>
	[SerializeField] Sprite onSprite;
	/// <summary>
	/// 戻っている状態画像
	/// </summary>
	[SerializeField] Sprite offSprite;
	/// <summary>
	/// 地図画面表示中か判断
	/// </summary>
	private bool isOn = false;
	#endregion
	
	/// <summary>
	/// ラベルの描画レイヤーを設定する（オーバーライド）
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	
	protected override void Start()
	{
		base.Start();

		#region AreaSelectViewへの参照
		// Lookup by object name; env stays null when no object named MainCamera exists.
		env = GameObject.Find("MainCamera");
		if(env != null)
		{
			areaSelectView = env.GetComponent<AreaSelectView>();
		}
		#endregion
	}

	/// <summary>
	/// プロパティ
	/// </summary>
	public bool IsOn
	{
		get { return isOn; }
		set {
				isOn = value;
				if (isOn) {
					// on画像(押されたまま)
					ButtonImage.sprite = onSprite;
					// Hides the overlay while the pressed sprite shows; the off branch leaves the
					// overlay alpha as it was.
					Color c = OverlaySprite.color;
					c.a = 0.0f;
					OverlaySprite.color = c;
				} else {
					// off画像(押されていない)
					ButtonImage.sprite = offSprite;
				}
			}
	}
	
	/// <summary>
	/// ボタンを離したとき（オーバーライド）
	/// </summary>
	protected override void OnClickUp()
	{
		// A disabled or already-used button neither notifies the view nor locks input.
		if( IsEnable == false || IsUsed == true ) {
			return;
		}

		if(areaSelectView != null)
		{
			areaSelectView.ClickUpBackBtn();
		}

		// Input on clickable objects is locked before the base release handling runs; nothing in
		// this class unlocks it.
		SetIsLockClickableObj( true );
		base.OnClickUp();
	}

	/// <summary>
	/// 演出終了
	/// </summary>
	protected override void ActionDone()
	{
		// While IsOn is true, DoBackView, Prepare and the pointer re-entry check are all skipped.
		if(isOn) return;
		if(areaSelectView != null)
		{
			areaSelectView.DoBackView();
		}
		
		base.Prepare();

		// 指が乗っていたらPointerEnterを発生させる
		if( IsPointerIn() ) {
			base.OnPointerEnter();
		}
	}

	/// <summary>
	/// ポインタオーバー
	/// </summary>
	protected override void OnPointerEnter()
	{
		if(!isOn) base.OnPointerEnter();
	}

	/// <summary>
	/// ポインタアウト
	/// </summary>
	protected override void OnPointerExit()
	{
		if(!isOn) base.OnPointerExit();
	}
}
