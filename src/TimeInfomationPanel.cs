using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// HOMEシーンの情報パネル (one per kind: investigation, repair, dispatch, order).
/// The panel is itself a menu button. HomeView gives it one timer per line (SetChildPanel); when
/// it is pressed, HomeView shifts it out and calls ShowInfo, which makes one TimeInfomationButton
/// per timer and plays the root's show animation. TimeInfoPanelRoot calls SetChildPanelShow at its
/// end. A press on a child icon reports the panel's kind to CallBack; any other touch plays the
/// hide animation, after which TimeInfoPanelRoot frees the panel again.
/// </summary>
public class TimeInfomationPanel : UGUIMenuButton
{
	#region Definition
	/// <summary>
	/// 子アイコンが押されたときのコールバック.
	/// </summary>
	/// <param name="type">情報タイプ.</param>
	public delegate void PanelActCallBack(HMDefine.InfoType type);

	/// <summary>
	/// 子アイコンのプレハブ.
	/// </summary>
	private const string InfoButtonPrefabPath = "Prefabs/HomeView/TimeInfoButton";

	/// <summary>
	/// 子アイコンの間隔.
	/// </summary>
	private const float ChildGapY = 60f;

	private const string AnimShow = "TimeInfoPanelShow";
	private const string AnimHide = "TimeInfoPanelHide";
	#endregion // Definition

	#region Member
	private List<InfoTimerBase> childInfos = new List<InfoTimerBase>();
	private List<TimeInfomationButton> childButtons = new List<TimeInfomationButton>();
	private Image imgBadge;
	private Transform childRoot;
	private TimeInfoPanelRoot panelRoot;
	private bool isShowInfo;
	#endregion // Member

	#region Property
	/// <summary>
	/// 子アイコンが押されたときのコールバック.
	/// </summary>
	public PanelActCallBack CallBack { get; set; }

	/// <summary>
	/// バッジ (a finished line waits).
	/// </summary>
	public Image ImageBadge
	{
		get
		{
			if (imgBadge == null)
			{
				imgBadge = transform.FindChild("imgBadge").GetComponent<Image>();
			}
			return imgBadge;
		}
	}

	private Transform ChildRoot
	{
		get
		{
			if (childRoot == null)
			{
				childRoot = transform.FindChild("ChildPanels");
			}
			return childRoot;
		}
	}

	/// <summary>
	/// 表示アニメーションを持つ親 (its end events come back through TimeInfoPanelRoot).
	/// </summary>
	private Animator RootAnimator
	{
		get
		{
			if (panelRoot == null)
			{
				panelRoot = transform.parent.GetComponent<TimeInfoPanelRoot>();
			}
			return panelRoot.GetComponent<Animator>();
		}
	}
	#endregion // Property

	#region Method
	/// <summary>
	/// 全ての情報を消す.
	/// </summary>
	public void ClearAllInfo()
	{
		DestroyChildButtons();
		childInfos.Clear();
	}

	/// <summary>
	/// 情報を一つ加える.
	/// </summary>
	public void SetChildPanel(InfoTimerBase info)
	{
		childInfos.Add(info);
	}

	/// <summary>
	/// 保持している情報の数.
	/// </summary>
	public int GetActiveCount()
	{
		return childInfos.Count;
	}

	/// <summary>
	/// 子アイコンを作り、表示アニメーションを始める.
	/// </summary>
	public void ShowInfo()
	{
		DestroyChildButtons();
		for (int i = 0; i < childInfos.Count; i++)
		{
			TimeInfomationButton button = Instantiate(Resources.Load<TimeInfomationButton>(InfoButtonPrefabPath));
			button.transform.SetParent(ChildRoot);
			button.transform.localScale = Vector3.one;
			button.transform.localPosition = new Vector3(0f, -ChildGapY * i, 0f);
			if (childInfos[i].InfoType == HMDefine.InfoType.Order)
			{
				button.StartOrder(childInfos[i].oInfo);
			}
			else
			{
				button.StartUp(childInfos[i]);
			}
			button.onClick = OnClickChild;
			button.gameObject.SetActive(false);
			childButtons.Add(button);
		}
		isShowInfo = true;
		RootAnimator.Play(AnimShow);
	}

	/// <summary>
	/// 表示アニメーションの終了: the icons appear.
	/// </summary>
	public void SetChildPanelShow()
	{
		foreach (TimeInfomationButton button in childButtons)
		{
			button.gameObject.SetActive(true);
			button.IsEnable = true;
		}
	}

	/// <summary>
	/// 表示中、アイコン以外へのタッチで隠す.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (!isShowInfo || !inputManager.GetTouchUp(0))
		{
			return;
		}
		foreach (TimeInfomationButton button in childButtons)
		{
			if (button.gameObject.activeSelf && button.IsPointerIn())
			{
				return;
			}
		}
		HideInfo();
	}

	private void OnClickChild(ClickableObj sender)
	{
		HideInfo();
		if (CallBack != null)
		{
			CallBack(((TimeInfomationButton)sender).InfoTimer != null ? ((TimeInfomationButton)sender).InfoTimer.InfoType : HMDefine.InfoType.Order);
		}
	}

	private void HideInfo()
	{
		isShowInfo = false;
		foreach (TimeInfomationButton button in childButtons)
		{
			button.gameObject.SetActive(false);
		}
		RootAnimator.Play(AnimHide);
	}

	private void DestroyChildButtons()
	{
		foreach (TimeInfomationButton button in childButtons)
		{
			Destroy(button.gameObject);
		}
		childButtons.Clear();
	}
	#endregion // Method
}
