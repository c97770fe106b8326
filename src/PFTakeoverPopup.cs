using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

/// <summary>
/// PF引継ぎ画面へ誘導ポップアップ: start a new game, or take over an account with its takeover
/// code and password. The callback gets the Action when the hide animation ends.
/// </summary>
public class PFTakeoverPopup : BasePopup
{
	#region Definition
	public enum Action
	{
		/// <summary>新規に始める (name input follows).</summary>
		Newgame,
		/// <summary>引継ぎ完了 (the player ID is saved).</summary>
		Finish,
	}
	#endregion // Definition

	#region Member
	private Action act = Action.Newgame;
	private UGUIMenuButton btnNewgame;
	private UGUIMenuButton btnTakeover;
	private InputField codeField;
	private InputField passField;
	private bool isWaitResponse = false;
	#endregion // Member

	#region Method
	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		Transform panel = transform.FindChild("imgPanelBack");
		btnNewgame = panel.FindChild("btnNewgame").GetComponent<UGUIMenuButton>();
		btnTakeover = panel.FindChild("btnTakeover").GetComponent<UGUIMenuButton>();
		codeField = panel.FindChild("codeField").GetComponent<InputField>();
		passField = panel.FindChild("passField").GetComponent<InputField>();
	}

	private void Update()
	{
		if (isWaitResponse)
		{
			// A failed request has shown its error popup by the time the state is Finish.
			if (netManager.WWWState == WWWDef.WWWState.Finish)
			{
				isWaitResponse = false;
				loadPanel.Hide(0.1f);
				if (netManager.Result == WWWDef.Result.Success)
				{
					PFTakeoverFinishRes res = JsonUtil.Deserialize<PFTakeoverFinishRes>(netManager.GetReponsJSON());
					// sel and btl tell whether the account has chosen its post and finished the
					// combat tutorial.
					appData.savedata.playerID = res.pid;
					appData.savedata.icd = res.icd;
					appData.savedata.isPostSelected = (res.sel != 0);
					appData.savedata.isCombatTutorialFinished = (res.btl != 0);
					appData.Save();
					act = Action.Finish;
					Hide();
				}
				else
				{
					isLockScreen = false;
				}
			}
			return;
		}
		if (isLockScreen)
		{
			return;
		}
		if (btnNewgame.ClickAction())
		{
			isLockScreen = true;
			act = Action.Newgame;
			Hide();
		}
		else if (btnTakeover.ClickAction())
		{
			PFTakeoverFinish param = new PFTakeoverFinish();
			param.hcd = codeField.text;
			param.pwd = passField.text;
			param.name = string.Empty;
			param.pfid = GetComponentInParent<TitleView>().PlatformID;
			if (netManager.PostRequest<PFTakeoverFinish>(WWWDef.APIType.PFTakeoverFinish, param))
			{
				isLockScreen = true;
				isWaitResponse = true;
				loadPanel.ShowUp(0.1f);
			}
		}
	}

	public override void FinishHideAnimation()
	{
		if (PopUpActCallBack != null)
		{
			PopUpActCallBack((int)act);
		}
	}
	#endregion // Method
}
