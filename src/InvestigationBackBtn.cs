/*
 * A sprite back button whose IsOn setter swaps between the two serialized sprites; pressing it
 * while off runs DoBackViewEff on the InvestigationView fetched from the main camera in Start,
 * then re-prepares the button.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class InvestigationBackBtn : SpriteMenuButton
{
	[SerializeField]
	private Sprite	onSprite;       // 戻る終了ボタン ON用画像
	[SerializeField]
	private Sprite	offSprite;      // 戻るボタン OFF用画像

	private bool	isOn;
	private InvestigationView main;
	
    protected override void Awake()
    {
		base.Awake();
		this.Label.GetComponent<Renderer>().sortingLayerName = "UI";
    }

	protected override void Start ()
	{
		base.Start();
		// メイン処理クラス取得
		main = Camera.main.gameObject.GetComponent<InvestigationView>();
	}
	
	public bool IsOn
	{
		get {return this.isOn;}
		set {
			isOn = value;
			if (value) {
				this.ButtonImage.sprite = onSprite;
				Color tempColor = this.OverlaySprite.color;
				// Zero alpha hides the overlay sprite while the button is on.
				tempColor.a = 0.0f;
				this.OverlaySprite.color = tempColor;
			} else {
				this.ButtonImage.sprite = offSprite;
			}
		}
	}

	protected override void ActionDone()
	{
		if (isOn) return;
		if (main != null) {
			main.DoBackViewEff();
		}
		base.Prepare();
		OnPointerEnter();
    }
}
