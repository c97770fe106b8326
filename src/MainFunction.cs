using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 全シーン共通の枠 (GlobalBox の mainFunctionCanvas の下).
/// The side menu (one button per MenuId, each leading to its view), the player info panel and
/// the material panel. Prepare sets it up for each new scene: all hidden in
/// CommonDef.MainFunctionALLHideScenes, all shown elsewhere. The panels show and hide at once
/// and report it to their AnimationFinished as a finished animation would.
/// </summary>
public class MainFunction : SingletonMonoBehaviour<MainFunction>
{
	#region Definition
	/// <summary>
	/// メニューボタン (the value is the index into menuButtons).
	/// </summary>
	public enum MenuId
	{
		MenuNone = -1,
		MenuAreaSelect,
		MenuInvestigation,
		MenuPVP,
		MenuRaid,
	}

	/// <summary>
	/// メニューボタンの遷移先 (by MenuId).
	/// </summary>
	private static readonly string[] MenuSceneNames = new string[] {
		CommonDef.SceneNameAreaSelectView,
		CommonDef.SceneNameInvestigationView,
		CommonDef.SceneNamePVPView,
		CommonDef.SceneNameRaidView,
	};
	#endregion // Definition

	#region Member
	private GameObject menuList;
	private UGUIMenuButton[] menuButtons;
	private BackHomeBtn btnHome;
	private PlayerInfoPanel playerInfoPanel;
	private MaterialPanelSet materialInfoPanel;
	private Text lblName;
	private Text lblLv;
	private Text lblGrade;
	private Text lblAbility;
	private Text lblFuel;
	private Text lblAmmo;
	private Text lblSteel;
	private Text lblRaidAlarm;
	private GameObject imgRaidEncount;
	private GameObject abilityPanel;

	private string playerName = string.Empty;
	private string playerLv = string.Empty;
	private string playerGrade = string.Empty;
	private string playerFuel = string.Empty;
	private string playerAmmo = string.Empty;
	private string playerSteel = string.Empty;

	private MenuId currentMenu = MenuId.MenuNone;
	private string preparedScene = null;
	#endregion // Member

	#region Property
	/// <summary>
	/// アニメーション中のボタンロック (the menu takes no click while it is set).
	/// </summary>
	public bool IsButtonLockInAnimation { get; set; }

	public bool IsDispSideMenu { get { return menuList.activeSelf; } }
	public bool IsDispTopInfo { get { return playerInfoPanel.gameObject.activeSelf; } }
	public bool IsDispMaterialInfo { get { return materialInfoPanel.gameObject.activeSelf; } }

	public PlayerInfoPanel PlayerInfoPanel { get { return playerInfoPanel; } }
	public MaterialPanelSet MaterialInfoPanel { get { return materialInfoPanel; } }

	public string PlayerName { get { return playerName; } set { playerName = value; lblName.text = value; } }
	public string PlayerLv { get { return playerLv; } set { playerLv = value; lblLv.text = value; } }
	public string PlayerGrade { get { return playerGrade; } set { playerGrade = value; lblGrade.text = value; } }
	public string PlayerFuel { get { return playerFuel; } set { playerFuel = value; lblFuel.text = value; } }
	public string PlayerAmmo { get { return playerAmmo; } set { playerAmmo = value; lblAmmo.text = value; } }
	public string PlayerSteel { get { return playerSteel; } set { playerSteel = value; lblSteel.text = value; } }
	#endregion // Property

	#region Unity
	private void Awake()
	{
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}
		menuList = transform.FindChild("MenuList").gameObject;
		menuButtons = new UGUIMenuButton[MenuSceneNames.Length];
		for (int i = 0; i < menuButtons.Length; i++)
		{
			menuButtons[i] = menuList.transform.FindChild("btn" + ((MenuId)i).ToString().Substring(4)).GetComponent<UGUIMenuButton>();
		}
		// ホームボタン: it acts by itself (loads HomeView) and is on, so blocked, in HomeView.
		btnHome = menuList.transform.FindChild("btnHome").GetComponent<BackHomeBtn>();
		btnHome.onClick = delegate { };
		imgRaidEncount = menuButtons[(int)MenuId.MenuRaid].transform.FindChild("imgEncount").gameObject;
		lblRaidAlarm = menuButtons[(int)MenuId.MenuRaid].transform.FindChild("lblAlarm").GetComponent<Text>();

		playerInfoPanel = transform.FindChild("PlayerInfoPanel").GetComponent<PlayerInfoPanel>();
		lblName = playerInfoPanel.transform.FindChild("lblName").GetComponent<Text>();
		lblLv = playerInfoPanel.transform.FindChild("lblLv").GetComponent<Text>();
		lblGrade = playerInfoPanel.transform.FindChild("lblGrade").GetComponent<Text>();
		abilityPanel = playerInfoPanel.transform.FindChild("AbilityPanel").gameObject;
		lblAbility = abilityPanel.transform.FindChild("lblAbility").GetComponent<Text>();
		abilityPanel.SetActive(false);

		materialInfoPanel = transform.FindChild("MaterialInfoPanel").GetComponent<MaterialPanelSet>();
		lblFuel = materialInfoPanel.transform.FindChild("lblFuel").GetComponent<Text>();
		lblAmmo = materialInfoPanel.transform.FindChild("lblAmmo").GetComponent<Text>();
		lblSteel = materialInfoPanel.transform.FindChild("lblSteel").GetComponent<Text>();
	}

	private void Update()
	{
		// A scene without a view (OrderListView) prepares nothing: the home button leads home from it, and home prepares again.
		if (btnHome.IsOn && SceneManager.GetActiveScene().name != CommonDef.SceneNameHomeView)
		{
			btnHome.IsOn = false;
			preparedScene = null;
		}
		if (!IsDispSideMenu || IsButtonLockInAnimation)
		{
			return;
		}
		for (int i = 0; i < menuButtons.Length; i++)
		{
			if ((MenuId)i != currentMenu && menuButtons[i].ClickAction())
			{
				BtnChange((MenuId)i);
				// Back under the global canvas first: a view (HomeView) may hold the frame in its scene.
				transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.MainFunctionCanvas, false);
				SingletonMonoBehaviour<SceneLoader>.Instance.LoadNextScene(MenuSceneNames[i], SceneLoader.SwitchType.SW_FADE3D, 0.1f);
				return;
			}
		}
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// シーン毎の準備. Every view calls it in Awake; only the first call in a scene acts.
	/// </summary>
	public void Prepare()
	{
		string sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == preparedScene)
		{
			return;
		}
		preparedScene = sceneName;
		IsButtonLockInAnimation = false;
		foreach (UGUIMenuButton button in menuButtons)
		{
			button.Prepare();
		}
		btnHome.Prepare();
		LockMenuBtn(false);
		btnHome.IsOn = (sceneName == CommonDef.SceneNameHomeView);
		BtnChange((MenuId)Array.IndexOf(MenuSceneNames, sceneName));

		if (Array.IndexOf(CommonDef.MainFunctionALLHideScenes, sceneName) >= 0)
		{
			HideAllFunction();
		}
		else
		{
			DispMenuList();
			DispTopInfo();
		}
	}

	/// <summary>
	/// 表示中の値で全テキストを書き直す.
	/// </summary>
	public void RefreshAllText()
	{
		lblName.text = playerName;
		lblLv.text = playerLv;
		lblGrade.text = playerGrade;
		lblFuel.text = playerFuel;
		lblAmmo.text = playerAmmo;
		lblSteel.text = playerSteel;
	}

	/// <summary>
	/// 現在のメニューを切り替える (its button is shown focused; MenuNone for none).
	/// </summary>
	public void BtnChange(MenuId menuId)
	{
		currentMenu = menuId;
		for (int i = 0; i < menuButtons.Length; i++)
		{
			menuButtons[i].isFocuce = ((MenuId)i == menuId);
		}
	}

	/// <summary>
	/// メニューボタンを全てロック/解除.
	/// </summary>
	public void LockMenuBtn(bool isLock)
	{
		foreach (UGUIMenuButton button in menuButtons)
		{
			button.SetLock(isLock);
		}
		btnHome.SetLock(isLock);
		playerInfoPanel.GetComponent<ClickableObj>().SetLock(isLock);
	}

	/// <summary>
	/// 指定メニューボタンの有効/無効.
	/// </summary>
	public void LockTargetMenuBtn(MenuId menuId, bool isEnable)
	{
		menuButtons[(int)menuId].IsEnable = isEnable;
	}

	public void DispMenuList()
	{
		menuList.SetActive(true);
	}

	public void HideMenuList()
	{
		menuList.SetActive(false);
	}

	public void DispPlayerInfo()
	{
		playerInfoPanel.gameObject.SetActive(true);
		playerInfoPanel.FinishedAnim();
	}

	public void DispMaterialInfo()
	{
		materialInfoPanel.gameObject.SetActive(true);
		materialInfoPanel.FinishedAnim();
	}

	public void HideMaterialInfo()
	{
		materialInfoPanel.gameObject.SetActive(false);
		materialInfoPanel.FinishedAnim();
	}

	/// <summary>
	/// 上部情報 (player info and material panels) を表示.
	/// </summary>
	public void DispTopInfo()
	{
		DispPlayerInfo();
		DispMaterialInfo();
	}

	public void HideTopInfo()
	{
		playerInfoPanel.gameObject.SetActive(false);
		playerInfoPanel.FinishedAnim();
		HideMaterialInfo();
	}

	/// <summary>
	/// 全て非表示.
	/// </summary>
	public void HideAllFunction()
	{
		HideMenuList();
		HideTopInfo();
	}

	/// <summary>
	/// 北方警報の表示 (on the raid menu button): the alarm rate, and the mark while a fortress is out.
	/// </summary>
	public void SetRaidAlarm(RaidAlarm alarm)
	{
		lblRaidAlarm.text = alarm.per.ToString() + "%";
		imgRaidEncount.SetActive(alarm.encount > 0);
	}

	/// <summary>
	/// アビリティ表示を出す.
	/// </summary>
	public void CreateAblShowFocus()
	{
		abilityPanel.SetActive(true);
	}

	/// <summary>
	/// アビリティ表示を更新 (the player's abilities, one a line).
	/// </summary>
	public void UpdatePlayerAbl()
	{
		List<PlayerAbility> abilities = SingletonMonoBehaviour<AppData>.Instance.playerPersonalData.abl;
		List<string> lines = new List<string>();
		if (abilities != null)
		{
			foreach (PlayerAbility ability in abilities)
			{
				lines.Add(ability.name + " Lv." + ability.lv);
			}
		}
		lblAbility.text = string.Join("\n", lines.ToArray());
	}
	#endregion // Method
}
