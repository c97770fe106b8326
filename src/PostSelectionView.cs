using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 配属先選択画面.
/// The player picks one of PostSelDef's prefectures and confirms it in PostAreaInfoPanel; then
/// isPostSelected is saved and the title's order goes on: the opening (combat tutorial) while it
/// is unfinished, else home.
/// </summary>
public class PostSelectionView : BaseView
{
	#region Definition
	private enum ViewStep
	{
		OpenScene,
		SelectPost,
		WaitInfoPanel,
		Finish,
	}

	private const string InfoPanelPrefabPath = "Prefabs/PostSelectionView/PostAreaInfoPanel";
	#endregion // Definition

	#region Member
	private Transform uiRoot;
	private UGUIMenuButton[] btnPosts;
	private PostAreaInfoPearser infoPearser;
	private PostAreaInfoPanel infoPanel;
	private ViewStep viewStep = ViewStep.OpenScene;
	#endregion // Member

	#region Unity
	protected override void Awake()
	{
		base.Awake();
		uiRoot = transform.FindChild("mainCanvas").FindChild("basePanel");
		// It reads Texts/post_introduction_jp in its Start.
		infoPearser = gameObject.AddComponent<PostAreaInfoPearser>();
		btnPosts = new UGUIMenuButton[PostSelDef.prefectureName.Length];
		for (int i = 0; i < btnPosts.Length; i++)
		{
			btnPosts[i] = uiRoot.FindChild("btn" + (PostSelDef.characterKeys)i).GetComponent<UGUIMenuButton>();
			btnPosts[i].Text = PostSelDef.prefectureName[i];
		}
	}

	private void Update()
	{
		switch (viewStep)
		{
		case ViewStep.OpenScene:
			// The cover the title switched with is closed before any choice.
			if (!sceneLoader.IsLoaderActive() || sceneLoader.CloseLoader())
			{
				viewStep = ViewStep.SelectPost;
			}
			break;
		case ViewStep.SelectPost:
			for (int i = 0; i < btnPosts.Length; i++)
			{
				if (btnPosts[i].ClickAction())
				{
					ShowInfoPanel(i);
					break;
				}
			}
			break;
		case ViewStep.WaitInfoPanel:
			// Another prefecture closes the panel unconfirmed (No).
			for (int i = 0; i < btnPosts.Length; i++)
			{
				if (btnPosts[i].ClickAction())
				{
					infoPanel.Hide();
					break;
				}
			}
			break;
		}
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 地域情報パネルを開く.
	/// </summary>
	private void ShowInfoPanel(int index)
	{
		infoPanel = Instantiate(Resources.Load<PostAreaInfoPanel>(InfoPanelPrefabPath));
		infoPanel.transform.SetParent(uiRoot);
		infoPanel.transform.localScale = Vector3.one;
		infoPanel.transform.localPosition = Vector3.zero;
		infoPanel.Show(OnCloseInfoPanel, infoPearser.GetAreaInfo(((PostSelDef.characterKeys)index).ToString()));
		viewStep = ViewStep.WaitInfoPanel;
	}

	/// <summary>
	/// 地域情報パネルが閉じた (the panel destroys itself).
	/// </summary>
	private void OnCloseInfoPanel(int act)
	{
		infoPanel = null;
		if ((PostAreaInfoPanel.Action)act != PostAreaInfoPanel.Action.Yes)
		{
			viewStep = ViewStep.SelectPost;
			return;
		}
		appData.savedata.isPostSelected = true;
		appData.Save();
		viewStep = ViewStep.Finish;
		string nextScene = appData.savedata.isCombatTutorialFinished ? CommonDef.SceneNameHomeView : CommonDef.SceneNameOpeningView;
		sceneLoader.LoadNextScene(nextScene, SceneLoader.SwitchType.ALPHA_FADE_OUT);
	}
	#endregion // Method
}
