/*
 * A home-screen information icon that works in one of two modes. StartUp attaches an
 * InfoTimerBase, links that timer back to this button so its finish callback receives it, and
 * shows the formatted remaining time, which Update refreshes every frame. StartOrder instead fills
 * in a name, a rate, a shortened detail and a type icon from an order record, and sets openTabNum.
 * The property getters find child components by name on first use and cache them.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 情報アイコンのクラス.
/// </summary>
public class TimeInfomationButton : UGUIMenuButton
{
	/// <summary>
	/// 情報タイマー.
	/// </summary>
	InfoTimerBase infoTimer;
	
	/// <summary>
	/// 時刻情報の表示テキスト.
	/// </summary>
	Text lblTime;
	
	/// <summary>
	/// フレーム.
	/// </summary>
	Image imgFrame;

	/// <summary>
	/// アイコンのイメージ.
	/// </summary>
	Image refIconImg = null;

	/// <summary>
	/// レートのテキスト.
	/// </summary>
	Text refRateTxt = null;

	/// <summary>
	/// 説明のテキスト.
	/// </summary>
	Text refInfoText = null;

	/// <summary>
	/// 遊撃名の名前テキスト.
	/// </summary>
	Text refOrderName = null;

	/// <summary>
	/// 遊撃かどうかのフラグ.
	/// </summary>
	bool isOrder = false;

	/// <summary>
	/// 移動すべきタブ番号.
	/// </summary>
	[HideInInspector]
	public int openTabNum;

	/// <summary>
	/// InfoTimer構造体を参照するためのプロパティ.
	/// </summary>
	/// <value>The info timer.</value>
	public InfoTimerBase InfoTimer
	{
		get
		{
			return infoTimer;
		}
	}
	
	/// <summary>
	/// 時刻情報の表示テキストを参照するプロパティ.
	/// </summary>
	/// <value>時刻情報の表示テキスト.</value>
	public Text LabelTime
	{
		get
		{
			// Lazy lookup used by every getter below; a missing child name makes FindChild return
			// null, and then GetComponent throws.
			if (lblTime== null)
			{
				lblTime = transform.FindChild("lblTime").GetComponent<Text>();
			}
			return lblTime;
		}
	}
	
	/// <summary>
	/// フレームを参照するプロパティ.
	/// </summary>
	/// <value>フレーム.</value>
	public Image ImageFrame
	{
		get
		{
			if (imgFrame == null)
			{
				imgFrame = transform.FindChild("imgFrame").GetComponent<Image>();
			}
			return imgFrame;
		}
	}

	/// <summary>
	/// アイコンのイメージを参照するプロパティ.
	/// </summary>
	/// <value>アイコンのイメージ.</value>
	public Image IconImg
	{
		get
		{
			if (refIconImg == null)
			{
				refIconImg = transform.FindChild("icon").GetComponent<Image>();
			}
			
			return refIconImg;
		}
	}

	/// <summary>
	/// レートのテキストを参照するプロパティ.
	/// </summary>
	/// <value>レートのテキスト.</value>
	public Text RateTxt
	{
		get
		{
			if (refRateTxt == null)
			{
				refRateTxt = transform.FindChild("rateText").GetComponent<Text>();
			}
			return refRateTxt;
		}
	}

	/// <summary>
	/// 説明のテキストを参照するプロパティ.
	/// </summary>
	/// <value>説明のテキスト.</value>
	public Text InfoText
	{
		get
		{
			if (refInfoText == null)
			{
				refInfoText = transform.FindChild("InfoLabel").GetComponent<Text>();
			}
			return refInfoText;
		}
	}

	/// <summary>
	/// 遊撃名のテキストを参照するプロパティ.
	/// </summary>
	/// <value>遊撃名のテキスト.</value>
	public Text OrderName
	{
		get
		{
			if (refOrderName == null)
			{
				refOrderName = transform.FindChild("Name").GetComponent<Text>();
			}
			return refOrderName;
		}
	}

	/// <summary>
	/// 情報の起動処理を行う.
	/// </summary>
	/// <param name="timer">情報タイプ.</param>
	public void StartUp(InfoTimerBase timer)
	{
		infoTimer = timer;
		
		// Filled in at once so the label isn't blank before the first Update.
		LabelTime.text = infoTimer.GetRemainTimeString();
		// The back link that InfoTimerBase.UpdateTimer passes to its callback when the countdown
		// ends.
		timer.TimerButton = this;
		isOrder = false;
	}

	/// <summary>
	/// 遊撃の情報の生成を行う.
	/// </summary>
	/// <param name="info">遊撃の情報.</param>
	public void StartOrder(Quarotor.Common.Network.HMOrderInfo info)
    {
		isOrder = true;

		// Order mode hides the time label and turns on the name, rate, icon and detail fields
		// instead.
		LabelTime.enabled = false;
		OrderName.enabled = true;
		OrderName.text = info.name;
		RateTxt.enabled = true;
		// The rate is shown with a percent sign, so 40 becomes "40%".
		RateTxt.text = info.rate + "%";
		IconImg.enabled = true;
		InfoText.enabled = true;

		//説明テキスト処理
		//溢れる場合は...
		if(info.detail.Length > 15)
		{
			// Details longer than 15 characters keep their first 14 plus an ellipsis, so 20
			// characters show as 15; a detail of exactly 15 characters is shown whole.
			InfoText.text = info.detail.Substring(0,14);
			InfoText.text += "…";
		}
		else
		{
			InfoText.text = info.detail;
		}

		// Types 0 to 3 choose the icon, its size and the tab (1, 2, 3 or 5); any other type leaves
		// the sprite and openTabNum unchanged.
		switch(info.type){
		case 0:
			IconImg.sprite = (Sprite)Resources.Load("Images/OrderListView/shirei_typeicon_main",typeof(Sprite));
			IconImg.GetComponent<RectTransform>().sizeDelta = HMDefine.MainIconSize;
			openTabNum = 1;
			break;
		case 1:
			IconImg.sprite = (Sprite)Resources.Load("Images/OrderListView/shirei_typeicon_daily",typeof(Sprite));
			IconImg.GetComponent<RectTransform>().sizeDelta = HMDefine.DailyIconSize;
			openTabNum = 2;
			break;
		case 2:
			IconImg.sprite = (Sprite)Resources.Load("Images/OrderListView/shirei_typeicon_weekly",typeof(Sprite));
			IconImg.GetComponent<RectTransform>().sizeDelta = HMDefine.WeeklyIconSize;
			openTabNum = 3;
			break;
		case 3:
			IconImg.sprite = (Sprite)Resources.Load("Images/OrderListView/shirei_typeicon_event",typeof(Sprite));
			IconImg.GetComponent<RectTransform>().sizeDelta = HMDefine.EventIconSize;
			openTabNum = 5;
			break;
		}
	}
	
	/// <summary>
	/// 親オブジェクトの更新処理.
	/// 時間情報を表示するテキストを更新する.
	/// 遊撃司令の場合は遷移のみ.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		
		// Order buttons skip the text update. Every other button reads infoTimer each frame, so
		// StartUp must have run before its first Update.
		if (isOrder)
		{
			// 遷移のみ.
		}
		else
		{
			// 残り時間を表示.
			LabelTime.text = infoTimer.GetRemainTimeString();
		}
	}
}
