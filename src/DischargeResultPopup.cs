/*
 * Shows the result of dismantling a unit: the fuel, steel and ammunition gained, and up to two
 * pieces of equipment. Init stores the unit and fills the panel. Update then runs a phase machine.
 * PopupIn lasts one frame and hands over to DischargeResultPopup, which waits for the Yes button.
 * PushPopupYesNo moves the phase to Finish, where the out animation is played. When
 * AnimationEnd_DischargeResultPopupOut is called, the phase becomes FinishWait and IsClose is
 * raised for the owner to read.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Foundation;

/// <summary>
/// 解体結果ポップアップ
/// </summary>
public class DischargeResultPopup : MonoBehaviour
{	
	[SerializeField]
	private UGUIMenuButton btnPopupYes = null;	//!< はいボタン
	[SerializeField]
	private UGUIMenuButton btnPopupNo = null;	//!< いいえボタン
    [SerializeField]
    private Text fuelVal = null;    //!< 燃料
    [SerializeField]
    private Text SteelVal = null;   //!< 鋼材
    [SerializeField]
    private Text AmmunitionVal = null;  //!< 弾薬
    [SerializeField]
    private Image weponIcon1 = null;    //!< 装備アイコン1
    [SerializeField]
    private Image weponIcon2 = null;    //!< 装備アイコン2
    [SerializeField]
    private Text weponName1 = null; //!< 装備アイコン1のテキスト
    [SerializeField]
    private Text weponName2 = null; //!< 装備アイコン2のテキスト

	// 表示フェーズ
	public enum ViewPhase
	{
		/// <summary>
		/// In this phase Update does nothing.
		/// </summary>
		None = -1,
		PopupIn = 0,	//!< ポップアップ表示
		DischargeResultPopup,	//!< ポップアップ初期状態
		Finish,		//!< 演出終了
		FinishWait,	//!< モーダルレスの場合表示OFF
	}
	private ViewPhase currentViewPhase;	//!< 画面状態
	public ViewPhase CurrentViewPhase{ get{ return currentViewPhase; } }

    /// <summary>
    /// This holds its default value until PushPopupYesNo is called.
    /// </summary>
    private UODef.SelectedPopUpBtn select;  //!< 選択項目
	public UODef.SelectedPopUpBtn Select{ get{ return select; } }	

    private bool isClose = false;   //!< 閉じるかどうか
    public bool IsClose{ 
		get{ return isClose;}
		set{ isClose = value; }
	}

	private Animator animator;	//!< アニメータ

	//! 選択されているユニット
	private BattalionMember selectedUnit;

	//! 初期化
	void Start()
    {
        // Reports the view by its full type name.
        UAEventSender.SendViewCallEvent(GetType().FullName);

        currentViewPhase = ViewPhase.PopupIn;
        animator = GetComponent<Animator>();
        IsClose = false;
    }

    //! 解体時
    void OnDestroy()
    {
        // This lets equipment icons loaded with Resources.Load be freed once nothing references
        // them.
        Resources.UnloadUnusedAssets();
	}

    /// <summary>
    /// This must be given a non-null unit before the panel is shown, because ReloadResultArea reads
    /// its fields directly.
    /// </summary>
    public void Init(BattalionMember selUnit)
	{
        this.selectedUnit = selUnit;

        ReloadResultArea();
	}

	//! 毎フレームの処理
	void Update()
	{
		switch (currentViewPhase)
		{
		case ViewPhase.None:
			break;
		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.DischargeResultPopup;
			break;
		case ViewPhase.DischargeResultPopup:
			//「はい」ボタン処理
			if (btnPopupYes.ClickAction())
			{
				PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
				return;
			}
			break;
		case ViewPhase.Finish:
			// This is requested on every frame until AnimationEnd_DischargeResultPopupOut moves
			// the phase on.
			animator.Play("DischargeResultPopupOut");
			break;
		case ViewPhase.FinishWait:
			// IsClose is set again on every frame while in this phase.
			IsClose = true;
			break;
		}
	}

	//! 「はい」「いいえ」ボタンだった時の処理
	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
	{
		this.select = sel;
		currentViewPhase = ViewPhase.Finish;
	}


    //! ポップアップ表示アニメーション終了時
    public void AnimationEnd_DischargeResultPopupOut()
	{
		currentViewPhase = ViewPhase.FinishWait;
	}

    //! 報酬エリアの内容を画像、文字列に読み直す
    public void ReloadResultArea()
    {
        fuelVal.text = selectedUnit.add_fel.ToString();
        SteelVal.text = selectedUnit.add_stl.ToString();
        AmmunitionVal.text = selectedUnit.add_amn.ToString();

        // All slots are hidden first, so slots without a weapon stay hidden.
        weponIcon1.enabled = false;
        weponName1.enabled = false;
        weponIcon2.enabled = false;
        weponName2.enabled = false;
        int cnt = 0;
        if (selectedUnit.add_arms!=null)
        {
            foreach (var weapon in selectedUnit.add_arms)
            {
                // The first weapon goes to slot 1, and every later weapon overwrites slot 2; for
                // example, weapons A, B and C show A and C.
                if (cnt == 0)
                {
                    weponIcon1.enabled = true;
                    weponIcon1.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(weapon.type, weapon.kind));
                    weponName1.text = weapon.name;
                    weponName1.enabled = true;
                }
                else
                {
                    weponIcon2.enabled = true;
                    weponIcon2.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(weapon.type, weapon.kind));
                    weponName2.text = weapon.name;
                    weponName2.enabled = true;
                }
                cnt++;
            }
        }
        
        
        // These paths are relative to this popup's transform; they swap the empty placeholder for
        // the material details.
        transform.FindChild("popup/getMaterialPanel/NotSelect").gameObject.SetActive(false);
        transform.FindChild("popup/getMaterialPanel/materialInfo").gameObject.SetActive(true);
        return;
    }
}
