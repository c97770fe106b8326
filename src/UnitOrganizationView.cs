/*
 * Switches the unit organization screen between an organization window and a unit list window.
 * SwitchView destroys the window being left, records the new phase, and instantiates the needed
 * prefab under the object named "Canvas". It then calls that window's Init. The UnitList,
 * PvPOrganization and AbilityList phases all use the unit list prefab, and only the organization
 * window receives the modal canvas. Start plays the main menu BGM and opens the organization
 * window.
 */
using UnityEngine;

/// <summary>
/// 汎用部隊編成画面
/// </summary>
public class UnitOrganizationView : BaseView
{
    // 編成画面のウィンドウ
    [SerializeField] private GameObject winOrganization;
    // 艦娘一覧画面
    [SerializeField] private GameObject winUnitList;
    /// <summary>
    /// Handed to Organization.Init each time the organization window is opened.
    /// </summary>
    [SerializeField] private Transform transModalCanvas;

    /// <summary>
	/// 編成画面
	/// </summary>
	private GameObject winOrganizationObj;
    /// <summary>
    /// 艦娘一覧
    /// </summary>
    private GameObject winUnitListObj;
    /// <summary>
    /// 対戦一覧画面
    /// </summary>
    private GameObject winPvPListObj;
    /// <summary>
    /// 対戦時艦隊一覧画面
    /// </summary>
    private GameObject winPvPUnitListObj;
    /// <summary>
    /// 特殊能力一覧
    /// </summary>
    private GameObject winAbilityListObj;

    /// <summary>
    /// 画面切り替えフェーズ
    /// </summary>
    public enum ViewPhase
    {
        None = -1,							//無し

        Organization,						//編成画面
        UnitList,							//艦一覧
        PvPOrganization,					//対戦時編成画面
        AbilityList,						//特殊能力一覧

    }
    /// <summary>
    /// 現在の画面状態
    /// </summary>
    private ViewPhase currentViewPhase;

    /// <summary>
    /// 解放処理
    /// </summary>
    void OnDestroy()
    {
        // Unloads assets that are no longer referenced once this view is destroyed.
        Resources.UnloadUnusedAssets();
    }

    private void Start()
    {
        currentViewPhase = ViewPhase.Organization;

		soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
		SwitchView(currentViewPhase);
    }

    /// <summary>
    /// 画面切り替え
    /// </summary>
    /// <param name="nextViewPhase"></param>
    public void SwitchView(ViewPhase nextViewPhase)
    {
        switch (nextViewPhase)
        {
            case ViewPhase.Organization:
                // Going to Organization removes the unit list window, while every other phase
                // removes the organization window before building the unit list.
                Destroy(winUnitListObj);

                // The phase is stored before the window is built so InitView receives the new
                // phase.
                this.currentViewPhase = nextViewPhase;
                CreateOrganization();
                // 初期化
                InitView(this.currentViewPhase);
                break;
            case ViewPhase.UnitList:
                Destroy(winOrganizationObj);

                this.currentViewPhase = nextViewPhase;
                CreateUnitList();
                // 初期化
                InitView(this.currentViewPhase);
                break;
            case ViewPhase.PvPOrganization:
                Destroy(winOrganizationObj);

                this.currentViewPhase = nextViewPhase;
                // PvPOrganization reuses the unit list prefab and the same UnitList.Init call.
                CreateUnitList();
                // 初期化
                InitView(this.currentViewPhase);
                break;
            case ViewPhase.AbilityList:
                Destroy(winOrganizationObj);

                this.currentViewPhase = nextViewPhase;
                // AbilityList also builds the unit list prefab, but InitView has no case for it,
                // so no Init is called.
                CreateUnitList();
                // 初期化
                InitView(this.currentViewPhase);
                break;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="initViewPhase"></param>
    private void InitView(ViewPhase initViewPhase)
    {
        switch (initViewPhase)
        {
            case ViewPhase.Organization:
                winOrganizationObj.gameObject.GetComponent<Organization>().Init(transModalCanvas);
                break;
            case ViewPhase.UnitList:
                this.winUnitListObj.gameObject.GetComponent<UnitList>().Init();
                break;
            case ViewPhase.PvPOrganization:
                this.winUnitListObj.gameObject.GetComponent<UnitList>().Init();
                break;
            // AbilityList and None fall here and get no initialization.
            default:
                break;
        }
    }

    /// <summary>
    /// 編成画面生成
    /// </summary>
    public void CreateOrganization()
    {
        // インスタンス化
        winOrganizationObj = Instantiate(winOrganization) as GameObject;
        // Canvasを探す
        GameObject p = GameObject.Find("Canvas");
        // 親子関係の作成
        winOrganizationObj.transform.SetParent(p.transform);
        // Scaleの値を初期化
        winOrganizationObj.transform.localScale = new Vector3(1, 1, 1);
        // 座標の初期化
        winOrganizationObj.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// 艦一覧画面生成
    /// </summary>
    public void CreateUnitList()
    {
        // インスタンス化
        winUnitListObj = Instantiate(winUnitList) as GameObject;
        // Canvasを探す
        GameObject p = GameObject.Find("Canvas");
        // 親子関係の作成
        winUnitListObj.transform.SetParent(p.transform);
        // Scaleの値を初期化
        winUnitListObj.transform.localScale = new Vector3(1, 1, 1);
        // 座標の初期化
        winUnitListObj.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// ロード表示
    /// </summary>
    public void ShowLoadCircle()
    {
        // Both load helpers do nothing when the view has no load panel.
        if (loadPanel != null)
            loadPanel.ShowUp(0.1f);
    }

    /// <summary>
    /// ロード非表示
    /// </summary>
    public void HideLoadCircle()
    {
        if (loadPanel != null)
            loadPanel.Hide(0.1f);
    }
}
