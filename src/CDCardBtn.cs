/*
 * Shows one card of the character dictionary list in one of three looks: hidden for an empty slot,
 * locked with the unknown name and disabled, or unlocked with the thumbnail from CDResourceManager
 * and the nickname. Pressing a card gives cardChID to the CharaDictionaryView found through the
 * MainCamera object's name, then asks it for that character's detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// キャラ図鑑のカードボタン. 取得済みならサムネイルと名前、未取得なら不明カードを表示し、
/// 押すとそのキャラの詳細を開く.
/// </summary>
public class CDCardBtn : UGUIMenuButton
{
	#region field
	/// <summary> 表示中キャラのID </summary>
	[HideInInspector]
	public int cardChID;
	/// <summary> 表示中キャラのマグマフラグ </summary>
	[HideInInspector]
	public int cardMGFlag;

	[SerializeField]
	private Image imgThumbnail;
	[SerializeField]
	private Text lblName;
	/// <summary> 未取得表示 </summary>
	[SerializeField]
	private GameObject lockPanel;

	private const string UNKNOWN_NAME = "？？？";
	#endregion

	#region override
	protected override void ActionDone()
	{
		CharaDictionaryView main = GameObject.Find("MainCamera").GetComponent<CharaDictionaryView>();
		main.selChID = cardChID;
		main.DictDisp.ActionSelBtn(CharaDictionaryDisp.CD_DICT_BTN_INFO, cardChID);
		Prepare();
	}
	#endregion

	#region public
	/// <summary>
	/// 空き枠: カードを表示しない
	/// </summary>
	public void HideCardPanel()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 未取得のキャラ: 不明カードを表示し、押せなくする
	/// </summary>
	public void Lock()
	{
		gameObject.SetActive(true);
		lockPanel.SetActive(true);
		imgThumbnail.enabled = false;
		lblName.text = UNKNOWN_NAME;
		// Lock sets IsEnable false and IsUsed true, and UnLock sets both back, so the same card
		// slot can be switched between characters.
		IsEnable = false;
		IsUsed = true;
	}

	/// <summary>
	/// 取得済みのキャラ: サムネイルと名前を表示する
	/// </summary>
	public void UnLock(Chara chara)
	{
		gameObject.SetActive(true);
		lockPanel.SetActive(false);
		imgThumbnail.sprite = CDResourceManager.Instance.GetThumbnailSprite(chara.id);
		imgThumbnail.enabled = true;
		lblName.text = chara.nickname;
		IsEnable = true;
		IsUsed = false;
	}
	#endregion
}
