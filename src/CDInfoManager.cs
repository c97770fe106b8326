/*
 * Fills the detail popup from the view's resCDDetail, which must already hold the answer when
 * Start runs. Start locks the scene's clickable objects, shows the load circle and starts loading
 * the detail bundles. Update polls IsDetailLoadFinished, then sets the card and SD sprites,
 * unlocks the objects, hides the circle and plays the unit voice. After that, the stand button
 * opens the standing picture and covers this popup with overrayImage, and the close button asks
 * the view to close it.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// キャラ図鑑の詳細ポップアップ. 名前・紹介文・カード画像を表示し、立ち絵ボタンで立ち絵ポップアップを、
/// 閉じるボタンでポップアップを閉じる.
/// </summary>
public class CDInfoManager : MonoBehaviour
{
	#region field
	/// <summary> 立ち絵を開く時のページ番号 </summary>
	[HideInInspector]
	public int clickPageIndex;

	/// <summary> 立ち絵表示中に詳細を覆う画像 </summary>
	[SerializeField]
	private Image overrayImage;
	[SerializeField]
	private Text lblName;
	[SerializeField]
	private Text lblProfile;
	[SerializeField]
	private Image imgCard;
	[SerializeField]
	private Image imgSD;
	[SerializeField]
	private UGUIMenuButton standBtn;
	[SerializeField]
	private UGUIMenuButton closeBtn;

	private CharaDictionaryView main;
	private bool isLoading;
	#endregion

	#region property
	public Image OverrayImage
	{
		get { return overrayImage; }
	}
	#endregion

	#region unity
	void Start()
	{
		main = GameObject.Find("MainCamera").GetComponent<CharaDictionaryView>();
		Detail detail = main.resCDDetail.detail;
		lblName.text = detail.nickname;
		lblProfile.text = detail.profile;
		overrayImage.enabled = false;

		// カード・SD・紹介ボイスのロード
		main.SetIsLockClickableObj(true);
		main.ShowLoadCircle();
		main.ResourceManager.LoadBundlesDetail(detail);
		isLoading = true;
	}

	void Update()
	{
		if (isLoading)
		{
			if (!main.ResourceManager.IsDetailLoadFinished(main.resCDDetail.detail))
			{
				return;
			}
			isLoading = false;
			imgCard.sprite = CDResourceManager.Instance.GetNormalSprite();
			imgSD.sprite = CDResourceManager.Instance.GetSDSprite();
			main.SetIsLockClickableObj(false);
			main.HideLoadCircle();
			Quarotor.Common.Audio.SoundManager.Instance.PlayVoice(CDResourceManager.Instance.GetUnitVoice());
			return;
		}
		// 立ち絵表示中
		if (overrayImage.enabled)
		{
			return;
		}
		if (standBtn.ClickAction())
		{
			clickPageIndex = 0;
			overrayImage.enabled = true;
			main.DictDisp.ActionSelBtn(CharaDictionaryDisp.CD_DICT_BTN_STAND, 0);
		}
		if (closeBtn.ClickAction())
		{
			main.DictDisp.ActionSelBtn(CharaDictionaryDisp.CD_DICT_BTN_CLOSE, 0);
		}
	}
	#endregion
}
