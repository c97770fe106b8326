/*
 * Shows the character dictionary as pages of card buttons, with tabs for all, wg, bg, ewg and mg
 * characters. Start builds one list per tab from the dictionary JSON, with a null slot for each
 * character whose state is negative, and creates the pager guide buttons. Update then alternates
 * between two modes. In loading mode, it steps once per frame through collecting the page's
 * characters, requesting their thumbnails, waiting for them and drawing the page. In idle mode, it
 * reads the prev, next, guide and tab buttons, and any of them restarts loading mode.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using System.Collections.Generic;

public class CDBaseManager : MonoBehaviour {

	private CharaDictionaryView refCharaDictionaryView;
	public CharaDictionaryView DictionaryView
	{
		get
		{
			if (refCharaDictionaryView == null)
			{
				refCharaDictionaryView = GameObject.Find("MainCamera").GetComponent<CharaDictionaryView>();
			}

			return refCharaDictionaryView;
		}
	}

	private RectTransform refActiveTab;
	private RectTransform ActiveTab
	{
		get
		{
			if (refActiveTab == null)
			{
				refActiveTab = transform.FindChild("CardPanel/Tabs/ActiveTab").GetComponent<RectTransform>();
			}
			return refActiveTab;
		}
	}

	[SerializeField]
	private CDSwitchTabBtn[] cdTabBtn;

	private UGUIMenuButton refBtnPrev;
	private UGUIMenuButton BtnPrev
	{
		get
		{
			if (refBtnPrev == null)
			{
				refBtnPrev = transform.FindChild("Pager/PagerPrevBtn").GetComponent<UGUIMenuButton>();
			}
			return refBtnPrev;
		}
	}
	private UGUIMenuButton refBtnNext;
	private UGUIMenuButton BtnNext
	{
		get
		{
			if (refBtnNext == null)
			{
				refBtnNext = transform.FindChild("Pager/PagerNextBtn").GetComponent<UGUIMenuButton>();
			}
			return refBtnNext;
		}
	}
	private PagerGuideBtn pagerGuideHeadBtn;
	private PagerGuideBtn pagerGuideTailBtn;

	private List<Chara> displayCharaList = new List<Chara>();
	private List<Chara> allCharaList = new List<Chara>();
	/// <summary>
	/// Each category list is pre-filled in Start with one null per character in that category, as
	/// counted in the JSON.
	/// </summary>
	private List<Chara> wgCharaList = new List<Chara>(10);
	private List<Chara> bgCharaList = new List<Chara>();
	private List<Chara> mgCharaList = new List<Chara>();
	private List<Chara> ewgCharaList = new List<Chara>();

	/// <summary>
	/// Tab numbers used throughout: 0 is all, 1 is wg, 2 is bg, 3 is ewg and 4 is mg. Any other
	/// number selects an empty list.
	/// </summary>
	private int currentTabNo = 0;
	/// <summary>
	/// PageUpdate first sets this to the last zero-based page index for ReloadButton. SetPagerGuide
	/// then replaces it with the page count, which ReloadPagerGuideBtn uses.
	/// </summary>
	private int maxPageNum;

	[SerializeField]
	private UnityEngine.GameObject MGTab;
	[SerializeField]
	private UnityEngine.GameObject MGLabel;

	[HideInInspector]
	public int pageIndex = 0;

	[SerializeField]
	private List<CDCardBtn> cardBtnList = new List<CDCardBtn>();

	private bool isResourceLoading;
	private CDDefine.CDResourceLoadStep rdlStep = CDDefine.CDResourceLoadStep.initData;
	private List<Chara> charaList = new List<Chara>();
	private bool isStart;
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
	public List<PagerGuideBtn> PagerGuideBtn
	{
		get
		{
			return pagerGuideBtn;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Tab numbers come from each button's position in the serialized cdTabBtn array.
		for (int i = 0; i < cdTabBtn.Length; i++)
		{
			cdTabBtn[i].CDPanelTabNo = i;
		}

		displayCharaList = DictionaryView.ReadWriteJSON().charas;
		Chara charaNull = null;
		for (int i = 0; i < DictionaryView.ReadWriteJSON().wg_num; i++)
		{
			wgCharaList.Add(charaNull);
		}
		for (int i = 0; i < DictionaryView.ReadWriteJSON().bg_num; i++)
		{
			bgCharaList.Add(charaNull);
		}
		for (int i = 0; i < DictionaryView.ReadWriteJSON().mg_num; i++)
		{
			mgCharaList.Add(charaNull);
		}
		for (int i = 0; i < DictionaryView.ReadWriteJSON().ew_num; i++)
		{
			ewgCharaList.Add(charaNull);
		}
		for (int i = 0; i < bgCharaList.Count + wgCharaList.Count + mgCharaList.Count + ewgCharaList.Count; i++)
		{
			allCharaList.Add(charaNull);
		}

		int countBGBtn = 0;
		int countWGBtn = 0;
		int countMGBtn = 0;
		int countEWGBtn = 0;
		int countAllBtn = 0;
		// Hidden characters (state below 0) only advance their category's counter and the all
		// counter, so their slots stay null and their cards show locked. The category and all
		// counters must not exceed the JSON totals, or the list indexers throw.
		for (int i = 0; i < displayCharaList.Count; i++)
		{
			if (displayCharaList[i].state < 0)
			{
				// Classification: kind 1 with mg_flg 0 goes to bg, kind 2 with mg_flg 0 goes to
				// wg, mg_flg 1 goes to mg, and mg_flg 2 goes to ewg. An entry matching none of
				// these still takes a slot in the all list.
				if (displayCharaList[i].kind == 1 && displayCharaList[i].mg_flg == 0)
				{
					countBGBtn++;
				}
				else if (displayCharaList[i].kind == 2 && displayCharaList[i].mg_flg == 0)
				{
					countWGBtn++;
				}
				else if (displayCharaList[i].mg_flg == 1)
				{
					countMGBtn++;
				}
				else if (displayCharaList[i].mg_flg == 2)
				{
					countEWGBtn++;
				}

				countAllBtn++;
			}
			else
			{

				if (displayCharaList[i].kind == 1 && displayCharaList[i].mg_flg == 0)
				{
					bgCharaList[countBGBtn] = displayCharaList[i];
					countBGBtn++;
				}
				else if (displayCharaList[i].kind == 2 && displayCharaList[i].mg_flg == 0)
				{
					wgCharaList[countWGBtn] = displayCharaList[i];
					countWGBtn++;
				}
				else if (displayCharaList[i].mg_flg == 1)
				{
					mgCharaList[countMGBtn] = displayCharaList[i];
					countMGBtn++;
				}
				else if (displayCharaList[i].mg_flg == 2)
				{
					ewgCharaList[countEWGBtn] = displayCharaList[i];
					countEWGBtn++;
				}

				allCharaList[countAllBtn] = displayCharaList[i];
				countAllBtn++;
			}

		}
		MakePagerGuide();

		isResourceLoading = true;

		rdlStep = CDDefine.CDResourceLoadStep.initData;

		isStart = true;

		// The mg tab and its label are hidden when the JSON reports no mg characters.
		if (DictionaryView.ReadWriteJSON().mg_num < 1)
		{
			MGTab.SetActive(false);
			MGLabel.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (!isStart)
		{
			return;
		}

		// While loading, all button input is ignored, and each rdlStep advances at most one step
		// per frame.
		if (isResourceLoading)
		{
			switch (rdlStep)
			{
				case CDDefine.CDResourceLoadStep.initData:

					// Input is locked and the load circle is shown until the receiveData step
					// undoes both.
					DictionaryView.SetIsLockClickableObj(true);
					DictionaryView.ShowLoadCircle();

					var displayCharaDataList = new List<Chara>();
					charaList = new List<Chara>();
					switch (currentTabNo)
					{
						case 0:
							displayCharaDataList = allCharaList;
							break;
						case 2:
							displayCharaDataList = bgCharaList;
							break;
						case 1:
							displayCharaDataList = wgCharaList;
							break;
						case 4:
							displayCharaDataList = mgCharaList;
							break;
						case 3:
							displayCharaDataList = ewgCharaList;
							break;
						default:
							break;
					}

					for (int i = 0; i < cardBtnList.Count; i++)
					{
						// Takes the current page's slice of the list, skipping null slots so that
						// only visible characters get thumbnails. With 10 card buttons, page 2
						// covers indices 20 to 29.
						if (pageIndex * cardBtnList.Count + i >= displayCharaDataList.Count)
						{
							break;
						}
						if (displayCharaDataList[pageIndex * cardBtnList.Count + i] == null)
						{
							continue;
						}

						Chara chara = displayCharaDataList[pageIndex * cardBtnList.Count + i];
						charaList.Add(chara);
					}

					rdlStep = CDDefine.CDResourceLoadStep.getData;
					break;

				case CDDefine.CDResourceLoadStep.getData:

					DictionaryView.ResourceManager.LoadBundlesThumbnail(charaList);

					rdlStep = CDDefine.CDResourceLoadStep.waitResponce;
					break;

				case CDDefine.CDResourceLoadStep.waitResponce:
					if (DictionaryView.ResourceManager.IsThumbnailLoadFinished(charaList))
					{
						rdlStep = CDDefine.CDResourceLoadStep.receiveData;
					}
					break;

				case CDDefine.CDResourceLoadStep.receiveData:
					isResourceLoading = false;
					PageUpdate(pageIndex);
					DictionaryView.SetIsLockClickableObj(false);
					DictionaryView.HideLoadCircle();
					break;
			}
		}
		else
		{
			if (BtnPrev.ClickAction())
			{
				pageIndex--;
				isResourceLoading = true;

				rdlStep = CDDefine.CDResourceLoadStep.initData;
			}

			if (BtnNext.ClickAction())
			{
				pageIndex++;
				isResourceLoading = true;

				rdlStep = CDDefine.CDResourceLoadStep.initData;
			}

			// A guide button click returns at once, so tab clicks are not read in that frame.
			if (pagerGuideHeadBtn.ClickAction())
			{
				PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
				return;
			}
			if (pagerGuideTailBtn.ClickAction())
			{
				PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
				return;
			}
			foreach (PagerGuideBtn chara in PagerGuideBtn)
			{
				if (chara.ClickAction())
				{
					PushPagerGuideBtn(chara.PageNo);
					return;
				}
			}


			foreach (CDSwitchTabBtn switchTabBtn in cdTabBtn)
			{
				if (switchTabBtn.ClickAction())
				{
					currentTabNo = switchTabBtn.CDPanelTabNo;
					pageIndex = 0;

					TabChange();
					// TabChange runs before loading restarts, so the active tab marker moves
					// immediately while the new page loads.
					isResourceLoading = true;
					rdlStep = CDDefine.CDResourceLoadStep.initData;
					break;
				}
			}
		}
	}

	private void PageUpdate(int page)
	{
		var displayCharaDataList = new List<Chara>();
		switch (currentTabNo)
		{
			case 0:
				displayCharaDataList = allCharaList;
				break;
			case 2:
				displayCharaDataList = bgCharaList;
				break;
			case 1:
				displayCharaDataList = wgCharaList;
				break;
			case 4:
				displayCharaDataList = mgCharaList;
				break;
			case 3:
				displayCharaDataList = ewgCharaList;
				break;
			default:
				break;
		}

		// Computes the last zero-based page index. With 10 buttons, 25 entries give 25/10=2, and 2
		// is kept because 25≠20. Exactly 20 entries give 2, reduced to 1. Zero entries give -1,
		// clamped to 0.
		maxPageNum = displayCharaDataList.Count / cardBtnList.Count;
		if (displayCharaDataList.Count == maxPageNum * cardBtnList.Count)
		{
			maxPageNum--;
			if (maxPageNum < 0)
			{
				maxPageNum = 0;
			}
		}

		// ReloadButton must run before SetPagerGuide overwrites maxPageNum with the page count.
		ReloadButton();
		SetPagerGuide(displayCharaDataList.Count, cardBtnList.Count, 5);

		for (int i = 0; i < cardBtnList.Count; i++)
		{
			// Slots past the end of the list hide their card, null slots show a locked card, and
			// all other slots unlock with the character's data.
			if (pageIndex * cardBtnList.Count + i >= displayCharaDataList.Count)
			{
				cardBtnList[i].HideCardPanel();
				continue;
			}

			if (displayCharaDataList[pageIndex * cardBtnList.Count + i] == null)
			{
				cardBtnList[i].Lock();
				continue;
			}

			cardBtnList[i].UnLock(displayCharaDataList[pageIndex * cardBtnList.Count + i]);
			cardBtnList[i].cardChID = displayCharaDataList[pageIndex * cardBtnList.Count + i].chid;
			cardBtnList[i].cardMGFlag = displayCharaDataList[pageIndex * cardBtnList.Count + i].mg_flg;

		}
		ReloadPagerGuideBtn();
	}

	private void TabChange()
	{
		switch (currentTabNo)
		{
			case 0:
				ActiveTab.transform.localPosition = CDDefine.CDTabAllPos;
				break;
			case 2:
				ActiveTab.transform.localPosition = CDDefine.CDTabBGPos;
				break;
			case 1:
				ActiveTab.transform.localPosition = CDDefine.CDTabWGPos;
				break;
			case 4:
				ActiveTab.transform.localPosition = CDDefine.CDTabMGPos;
				break;
			case 3:
				ActiveTab.transform.localPosition = CDDefine.CDTabEWGPos;
				break;
			default:
				break;
		}

	}

	private void ReloadButton()
	{
		if (pageIndex == 0)
		{
			// On the first page, prev is disabled. On the last page, as compared against the
			// zero-based index, next is disabled.
			BtnPrev.IsEnable = false;
			BtnPrev.IsUsed = true;
		}
		else
		{
			BtnPrev.IsEnable = true;
			BtnPrev.IsUsed = false;
		}

		if (pageIndex == maxPageNum)
		{
			BtnNext.IsEnable = false;
			BtnNext.IsUsed = true;
		}
		else
		{
			BtnNext.IsEnable = true;
			BtnNext.IsUsed = false;
		}
	}

	private const float PAGERGUIDE_START_X = -87;
	private const float PAGERGUIDE_START_Y = -1.65f;
	private const float PAGERGUIDE_START_X_GAP = 43;
	public void MakePagerGuide()
	{
		// Creates five numbered guide buttons 43 units apart, at x = -87, -44, -1, 42 and 85, plus
		// head and tail buttons at x = -130 and 128. All start hidden until SetPagerGuide and
		// ReloadPagerGuideBtn show them.
		int pagetNum = 5;
		GameObject parentObj = gameObject.transform.FindChild("Pager").gameObject;
		for (int i = 0; i < pagetNum; i++)
		{
			PagerGuideBtn pgb = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
			pgb.transform.SetParent(parentObj.transform);
			pgb.transform.localScale = Vector3.one;
			pgb.transform.localPosition = new Vector3(PAGERGUIDE_START_X + PAGERGUIDE_START_X_GAP * i, PAGERGUIDE_START_Y, 0.0f);
			pgb.gameObject.SetActive(false);
			pagerGuideBtn.Add(pgb);
		}

		pagerGuideHeadBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideHeadBtn.transform.SetParent(parentObj.transform);
		pagerGuideHeadBtn.transform.localScale = Vector3.one;
		pagerGuideHeadBtn.transform.localPosition = new Vector3(-130, PAGERGUIDE_START_Y, 0.0f);
		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
		pagerGuideHeadBtn.gameObject.SetActive(false);
		pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];

		pagerGuideTailBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideTailBtn.transform.SetParent(parentObj.transform);
		pagerGuideTailBtn.transform.localScale = Vector3.one;
		pagerGuideTailBtn.transform.localPosition = new Vector3(128, PAGERGUIDE_START_Y, 0.0f);
		// maxPageNum is still 0 when Start calls this method, so this PageNo holds only until
		// SetPagerGuide sets it again.
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPageNum - 1;
		pagerGuideTailBtn.gameObject.SetActive(false);
		pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
	}


	public void SetPagerGuide(int dataNum, int listMax, int guideMax)
	{
		// Page count, at least 1. For example, 25 entries over 10 buttons give ceil(2.5)=3.
		maxPageNum = (int)Mathf.Ceil(dataNum / (float)listMax);
		if (maxPageNum < 1)
		{
			maxPageNum = 1;
		}

		// Shows the first min(5, page count) guide buttons, numbered from 0, and hides the rest.
		int pageNum = 5;
		if (maxPageNum < pageNum)
		{
			pageNum = maxPageNum;
		}
		for (int i = 0; i < pagerGuideBtn.Count; i++)
		{
			if (i < pageNum)
			{
				pagerGuideBtn[i].gameObject.GetComponent<PagerGuideBtn>().PageNo = i;
				pagerGuideBtn[i].gameObject.SetActive(true);
			}
			else
			{
				pagerGuideBtn[i].gameObject.SetActive(false);
			}
		}
		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPageNum - 1;
	}

	public void PushPagerGuideBtn(int pageNo)
	{
		pageIndex = pageNo;
		isResourceLoading = true;
		rdlStep = CDDefine.CDResourceLoadStep.initData;
	}

	private void ReloadPagerGuideBtn()
	{
		int headNum = 0;
		bool isReLoad = false;

		// The head and tail jump buttons appear only with more than five pages, and only when the
		// current page is more than two pages from that end.
		if (pageIndex > 2 && maxPageNum > 5)
		{
			pagerGuideHeadBtn.gameObject.SetActive(true);
		}
		else
		{
			pagerGuideHeadBtn.gameObject.SetActive(false);
		}
		if ((maxPageNum - 1 - pageIndex) > 2 && maxPageNum > 5)
		{
			pagerGuideTailBtn.gameObject.SetActive(true);
		}
		else
		{
			pagerGuideTailBtn.gameObject.SetActive(false);
		}

		// With more than five pages, the window of five numbers is centered on the current page
		// and clamped at both ends. For example, with 8 pages, page 4 shows 2–6, page 1 shows 0–4,
		// and pages 6 and 7 both show 3–7. With five pages or fewer, the numbering from
		// SetPagerGuide is kept.
		if (maxPageNum > 5)
		{
			if (pageIndex == 0)
			{
				headNum = 0;
				isReLoad = true;
			}
			if (pageIndex == maxPageNum - 1)
			{
				headNum = pageIndex - 4;
				isReLoad = true;
			}
			if (pageIndex > 0 && maxPageNum - 1 - pageIndex > 0)
			{
				isReLoad = true;
				headNum = pageIndex - 2;
				if (pageIndex == 1)
				{
					headNum = pageIndex - 1;
				}
				if (maxPageNum - 1 - pageIndex == 1)
				{
					headNum = pageIndex - 3;
				}
			}
		}

		if (isReLoad)
		{
			foreach (PagerGuideBtn chara in PagerGuideBtn)
			{
				chara.PageNo = headNum;
				headNum++;
			}
		}

		// Color index 1 marks the current page and index 0 marks the others. The head and tail
		// buttons keep index 2.
		foreach (PagerGuideBtn chara in PagerGuideBtn)
		{
			if (chara.PageNo == pageIndex)
			{
				chara.PagerColor = UODef.UnitAllPagerColor[1];
			}
			else
			{
				chara.PagerColor = UODef.UnitAllPagerColor[0];
			}
		}
	}
}
