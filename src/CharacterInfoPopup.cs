/*
 * Shows a detail popup for one character: each Init overload, Reload or page change sends a
 * CharacterInfo request for a character id, and on success the deserialized member is stored in
 * selectedUnit. Update then runs a phase machine. PreLoadImageData steps the asset-bundle preload
 * for that member. PrepareData fills labels, gauges, radar chart and equipment slots and plays the
 * unit's voice. UnitDetailpopup polls the close, next and previous buttons, where next and
 * previous walk the filtered detail list by charaIdx and re-request. Closing plays the out
 * animation, and AnimationEnd_UnitDetailPopupOut hands control to a registered callback or to a
 * scene-specific owner found by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharacterInfoPopup : BaseView
{
	/// <summary>
	/// ユニット詳細ポップアップ.
	/// </summary>
	public const string UnitDetailPrefabPath = "Prefabs/Common/Popup/CharacterInfoPopup";

	private WWWDef.APIType api;

	/// <summary>
	/// ポップアップクローズ時のコールバック.
	/// </summary>
	protected PopupCloseCallBack PopUpActCallBack = null;

	/// <summary>
	/// Resolved lazily through BtnLockManager; read it through that property, since this field
	/// stays null until first access.
	/// </summary>
	private UnitOrganizationBtnLockManager btnLockManager;

    private UnitDetailResourceManager unitDetailResources;

	private Transform transPopupRoot;

	#region SerializeField

	[Header("Button")]
	[SerializeField]
	private UGUIMenuButton btnPopupClose;
    [SerializeField]
    private UGUIMenuButton btnStand;
	[SerializeField]
	private UGUIMenuButton btnNext;
	[SerializeField]
	private UGUIMenuButton btnPrev;
    [SerializeField]
    private RadioButtonObj btnTabPower;
    [SerializeField]
    private RadioButtonObj btnTabStatus;

	/// <summary>
	/// Slot type per equipment position, filled from the comma-separated equip_slot in
	/// SetEquipList; it holds seven entries, so equipList must not contain more objects than that.
	/// </summary>
	private int[] slotType = new int[7];
	/// <summary>
	/// 装備アイテムのオブジェクトリスト.
	/// </summary>
	[SerializeField]
	List<UnitDetailEquipObj> equipList = new List<UnitDetailEquipObj>();

	[Header("Character")]
	[SerializeField]
	private Text lblName;
	[SerializeField]
	private Text lblLevel;
	[SerializeField]
	private Image imgChara;
    [SerializeField]
    private Image charaKind;
	[SerializeField]
	private Image imgStatus;
    [SerializeField]
    private Image imgStriker;
	[Space(10)]
	[SerializeField]
	private Text lblLove;
	[SerializeField]
	private Text lblLoveInfo;
	[Space(5)]
	[SerializeField]
    private Image imgUnitClass;
	[Space(5)]
	[SerializeField]
    private HpBarCtrl expBar;
	[SerializeField]
	private Text lblExp;
	[Space(5)]
    [SerializeField]
    private HpBarCtrl hpBar;
    [SerializeField]
    private Text lblHP;
	[Space(10)]
	[SerializeField]
	private Text prmSkillNameVal;
	[SerializeField]
	private Text prmSkillEffVal;
    [SerializeField]
    private Text prmSkillHeader;

	[Header("Status")]
	[SerializeField]
	private StatusAreaPanel statusPanel;
	[SerializeField]
	private Text lblCostFuel;
	[SerializeField]
	private Text lblCostAmm;
    [SerializeField]
    private GameObject goStatus;
    [SerializeField]
    private GameObject goPower;
    [SerializeField]
    private RaderChart raderChart;
    [Space(10)]
    [SerializeField]
    private Text txtSpUnitCaution;
	#endregion

	/// <summary>
	/// 今の動作状態.
	/// </summary>
	ViewPhase currentViewPhase;
	ViewPhase currentViewPhaseBackup;

	/// <summary>
	/// クローズフラグ.
	/// </summary>
	private bool isClose = false;

	/// <summary>
	/// このウィンドウのAnimator.
	/// </summary>
	private Animator animator;

	/// <summary>
	/// 表示中のキャラクター情報.
	/// </summary>
	private BattalionMember selectedUnit;

	/// <summary>
	/// 装備の部位.
	/// </summary>
	private int selectedSlotIdx;

	/// <summary>
	/// 外した装備UID.
	/// </summary>
	private int selectedEquipmentUid;

	//---Popups-.
	/// <summary>
	/// ポップアップ.
	/// </summary>
	private GameObject popup;

	//---Struct---.
	private SHPItem refItem;
    /// <summary>
    /// Index into refItem.detail of the character being shown; refItem is set only by
    /// Init(SHPItem), so paging and Reload depend on that overload having run.
    /// </summary>
    private int charaIdx = 0;

	#region _パブリックメソッド_

	/// <summary>
	/// ポップアップのクローズ時に呼び出されるコールバックを登録.
	/// </summary>
	/// <param name="callback"></param>
	public void CallBackPopupClose(PopupCloseCallBack callback)
	{
		PopUpActCallBack = callback;
	}

	/// <summary>
	/// ユニット編成ボタンのロックマネージャー.
	/// </summary>
	/// <value>The button lock manager.</value>
    private UnitOrganizationBtnLockManager BtnLockManager
	{
		get
		{
			// Looked up on the same GameObject and cached; if the component is missing the field
			// stays null and the lookup repeats on every access.
			if (btnLockManager == null) {
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}

    public UnitDetailResourceManager UnitDetailResources
    {
        get
        {
            if (unitDetailResources == null)
            {
                unitDetailResources = GetComponent<UnitDetailResourceManager>();
            }
            return unitDetailResources;
        }
    }

	public Transform TransPopupRoot
	{
		get
		{
			if (transPopupRoot == null)
			{
				// Default root when none was assigned: the Canvas under the UnitOrganizationView
				// object, found by hierarchy path; assigning through the setter skips this search.
				transPopupRoot = GameObject.Find ("UnitOrganizationView/Canvas").transform;
			}

			return transPopupRoot;
		}
		set
		{
			transPopupRoot = value;
		}
	}

	/// <summary>
	/// 実行中のフェーズの種類.
	/// </summary>
	/// <value>The current view phase.</value>
	public ViewPhase CurrentViewPhase
	{
		get{ return this.currentViewPhase; }
	}

	/// <summary>
	/// ポップアップが閉じたかどうか.
	/// </summary>
	/// <value><c>true</c> if is close; otherwise, <c>false</c>.</value>
	public bool IsClose
	{
		get{ return this.isClose; }
		set{ this.isClose = value; }
	}

	/// <summary>
	/// Bm情報.
	/// </summary>
	/// <value>The sel member.</value>
	public BattalionMember SelectedUnit
	{
		get{ return selectedUnit; }
	}

	#endregion

    #region _毎フレーム実行される_
    void OnDestroy()
    {
        // Asks Unity to release loaded assets that nothing references any more once this popup is
        // destroyed.
        Resources.UnloadUnusedAssets();
    }
    //初期化.
    void Start()
    {
        UAEventSender.SendViewCallEvent(this.GetType().FullName);
        //---Animator.
        animator = GetComponent<Animator>();

        // 状態の初期化.
        currentViewPhase = ViewPhase.None;

        //---ステータスタブ.
        if (btnTabStatus != null)
        {
            // The status tab starts selected, matching the SwitchStatusArea(Status) call at the
            // end of Start.
            btnTabStatus.onClick = OnClickTab;
            btnTabStatus.isSelect = true;
            btnTabStatus.IsUsed = true;
        }

        //---戦力タブ.
        if (btnTabPower != null)
        {
            // Both tabs share OnClickTab, which reads the clicked tab's TagNo to choose the area.
            btnTabPower.onClick = OnClickTab;
        }

        if (btnStand != null)
        {
            btnStand.onClick = OnClickStandDisp;
        }

        this.SwitchStatusArea(StatusAreaState.Status);
    }

	public void Init(SHPItem item)
	{
		if (item == null)
        {
			return;
		}

        // Works on a clone whose detail array is replaced by the filtered list, so charaIdx
        // indexes only kind-5, non-material entries with unique cids.
        this.refItem = item.Clone();
        this.refItem.detail = this.ExtractAvailableDetail(this.refItem).ToArray();

		IsClose = false;
		SetButtonsLock();
        // Needs at least one detail to survive the filter; charaIdx is not reset here and keeps
        // its current value.
        StartCoroutine(WaitForRequest(this.refItem.detail[charaIdx].cid));	//---リクエスト送信処理
	}

	/// <summary>
	/// Single-character entry point: refItem is not touched, so on a fresh popup both page buttons
	/// end up hidden.
	/// </summary>
	public void Init(SHPItemDetail detail)
	{
        if (detail == null)
        {
            return;
        }

		SetButtonsLock();
        StartCoroutine(WaitForRequest(detail.cid));	//---リクエスト送信処理
	}

	public void Init(BattalionMember member)
	{
        if (member == null)
        {
            return;
        }

		SetButtonsLock();
        StartCoroutine(WaitForRequest(member.cid));	//---リクエスト送信処理
	}

    public void Init(int charaID)
    {
        SetButtonsLock();
        StartCoroutine(this.WaitForRequest(charaID));  //---リクエスト送信処理
    }

	public void Reload()
	{
		IsClose = false;
		SetButtonsLock();
        // Re-requests the character at charaIdx; needs refItem, so it works only after
        // Init(SHPItem).
        StartCoroutine(WaitForRequest(this.refItem.detail[this.charaIdx].cid));	//---リクエスト送信処理
	}

    private void ReloadPage()
    {
        IsClose = false;
        SetButtonsLock();
        StartCoroutine(WaitForRequest(this.refItem.detail[this.charaIdx].cid));	//---リクエスト送信処理
    }

    private List<SHPItemDetail> ExtractAvailableDetail(SHPItem item)
	{
        List<SHPItemDetail> details = new List<SHPItemDetail>();

		// 取得可能な物だけにフィルタ
		foreach (var d in item.detail)
        {
            // Keeps only entries whose kind is 5.
            if (d.kind != 5)
            {
                continue;
            }
            // Drops entries whose img_cid UODef reports as remodeling material.
            if (UODef.IsRemodelingMaterialUnit(d.img_cid))
            {
                continue;
            }
            // Keeps the first entry per cid; for example cids 10, 10, 12, all of kind 5, give 10
            // and 12.
            if (details.Find((SHPItemDetail i) => { return i.cid == d.cid; }) != null)
            {
                continue;
            }

            details.Add(d);
        }

        return details;
	}

    private IEnumerator WaitForRequest(int cid)
    {
        // The load panel stays up while the request runs and is hidden on every exit path below.
        loadPanel.ShowUp(0f);
        //---データの送信
        CharacterInfoRequestParam param = new CharacterInfoRequestParam();
        param.cid = cid;
        // The loop below polls netManager's state each frame until it leaves Connecting.
        netManager.PostRequest(WWWDef.APIType.CharacterInfo, param);

        //---通信終了まで待つ
        while (netManager.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }

        // 通信結果の判定
        switch (netManager.Result)
        {
            //---Success
            case WWWDef.Result.Success:
                // Waits for SuccessResponse, which fills selectedUnit before the phase change at
                // the end of this coroutine.
                yield return SuccessResponse();
                break;
            //---TimeOut
            case WWWDef.Result.TimeOut:
                // On timeout or any other failure selectedUnit is left as it was and the popup
                // goes straight to Finish, which plays the close animation.
                yield return ErrorResponse();
                loadPanel.Hide(0f);
                currentViewPhase = ViewPhase.Finish;
                yield break;
            //---SurverError (and an HTTP error or maintenance)
            case WWWDef.Result.SurverError:
            default:
                yield return ErrorResponse();
                loadPanel.Hide(0f);
                currentViewPhase = ViewPhase.Finish;
                yield break;
        }
        loadPanel.Hide(0f);

        // Resetting resourceLoadStep to GetData makes the following Update frames run
        // UpdateResourceLoadingPhase from its first step for the new selectedUnit.
        currentViewPhase = ViewPhase.PreLoadImageData;
        resourceLoadStep = ResourceLoadStep.GetData;
    }

    //---Success
    private IEnumerator SuccessResponse()
    {
        //---messageの取得
        string resJsonString = netManager.GetReponsJSON();

        // The response JSON carries the member under info, which JsonUtil writes through the info
        // property.
        CharacterInfoResponseParam charaInfo = JsonUtil.Deserialize<CharacterInfoResponseParam>(resJsonString);

        selectedUnit = charaInfo.info;

        yield break;
    }

    //---Error
    private IEnumerator ErrorResponse()
    {
        yield break;
    }

	//---スロットの設定.
	private void SetButtonsLock()
    {
        if (this.refItem != null)
        {
            // Next shows only if another entry follows charaIdx: with 3 entries, charaIdx 1 shows
            // it and charaIdx 2 hides it.
            btnNext.gameObject.SetActive(charaIdx < this.refItem.detail.Length - 1);
        }
        else
        {
            btnNext.gameObject.SetActive(false);
        }

        // Previous shows for any index above 0.
        btnPrev.gameObject.SetActive(charaIdx > 0);
	}

	//---アイテムをセットするボタンを全て非アクティブに.
	private void SetEquipBtnInactiveAll()
    {
		foreach (UnitDetailEquipObj itemObj in equipList)
        {
			// Hides each slot's ListBtn child, and its btRelease child when that is active, so the
			// popup only displays equipment; FindChild needs both children to exist on every slot.
			itemObj.transform.FindChild("ListBtn").gameObject.SetActive(false);
			//---入れ替えボタン.
			if (itemObj.transform.FindChild("btRelease").gameObject.activeSelf)
            {
				itemObj.transform.FindChild("btRelease").gameObject.SetActive(false);
			}
		}
	}

    #region タブ
    private void OnClickTab(ClickableObj sender)
    {
        // TagNo is cast straight to StatusAreaState, so tag 0 selects Status and tag 1 selects
        // Power.
        this.SwitchStatusArea((StatusAreaState)(sender as RadioButtonObj).TagNo);
    }
    #endregion

    #region 立ち絵
    private void OnClickStandDisp(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        // OpenStandPopup switches to the StandPopup phase, which Update does nothing for; the lock
        // on all buttons stays until ClosePopup undoes both.
        this.OpenStandPopup();
        BtnLockManager.SetLockAll(true);
    }
    #endregion
    #endregion


    #region _常にコルーチンで動く_

		//毎フレーム行われる処理.
	void Update()
    {
        // Phase flow after a successful request: PreLoadImageData, then PrepareData, then
        // UnitDetailpopup; a close moves on to Finish and then FinishWait.
        switch (currentViewPhase)
        {
		//---何もしていない.
		case ViewPhase.None:
			break;
		//---ポップアップ表示.
		case ViewPhase.PopupIn:
            // Moves on to the preload without waiting.
            currentViewPhase = ViewPhase.PreLoadImageData;
			break;
		//---画像を読み込んでいる.
        case ViewPhase.PreLoadImageData:
                // Spans several frames: one to start the preload, polling until it finishes, then
                // one frame at End before it returns true.
                if (this.UpdateResourceLoadingPhase())
                {
                    currentViewPhase = ViewPhase.PrepareData;
                }
			break;
                //---ユニット詳細データを代入反映
        case ViewPhase.PrepareData:
                // Runs once per loaded character: fills the UI and plays the voice, then moves to
                // waiting for input.
                this.ReloadUnitDetail();
                soundManager.PlayVoice(UnitDetailResourceManager.Instance.GetUnitVoice());
                currentViewPhase = ViewPhase.UnitDetailpopup;
                break;
		//---攻撃仕様のPhaseのため無し.

		//---タップ監視ポップアップ
		case ViewPhase.UnitDetailpopup:
			BtnLockManager.CheckIsBlink();

			// 閉じるボタンが押された.
			if (btnPopupClose.ClickAction())
            {
                //---ポップアップ終了Phaseへ
                currentViewPhase = ViewPhase.Finish;
				return;
            }
			// 次へが押された.
			else if(btnNext.ClickAction())
            {
                // Steps only while another entry exists; ReloadPage then sends a new request,
                // which brings the phase back through the preload.
                if (this.refItem.detail.Length > charaIdx + 1)
                {
                    this.charaIdx++;
					this.ReloadPage();
				}

				return;
			}
			// 前へが押された.
			else if(btnPrev.ClickAction())
            {
                if (this.charaIdx - 1 >= 0)
                {
                    this.charaIdx--;
					this.ReloadPage();
				}

				return;
			}
			break;

		case ViewPhase.Finish:
			//---ポップアップが閉じる
			animator.Play("UnitDetailPopupOut");
			break;
		case ViewPhase.FinishWait:
			// Remains in this phase and keeps IsClose true for callers that poll it.
			IsClose = true;
			break;
		}
	}

    #endregion

    #region _プライベートメソッド_
    //装備アイテムの設定.
    private void SetEquipList ()
    {
		// equip_slot is a comma-separated list of integers; int.Parse throws on a non-numeric
		// entry, entries past the seventh are ignored, and positions the string doesn't reach keep
		// their previous values, zero on first use.
		string[] equip_slot = selectedUnit.equip_slot.Split(new char[]{','});
		int j = 0;
		foreach(string s in equip_slot)
        {
            if (j < slotType.Length)
            {
                slotType[j] = int.Parse(s);
            }

            j++;
		}

		int i = 0;
		foreach(UnitDetailEquipObj ItemObj in equipList)
        {
			// Slot objects are numbered from 1; each gets its parsed slot type and the unit kind
			// shifted to start at 0.
			ItemObj.Init(i + 1, slotType[i], selectedUnit.kind - 1);
			i++;
		}

		// 装備情報を表示.
		foreach(BattalionUnit_Equip_Arms equip in selectedUnit.equip_arms)
        {
            // idx is the 1-based slot position and 0 means not placed; for example idx 2 fills
            // equipList[1].
            if (equip.idx > 0)
            {
                equipList[equip.idx - 1].SetEquipData(equip);
			}
		}

		// For kind 1 units only the first vehicle is shown, copied into the arms type and placed
		// in the fourth slot.
		if (selectedUnit.kind - 1 == 0 && selectedUnit.equip_vhc.Count > 0)
        {
			BattalionUnit_Equip_Arms vEquip = new BattalionUnit_Equip_Arms();
			vEquip.uid = selectedUnit.equip_vhc[0].uid;
			vEquip.vid = selectedUnit.equip_vhc[0].vid;
			vEquip.name = selectedUnit.equip_vhc[0].name;
			vEquip.kind = selectedUnit.equip_vhc[0].kind;
			vEquip.cls = selectedUnit.equip_vhc[0].cls;
			vEquip.cost_fuel = selectedUnit.equip_vhc[0].cost_fuel;
			vEquip.move = selectedUnit.equip_vhc[0].move;
			vEquip.add_def = selectedUnit.equip_vhc[0].add_def;
			vEquip.add_avo = selectedUnit.equip_vhc[0].add_avo;
			vEquip.add_exh_amn = selectedUnit.equip_vhc[0].add_exh_amn;
			vEquip.add_slot = selectedUnit.equip_vhc[0].add_slot;
			vEquip.eq_flg = selectedUnit.equip_vhc[0].eq_flg;
			vEquip.eq_uid = selectedUnit.equip_vhc[0].eq_uid;

			this.equipList[3].SetEquipData(vEquip);
		}

		// Kind 2 units show armor entries by their idx; there is no idx > 0 check here, so each
		// armor entry needs an idx of at least 1.
		if (selectedUnit.kind - 1 == 1)
        {
			foreach(BattalionUnit_Equip_Armored arm in selectedUnit.equip_arm)
            {
				BattalionUnit_Equip_Arms equip = new BattalionUnit_Equip_Arms();
				equip.uid = arm.uid;
				equip.aid = arm.aid;
				equip.name = arm.name;
				equip.cost_fuel = arm.cost_fuel;
				equip.add_def = arm.add_def;
				equip.add_avo = arm.add_avo;
				equip.eff_kind = arm.eff_kind;
				equip.eff_val1 = arm.eff_val1;
				equip.eff_val2 = arm.eff_val2;
				equip.eff_val3 = arm.eff_val3;
				equip.vanish = arm.vanish;
				equip.rpa_stl = arm.rpa_stl;
				equip.eq_flg = arm.eq_flg;
				equip.eq_uid = arm.eq_uid;
				equip.info = arm.info;
				equip.idx = arm.idx;

				this.equipList[equip.idx - 1].SetEquipData(equip);
			}
		}

		// Items reuse the arms display type with iid carried in aid, and their slot object is
		// activated before it is filled.
		foreach(BattalionUnit_Equip_Item item in selectedUnit.equip_itm)
        {
			if (item.idx > 0)
            {
				BattalionUnit_Equip_Arms equip = new BattalionUnit_Equip_Arms();
				equip.uid = item.uid;
				equip.aid = item.iid;
				equip.name = item.name;
				equip.img = item.img;
				equip.kind = item.kind;
				equip.eff_val1 = item.eff_val1;
				equip.eff_val2 = item.eff_val2;
				equip.eff_val3 = item.eff_val3;
				equip.idx = item.idx;
				equip.info = item.info;
				equipList[item.idx - 1].CashGameObject.SetActive(true);
				equipList[item.idx - 1].SetEquipData(equip);
			}
		}
	}

    //---ユニット詳細の設定.
    public void SetUnitDetail()
    {
        //---出撃可否.
        if (imgStriker != null)
        {
            imgStriker.enabled = selectedUnit.striker != 0 ? true : false;
        }

        //---キャラ絵.
        imgChara.sprite = UnitDetailResourceManager.Instance.GetCharaCard(this.SelectedUnit);
		imgChara.enabled = true;

		//---状態イメージ.
		imgStatus.sprite = Resources.Load<Sprite>(UnitDef.GetUnitStateIconPath(this.SelectedUnit.state));
		// Hidden when nothing loads from the state's icon path, so no empty image is shown.
		imgStatus.enabled = imgStatus.sprite == null ? false : true;

		//---State情報.
        lblName.text = selectedUnit.nickname;
		lblLevel.text = string.Format("Lv.{0}", this.selectedUnit.lv);
        // --ステータス
		this.statusPanel.SetStatus(this.selectedUnit);

		// --装備ステータス
        lblCostFuel.text = selectedUnit.cost_fel.ToString();
        lblCostAmm.text = selectedUnit.cost_amn.ToString();

		//---経験値まで　exp_max - exp.
		int nextExp = selectedUnit.exp_max - selectedUnit.exp;
		// Remaining experience is clamped at 0: exp 620 with exp_max 500 shows 0.
		if (nextExp < 0) nextExp = 0;

		lblExp.text = "次のLvまで " + nextExp.ToString ();
		// At or above UnitDef's max level for this unit, the count is replaced with a dash.
		if (selectedUnit.lv >= UnitDef.GetMaxLv(selectedUnit))
			lblExp.text = "次のLvまで -";

        lblHP.text = this.selectedUnit.hp + "/" + this.selectedUnit.hp_max;

        // Affection labels are filled only when afct is present; otherwise they keep their
        // previous text.
        if (selectedUnit.afct != null)
        {
		    // --好感度
		    lblLove.text = selectedUnit.afct.now.ToString ();
		    // --好感度まで
		    lblLoveInfo.text = selectedUnit.afct.eff;
        }

		// A married unit (mrg 1) gets an icon from a sprite sheet: kind 1 takes the garrison
		// variant, any other kind the weapon variant; this method never disables the icon.
		if (SelectedUnit.mrg == 1)
        {
			string pullFloderPath = "Images/UnitOrganizationView/UnitDetailPopup/chara_info_ui";
			string spriteName = SelectedUnit.kind == 1 ? "IconMarriageGarrison" : "IconMarriageWeapon";
			charaKind.sprite = CommonDef.LoadMultiple(pullFloderPath, spriteName);
			charaKind.enabled = true;
		}
        
        //---クラスアイコン.
        SetUnitKindIcon(selectedUnit.cls);

        //--経験値ゲージ指定
        expBar.setHp(selectedUnit.exp, selectedUnit.exp_max, true);
        //--HPゲージ指定
        hpBar.setHp(selectedUnit.hp, selectedUnit.hp_max);

        //---スキル情報.
        if (!CommonDef.IsNullOrEmpty(selectedUnit.skill))
        {
            // kind is shifted by 1 to match UnitDef.UnitKind; other kinds leave the header text
            // unchanged, and only the first skill is shown.
            switch ((UnitDef.UnitKind)(selectedUnit.kind - 1))
            {
                case UnitDef.UnitKind.Garrison: prmSkillHeader.text = "職種："; break;
                case UnitDef.UnitKind.Weapon: prmSkillHeader.text = "合成："; break;
            }

            prmSkillNameVal.text = selectedUnit.skill[0].title;
            prmSkillEffVal.text = selectedUnit.skill[0].info;
        }

        //---レーダーチャート
        // 値が多すぎると3角で描くので平衡にしておく.
        int[] chRate = ConvertUtil.CsvToArrayInt(selectedUnit.ptl.ch_rate);
        // ch_rate sets the chart's parameters and ch_val its displayed values, both parsed from
        // CSV, before CreateChart draws the chart.
        this.raderChart.SetParams(chRate);
        chRate = ConvertUtil.CsvToArrayInt(SelectedUnit.ptl.ch_val);
        this.raderChart.SetDispStatus(chRate);
        this.raderChart.CreateChart();
        this.raderChart.SetDispPower(SelectedUnit.ptl.total);

        // The power tab label carries the total, for example 戦力[1200] for a total of 1200.
        btnTabPower.Label.text = string.Format("戦力[{0}]", SelectedUnit.ptl.total);

        string activeInstanceName = SceneManager.GetActiveScene().name;
        // In InvestigationView the note quotes a fixed Lv.99; in other scenes it quotes the unit's
        // own level.
        if (activeInstanceName == "InvestigationView")
        {
            txtSpUnitCaution.text = "※パラメータは、Lv.99、昇級2回、初期装備の場合のパラメータです。\n※製造される武器娘は確率で決定します。この武器娘が必ず製造されるわけではありません。\n※初期レベルは1からとなります。";
        }
        else
        {
            txtSpUnitCaution.text = "※パラメータは、Lv." + selectedUnit.lv + "、昇級2回、初期装備の場合のパラメータです。\n※初期レベルは1からとなります。";
        }
    }

    //--クラスアイコンを設定--.
    private void SetUnitKindIcon(int cls)
    {
        // cls is cast to UnitDef.UnitClass to pick an icon path; the image is hidden when nothing
        // loads.
        imgUnitClass.sprite = Resources.Load<Sprite>(UnitDef.GetUnitClassIcon((UnitDef.UnitClass)cls));
		imgUnitClass.enabled = imgUnitClass.sprite == null ? false : true;
    }

    //--立ち絵アセットを開く.
    private void OpenStandPopup()
    {
        currentViewPhase = ViewPhase.StandPopup;

        CreateStandPopup ();
    }

    //--立ち絵アセットの生成.
    private void CreateStandPopup ()
    {
        string path = "Prefabs/UnitOrganizationView/Organization/Popup/Stand/StandPopup";
        // A new instance is loaded from Resources on each open; ClosePopup destroys it through the
        // popup field.
        StandPopup spStand = Instantiate(Resources.Load<StandPopup>(path));
        spStand.SetTransform (null);
        // ClosePopup is passed as the close callback, which returns this popup to the
        // UnitDetailpopup phase.
        spStand.Show (new BasePopup.PopupActCallBack (ClosePopup));

        spStand.SetUnit (this.SelectedUnit);

        popup = spStand.gameObject;
    }

    //--立ち絵アセットを閉じる.
    private void ClosePopup (int actTag = 0)
    {
        // Destroys the stand popup, then unlocks the buttons locked in OnClickStandDisp and
        // resumes input polling.
        MonoBehaviour.Destroy (popup);

        BtnLockManager.SetLockAll(false);
        currentViewPhase = ViewPhase.UnitDetailpopup;
    }

	/// <summary>
	/// アニメの終了コールバック.
	/// </summary>
    public void AnimationEnd_UnitDetailPopupOut()
    {
        soundManager.StopVoice();
        // FinishWait stops the Finish phase from calling the out animation again.
        currentViewPhase = ViewPhase.FinishWait;

        if (PopUpActCallBack != null)
        {
            // A registered callback takes priority over the scene-based lookup below.
            PopUpActCallBack(this);
        }
        else
        {
            string activeInstanceName = SceneManager.GetActiveScene().name;
            // Without a callback the owner is found by scene name and object name; any other scene
            // falls back to the InvestigationView lookup.
            switch (activeInstanceName)
            {
                case "ShopView":
                    transform.parent.Find("popupItemBuyConf(Clone)").GetComponent<SHPConfirmPopup>().ClosePopupUnitDetail();
                    break;

                case "InvestigationView":
                    GameObject.Find("MainCamera").GetComponent<InvestigationView>().CloseCharaDetailPopup();
                    break;

                case "PVPView":
                    GameObject.Find("Canvas_Popup").GetComponentInChildren<PVPItemExConfirmPopup>().ClosePopupUnitDetail();
                    break;

                //---予備.
                default:
                    GameObject.Find("MainCamera").GetComponent<InvestigationView>().CloseCharaDetailPopup();
                    break;
            }
        }
    }

    /// <summary>
    /// Shows exactly one of the status and power areas; any other value changes nothing.
    /// </summary>
    private void SwitchStatusArea(StatusAreaState state)
    {
        switch (state)
        {
            // ステータス.
            case StatusAreaState.Status:
                goStatus.SetActive(true);
                goPower.SetActive(false);
                break;
            //---戦力.
            case StatusAreaState.Power:
                goStatus.SetActive(false);
                goPower.SetActive(true);
                break;
        }
    }
    #endregion


    #region _リソースマネジメント_

    /// <summary>
    /// Steps of UpdateResourceLoadingPhase; WaitForRequest resets it to GetData for each new
    /// character.
    /// </summary>
    private enum ResourceLoadStep
    {
        GetData = 0,
        WaitResponce,
        End,
    }
    private enum LoadStep
    {
        GetData = 0,
        WaitResponce,
        LoadingEnd,
        End,
    }

    /// <summary>
    /// Request body for the CharacterInfo API, carrying the character id.
    /// </summary>
    private class CharacterInfoRequestParam
    {
        public int cid;
    }
    private class CharacterInfoResponseParam
    {
        public BattalionMember info { get; set; }
    }

    private ResourceLoadStep resourceLoadStep;
    private LoadStep loadStep;

    /// <summary>
    /// SetUnitDetail and SetEquipList both read selectedUnit; SetEquipBtnInactiveAll runs last so
    /// the slot buttons end up hidden after the slots are filled.
    /// </summary>
    private void ReloadUnitDetail()
    {
		//---ユニット詳細データを代入反映.
		this.SetUnitDetail();
		//---ユニット装備品を代入反映.
		this.SetEquipList();
		//---スロットの設定.
		this.SetButtonsLock();
		//---すべての装備を変更するボタンをロック.
        this.SetEquipBtnInactiveAll();
    }

    private bool UpdateResourceLoadingPhase()
    {
        switch (this.resourceLoadStep)
        {
            // データ取得.
            case ResourceLoadStep.GetData:
                // Starts the asset-bundle preload for the member just received; this frame returns
                // false.
                this.UnitDetailResources.StartPreloadAssetBundles(this.SelectedUnit);
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;

            // 終了待機.
            case ResourceLoadStep.WaitResponce:
                if(this.UnitDetailResources.IsPreloadFinished(this.SelectedUnit))
                {
                    // Polled each frame until the preload reports finished.
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;

            // 完了.
            case ResourceLoadStep.End:
                // Resets to GetData before reporting completion, so the next load starts from the
                // first step.
                this.resourceLoadStep = ResourceLoadStep.GetData;
                return true;
        }

        return false;
    }
    #endregion

    #region _定義_

    /// <summary>
    /// ポップアップクローズ時のコールバック.
    /// </summary>
    public delegate void PopupCloseCallBack(BaseView basePopup);

    /// <summary>
    /// ステータス表示エリアの状態.
    /// </summary>
    public enum StatusAreaState
    {
        Status = 0,
        Power,
    }

    /// <summary>
    /// 動作状態.
    /// </summary>
    public enum ViewPhase
    {
        /// <summary>
        /// None is -1, so PopupIn takes the value 0.
        /// </summary>
        None = -1,
        PopupIn = 0,
        PreLoadImageData,
        PrepareData,
        StandPopup,
        UnitDetailpopup,
        SendFinish,
        Finish,
        FinishWait,
    }
    #endregion
}
