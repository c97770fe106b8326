/*
 * Drives the popup that shows a unit's remodeling result, as a state machine that Update steps
 * once per frame on currentViewPhase. Phases run in order: load the card and voice through the
 * attached RemodelingResultResourceManager, fill the parameter texts, spawn the effect prefab,
 * wait on stepTimer, play a sound effect and the result animation, wait again, play the unit
 * voice, then poll the Yes button. Init must supply the unit and remodel data before loading reads
 * them. Closing goes through Finish, a call to AnimationEnd_RemodelingResultPopupOut, and
 * FinishWait, which sets IsClose for the owner to see.
 */
using Quarotor.Common.Resource;
using Quarotor.Common.Audio;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class RemodelingResultPopup : BaseView
{
    public const float TIME_REMODELING_EFF = 2.5f;//エフェクトの時間
    public const float TIME_REMODELING_SE = 0.5f;//SEが先頭に来る時間
    /// <summary>
    /// Awake starts the view at PopupIn; the None handler does nothing, so a view set to None stays
    /// idle.
    /// </summary>
    public enum ViewPhase
    {
        None = -1,
        PopupIn = 0,     //リモデリング確認のポップアップの演出中
        PreLoadImageData,   //画像収集
        PrepareData,      //データ取得
        RemodelingEffectStart,   //強化エフェクト開始
        RemodelingEffectWait,   //強化エフェクト
        RemodelingSEWait,       //強化SEと音声の演出
        RemodelingResultPopup,   //リモデリング演出
        Finish,          //リモデリングポップアップ演出
        FinishWait,
    }
    /// <summary>
    /// The result texts are written by MakeRemodelingInfoPanel; the skill and level frames are
    /// moved when the unit has no skill.
    /// </summary>
    [SerializeField]
    private UGUIMenuButton btnPopupYes;
    [SerializeField]
    private Text prmNewLifeStr;
    [SerializeField]
    private Text prmNewVsSolStr;
    [SerializeField]
    private Text prmNewVsArmorStr;
    [SerializeField]
    private Text prmNewVsFlyStr;
    [SerializeField]
    private Text prmNewArmorStr;
    [SerializeField]
    private Text prmNewHitStr;
    [SerializeField]
    private Text prmNewEvaStr;
    [SerializeField]
    private Text prmNewSearchStr;
    [SerializeField]
    private Text prmNewLuckStr;
    [SerializeField]
    private Text prmNewMoveStr;
    [SerializeField]
    private Text prmNewSkillTitle;
    [SerializeField]
    private Text prmNewSkillStr;
    [SerializeField]
    private Image prmNewSkillFrame;
    [SerializeField]
    private Text prmNewLv;
    [SerializeField]
    private Image prmNewLvFrame;
    [SerializeField]
    private Image cardImage;

    GameObject remodelingEffectsObj;
    public GameObject remodelingEffectsPrefab;

    private ViewPhase currentViewPhase;
    public ViewPhase CurrentViewPhase
    {
        get
        {
            return currentViewPhase;
        }
    }

    private UODef.SelectedPopUpBtn select;
    public UODef.SelectedPopUpBtn Select
    {
        get
        {
            return select;
        }
    }

    /// <summary>
    /// Set true in FinishWait, every frame the view stays in that phase.
    /// </summary>
    bool isClose;
    public bool IsClose
    {
        get
        {
            return isClose;
        }
        set
        {
            isClose = value;
        }
    }

    private BattalionMember selectedUnit;
    public BattalionMember SelectedUnit
    {
        get
        {
            return selectedUnit;
        }
    }
    private Rank_Prm remodelingedData;
    private SkillLvUpStatus remodelingSkillData;

    /// <summary>
    /// Colours for a positive and a negative change; a zero change leaves the text colour
    /// untouched.
    /// </summary>
    private Color32 paramPlusColor = new Color32(50, 255, 248, 255);
    private Color32 paramNotEnableColor = new Color32(255, 112, 68, 255);

    Animator animator;

    /// <summary>
    /// Reused for both effect waits, restarted by Set on entering each.
    /// </summary>
    public TimeTrigger stepTimer;

    private RemodelingResultResourceManager remodelingResultResources;
    public RemodelingResultResourceManager RemodelingResultResources
    {
        get
        {
            // Looked up lazily on the same GameObject, so that component must be attached to this
            // popup.
            if (remodelingResultResources == null)
            {
                remodelingResultResources = GetComponent<RemodelingResultResourceManager>();
            }
            return remodelingResultResources;
        }
    }

    /// <summary>
    /// Starts at GetData, the field's default, and goes back there once a load is reported done, so
    /// a later pass would load again.
    /// </summary>
    ResourceLoadStep resourceLoadStep;
    private enum ResourceLoadStep
    {
        GetData = 0,
        WaitResponce = 1,
        End = 2,
    }

    protected override void Awake()
    {
        base.Awake();
        currentViewPhase = ViewPhase.PopupIn;
        animator = GetComponent<Animator>();
        IsClose = false;
        stepTimer = new TimeTrigger();
    }

    /// <summary>
    /// 破棄処理
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(BattalionMember selUnit,Rank_Prm rnkPrm,SkillLvUpStatus skillPrm)
    {
        // Must run before the first PreLoadImageData frame, since loading and panel building read
        // the unit and remodel data stored here.
        UAEventSender.SendViewCallEvent(GetType().FullName);
        selectedUnit = selUnit;
        remodelingedData = rnkPrm;
        remodelingSkillData = skillPrm;
    }

    /// <summary>
    /// One phase handler runs per frame; handlers that are waiting return without changing the
    /// phase.
    /// </summary>
    void Update()
    {
        switch(currentViewPhase)
        {
            case ViewPhase.None:
                //起動前なので、実行しない。
                proc_None();
                break;

            case ViewPhase.PopupIn:
                //インアニメーション中
                proc_PopupIn();
                break;
            case ViewPhase.PreLoadImageData:
                //画像収集
                proc_PreLoadImageData();
                break;
            case ViewPhase.PrepareData:
                //表示用データ取得
                proc_PrepareData();
                break;
            case ViewPhase.RemodelingEffectStart:
                //強化エフェクト開始
                proc_RemodelingEffectStart();
                break;
            case ViewPhase.RemodelingEffectWait:
                //強化SE待機
                proc_RemodelingEffectWait();
                break;
            case ViewPhase.RemodelingSEWait:
                //強化SE演出
                proc_RemodelingSEWait();
                break;
            case ViewPhase.RemodelingResultPopup:
                //リモデリング演出
                proc_RemodelingResultPopup();
                break;

            case ViewPhase.Finish:
                //リモデリングポップアップアウトアニメーション中
                proc_FishinPopup();
                break;
            case ViewPhase.FinishWait:
                //リモデリングポップアップアウトアニメーション終了
                proc_FinishWait();
                break;
        }
    }

    //Noneの場合
    private void proc_None()
    {
        //処理なし
    }

    //PopupInの場合
    private void proc_PopupIn()
    {
        // Moves straight on to loading on the next frame; nothing here waits for the in animation.
        currentViewPhase = ViewPhase.PreLoadImageData;
    }

    //PreLoadImageDataの場合
    private void proc_PreLoadImageData()
    {
        // UpdateResourceLoadingPhase needs at least three passes: one to start the load, one to
        // see it succeed and one to report End, so this phase lasts at least three frames.
        if (UpdateResourceLoadingPhase())
        {
            currentViewPhase = ViewPhase.PrepareData;
        }
    }
    //PrepareDataの場合
    private void proc_PrepareData()
    {
        // Hides the loading indicator shown when the load began; the view is found by object name,
        // so it must exist in the scene.
        GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
        MakeRemodelingInfoPanel();
        currentViewPhase = ViewPhase.RemodelingEffectStart;
    }
    //RemodelingEffectStartの場合
    private void proc_RemodelingEffectStart()
    {
        // ローカル生成
        remodelingEffectsObj = (GameObject)GameObject.Instantiate(remodelingEffectsPrefab);
        //If instantiating in the world space, this sets the specified parent as the UI element's parent.
        remodelingEffectsObj.transform.SetParent(transform);
        // The effect is parented to the popup so it is destroyed along with it; the next phase
        // waits out this timer.
        stepTimer.Set(TIME_REMODELING_EFF);
        currentViewPhase = ViewPhase.RemodelingEffectWait;
    }

    //RemodelingEffectWaitの場合
    private void proc_RemodelingEffectWait()
    {
        if (stepTimer.IsEnd())
        {
            // SE再生＋次の演出開始
            UnitOrganizationSoundManager sound = (GameObject.Find("UnitOrganizationSoundManager")).gameObject.GetComponent<UnitOrganizationSoundManager>();
            AudioClip clip = sound.SEClips[4];
            soundManager.PlaySE(clip);

            //アニメーション変更
            animator = GetComponent<Animator>();
            // A unit with skills plays the animation that keeps the skill row; otherwise the skill
            // frame is hidden, the level frame takes its place and the level text's parent moves
            // to a fixed position.
            if (!CommonDef.IsNullOrEmpty(selectedUnit.skill))
            {
                //スキルありの時
                animator.Play("PvPRemodelingEffect");
            }
            else
            {
                //スキル欄が0なら0パラで表示する
                animator.Play("ArmsRemodelingEffect");
                prmNewSkillFrame.gameObject.SetActive(false);
                prmNewLvFrame.transform.localPosition = prmNewSkillFrame.transform.localPosition;
                Transform lv_txt_parent = prmNewLv.transform.parent;
                lv_txt_parent.transform.localPosition = new Vector2(0, 183);
            }

            stepTimer.Set(TIME_REMODELING_SE);
            currentViewPhase = ViewPhase.RemodelingSEWait;
        }
    }

    //RemodelingSEWaitの場合
    private void proc_RemodelingSEWait()
    {
        if (stepTimer.IsEnd())
        {
            // GetUnitVoice returns null when no voice was loaded.
            soundManager.PlayVoice(RemodelingResultResourceManager.Instance.GetUnitVoice());
            currentViewPhase = ViewPhase.RemodelingResultPopup;
        }
    }

    //RemodelingResultの場合
    private void proc_RemodelingResultPopup()
    {
        // Once the button's ClickAction reports true, the choice is recorded as Yes and the view
        // moves to Finish.
        if (btnPopupYes.ClickAction())
        {
            PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
            return;
        }
    }

    //Finishの場合
    private void proc_FishinPopup()
    {
        // Play is issued every frame the phase stays Finish; the phase moves on only when
        // AnimationEnd_RemodelingResultPopupOut is called.
        animator.Play("PvPRemodelingResultPopupOut");
    }

    //FinishWaitの場合
    private void proc_FinishWait()
    {
        IsClose = true;
    }
    #region ユーティリティ

    /// <summary>
    /// リモデリング画面表示用パネル表示
    /// </summary>
    private void MakeRemodelingInfoPanel()
    {
        //絵カードを表示する
        cardImage.sprite = RemodelingResultResourceManager.Instance.GetCardSprite();
        cardImage.GetComponent<Image>().enabled = true;

        // Each stat text shows the unit's current value, coloured by the sign of the matching
        // remodel increase; the returned Text is the same object passed in.
        prmNewLifeStr = MakeRemodelingedParram(prmNewLifeStr, selectedUnit.hp_max, remodelingedData.up_life);
        prmNewVsSolStr = MakeRemodelingedParram(prmNewVsSolStr, selectedUnit.atk_sol, remodelingedData.up_sol);
        prmNewVsArmorStr = MakeRemodelingedParram(prmNewVsArmorStr, selectedUnit.atk_amr, remodelingedData.up_amr);
        prmNewVsFlyStr = MakeRemodelingedParram(prmNewVsFlyStr, selectedUnit.atk_fly, remodelingedData.up_fly);
        prmNewArmorStr = MakeRemodelingedParram(prmNewArmorStr, selectedUnit.def, remodelingedData.up_def);
        prmNewHitStr = MakeRemodelingedParram(prmNewHitStr, selectedUnit.hit, remodelingedData.up_hit);
        prmNewEvaStr = MakeRemodelingedParram(prmNewEvaStr, selectedUnit.avo, remodelingedData.up_avo);
        prmNewSearchStr = MakeRemodelingedParram(prmNewSearchStr, selectedUnit.search, remodelingedData.up_srch);
        prmNewLuckStr = MakeRemodelingedParram(prmNewLuckStr, selectedUnit.luck, remodelingedData.up_luck);
        prmNewMoveStr = MakeRemodelingedParram(prmNewMoveStr, selectedUnit.move, remodelingedData.up_move);

        prmNewLv = MakeRemodelingedParram(prmNewLv, selectedUnit.lv, remodelingedData.up_lv);

        if (!CommonDef.IsNullOrEmpty(selectedUnit.skill))
        {
            // Without skill change data the skill text is a dash; with it, the text shows the
            // first skill's level and turns into a dash when the new skill level is zero or below.
            if (remodelingSkillData != null)
            {
                //強化前のスキルレベルを加算して
                prmNewSkillStr = MakeRemodelingedParram(prmNewSkillStr, selectedUnit.skill[0].lv, remodelingedData.up_skill_lv);
                //加算した結果、0以下なら-に
                if(remodelingSkillData.lv <= 0) prmNewSkillStr.text = "-";
            }
            else
            {
                prmNewSkillStr.text = "-";
            }
            
            // kind is stored one above UnitKind, so a kind of 1 casts to UnitKind value 0; kinds
            // other than Garrison and Weapon leave the title unchanged.
            switch ((UnitDef.UnitKind)(selectedUnit.kind-1))
            {
                case UnitDef.UnitKind.Garrison:
                    prmNewSkillTitle.text = "職種Lv. ：";
                    break;
                case UnitDef.UnitKind.Weapon:
                    prmNewSkillTitle.text = "合成強化Lv. ：";
                    break;
            }
        }
    }

    /// <summary>
    /// リモデリング表示用パネルの値を上書き
    /// </summary>
    private Text MakeRemodelingedParram(Text text, int prmBase, int prmAdd)
    {
        // Shows prmBase as given and uses prmAdd only for colour: base 40 with add 3 shows 40 in
        // the plus colour, with add 0 it shows 40 in its old colour.
        text.text = prmBase.ToString();
        if (prmAdd > 0)
        {
            text.color = paramPlusColor;
        }

        if (prmAdd < 0)
        {
            text.color = paramNotEnableColor;
        }
        return text;
    }
    #endregion

    /// <summary>
	/// ポップアップのボタン押下処理
	/// </summary>
    public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
    {
        // Records the choice for the owner to read through Select and starts the out animation on
        // the next frame.
        select = sel;
        currentViewPhase = ViewPhase.Finish;
    }

    /// <summary>
	/// リモデリング演出ポップアップのアウトアニメーションが終了した
	/// </summary>
    public void AnimationEnd_RemodelingResultPopupOut()
    {
        // The next Update then sets IsClose.
        currentViewPhase = ViewPhase.FinishWait;
    }

    /// <summary>
    /// ロードフェイズの更新
    /// </summary>
    /// <returns></returns>
    private bool UpdateResourceLoadingPhase()
    {
        // Returns true only on the pass after the load finished, and resets to GetData so a later
        // call starts a new load.
        switch (resourceLoadStep)
        {
            //★リソースの取得
            case ResourceLoadStep.GetData:
                // Shows the loading indicator that proc_PrepareData hides, then starts the card
                // and voice load.
                GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();
                RemodelingResultResources.StartPreloadAssetBundles();
                resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;

            //★リソースの取得待機
            case ResourceLoadStep.WaitResponce:
                if (RemodelingResultResources.IsPreloadFinished())
                {
                    resourceLoadStep = ResourceLoadStep.End;
                }
                break;

            case ResourceLoadStep.End:
                resourceLoadStep = ResourceLoadStep.GetData;
                return true;
        }
        return false;
    }

}
