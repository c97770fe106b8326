/*
 * A popup where the player enters a name, confirms it, and a player record is created on the
 * server. Update runs a step machine. Next cross-fades from the input widgets to a Yes/No check.
 * Yes posts a PlayerMake request and polls for the reply. No, or a server error, fades back to
 * input. The lock flag from the base class blocks button input during fades and requests. On
 * success the returned uid and icd are saved and the popup hides. Changes to the input field keep
 * the name within a weighted length limit.
 */
using UnityEngine;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class NameInputPopup : BasePopup
{
	/// <summary>
	/// The To* steps are timed cross-fades that SwitchMenu drives; WaitResponse waits for the
	/// network reply.
	/// </summary>
	enum ViewStep
	{
		WaitInput,
		ToVerify,
		Verify,
		ToWaitInput,
		WaitResponse,
	}
	
	[SerializeField]
	float switchStepTime = 0.3f;

	ViewStep viewStep;
	
	UnityEngine.UI.InputField nameField;
	UGUIMenuButton btnNext;
	UGUIMenuButton btnYes;
	UGUIMenuButton btnNo;
	UnityEngine.UI.Text lblDesc;
	UnityEngine.UI.Text lblRule;
	UnityEngine.UI.Text lblVerification;
	UnityEngine.UI.Text lblError;
	
	/// <summary>
	/// Seconds spent in the current cross-fade; it is set to zero before each transition starts.
	/// </summary>
	float switchCount;

	public UnityEngine.UI.InputField NameField
	{
		get
		{
			return nameField;
		}
	}
	
	/// <summary>
	/// Yes, No and the check label start fully transparent because the popup opens on the input
	/// view.
	/// </summary>
	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		
		UnityEngine.Transform actTarget = transform.FindChild("imgPanelBack");
		//Next btn
		btnNext = actTarget.FindChild("btnNext").GetComponent<UGUIMenuButton>();
		btnNext.IsEnable = false;
		
		//nameField
		nameField = actTarget.FindChild("nameField").GetComponent<UnityEngine.UI.InputField>();
		
		//Yes btn
		btnYes = actTarget.FindChild("btnYes").GetComponent<UGUIMenuButton>();
		
		//No btn
		btnNo = actTarget.FindChild("btnNo").GetComponent<UGUIMenuButton>();
		
		//desc
		lblDesc = actTarget.FindChild("lblDesc").GetComponent<UnityEngine.UI.Text>();
		
		//Rule
		lblRule = actTarget.FindChild("lblRule").GetComponent<UnityEngine.UI.Text>();
		
		//verification
		lblVerification = actTarget.FindChild("lblVerification").GetComponent<UnityEngine.UI.Text>();
		
		//error
		lblError = actTarget.FindChild("lblError").GetComponent<UnityEngine.UI.Text>();
		lblError.text = string.Empty;
		
		btnYes.ButtonImage.SetAlpha(0);
		btnYes.Label.SetAlpha(0);
		btnNo.ButtonImage.SetAlpha(0);
		btnNo.Label.SetAlpha(0);
		
		lblVerification.SetAlpha(0);
	}
	
	/// <summary>
	/// Cross-fades run even while locked. While locked, only the network reply is polled; while
	/// unlocked, the buttons of the current step are polled.
	/// </summary>
	void Update()
	{
		if(viewStep == ViewStep.ToVerify || viewStep == ViewStep.ToWaitInput)
		{
			SwitchMenu();
		}
		
		if(isLockScreen)
		{
			if(viewStep == ViewStep.WaitResponse)
			{
				if(netManager.WWWState == WWWDef.WWWState.Finish)
				{
					loadPanel.Hide(0.1f);
					// Only a server error counts as failure; any other finished result is parsed
					// as the player response.
					if(netManager.Result == WWWDef.Result.SurverError)
					{
						lblError.text = AppData.GetStr(CommonRes.GenInfoText.PlayerNameInputError);
						// Resets the timer and fades back to input. Next stays disabled until the
						// field is edited again.
						switchCount = 0.0f;
						viewStep = ViewStep.ToWaitInput;
						btnNext.IsEnable = false;
					}
					else
					{
						string resJson = netManager.GetReponsJSON();
						PlayerMakeRes playerRes = JsonUtil.Deserialize<PlayerMakeRes>(resJson);
						
						appData.savedata.playerID = playerRes.uid;
						appData.savedata.icd = playerRes.icd;
						appData.Save();
						
						this.Hide();
					}
				}
			}
		} else switch(viewStep)
		{
		case ViewStep.WaitInput:
			if(btnNext.ClickAction())
			{
				// Locks input and disables the field for the length of the fade to the check view.
				isLockScreen = true;
				switchCount = 0.0f;
				nameField.enabled = false;
				viewStep = ViewStep.ToVerify;
			}
			break;
		case ViewStep.Verify:
			if(btnYes.ClickAction())
			{
				isLockScreen = true;

				PlayerMake postJson = new PlayerMake();
				postJson.name = nameField.text;

				
				netManager.PostRequest<PlayerMake>(WWWDef.APIType.PlayerMake, postJson);
				
				loadPanel.ShowUp(0.1f);
				
				viewStep = ViewStep.WaitResponse;
			}
			else if(btnNo.ClickAction())
			{
				isLockScreen = true;
				switchCount = 0.0f;
				viewStep = ViewStep.ToWaitInput;
			}
			
			break;
		}
		
		
	}
	
	public override void Show(PopupActCallBack callBack)
	{
		base.Show(callBack);
		
		viewStep = ViewStep.WaitInput;
		
		
	}
	
	public override void FinishShowAnimation()
	{
		base.FinishShowAnimation();
	}

	/// <summary>
	/// Always reports 0 to the callback when hidden.
	/// </summary>
	public override void FinishHideAnimation()
	{
		PopUpActCallBack(0);
	}
	
	void SwitchMenu()
	{
		switchCount += Time.deltaTime;
		bool isTimeOver = (switchCount > switchStepTime);
		// modTime goes from 0 to 1 over switchStepTime. With 0.3 s and switchCount 0.1, modTime is
		// 0.333 and alphaOn is 0.667. ToWaitInput swaps the two values, so the same ramp runs the
		// other way.
		float modTime = isTimeOver?1.0f:(switchCount / switchStepTime);
		
		float alphaOn = 1.0f - modTime;
		if(viewStep == ViewStep.ToWaitInput)
		{
			float tmp = modTime;
			modTime = alphaOn;
			alphaOn = tmp;
		}
		
		btnNext.ButtonImage.SetAlpha(alphaOn);
		btnNext.Label.SetAlpha(alphaOn);
		lblDesc.SetAlpha(alphaOn);
		lblRule.SetAlpha(alphaOn);
		lblError.SetAlpha(alphaOn);
		
		btnYes.ButtonImage.SetAlpha(modTime);
		btnYes.Label.SetAlpha(modTime);
		btnNo.ButtonImage.SetAlpha(modTime);
		btnNo.Label.SetAlpha(modTime);
		
		lblVerification.SetAlpha(modTime);
		
		
		
		// When the time is up, the step settles, the field is enabled again if the step returns to
		// input, and the lock is released.
		if(isTimeOver)
		{
			if(viewStep == ViewStep.ToVerify)
			{
				viewStep = ViewStep.Verify;
			}
			else if(viewStep == ViewStep.ToWaitInput)
			{
				viewStep = ViewStep.WaitInput;
				nameField.enabled = true;
			}
			
			isLockScreen = false;
		}
	}
	
	const int MaxOfCharacterLength = 6;
	const int MaxOfByteLength = 12;
	
	/// <summary>
	/// Gives each character a weight. Characters in the listed ranges count as 1; all others count
	/// as 2.
	/// </summary>
	void CheckInputCharacterLength(string str)
	{
		int length = 0;
		
		for(int i=0 ; i<str.Length ; i++)
		{
			//半角文字
			//                  || 半角カタカナ                                    ||  w音」の丸め数字  |         丸付きカタカナ         |
			if (str[i] >='\0' && str[i] < 129 ||  (char)0xF8F0 == str[i] || (str[i] >=0xFF61 && str[i] < 0xFFA0) || (str[i] >= 0xF8F1 && str[i] < 0xF8F4) )
			{
				length ++;
			}
			else
			{
				length += 2;
			}
		}
		
		// When the weighted length goes over MaxOfCharacterLength, the string is rebuilt and
		// characters are kept while the running total stays within MaxOfByteLength. For example,
		// seven double-weight characters total 14, so the first six (12) are kept.
		if(length > MaxOfCharacterLength)
		{
			string modifiredString = string.Empty;
			length = 0;
			
			for(int i=0 ; i<str.Length ; i++)
			{
				if (str[i] >='\0' && str[i] < 129 ||  (char)0xF8F0 == str[i] || (str[i] >=0xFF61 && str[i] < 0xFFA0) || (str[i] >= 0xF8F1 && str[i] < 0xF8F4) )
				{
					length ++;
				}
				else
				{
					length += 2;
				}
				
				if(length <= MaxOfByteLength)
				{
					modifiredString = modifiredString + str[i].ToString();
				} else break;
			}
			
			nameField.text = modifiredString;
		}
	}
	
	public void ChangeInputFieldValue()
	{
		if(lblError.text.Length > 0)
		{
			lblError.text = string.Empty;
		}
		// Next is enabled only while the field contains text.
		btnNext.IsEnable = (nameField.text.Length > 0);
		
		CheckInputCharacterLength(nameField.text);
	}
	
	public void OnInputFieldFocusOut()
	{
		CheckInputCharacterLength(nameField.text);
	}
}
