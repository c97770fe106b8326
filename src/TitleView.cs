/*
 * Runs the title screen as a per-frame state machine: Update switches on viewStep, and each step
 * waits on a network request, an asset bundle load, a timer or a button before it moves viewStep
 * on. The main path goes from an optional attention panel to a player check request, then the CRC
 * list, a randomly picked title voice, the overlay fade-in, the start button, preloading, and
 * finally StartStepDecision. StartStepDecision routes to name entry, session start, the prologue
 * or the next scene. Popup and platform callbacks set viewStep directly; while a popup is open,
 * Update sits on a case that does nothing until the callback moves it on. All timed steps share
 * timeCounter, and it is reset to zero before each of them begins.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

/// <summary>
/// タイトル画面.
/// </summary>
public class TitleView : BaseView
{
	//*********************************************************************

	#region Definition

	/// <summary>
	/// 処理ステップ.
	/// </summary>
	private enum ViewStep
	{
		/// <summary>
		/// The enum order is not the run order. GetSessionID, WaitPrologueAsset and the popup steps
		/// are reached through StartStepDecision or callbacks, not by counting upward.
		/// </summary>
		WaitAny = -3,
		Attention = -2,
		WaitPFID = -1,
		InitConnectionStart = 0,
		InitConnectionWait,
		WaitCRCList,
		WaitResIDList,
		LoadStartBundles,
		WaitFadeIn,
		WaitStart,
		WaitPreLoadStep,
		PreLoadCheck,
		PreLoadEnd,
		PFTakeover,
		InputName,
		Takeover,
		GetSessionID,
		FadeOut,
		WaitPrologueAsset,
		Prologue,
		Finish
	}
	#endregion // Definition

	//*******************************************************************

	#region Member

	/// <summary>
	/// Openingの背景.
	/// </summary>
	[SerializeField]
	private Image imgBackGround = null;

	/// <summary>
	/// スタート画面フェードインに掛ける秒数.
	/// </summary>
	[SerializeField]
	private float startOverlayFadeTime = 2f;

	/// <summary>
	/// 中間フェードに掛ける秒数.
	/// </summary>
	[SerializeField]
	private float halfOverlayFadeTime = 0.5f;

	/// <summary>
	/// プロローグフェードアウトにかける秒数.
	/// </summary>
	[SerializeField]
	private float blackOutTime = 2f;

	/// <summary>
	/// プロローグ前待機時間.
	/// </summary>
	[SerializeField]
	private float prologueWaitTime = 3f;

	/// <summary>
	/// プロローグフェード秒数.
	/// </summary>
	[SerializeField]
	private float prologueBackTime = 5f;

	/// <summary>
	/// 注意文表示時間.
	/// </summary>
	[SerializeField]
	private float attentionStayTime = 3f;

	/// <summary>
	/// UIの親.
	/// </summary>
	private Transform uiRoot = null;

	/// <summary>
	/// オーバーレイイメージ.
	/// </summary>
	private Image imgOverlay = null;

	/// <summary>
	/// ゲームスタートボタン.
	/// </summary>
	private UGUIMenuButton btnGameStart = null;

	/// <summary>
	/// キャッシュ削除ボタン.
	/// </summary>
	private UGUIMenuButton btnCacheDel = null;

	/// <summary>
	/// データ削除ボタン.
	/// </summary>
	private UGUIMenuButton btnDataDel = null;

	/// <summary>
	/// 引継ぎボタン.
	/// </summary>
	private UGUIMenuButton btnTakeover = null;

	/// <summary>
	/// 問い合わせボタン.
	/// </summary>
	private UGUIMenuButton btnInquiry = null;

	/// <summary>
	/// 全ボタン.
	/// </summary>
	private UGUIMenuButton[] btnArray = null;

	/// <summary>
	/// AssetBundle先読み.
	/// </summary>
	private AssetBundlePreloader preLoader = null;

	/// <summary>
	/// 名前入力ポップアップ.
	/// </summary>
	private NameInputPopup namePopup = null;

	/// <summary>
	/// 引継ぎ操作説明ポップアップ.
	/// </summary>
	private TakeoverPopup takeoverPopup = null;

	/// <summary>
	/// プロローグスクロール.
	/// </summary>
	private StoryScroller storyScroller = null;

	/// <summary>
	/// キャッシュ削除確認ポップアップ.
	/// </summary>
	private GeneralConfirmPopup cacheDelConfirmPopup = null;

	/// <summary>
	/// Open処理エラーポップアップ.
	/// </summary>
	private GeneralInfoPopup openSocialErrorPopup = null;

	/// <summary>
	/// PF引継ぎ画面へ誘導ポップアップ.
	/// </summary>
	private PFTakeoverPopup pfTakeoverPopup = null;

	/// <summary>
	/// リソース一括DL誘導ポップアップ.
	/// </summary>
	private GeneralInfoPopup resourceInfoPopup = null;

	/// <summary>
	/// バージョン情報表示.
	/// </summary>
	private Transform versionInfo = null;

	/// <summary>
	/// バージョンコード.
	/// </summary>
	private Text lblVersionCode = null;

	/// <summary>
	/// ICD情報表示.
	/// </summary>	
	private Transform icdInfo = null;

	/// <summary>
	/// ICD.
	/// </summary>
	private Text lblIcd = null;

	/// <summary>
	/// 利用規約確認ポップアップ.
	/// </summary>
	private ConfirmTermsOfServicePopup confirmTOSPopup = null;
	
	/// <summary>
	/// お問い合わせ.
	/// </summary>
	private WebViewPopup inquiryPopup;
	
	/// <summary>
	/// 注意文テキスト.
	/// </summary>
	private AttentionText attentionPanel = null;

	/// <summary>
	/// ビューステップ.
	/// </summary>
	private ViewStep viewStep = ViewStep.InitConnectionStart;

	/// <summary>
	/// 演出カウンタ.
	/// </summary>
	private float timeCounter = 0f;

	/// <summary>
	/// ボイス格納先ID.
	/// </summary>
	private string voiceResID = string.Empty;

	/// <summary>
	/// タイトルボイスのバンドルパス.
	/// </summary>
	private string voiceBundlePath = string.Empty;

	/// <summary>
	/// スタートアップボイス.
	/// </summary>
	private AudioClip voiceStartUp = null;

	/// <summary>
	/// ローディングボイス.
	/// </summary>
	private AudioClip voiceLoading = null;
	#endregion // Member
	
	//*********************************************************************
	
	#region Property
	public string PlatformID
	{
		// Read-only view of platformID. It is sent as pfid in the PlayerCheck request.
		get
		{
			return platformID;
		}
	}

	/// <summary>
	/// Stays empty unless ReseivedYMUserID receives a successful result.
	/// </summary>
	private string platformID = string.Empty;
	#endregion // Property

	//********************************************************************* 

	#region Unity
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();

		// Children are looked up by fixed names. If a child in the prefab is renamed, FindChild
		// returns null and the chained calls throw.
		uiRoot = this.transform.FindChild("mainCanvas").FindChild("basePanel");
		imgOverlay = uiRoot.FindChild("imgOverlay").GetComponent<Image>();
		// The overlay starts fully opaque, so the title stays hidden until WaitFadeIn fades it
		// out.
		imgOverlay.SetAlpha(1f);
		btnGameStart = uiRoot.FindChild("btnGameStart").GetComponent<UGUIMenuButton>();
		btnCacheDel = uiRoot.FindChild("btnCacheDel").GetComponent<UGUIMenuButton>();
		btnDataDel = uiRoot.FindChild("btnDataDel").GetComponent<UGUIMenuButton>();
		btnTakeover = uiRoot.FindChild("btnTakeover").GetComponent<UGUIMenuButton>();
		btnInquiry = uiRoot.FindChild("btnInquiry").GetComponent<UGUIMenuButton>();
		// Collects every UGUIMenuButton under this view, hidden ones included. SetAllButtonAlpha
		// skips the inactive ones.
		btnArray = this.GetComponentsInChildren<UGUIMenuButton>();

		// On web builds the cache delete button is hidden, and Update only polls it when the build
		// is not web.
		if(CommonDef.IsWebApp())
		{
			btnCacheDel.gameObject.SetActive(false);
		}

		// The data delete button is always hidden, and Update never polls it.
		btnDataDel.gameObject.SetActive(false);

		versionInfo = uiRoot.FindChild("versionInfo");
		lblVersionCode = versionInfo.FindChild("lblVersionCode").GetComponent<Text>();
		lblVersionCode.text = this.appData.AppVersionCode;

		icdInfo = uiRoot.FindChild("icdInfo");
		lblIcd = icdInfo.FindChild("lblIcd").GetComponent<Text>();
	}

	private	void	Start()
	{
		// On smartphone builds the attention panel is shown first and Update idles at WaitAny
		// until AttentionStateChanged moves it on. Other builds start connecting on the first
		// Update.
		timeCounter = 0f;
		viewStep = ViewStep.InitConnectionStart;
		platformID = string.Empty;
		
		if(CommonDef.IsSmartPhoneApp())
		{
			CreateAttentionPanel();
			viewStep = ViewStep.WaitAny;
		}
		
		this.soundManager.StopBGM();
	}

	private	void	Update()
	{
		// Stays Ready unless one of the bundle-loading steps overwrites it.
		ABDef.LoadState loadState = ABDef.LoadState.Ready;

		switch(this.viewStep)
		{
		// Idle step. A popup callback or the attention panel has to change viewStep.
		case ViewStep.WaitAny:
			break;

		case ViewStep.Attention:
			// The panel closes once attentionStayTime has passed or on a touch release. With 3
			// seconds and frames of about 0.016, that is roughly 188 frames. WaitAny then waits
			// for the panel's Finish state to start the connection.
			if(this.timeCounter < this.attentionStayTime)
			{
				this.timeCounter += Time.deltaTime;

				if(this.timeCounter >= this.attentionStayTime ||
				   this.inputManager.GetSingleTouchUp())
				{
					attentionPanel.Hide();
					this.timeCounter = 0f;
					this.viewStep = ViewStep.WaitAny;
				}
			}
			break;
		// Idle. ReseivedYMUserID moves it to InitConnectionStart on success.
		case ViewStep.WaitPFID:
			break;

		case ViewStep.InitConnectionStart:
			// pfid is empty unless ReseivedYMUserID has stored a platform ID.
			PlayerCheckRequest checkRequest = new PlayerCheckRequest();
			checkRequest.pfid = this.platformID;

			this.netManager.PostRequest<PlayerCheckRequest>(WWWDef.APIType.PlayerCheck, checkRequest);
			// The load panel stays up until the start bundles have loaded.
			this.loadPanel.ShowUp();
			this.viewStep = ViewStep.InitConnectionWait;

			break;

		case ViewStep.InitConnectionWait:

			{
				// A failed request returns to InitConnectionStart and is posted again on the next
				// frame, with no retry count.
				if(this.netManager.WWWState == WWWDef.WWWState.Finish)
				{
					if(this.netManager.Result == WWWDef.Result.Success)
					{
						// The ICD label is hidden when the save data has no ICD.
						if(string.IsNullOrEmpty(this.appData.savedata.icd))
						{
							this.icdInfo.gameObject.SetActive(false);
						}
						else
						{
							this.lblIcd.text = "Code:" + this.appData.savedata.icd;
						}

						// The first tutorial event is sent only while PlayerID is still empty
						// after the check.
						if(string.IsNullOrEmpty(this.appData.PlayerID))
						{
							UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto010);
						}
						
						if(string.IsNullOrEmpty(this.appData.SessionID))
						{
							UAEventSender.SendLoginEvent(string.IsNullOrEmpty(this.appData.PlayerID));
							
						}
						
						// The CRC list loads in a coroutine on bundleManager, and WaitCRCList
						// polls IsLoadedCRCList until it is done.
						bundleManager.StartCoroutine(bundleManager.LoadCRCList(false));
						this.viewStep = ViewStep.WaitCRCList;
					}
					else
					{
						this.viewStep = ViewStep.InitConnectionStart;
					}
				}
			}
			break;

		case ViewStep.WaitCRCList:

			if(this.bundleManager.IsLoadedCRCList == true)
			{
				this.bundleManager.LoadAssetBundle("/Other/unitresidlist", false);
				this.viewStep = ViewStep.WaitResIDList;
			}

			break;

		case ViewStep.WaitResIDList:

			// UpdateLoadState is polled every frame until it reports Success or Error.
			loadState = this.bundleManager.UpdateLoadState();
			
			if(loadState == ABDef.LoadState.Success)
			{
				// Takes the first TextAsset in the bundle and splits it into lines. The bundle
				// must hold a TextAsset with at least one non-empty line, or the indexing below
				// throws.
				string[] resIdList = bundleManager.LoaderList["/Other/unitresidlist"].GetBundleAssets<TextAsset>()[0].text.Split(new char[]{ '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
				// The list bundle is released before the voice load, so LoaderList holds only the
				// bundles requested next.
				bundleManager.ReleaseLoaderList();


				// Random.Range(int, int) excludes the upper bound, so with 5 lines the index is
				// 0..4. Empty entries, such as one after a trailing newline, are dropped by the split.
				int pickIndex = Random.Range(0, resIdList.Length);
				// Carriage returns from CRLF text and surrounding whitespace are removed, because
				// the ID is joined straight into the clip name and bundle path.
				voiceResID = resIdList[pickIndex].Replace("\r", string.Empty);
				voiceResID = voiceResID.Trim();

				// The bundle path is the voice root for the picked ID plus the converted title
				// clip name. LoadStartBundles looks this same path up in LoaderList.
				string voiceClipName = voiceResID + VoiceDef.VoiceClass._title_voice;
				voiceClipName = VoiceDef.ConvertAssetBaseName(voiceClipName, 0);
				voiceBundlePath = VoiceDef.GetVoiceRootPath(voiceResID) + voiceClipName;

				// The background bundle is requested only when the CRC dictionary lists it. The
				// key is lowercase and has no leading slash, while the load path keeps the slash.
				if(bundleManager.CRCDict.ContainsKey( "Images/TitleBackGround/TitleBackGround".ToLower()) == true)
				{
					bundleManager.LoadAssetBundles(new []{
						this.voiceBundlePath,
						"/Images/TitleBackGround/TitleBackGround"}, 
						true);
				}
				else
				{
					this.bundleManager.LoadAssetBundle(voiceBundlePath, true);
				}

				this.viewStep = ViewStep.LoadStartBundles;
			}
			else if(loadState == ABDef.LoadState.Error)
			{
				// Because IsLoadedCRCList is already true, returning to WaitCRCList reloads the
				// list bundle on the next frame and picks a voice again.
				DebugEx.Log("ResourceLoad Error");
				this.bundleManager.ReleaseLoaderList();
				this.viewStep = ViewStep.WaitCRCList;
			}
			break;

		case ViewStep.LoadStartBundles:

			loadState = this.bundleManager.UpdateLoadState();

			if(loadState == ABDef.LoadState.Success)
			{
				// Both clips come from the one voice bundle, looked up by clip names built from
				// the same resource ID.
				voiceStartUp = bundleManager.LoaderList[voiceBundlePath].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceResID, VoiceDef.VoiceType._title, 0));
				voiceLoading = bundleManager.LoaderList[voiceBundlePath].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceResID, VoiceDef.VoiceType._loading, 0));
				
				// This repeats the CRC check used when loading, so the background entry is read
				// only when it was requested.
				if(bundleManager.CRCDict.ContainsKey( "Images/TitleBackGround/TitleBackGround".ToLower()) == true)
				{
					Sprite	imgTitleBg = bundleManager.LoaderList["/Images/TitleBackGround/TitleBackGround"].GetBundleAssets<Sprite>()[0];
					
					if(imgTitleBg != null)
					{
						imgBackGround.sprite = imgTitleBg;
					}
				}

				// Released only after the clips and the sprite have been taken out.
				bundleManager.ReleaseLoaderList();

				soundManager.PlayVoice(voiceStartUp);
				loadPanel.Hide(0.2f);

				this.viewStep = ViewStep.WaitFadeIn;
			}
			else if(loadState == ABDef.LoadState.Error)
			{
				// Like the earlier error case, this restarts from the list bundle, so a new voice
				// ID may be picked.
				DebugEx.Log("ResourceLoad Error");
				this.bundleManager.ReleaseLoaderList();
				this.viewStep = ViewStep.WaitCRCList;
			}
			break;

		case ViewStep.WaitFadeIn:

			// Alpha is 1 - t / startOverlayFadeTime. With 2 seconds, t = 0.5 gives 0.75. On the
			// last frame t is clamped and alpha set to 0, and timeCounter keeps that value until
			// the next timed step resets it.
			if(this.timeCounter < this.startOverlayFadeTime)
			{
				this.timeCounter += Time.deltaTime;

				if(this.timeCounter >= this.startOverlayFadeTime)
				{
					this.timeCounter = this.startOverlayFadeTime;
					this.imgOverlay.SetAlpha( 0f );
					this.viewStep = ViewStep.WaitStart;
				}
				else
				{
					this.imgOverlay.SetAlpha( 1f - (this.timeCounter / this.startOverlayFadeTime) );
				}
			}

			break;

		case ViewStep.WaitStart:
			// Only one button is handled per frame, checked in this order: start, inquiry, cache
			// delete, takeover.
			if(this.btnGameStart.ClickAction() == true)
			{
				if(CommonDef.IsWebApp() == false)
				{
					// A player with no PlayerID goes to the terms popup. The return skips the
					// timer reset, and the popup's callbacks reset timeCounter before
					// WaitPreLoadStep.
					if(string.IsNullOrEmpty(this.appData.PlayerID) == true)
					{
						//規約確認ポップアップ
						OpenTermsOfServicePopup();
						return;
					}
					
					// The bulk resource popup appears until the first full resource load has been
					// recorded.
					if(this.IsNeedShowResourceInfo() == true)
					{
						OpenResourceInfoPopup();
						return;
					}
					else
					{
						this.viewStep = ViewStep.WaitPreLoadStep;
					}
				}
				else
				{
					// Web builds skip the terms and resource popups and go straight to the fade.
					this.viewStep = ViewStep.WaitPreLoadStep;
				}
				
				this.timeCounter = 0f;
			}
			else if( this.btnInquiry.ClickAction() == true )
			{
				this.OpenInquiryPopup();
				return;
			}
			else if(CommonDef.IsWebApp() == false && this.btnCacheDel.ClickAction() == true)
			{
				this.OpenCacheDelPopup();
				return;
			}
			else if(this.btnTakeover.ClickAction() == true)
			{
				OpenTaleOverPopup();
				return;
			}
			break;

		case ViewStep.WaitPreLoadStep:

			// Over halfOverlayFadeTime the buttons fade from 1 to 0 and the overlay goes from 0 to
			// 0.5. With 0.5 seconds, t = 0.25 gives buttons 0.5 and overlay 0.25. On the final
			// frame t is clamped, so the lines below set 0 and 0.5.
			if(this.timeCounter < this.halfOverlayFadeTime)
			{
				this.timeCounter += Time.deltaTime;
				
				if(this.timeCounter >= this.halfOverlayFadeTime)
				{
					this.timeCounter = this.halfOverlayFadeTime;
					this.imgOverlay.SetAlpha( 0.5f );
					// The buttons are switched off here, so no button can be clicked once the
					// preload starts.
					this.SetAllButtonsActiveState(false);
					
					
					if(CommonDef.IsWebApp())
					{
						// Web builds skip the preloader and decide the next step at once.
						StartStepDecision();
					}
					else
					{
						// The preloader is a Resources prefab placed under uiRoot. It is passed
						// isLoadedFullResource so it can tell whether a full resource set was
						// already loaded.
						preLoader = GameObject.Instantiate(Resources.Load<AssetBundlePreloader>("Prefabs/TitleView/AssetBundlePreloader")) as AssetBundlePreloader;
						this.preLoader.transform.SetParent(uiRoot);
						this.preLoader.transform.localScale = Vector3.one;
						Vector3 localPos = Vector3.zero;
						this.preLoader.transform.localPosition = localPos;
						this.preLoader.StartPreloader(this.appData.savedata.isLoadedFullResource);
						soundManager.PlayVoice(voiceLoading);
						this.viewStep = ViewStep.PreLoadCheck;
					}
				}
				this.SetAllButtonAlpha(1f - this.timeCounter / this.halfOverlayFadeTime);
				this.imgOverlay.SetAlpha( 0.5f * (timeCounter / this.halfOverlayFadeTime));
				
			}

			break;

		case ViewStep.PreLoadCheck:
			// While the preload runs, a tap replays the loading voice, but only when no voice is
			// playing.
			if (this.soundManager.SourceVoice.isPlaying != true)
			{
				if (this.inputManager.GetSingleTouchUp()) {

					this.soundManager.PlayVoice(voiceLoading);
				}
			}

			// UpdateLoaderStep is polled until it returns true, then the preloader object is
			// destroyed.
			if (this.preLoader.UpdateLoaderStep())
			{
				GameObject.Destroy(this.preLoader.gameObject);
				this.viewStep = ViewStep.PreLoadEnd;
			}

			break;

		case ViewStep.PreLoadEnd:

			// The flag is saved once, so IsNeedShowResourceInfo returns false on later starts
			// until a cache delete clears it again.
			if(this.appData.savedata.isFirstResourceLoaded == false)
			{
				appData.savedata.isFirstResourceLoaded = true;
				appData.Save();
			}

			soundManager.StopVoice();

			// Decides the next step in the same frame that the preload ends.
			StartStepDecision();

			break;

		// PFTakeover, InputName and Takeover idle while their popups are open, and their callbacks
		// move viewStep on.
		case ViewStep.PFTakeover:
			break;

		case ViewStep.InputName:
			break;

		case ViewStep.Takeover:
			break;

		case ViewStep.FadeOut:

			// The overlay rises from the 0.5 left by the preload step to 1 over blackOutTime. With
			// 2 seconds, t = 1 gives 0.75.
			if(this.timeCounter < this.blackOutTime)
			{
				this.timeCounter += Time.deltaTime;

				if(this.timeCounter >= this.blackOutTime)
				{
					this.timeCounter = this.blackOutTime;
					this.imgOverlay.SetAlpha( 1f );
					this.timeCounter = 0f;

					// timeCounter is reset to zero before the prologue so the Prologue timer
					// starts from zero. The break skips the alpha line below on this frame.
					this.StartPrologue();
					this.viewStep = ViewStep.Prologue;
					break;
				}
			}

			this.imgOverlay.SetAlpha( 0.5f + 0.5f * (timeCounter / blackOutTime) );

			break;
			
		case ViewStep.WaitPrologueAsset:
			// Reached from StartStepDecision after it requests the PrologueBack bundle.
			ABDef.LoadState prologueLoadState = this.bundleManager.UpdateLoadState();
			
			if(prologueLoadState == ABDef.LoadState.Success)
			{
				this.viewStep = ViewStep.FadeOut;
				this.loadPanel.Hide(0.1f);
			}
			else if(prologueLoadState == ABDef.LoadState.Error)
			{
				// On error the same bundle is requested again, with no retry limit.
				this.bundleManager.ReleaseLoaderList();
				this.bundleManager.LoadAssetBundle("/Prefabs/TitleView/PrologueBack", true);
			}
			break;

		case ViewStep.Prologue:

			// The overlay stays opaque for prologueWaitTime and then fades over prologueBackTime.
			// With 3 and 5 seconds, t = 5 gives 1 - 2/5 = 0.6, and from t = 8 on the value is
			// clamped and alpha is 0.
			if(this.timeCounter < this.prologueBackTime + this.prologueWaitTime)
			{
				this.timeCounter += Time.deltaTime;

				if(this.timeCounter >= this.prologueWaitTime)
				{
					if(this.timeCounter >= this.prologueBackTime + this.prologueWaitTime)
					{
						this.timeCounter = this.prologueBackTime + this.prologueWaitTime;
						this.imgOverlay.SetAlpha( 0f );
					}
					this.imgOverlay.SetAlpha( 1f - (this.timeCounter - this.prologueWaitTime) / this.prologueBackTime );
				}
			}

			// The scroll updates every frame, separately from the fade. When it reports true the
			// view moves to PostSelectionView.
			if(this.storyScroller.UpdateScroll())
			{
				this.viewStep = ViewStep.Finish;
				Destroy(this.storyScroller.gameObject);
				this.sceneLoader.LoadNextScene("PostSelectionView", SceneLoader.SwitchType.ALPHA_FADE_OUT);
			}

			break;

		case ViewStep.GetSessionID:
			// Polled until the SessionStart request posted by StartStepDecision has finished.
			if(this.netManager.WWWState == WWWDef.WWWState.Finish)
			{
				if(this.netManager.Result == WWWDef.Result.Success)
				{
					// The session ID is stored before StartStepDecision is called again, so the
					// next decision moves past the session branch. A failed request is sent
					// again through StartStepDecision.
					SessionRes sessionRes = JsonUtil.Deserialize<SessionRes>(this.netManager.GetReponsJSON());
					this.appData.SessionID = sessionRes.gsid;

					StartStepDecision();
				}
				else
				{
					StartStepDecision();
				}
			}
			break;

		// Idle while the scene loader switches scenes.
		case ViewStep.Finish:

			break;
		}
	}
	#endregion // Unity

	//********************************************************************* 

	#region Method
	/// <summary>
	/// 次のステップ決定.
	/// </summary>
	private void StartStepDecision()
	{
		// Checks run in this order: PlayerID, SessionID, isPostSelected, isCombatTutorialFinished,
		// then HomeView. Each call starts only the first stage that is not yet done, and the
		// callbacks call it again. If PlayerID is still empty after the name popup closes, the
		// popup opens again.
		if(string.IsNullOrEmpty(this.appData.PlayerID) == true)
		{
			// Nijiyome offers account takeover before name entry. The Newgame choice still
			// leads to name entry.
			if(WWWDef.GetPlatformCode() == (int)WWWDef.Platform.Nijiyome)
			{
				this.ShowPFTakeoverPopup();
			}
			else
			{
				this.ShowNameInputPopup();
			}
		}
		else if(string.IsNullOrEmpty(this.appData.SessionID) == true)
		{
			// The session request is polled in the GetSessionID step.
			this.loadPanel.ShowUp(0.1f);
			this.netManager.PostRequest(WWWDef.APIType.SessionStart);
			this.viewStep = ViewStep.GetSessionID;
		}
		else if(this.appData.savedata.isPostSelected == false)
		{
			// timeCounter is reset for the FadeOut timer, which starts after the PrologueBack
			// bundle has loaded.
			this.timeCounter = 0f;
			bundleManager.LoadAssetBundle("/Prefabs/TitleView/PrologueBack", true);
			this.viewStep = ViewStep.WaitPrologueAsset;;
		}
		else if(this.appData.savedata.isCombatTutorialFinished == false)
		{
			// Sets Finish first, so Update does nothing while the scene fades out.
			this.viewStep = ViewStep.Finish;
			sceneLoader.LoadNextScene("OpeningView", SceneLoader.SwitchType.ALPHA_FADE_OUT);
		}
		else
		{
			this.viewStep = ViewStep.Finish;
			this.sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.ALPHA_FADE_OUT);
		}
	}

	/// <summary>
	/// プロローグ開始.
	/// </summary>
	public	void	StartPrologue()
	{
		// タイトルで使用していたものを停止
		foreach(Transform child in this.uiRoot.GetComponentsInChildren<Transform>())
		{
			// GetComponentsInChildren also returns uiRoot itself, so it and the overlay are
			// skipped. Every other descendant is destroyed, including the buttons, version labels
			// and popups under uiRoot.
			if(child != this.imgOverlay.transform && child != this.uiRoot)
			{
				GameObject.Destroy(child.gameObject);
			}
		}
		
		// ストーリー表示
		this.storyScroller = GameObject.Instantiate(Resources.Load<StoryScroller>("Prefabs/TitleView/StoryPanel")) as StoryScroller;
		// Placed under this view rather than uiRoot, so the destruction loop above does not reach
		// it.
		this.storyScroller.transform.SetParent(this.transform);
		this.storyScroller.transform.localScale = Vector3.one;
		this.storyScroller.transform.localPosition = Vector3.zero;
		
		// 背景表示
		GameObject prologueBack = GameObject.Instantiate(bundleManager.LoaderList["/Prefabs/TitleView/PrologueBack"].GetAsset<GameObject>("PrologueBack")) as GameObject;
		bundleManager.ReleaseLoaderList();
		
		prologueBack.transform.SetParent(this.transform);
		// Placed first among this view's children, ahead of the story panel.
		prologueBack.transform.SetAsFirstSibling();
		prologueBack.transform.localPosition = Vector3.zero;
		
		this.viewStep = ViewStep.Prologue;
	}
	
	/// <summary>
	/// NameInputPopupからのコールバック.
	/// </summary>
	/// <param name="act"></param>
	public	void	NamePopupCallBack(int act)
	{
		// act is ignored. Every close resets the timer, sends the second tutorial event and
		// decides the next step again.
		this.timeCounter = 0f;
		UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto020);
		this.StartStepDecision();
	}

	/// <summary>
	/// 名前入力ポップアップ.
	/// </summary>
	private void ShowNameInputPopup()
	{
		// viewStep InputName keeps Update idle until NamePopupCallBack runs.
		this.namePopup = GameObject.Instantiate(Resources.Load<NameInputPopup>("Prefabs/TitleView/NameInputPopup")) as NameInputPopup;
		this.namePopup.name = "NameInputPopup";
		this.namePopup.transform.SetParent(this.uiRoot);
		this.namePopup.transform.localScale = Vector3.one;
		this.namePopup.transform.localPosition = Vector3.zero;
		this.namePopup.Show( new BasePopup.PopupActCallBack(this.NamePopupCallBack) );
		this.viewStep = ViewStep.InputName;
	}

	/// <summary>
	/// PF引継ぎ対応ポップアップ.
	/// </summary>
	private void ShowPFTakeoverPopup()
	{
		this.pfTakeoverPopup = GameObject.Instantiate(Resources.Load<PFTakeoverPopup>("Prefabs/Takeover/PFTakeoverPopup")) as PFTakeoverPopup;
		this.pfTakeoverPopup.name = "PFTakeoverPopup";
		this.pfTakeoverPopup.transform.SetParent(this.uiRoot);
		this.pfTakeoverPopup.transform.localScale = Vector3.one;
		this.pfTakeoverPopup.transform.localPosition = Vector3.zero;
		// viewStep PFTakeover keeps Update idle until OnClosePFTakeoverPopup runs.
		this.pfTakeoverPopup.Show(new BasePopup.PopupActCallBack(this.OnClosePFTakeoverPopup));
		this.viewStep = ViewStep.PFTakeover;
	}

	/// <summary>
	/// PF引継ぎ対応ポップアップクローズ時コールバック.
	/// </summary>
	/// <param name="act"></param>
	private void OnClosePFTakeoverPopup(int act)
	{
		// Newgame opens name entry without the tutorial event. Finish sends the event and decides
		// again. Any other value leaves viewStep at PFTakeover.
		PFTakeoverPopup.Action action = (PFTakeoverPopup.Action)act;

		switch(action)
		{
		case PFTakeoverPopup.Action.Newgame:
			this.ShowNameInputPopup();
			break;
		case PFTakeoverPopup.Action.Finish:
			this.timeCounter = 0f;
			
			UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto020);
			
			this.StartStepDecision();
			break;
		}
	}
	
	/// <summary>
	/// 引継ぎポップアップオープン.
	/// </summary>
	private void OpenTaleOverPopup()
	{
		// Takeover keeps Update idle until TakeoverPopupCallBack returns the view to WaitStart.
		this.viewStep = ViewStep.Takeover;
		this.takeoverPopup = GameObject.Instantiate(Resources.Load<TakeoverPopup>("Prefabs/Takeover/TakeoverPopup")) as TakeoverPopup;
		this.takeoverPopup.name = "TakeoverPopup";
		this.takeoverPopup.transform.SetParent(this.uiRoot);
		this.takeoverPopup.transform.localScale = Vector3.one;
		this.takeoverPopup.transform.localPosition = Vector3.zero;
		this.takeoverPopup.Show( new BasePopup.PopupActCallBack(this.TakeoverPopupCallBack) );
	}

	/// <summary>
	/// 引継ぎポップアップクローズ.
	/// </summary>
	/// <param name="act"></param>
	public void TakeoverPopupCallBack(int act)
	{
		// Every act value returns to the title and destroys the popup.
		this.viewStep = ViewStep.WaitStart;
		GameObject.Destroy(this.takeoverPopup.gameObject);
	}

	/// <summary>
	/// キャッシュ削除ポップアップオープン.
	/// </summary>
	private	void	OpenCacheDelPopup()
	{
		// WaitAny stops button polling until CacheDelPopCallBack returns the view to WaitStart.
		this.viewStep = ViewStep.WaitAny;
		this.cacheDelConfirmPopup = GameObject.Instantiate(Resources.Load<GeneralConfirmPopup>("Prefabs/TitleView/CacheDeleteConfirmPopup")) as GeneralConfirmPopup;
		this.cacheDelConfirmPopup.transform.SetParent(this.uiRoot);
		this.cacheDelConfirmPopup.transform.localScale = Vector3.one;
		this.cacheDelConfirmPopup.transform.localPosition = Vector3.zero;
		this.cacheDelConfirmPopup.Show( new BasePopup.PopupActCallBack(this.CacheDelPopCallBack) );
	}

	/// <summary>
	/// キャッシュ削除ポップアップクローズ.
	/// </summary>
	/// <param name="act"></param>
	public	void	CacheDelPopCallBack(int act)
	{
		// The cache is cleared only when act is 1. Both resource flags are cleared too, so the
		// next start shows the resource popup and the preloader is told that no full set is
		// loaded.
		if(act == 1)
		{
			this.bundleManager.ClearAllCache();
			this.appData.savedata.isLoadedFullResource = false;
			this.appData.savedata.isFirstResourceLoaded = false;
			this.appData.Save();
		}

		this.cacheDelConfirmPopup.Hide();
		this.cacheDelConfirmPopup = null;
		this.viewStep = ViewStep.WaitStart;
	}

	/// <summary>
	/// プラットフォーム関連エラーポップアップ.
	/// </summary>
	/// <param name="title"></param>
	/// <param name="message"></param>
	/// <param name="callback"></param>
	private	void	ShowPlatformErrorPopup(string title, string message, BasePopup.PopupActCallBack callback)
	{
		// Parented to the global canvas instead of uiRoot, with the NoAct show option.
		this.openSocialErrorPopup = GameObject.Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup")) as GeneralInfoPopup;
		this.openSocialErrorPopup.transform.SetParent(GlobalBox.Instance.GlobalCanvas);
		this.openSocialErrorPopup.transform.localPosition = Vector3.zero;
		this.openSocialErrorPopup.transform.localScale = Vector3.one;
		this.openSocialErrorPopup.LabelTitle.text = title;
		this.openSocialErrorPopup.LabelMessage.text = message;

		GeneralInfoPopup.ShowOption showOption = GeneralInfoPopup.ShowOption.NoAct;
		this.openSocialErrorPopup.Show( callback, showOption );
	}
	
	/// <summary>
	/// YMのUserIDを受信.
	/// </summary>
	/// <param name="userID"></param>
	/// <param name="result"></param>
	public	void	ReseivedYMUserID(string userID, YahooMobageJSCaller.ResponseResult result)
	{
		DebugEx.Log("Reseived:" + result.ToString());
		
		// A numeric ID below zero turns the result into Error. For example, "-1" becomes Error and
		// "123" keeps the result passed in. A non-numeric ID leaves the result unchanged.
		int idInt = -1;
		bool parseResult = int.TryParse(userID, out idInt);

		if(parseResult == true && idInt < 0)
		{
			result = YahooMobageJSCaller.ResponseResult.Error;
		}

		switch(result)
		{
		case YahooMobageJSCaller.ResponseResult.Success:
			// Storing the ID and setting InitConnectionStart starts the player check on the next
			// Update.
			this.platformID = userID;
			this.viewStep = ViewStep.InitConnectionStart;

			break;
		case YahooMobageJSCaller.ResponseResult.Error:
			this.ShowPlatformErrorPopup(
				"通信エラー",
				"ユーザー情報を取得出来ませんでした。\nページをリロードして下さい。",
				new BasePopup.PopupActCallBack(this.YMConnectErrorPopClosed)
				);
			break;
		}
	}

	/// <summary>
	/// Closing the platform error popup changes no state, so viewStep stays where it was.
	/// </summary>
	public	void	YMConnectErrorPopClosed(int act)
	{
		
	}
	
	/// <summary>
	/// 注意文章表示作成.
	/// </summary>
	private	void	CreateAttentionPanel()
	{
		// ShowUp reports panel states to AttentionStateChanged: Stay starts the Attention timer,
		// and Finish destroys the panel and starts the connection.
		this.attentionPanel = GameObject.Instantiate(Resources.Load<AttentionText>("Prefabs/TitleView/AttentionPanel")) as AttentionText;
		this.attentionPanel.transform.SetParent(this.uiRoot);
		this.attentionPanel.transform.localScale = Vector3.one;
		this.attentionPanel.transform.localPosition = Vector3.zero;
		this.attentionPanel.ShowUp(this.AttentionStateChanged);
	}

	/// <summary>
	/// 注意文章状態が変更された時に呼ばれるコールバック.
	/// </summary>
	/// <param name="state"></param>
	private void AttentionStateChanged(AttentionText.State state)
	{
		switch(state)
		{
		case AttentionText.State.Stay:
			this.viewStep = ViewStep.Attention;
			break;
		case AttentionText.State.Finish:
			GameObject.Destroy(this.attentionPanel.gameObject);
			this.attentionPanel = null;
			this.timeCounter = 0f;
			this.viewStep = ViewStep.InitConnectionStart;
			break;
		}
	}
	
	/// <summary>
	/// リソース一括DLポップアップ表示の必要があるかチェック.
	/// </summary>
	/// <returns></returns>
	private bool IsNeedShowResourceInfo()
	{
		// Since result starts false, this returns true exactly while isFirstResourceLoaded is
		// false.
		bool result = false;
		
		result |= this.appData.savedata.isFirstResourceLoaded == false;
		
		return result;
	}
	
	
	/// <summary>
	/// リソース一括DLポップアップオープン.
	/// </summary>
	private void OpenResourceInfoPopup()
	{
		// WaitAny parks Update until OnCloseResourceInfoPopup runs.
		this.viewStep = ViewStep.WaitAny;
		
		this.resourceInfoPopup = GameObject.Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/TitleView/ResourceInfoPopup")) as GeneralInfoPopup;
		this.resourceInfoPopup.transform.SetParent(this.uiRoot);
		this.resourceInfoPopup.transform.localPosition = Vector3.zero;
		this.resourceInfoPopup.transform.localScale = Vector3.one;
		this.resourceInfoPopup.Show(new BasePopup.PopupActCallBack(this.OnCloseResourceInfoPopup));
	}

	/// <summary>
	/// リソース一括DLポップアップクローズ時コールバック.
	/// </summary>
	/// <param name="act"></param>
	private void OnCloseResourceInfoPopup(int act)
	{
		// Every act value resets the timer and starts the preload fade.
		this.timeCounter = 0f;
		this.viewStep = ViewStep.WaitPreLoadStep;
		
		GameObject.Destroy(this.resourceInfoPopup.gameObject);
	}
	
	/// <summary>
	/// お問い合わせボタン処理 
	/// </summary>
	private void OpenInquiryPopup()
	{
		// WaitAny parks Update until OnCloseInquiryPopup returns the view to WaitStart.
		this.viewStep = ViewStep.WaitAny;
		
		this.inquiryPopup = GameObject.Instantiate(Resources.Load<WebViewPopup>("Prefabs/Common/Mobile/WebViewPopup")) as WebViewPopup;
		this.inquiryPopup.transform.SetParent(this.uiRoot);
		this.inquiryPopup.transform.localPosition = Vector3.zero;
		this.inquiryPopup.transform.localScale = Vector3.one;
		this.inquiryPopup.Show(new BasePopup.PopupActCallBack(this.OnCloseInquiryPopup), WebViewDefine.Contents.Inquiry, false, true);
	}
	
	/// <summary>
	/// Webコンテンツを開くボタンを押した時に表示するポップアップのクローズコールバック 
	/// </summary>
	/// <param name="act"></param>
	private void OnCloseInquiryPopup(int act)
	{
		this.viewStep = ViewStep.WaitStart;
	}
	
	/// <summary>
	/// 利用規約確認ポップアップオープン.
	/// </summary>
	private void OpenTermsOfServicePopup()
	{
		this.viewStep = ViewStep.WaitAny;

		// The terms popup is created once and shown again on later start clicks.
		if(this.confirmTOSPopup == null)
		{
			this.confirmTOSPopup = GameObject.Instantiate(Resources.Load<ConfirmTermsOfServicePopup>("Prefabs/TitleView/ConfirmTOSPopup")) as ConfirmTermsOfServicePopup;
			this.confirmTOSPopup.transform.SetParent(this.uiRoot);
			this.confirmTOSPopup.transform.localPosition = Vector3.zero;
			this.confirmTOSPopup.transform.localScale = Vector3.one;
		}

		this.confirmTOSPopup.Show(new BasePopup.PopupActCallBack(this.OnCloseConfirmTermsOfServicePopup));
	}

	/// <summary>
	/// 利用規約確認ポップアップクローズ時コールバック.
	/// </summary>
	/// <param name="act"></param>
	private void OnCloseConfirmTermsOfServicePopup(int act)
	{
		ConfirmTermsOfServicePopup.ConfirmAction confirmAction = (ConfirmTermsOfServicePopup.ConfirmAction)act;

		switch(confirmAction)
		{
		// None returns to the title buttons. Agree follows the same resource check as the start
		// button. ShowTermsOfService leaves viewStep at WaitAny.
		case ConfirmTermsOfServicePopup.ConfirmAction.None:
			this.viewStep = ViewStep.WaitStart;
			break;
		case ConfirmTermsOfServicePopup.ConfirmAction.Agree:
			if(this.IsNeedShowResourceInfo() == true)
			{
				this.OpenResourceInfoPopup();
			}
			else
			{
				this.viewStep = ViewStep.WaitPreLoadStep;
				this.timeCounter = 0f;
			}
			break;
		case ConfirmTermsOfServicePopup.ConfirmAction.ShowTermsOfService:
			break;
		}
	}
	
	/// <summary>
	/// 全ボタンの有効無効切り替え.
	/// </summary>
	/// <param name="active"></param>
	private void SetAllButtonsActiveState(bool active)
	{
		// The cache delete button is set on web and non-web builds alike. The data delete button
		// is not touched here, so it stays hidden.
		btnGameStart.gameObject.SetActive(active);

		if(CommonDef.IsWebApp() == false)
		{
			this.btnCacheDel.gameObject.SetActive(active);
		}
		
		if(CommonDef.IsWebApp())
		{
			this.btnCacheDel.gameObject.SetActive(active);
		}

		this.btnTakeover.gameObject.SetActive(active);
		this.btnInquiry.gameObject.SetActive(active);
	}

	/// <summary>
	/// 全ボタンの透明度を設定.
	/// </summary>
	/// <param name="alpha"></param>
	private void SetAllButtonAlpha(float alpha)
	{
		// Inactive buttons are skipped, so their alpha stays as it was.
		for(int i = 0; i < this.btnArray.Length; ++i)
		{
			if(this.btnArray[i].gameObject.activeSelf == false)
			{
				continue;
			}
			this.btnArray[i].ButtonImage.SetAlpha(alpha);
			this.btnArray[i].Label.SetAlpha(alpha);
		}
	}

	#endregion // Method
}
