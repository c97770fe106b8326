/*
 * Runs the equipment making screen. Three sliders set how much fuel, ammunition and steel to
 * invest, and each value is clamped to what the player owns according to the view's base info. The
 * mode, normal or special, picks the minimum investment, the title, and the API that the start and
 * list buttons call; the investments are sent as fuel, amm and steel. Prepare must run first,
 * because it caches the view and finds the sliders that the other methods use.
 */
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装備製造画面 (ArmsMakeDisp). 通常・特殊開発の切り替え、資材スライダー、製造と製造リスト.
/// </summary>
public class ArmsMake : MonoBehaviour
{
	#region const
	private const int MATERIAL_NUM = 3;						// 燃料・弾薬・鋼材
	private const int BTN_MODE_NORMAL = 3;					// ARModeNormalBtn
	private const int BTN_MODE_SPECIAL = 4;					// ARModeSpecialBtn
	/// <summary>
	/// Child names under material/ for slider indexes 0 to 2.
	/// </summary>
	private static readonly string[] MaterialNames = { "fuel", "ammunition", "steel" };
	#endregion

	#region member
	private InvestigationView ivView;
	private Slider[] sliders = new Slider[MATERIAL_NUM];
	private int[] investVal = new int[MATERIAL_NUM];

	/// <summary>
	/// 製造モード (IVResDefine.AR_MAKE_MODE_*).
	/// </summary>
	public int arMakeMode;
	#endregion

	#region 準備
	public void Prepare(InvestigationView view, int mode)
	{
		ivView = view;
		UAEventSender.SendViewCallEvent(IVResDefine.KPI_IV_AR_MAKE);
		for (int i = 0; i < MATERIAL_NUM; ++i) {
			sliders[i] = transform.FindChild("material/" + MaterialNames[i]).GetComponent<Slider>();
		}
		InvestigationView.SetButton(transform, "btnStart", OnClickStart);
		InvestigationView.SetButton(transform, "btnList", OnClickList);
		// Any mode other than special opens in normal mode.
		ActionModeSelBtn(mode == IVResDefine.AR_MAKE_MODE_SPECIAL ? BTN_MODE_SPECIAL : BTN_MODE_NORMAL);
	}
	#endregion

	#region ボタン
	/// <summary>
	/// 3: 通常, 4: 特殊開発.
	/// </summary>
	public void ActionModeSelBtn(int selBtn)
	{
		arMakeMode = selBtn == BTN_MODE_SPECIAL ? IVResDefine.AR_MAKE_MODE_SPECIAL : IVResDefine.AR_MAKE_MODE_NORMAL;
		transform.FindChild("lblMode").GetComponent<Text>().text = arMakeMode == IVResDefine.AR_MAKE_MODE_SPECIAL ? "特殊開発" : IVResDefine.IV_SCENE_NAME_AR_MAKE;
		for (int i = 0; i < MATERIAL_NUM; ++i) {
			// Switching mode resets every slider to the new mode's minimum, and that value is then
			// clamped to the owned amount.
			sliders[i].value = MinVal;
			InputInvestVal(i);
		}
		RefreshMaterial();
		InvestigationView.UnlockAllClickable();
	}

	/// <summary>
	/// スライダーの値を投入資材にする. 所持数を超える分は受け付けず所持数に戻す.
	/// </summary>
	public void InputInvestVal(int type)
	{
		int own = OwnMaterial(type);
		// Adding 0.5 before the cast rounds to the nearest whole number, so 99.6 becomes 100 and
		// 99.4 becomes 99.
		int val = (int)(sliders[type].value + 0.5f);
		if (val > own) {
			val = own;
			// Writing the slider back moves its handle to the owned amount; for example, with 80
			// fuel owned, a value of 120 is set back to 80.
			sliders[type].value = val;
		}
		investVal[type] = val;
		sliders[type].transform.FindChild("num").GetComponent<Text>().text = val.ToString();
	}

	private void OnClickStart(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		for (int i = 0; i < MATERIAL_NUM; ++i) {
			// A value clamped to a small owned amount can end up below the mode's minimum, so the
			// request is refused here with a message before any API call.
			if (investVal[i] < MinVal || investVal[i] > OwnMaterial(i)) {
				ivView.ShowMessage(IVResDefine.IV_SCENE_NAME_AR_MAKE, "資材が足りません");
				return;
			}
		}
		soundManager.PlaySE(Resources.Load<AudioClip>(IVResDefine.IvSeAssetNames[IVResDefine.IV_SE_RUN_SPARK]));
		ivView.Run(ivView.MakeArms(IsSpecial ? WWWDef.APIType.InvArmsMakeLimited : WWWDef.APIType.InvArmsMake, MaterialParam()));
	}

	private void OnClickList(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		UAEventSender.SendViewCallEvent(IVResDefine.KPI_IV_POPUP_AR_MAKE_LIST);
		ivView.Run(ivView.ShowArmsMakeList(IsSpecial ? WWWDef.APIType.InvArmsListLimited : WWWDef.APIType.InvArmsList, MaterialParam()));
	}
	#endregion

	#region 表示
	/// <summary>
	/// 所持資材の表示とスライダーを今の所持数に合わせる.
	/// </summary>
	public void RefreshMaterial()
	{
		for (int i = 0; i < MATERIAL_NUM; ++i) {
			InputInvestVal(i);
			sliders[i].transform.FindChild("own").GetComponent<Text>().text = OwnMaterial(i).ToString();
		}
	}

	private bool IsSpecial {
		get { return arMakeMode == IVResDefine.AR_MAKE_MODE_SPECIAL; }
	}

	private int MinVal {
		get { return IsSpecial ? IVResDefine.AR_INVEST_VAL_MIN_LIMITED : IVResDefine.AR_INVEST_VAL_MIN; }
	}

	private Dictionary<string, object> MaterialParam()
	{
		return new Dictionary<string, object> {
			{ "fuel", investVal[IVResDefine.INVEST_TYPE_FUEL] },
			{ "amm", investVal[IVResDefine.INVEST_TYPE_AMMUNITION] },
			{ "steel", investVal[IVResDefine.INVEST_TYPE_STEEL] },
		};
	}

	private int OwnMaterial(int type)
	{
		Materials mat = ivView.investBaseInfoData.mat;
		switch (type) {
		case IVResDefine.INVEST_TYPE_FUEL:			return mat.fuel;
		case IVResDefine.INVEST_TYPE_AMMUNITION:	return mat.amm;
		default:									return mat.steel;
		}
	}

	private static Quarotor.Common.Audio.SoundManager soundManager {
		get { return Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance; }
	}
	#endregion
}
