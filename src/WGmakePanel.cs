/*
 * Drives the make panel: it switches labels between normal and limited mode, shows the limited
 * point count, opens the point-exchange modal, and runs the limited 10-shot flow. In that flow,
 * Set10ShotPanel swaps the UI, Start10ShotPanelAnimation readies the obtain effect and starts the
 * line animation, and when that animation ends Start10ShotObtainEffect hides the common UI and
 * plays the effect. The effect destroys this panel once the start shutter closes and reports the
 * finish to the InvestigationView. IVView must be set before the point button or the 10-shot calls
 * are used, since both read refIVView.
 */
using CommonDefine;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class WGmakePanel : BaseWindow {

	[SerializeField,
	Header("Bttton")]
	private UGUIMenuButton btnPoint;

	[Header("Normal"), SerializeField] 
	private GameObject goTechnologyLv;
	[SerializeField] 
	private Text lblBottomTitle;

	[Header("Limited"), SerializeField] 
	private Text lblPoint;

    [SerializeField, Space(10f)]
    private GameObject[] disable10ShotObjects;

    [SerializeField]
    private GameObject notePickup;

    [SerializeField]
    private WG10ShotManufacturePanel wg10ShotManifacturePanel;

    [SerializeField]
    private Obtain10ShotEffect obtain10ShotEffectBase;

	[SerializeField]
    private Vector3 PosEff = Vector3.zero;
	
	private Obtain10ShotEffect obtain10ShotEffect;

	private WeaponGirlMake weaponGirlMake;
	private WeaponGirlMake _WeaponGirlMake
	{
		get { return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>()); }
	}
	private int pointNum;
	/// <summary>
	/// The setter also refreshes the label, e.g. 120 becomes "120Pt".
	/// </summary>
	public int PointNum {
		get { return pointNum; } 
		set {
			pointNum = value;
			lblPoint.text = pointNum + "Pt";
		}
	}

    public WGMakeLineInfo wgMakeData;

    private InvestigationView refIVView;
    public InvestigationView IVView {
		set { refIVView = value; }
	}
	
	protected override void Start ()
	{
		base.Start();
		if ( btnPoint != null ) {
            // The click handler is attached only when the button is assigned.
            btnPoint.onClick = this.OnCliciPoint;
        }
    }

    private void OnCliciPoint( ClickableObj sender )
    {
        // Input is locked and the load panel shown while the modal is open; CallbackCloseWindow
        // undoes each of these steps.
        FindLockClick();
        LockClick();
        loadPanel.ShowUp();
        PointCardWindow window = Instantiate<PointCardWindow>(Resources.Load<PointCardWindow>("Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/IVItemExModal"));
        window.Show(refIVView.transPopupCanvas, CallbackCloseWindow);
        // Gives the modal a reference back to this panel.
        window.wgMakePanel = this;
        refIVView.IsOtherWindowConnect = true;
    }

    private void CallbackCloseWindow( BaseModal modal )
    {
        UnlockClick();
        loadPanel.Hide();
        refIVView.IsOtherWindowConnect = false;
        // The modal is destroyed on close, and the point button is reset so it can be pressed
        // again.
        Destroy(modal.gameObject);
        btnPoint.Prepare();
    }

    public void ChangeDisp(bool isLimited)
    {
        if (isLimited)
        {
            SetLimitedDisp();
        }
		else
        {
            SetNormalDisp();
        }
    }

	public void SetData(WGMakeLineInfo data ){
		wgMakeData = data;
        // Assigned through the property so the point label updates.
        PointNum = wgMakeData.pt;
	}

	private void SetNormalDisp()
    {
		lblPoint.enabled = false;
		goTechnologyLv.SetActive(true);
		lblBottomTitle.text = "技術開発LV";
    }

	private void SetLimitedDisp()
    {
		lblPoint.enabled = true;
		goTechnologyLv.SetActive(false);
		lblBottomTitle.text = "限定製造Pt";
    }

    public void Set10ShotPanel(IVResDefine.GachaType gachaType,int gahcaID)
    {
        // Only the Limited10Shot type shows the 10-shot panel; every other type restores the
        // normal objects.
        bool show = gachaType == IVResDefine.GachaType.Limited10Shot;

        for (int i = 0; i < disable10ShotObjects.Length; ++i)
        {
            disable10ShotObjects[i].gameObject.SetActive(!show);
        }
        notePickup.gameObject.SetActive(show);

        if ( show)
        {
            // gahcaID is used as an index into the gacha array, not matched against a gacha id.
            wg10ShotManifacturePanel.Show(refIVView, wgMakeData.limited.gacha[gahcaID]);
        }
        else
        {
            wg10ShotManifacturePanel.gameObject.SetActive(false);
            _WeaponGirlMake.CheckLineAnimation();
        }
    }

   

    public void Start10ShotPanelAnimation()
    {
        // The effect is created once and reused on later calls.
        if (obtain10ShotEffect == null) obtain10ShotEffect = Instantiate<Obtain10ShotEffect>(obtain10ShotEffectBase);

        obtain10ShotEffect.Standby(refIVView.wgMake10ShowResult);
        wg10ShotManifacturePanel.StartLineAnimation(Start10ShotObtainEffect);

    }

    private void Start10ShotObtainEffect()
    {
        refIVView.InvisibleCommonUI();
        MainFunction.Instance.HideAllFunction();
        // The first callback destroys this panel once the start shutter closes; the second reports
        // the finished effect to the InvestigationView.
        obtain10ShotEffect.StartEffect(OnFinishCloseStartShutter, refIVView.OnFinish10ShotEffect);

    }

    private void OnFinishCloseStartShutter()
    {
        Destroy(gameObject);
    }


    private void OnFinish10ShotAllEffect()
    {
        refIVView.OnFinish10ShotEffect();
    }

    public void PointUp( int getPointNum, int totalPointNum )
    {
        FindLockClick();
        // Points only ever go up: with 120 shown and a total of 120 or less, nothing changes and
        // no effect plays.
        if( totalPointNum <= pointNum ) return;
        PointNum = totalPointNum;
        PointUpEff popupEffect = Resources.Load<PointUpEff>("Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/InVPointUpEff");
        PointUpEff _effect = Instantiate<PointUpEff>(popupEffect);
        _effect.PointNum = getPointNum;
        // The popup is parented to the point label and placed at PosEff in that label's space.
        _effect.transform.SetParent(lblPoint.transform);
        _effect.transform.localScale = Vector3.one;
        _effect.transform.localPosition = PosEff;
        _effect.PlayAnimation();
        soundManager.PlaySE(Resources.Load<AudioClip>("Sounds/SE/BattleResultView/se_lvup"));
    }
}
