/*
 * Shows the player's record popup. Start posts a RecordListInfo request, hides the four content
 * panels and shows the loading panel, and Update then checks the network manager every frame. When
 * the request succeeds, the JSON response is deserialized into a RecordRoot, copied into the text
 * fields, and isAcceptedWWW is set. From then on, every frame grows the experience gauge and keeps
 * the panels active. Server and generic errors only hide the loading panel. The close button plays
 * the out animation, and FinishAnim reports 0 through PopUpActCallBack.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine.UI;

/// <summary>
/// 戦績情報クラス.
/// </summary>
public class RecordPopup : BasePopup
{
	// 戦績情報通信用ルートクラス.
	RecordRoot recordRoot;

	// クローズボタン.
    [SerializeField]
    UGUIMenuButton btnClose;

	[SerializeField]
	Text recordMyLv;

	[SerializeField]
	Text recordMyName;

	[SerializeField]
	Text recordMyCurrentExp;

	[SerializeField]
	Text recordMyNextExp;

	[SerializeField]
	Image recordExpCurrentGauge;

	[SerializeField]
	Image recordExpMaxGauge;

	[SerializeField]
	Image recordTitleIcon;

	[SerializeField]
	Text	recordTitleName;

	[SerializeField]
	Text	recordServerName;

	[SerializeField]
	Text	recordSortieWinCount;

	[SerializeField]
	Text	recordSortieTotalCount;

	[SerializeField]
	Text	recordManeuversWinCount;

	[SerializeField]
	Text	recordManeuversTotalCount;

	[SerializeField]
	Text	recordExpeditionWinCount;

	[SerializeField]
	Text	recordExpeditionTotalCount;

	[SerializeField]
	Text	recordMatMaxRecover;
	
	[SerializeField]
	Text	recordStoreCharacterCurrentCount;

	[SerializeField]
	Text	recordStoreCharacterLimitCount;

	[SerializeField]
	Text	recordStoreArmsCurrentCount;

	[SerializeField]
	Text	recordStoreArmsLimitCount;

	[SerializeField]
	Text	recordStoreUnitCount;

	[SerializeField]
	Text	recordStoreDevLv;
	
	[SerializeField]
	Text	recordStoreManifuctureLineCount;
	
	[SerializeField]
	Text	recordStoreRepairLineCount;
	
	/// <summary>
	/// Seconds added up by StretchGauge with Time.deltaTime, so it starts counting only once the
	/// gauge is drawn, which happens after a successful response; it sets the length of the
	/// one-second growth and the BlinkGauge alpha.
	/// </summary>
	float time = 0.0f;
	/// <summary>
	/// Becomes true only after a successful response is parsed; Update reads recordRoot only while
	/// this is set, so recordRoot is never read before it is assigned.
	/// </summary>
	bool isAcceptedWWW = false;

	void Start()
	{
        UAEventSender.SendViewCallEvent(this.GetType().FullName);

		// サーバーに戦績情報JSONを要求する.
        netManager.PostRequest(WWWDef.APIType.RecordListInfo, null);
		
		// クローズボタンを有効にする.
		btnClose.onClick = OnClickCloseButton;

		// 受信完了まで非表示にする.
		transform.Find("popup/popupPanelBG").gameObject.SetActive(false);
		// These paths must match the prefab hierarchy; Transform.Find returns null for a missing
		// path, and reading gameObject from null throws.
		transform.Find("popup/popupSubPanelPlayerInfo").gameObject.SetActive(false);
		transform.Find("popup/popupSubPanelWinInfo").gameObject.SetActive(false);
		transform.Find("popup/popupSubPanelOtherInfo").gameObject.SetActive(false);

		loadPanel.ShowUp(0);
	}

	void Update()
	{
		if (isAcceptedWWW)
		{
			float expPercent = 0.0f;
			// Guards the division against a next-level experience of 0, which leaves expPercent at
			// 0 and the gauge empty; for example, exp 300 with pl_lv_exp 1200 gives 0.25.
			if (recordRoot.result.pl_lv_exp != 0)
			{
				expPercent = (float)recordRoot.result.exp / (float)recordRoot.result.pl_lv_exp;
			}

			// Called on every frame after acceptance, so the gauge width keeps following the
			// growing time value.
			StretchGauge(recordExpCurrentGauge, recordExpMaxGauge, expPercent);
			
			transform.Find("popup/popupPanelBG").gameObject.SetActive(true);
			transform.Find("popup/popupSubPanelPlayerInfo").gameObject.SetActive(true);
			transform.Find("popup/popupSubPanelWinInfo").gameObject.SetActive(true);
			transform.Find("popup/popupSubPanelOtherInfo").gameObject.SetActive(true);
		} 
		
		if (netManager.WWWState == WWWDef.WWWState.Finish)
		{	
			// Both error results only close the loading panel; the content panels stay hidden, and
			// the close button wired in Start still works.
			if (netManager.Result == WWWDef.Result.SurverError)
			{
				loadPanel.Hide();
			}

			if (netManager.Result == WWWDef.Result.GenericError)
			{
				loadPanel.Hide();
			}

			if (netManager.Result == WWWDef.Result.Success)
			{
				// レスポンスを取得し、デシリアライズする.
				var responseStr = this.netManager.GetReponsJSON();
				// recordRoot is assigned before isAcceptedWWW is set, so the next Update's gauge
				// code can read result.
				this.recordRoot = JsonUtil.Deserialize<Quarotor.Common.Network.RecordRoot>(responseStr);
				
				// 情報をセットする
				this.SetRecordInfo(recordRoot);
			
				isAcceptedWWW = true;
				
				// ロード表示を閉じる.
				loadPanel.Hide();
			}
		}
	}

	/// <summary>
	/// ゲージを伸ばす.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="root">Root.</param>
	/// <param name="percent">Percent.</param>
	private void StretchGauge(Image target, Image root, float percent)
	{
		float MaxX = root.rectTransform.sizeDelta.x;
		float MaxY = root.rectTransform.sizeDelta.y;
		// Target width is the root gauge width times percent, capped at the full width when
		// percent exceeds 1; the height is always copied from the root.
		float stretchX = (float)MaxX * percent;

		if (percent > 1.0f)
		{
			stretchX = MaxX;
		} 
		
		// During the first second the width scales with elapsed time; for example, a root 400 wide
		// and percent 0.25 give a 100 target, so the width is 50 at 0.5 s and stays 100 after 1 s.
		time += Time.deltaTime;
		if (time <= 1.0f)
		{
			target.rectTransform.sizeDelta = new Vector2(time * stretchX, MaxY);
		}
		else
		{
			target.rectTransform.sizeDelta = new Vector2(stretchX, MaxY);
		}
	}
	

	/// <summary>
	/// ゲージを点滅させる.
	/// </summary>
	/// <param name="image">Image.</param>
	private void BlinkGauge(Image image)
	{
		float imgR = image.color.r;
		float imgG = image.color.g;
		float imgB = image.color.b;

		// The alpha follows the absolute sine of time, so it goes from 0 up to 1 and back every π
		// seconds. The RGB values are read from the passed image and applied to
		// recordExpCurrentGauge.
		float blinkAlpha = Mathf.Abs(Mathf.Sin(time));
		recordExpCurrentGauge.color = new Color(imgR, imgG, imgB, blinkAlpha);
	}

	/// <summary>
	/// 戦績情報をセットする.
	/// </summary>
	/// <param name="recRoot">Record root.</param>
	private void SetRecordInfo(RecordRoot recRoot)
	{
		// Copies each numeric field with ToString; name and title are assigned as they are.
		var record = recRoot.result;
		recordMyLv.text = record.lv.ToString();
		recordMyName.text = record.name;
		recordMyCurrentExp.text = record.exp.ToString();
		recordMyNextExp.text = record.pl_lv_exp.ToString();
		recordTitleName.text = record.title_name;

		recordSortieWinCount.text = record.sortie_win.ToString();
		recordSortieTotalCount.text = record.sortie_total.ToString();
		recordManeuversWinCount.text = record.maneuvers_win.ToString();
		recordManeuversTotalCount.text = record.maneuvers_total.ToString();
		recordExpeditionWinCount.text = record.expedition_win.ToString();
		recordExpeditionTotalCount.text = record.expecition_total.ToString();
		recordMatMaxRecover.text = record.mat_max.ToString();
		
		recordStoreCharacterCurrentCount.text = record.chara_count.ToString();
		recordStoreCharacterLimitCount.text = record.own_max_char.ToString();
		recordStoreArmsCurrentCount.text = record.arms_count.ToString();
		recordStoreArmsLimitCount.text = record.own_max_arms.ToString();
		recordStoreUnitCount.text = record.unit_count.ToString();
		recordStoreDevLv.text = record.tech_lv.ToString();
		recordStoreManifuctureLineCount.text = record.dev_count.ToString();
		recordStoreRepairLineCount.text = record.rep_count.ToString();
	}

	/// <summary>
	/// 閉じるアニメーションを行う.
	/// </summary>
	public void DisappearAnim()
	{
		Animator anim = GetComponent<Animator>();
		// The Animator on this object must contain a state with this exact name.
		anim.Play("RecordPopupOut");
	}

	/// <summary>
	/// 閉じるアニメーションがアウトした時のコールバック用.
	/// </summary>
	public void FinishAnim()
	{
		if (PopUpActCallBack != null)
		{
			// 0 is the only action code this popup reports.
			PopUpActCallBack(0);
		}
	}

	// クローズボタンを押したときのコールバック.
	void OnClickCloseButton(ClickableObj sender = null)
	{
		// The sender is the close button wired in Start; Prepare is called on it before the out
		// animation begins.
		var btn = sender as UGUIMenuButton;
		btn.Prepare();

		DisappearAnim();
	}
}
