/*
 * Runs a loading screen that downloads the full resource set while a voice plays and character
 * intro images rotate. Update steps through viewStep: it waits for the unit resource ID list
 * bundle, picks a random ID, waits for that ID's voice bundle, plays its loading voice, and then
 * drives an AssetBundlePreloader until it reports completion. In parallel, Start launches a
 * coroutine that fetches the intro image file list, shuffles it and shows one image every
 * SwitchTime seconds. Cancelling through the confirm popup or finishing the download shows a
 * result popup, and closing that popup loads HomeView.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

public class BundleLoadView : BaseView
{
	[SerializeField]
	private UGUIMenuButton btnCancel;
	[SerializeField]
	private Image imgCharaInfo;
	/// <summary>
	/// Created only once the voice has loaded, and destroyed on completion or when the user
	/// confirms cancel.
	/// </summary>
	private AssetBundlePreloader preLoader;
	private Transform uiRoot;
	private GeneralInfoPopup finishLoadPopup;
	/// <summary>
	/// Built on the first cancel click and reused afterwards; UpdateBundleLoad also hides it if
	/// loading finishes while it is open.
	/// </summary>
	private GeneralConfirmPopup confirmCancelPopup;

	// Read through GAME_SERVER_URL (WWWDef.GetServerURL), the address in the code by default.
	private static string CharaIntroImageBaseURL { get { return Quarotor.Common.Network.WWWDef.GetServerURL("/images/", "http://content.example/images/"); } }
	private const string FileListScript = "chara_intro_file_list.php";
	private const string MobileQuery = "?pf=mobile";
	private const float CharaInfoTimeout = 10f;
	private const float SwitchTime = 15f;

	/// <summary>
	/// Update reads this step on each frame and changes it only forward. WaitFileList is a
	/// transient step: OnFinishVoiceLoad sets it and then moves to BundleLoad in the same call.
	/// </summary>
	private ViewStep viewStep;

	private string[] idList;
	private string voiceResID;
	private string voiceBundlePath;
	private AudioClip loadVoice;
	/// <summary>
	/// Kept so the image cycle can be stopped on error, cancel or completion. It stays null if the
	/// file list fetch fails, which is why every StopCoroutine call checks it first.
	/// </summary>
	private IEnumerator charaInfoLoadRoutine;
	private string[] fileNameList;
	/// <summary>
	/// True while the cancel confirm popup is open. It blocks both a second cancel click and the
	/// tap that replays the voice, and it is cleared only when the user declines the cancel.
	/// </summary>
	private bool isLockView;

	private enum ViewStep
	{
		None,

		WaitResIDList,
		WaitVoiceClip,
		WaitFileList,
		BundleLoad,
		FinishLoad,
	}

	protected override void Awake()
	{
		base.Awake();

		uiRoot = transform.FindChild("Canvas").FindChild("basePanel");

		imgCharaInfo.enabled = false;

		btnCancel.gameObject.SetActive(false);
	}

	private void Start()
	{
		soundManager.StopBGM();

		// The image list fetch runs on its own timeline and does not gate viewStep, so the bundle
		// download continues even if the images never arrive.
		StartCoroutine(GetCharaImageFileList());

		isLockView = false;

		StartResIDListDownLoad();
	}

	private void Update()
	{
		if (this.viewStep == ViewStep.FinishLoad)
		{
			return;
		}

		ABDef.LoadState state = ABDef.LoadState.Ready;
		// The bundle manager is polled only in the two steps that wait on a bundle it loads. In
		// every other step, state keeps its Ready default.
		if (this.viewStep == ViewStep.WaitResIDList || this.viewStep == ViewStep.WaitVoiceClip)
		{
			state = bundleManager.UpdateLoadState();
			if (state == ABDef.LoadState.Error)
			{
				// On a load error, Update halts all further steps and stops the image cycle.
				this.viewStep = ViewStep.FinishLoad;
				if (this.charaInfoLoadRoutine != null)
				{
					StopCoroutine(charaInfoLoadRoutine);
				}

				return;
			}
		}

		switch (this.viewStep)
		{
			case ViewStep.None:
			case ViewStep.WaitFileList:
				break;

			case ViewStep.WaitResIDList:
				if (state == ABDef.LoadState.Success)
				{
					OnFinishLoadResIDList();
				}
				break;

			case ViewStep.WaitVoiceClip:
				if (state == ABDef.LoadState.Success)
				{
					OnFinishVoiceLoad();
				}
				break;

			case ViewStep.BundleLoad:
				UpdateBundleLoad();
				break;

			case ViewStep.FinishLoad:
				break;
		}
	}

	private void StartResIDListDownLoad()
	{
		const string unitResInfoBasePath = "/Other/unitresidlist";

		bundleManager.LoadAssetBundle(unitResInfoBasePath, false);

		this.viewStep = ViewStep.WaitResIDList;
	}

	private void OnFinishLoadResIDList()
	{
		const string unitResInfoBasePath = "/Other/unitresidlist";

		// Splits the list's first TextAsset into lines, one resource ID per line. The loader list
		// is released right after its text is read.
		this.idList = bundleManager.LoaderList[unitResInfoBasePath].GetBundleAssets<TextAsset>()[0].text.Split('\n');
		this.bundleManager.ReleaseLoaderList();

		var index = Random.Range(0, this.idList.Length);
		// Strips a carriage return left by CRLF line endings. For example, the text "101\r\n102"
		// splits into "101\r" and "102", and picking index 0 yields "101".
		this.voiceResID = this.idList[index].Replace("\r", string.Empty);

		var clipName = this.voiceResID + VoiceDef.VoiceClass._title_voice;
		clipName = VoiceDef.ConvertAssetBaseName(clipName, 0);

		this.voiceBundlePath = VoiceDef.GetVoiceRootPath(this.voiceResID) + clipName;
		this.bundleManager.LoadAssetBundle(this.voiceBundlePath, true);

		this.viewStep = ViewStep.WaitVoiceClip;
	}

	private void OnFinishVoiceLoad()
	{
		this.viewStep = ViewStep.WaitFileList;

		// The cancel button becomes usable only once the full bundle download is about to start.
		this.btnCancel.gameObject.SetActive(true);

		var clipName = VoiceDef.GetVoiceClipName(this.voiceResID, VoiceDef.VoiceType._loading, 0);
		// The clip is read from the voice bundle loaded in OnFinishLoadResIDList before the loader
		// list is released. loadVoice is kept so a tap can replay it later.
		this.loadVoice = this.bundleManager.LoaderList[this.voiceBundlePath].GetAsset<AudioClip>(clipName);
		this.bundleManager.ReleaseLoaderList();

		this.soundManager.PlayVoice(this.loadVoice);

		StartBundleLoad();
	}

	private void StartBundleLoad()
	{
		preLoader = Instantiate(Resources.Load<AssetBundlePreloader>("Prefabs/TitleView/AssetBundlePreloader"));
		preLoader.transform.SetParent(uiRoot);
		preLoader.transform.localPosition = Vector3.zero;
		preLoader.transform.localScale = Vector3.one;
		// StartPreloader runs before viewStep becomes BundleLoad, so the first UpdateBundleLoad
		// call finds the preloader ready to poll.
		preLoader.StartPreloader(true);
		
		this.viewStep = ViewStep.BundleLoad;
	}

	private void UpdateBundleLoad()
	{
		if (!this.isLockView && btnCancel.ClickAction())
		{
			OnClickCancel();
			this.isLockView = true;
		}

		// Replays the loading voice on a tap, but only when the voice has stopped, no confirm
		// popup is open and the tap is not the cancel button being released.
		if (!this.isLockView && !btnCancel.ActionClickUp())
		{
			if (!this.soundManager.SourceVoice.isPlaying && this.inputManager.GetSingleTouchUp())
			{
				this.soundManager.PlayVoice(this.loadVoice);
			}
		}

		// The preloader is polled even while the confirm popup is open. A download that finishes
		// under the popup therefore closes it and completes normally.
		if (preLoader.UpdateLoaderStep())
		{
			if (preLoader != null)
			{
				Destroy(preLoader.gameObject);
			}

			if (charaInfoLoadRoutine != null)
			{
				StopCoroutine(charaInfoLoadRoutine);
			}

			if (this.confirmCancelPopup != null && this.confirmCancelPopup.gameObject.activeSelf)
			{
				this.confirmCancelPopup.Hide();
			}

			this.btnCancel.gameObject.SetActive(false);

			// The full-resource flag is saved before the popup is shown, so it is stored even if
			// the user never closes the popup.
			appData.savedata.isLoadedFullResource = true;
			appData.Save();

			ShowFinishDownloadPopup("ダウンロード完了", "リソースデータのダウンロードが完了しました。");

			this.viewStep = ViewStep.FinishLoad;
		}
	}

	private void ShowFinishDownloadPopup(string title, string message)
	{
		// Destroys any previous result popup so that only one exists. Its close callback always
		// leads to HomeView.
		if (this.finishLoadPopup != null)
		{
			Destroy(this.finishLoadPopup.gameObject);
			this.finishLoadPopup = null;
		}

		finishLoadPopup = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
		finishLoadPopup.SetTitleAndMessage(title, message);
		finishLoadPopup.transform.SetParent(uiRoot);
		finishLoadPopup.transform.localPosition = Vector3.zero;
		finishLoadPopup.transform.localScale = Vector3.one;
		finishLoadPopup.Show(OnCloseFinishPopup);
	}

	private void OnClickCancel()
	{
		if (this.confirmCancelPopup == null)
		{
			confirmCancelPopup = Instantiate(Resources.Load<GeneralConfirmPopup>("Prefabs/Common/Popup/GeneralConfirmPopup"));
			confirmCancelPopup.transform.SetParent(uiRoot);
			confirmCancelPopup.transform.localPosition = Vector3.zero;
			confirmCancelPopup.transform.localScale = Vector3.one;
		}

		this.confirmCancelPopup.Show("確認", "リソースのDLを中止しますか？", OnActConfirmCancelPopup);
	}

	private void OnActConfirmCancelPopup(int act)
	{
		// An act value of 1 confirms the cancel; any other value resumes input and keeps loading.
		if (act == 1)
		{
			this.bundleManager.CancelLoadBundlesForCache();

			if (this.preLoader != null)
			{
				Destroy(preLoader.gameObject);
			}

			if (charaInfoLoadRoutine != null)
			{
				StopCoroutine(charaInfoLoadRoutine);
			}

			ShowFinishDownloadPopup("ダウンロードキャンセル", "リソースデータのダウンロードをキャンセルしました。");

			this.viewStep = ViewStep.FinishLoad;
		}
		else
		{
			this.isLockView = false;
		}

		// The popup is hidden on both branches, whichever act was chosen.
		this.confirmCancelPopup.Hide();
	}

	private void OnCloseFinishPopup(int act)
	{
		SceneLoader.Instance.LoadNextScene("HomeView", SceneLoader.SwitchType.AsyncAndWait);
	}

	private IEnumerator GetCharaImageFileList()
	{
		var tryCount = 0;
		var result = string.Empty;
		// Makes up to five attempts, each limited to 180 seconds of real time. A timed-out or
		// failed attempt moves on to the next one, and the first successful response ends the
		// loop.
		while (tryCount < 5)
		{
			tryCount++;

			var limit = Time.realtimeSinceStartup + 180f;
			var url = CharaIntroImageBaseURL + FileListScript + MobileQuery;
			WWW www = new WWW(url);
			while (!www.isDone && Time.realtimeSinceStartup < limit)
			{
				yield return null;
			}

			//タイムアウトしたか
			if (!www.isDone)
			{
				www.Dispose();
				www = null;
				continue;
			}

			if (www.error == null && www.text != null)
			{
				result = www.text;

				www.Dispose();
				www = null;

				break;
			}
			
			if (www.error != null)
			{
				DebugEx.LogError(www.error);
			}

			www.Dispose();
			www = null;
		}

		// If all five attempts fail, result is still empty, and OnFinishGetFileList then returns
		// without starting the image cycle.
		OnFinishGetFileList(result);
	}

	private void OnFinishGetFileList(string jsonStr)
	{
		// With no file list, imgCharaInfo stays disabled, as set in Awake, for the whole screen.
		if (string.IsNullOrEmpty(jsonStr))
		{
			return;
		}

		fileNameList = JsonUtil.Deserialize<string[]>(jsonStr);

		// Knuth shuffle Algorithm
		var r = new System.Random();
		int n = fileNameList.Length;
		// Walks n down from the last index, swapping each slot with a random index in 0..n. For
		// three names, n=2 swaps index 2 with k in 0..2, then n=1 swaps index 1 with k in 0..1.
		while (n > 1)
		{
			n--;
			var k = r.Next(n + 1);
			var tmp = fileNameList[k];
			fileNameList[k] = fileNameList[n];
			fileNameList[n] = tmp;
		}

		charaInfoLoadRoutine = CharaInfoLoadRoutine();
		StartCoroutine(charaInfoLoadRoutine);
	}

	private IEnumerator CharaInfoLoadRoutine()
	{
		// Time starts at 0, so the first image is requested on the first frame.
		var time = 0f;
		var index = 0;

		while (true)
		{
			time -= Time.unscaledDeltaTime;

			if (time <= 0f)
			{
				// The wait for the next image starts only after this load ends, so images change
				// SwitchTime seconds after each load completes, not on a fixed beat. After the
				// last name, the index wraps back to 0.
				yield return StartCoroutine(LoadChara(fileNameList[index]));

				time = SwitchTime;
				index++;
				if (index >= fileNameList.Length)
				{
					index = 0;
				}
			}

			yield return null;
		}
	}

	private IEnumerator LoadChara(string fileName)
	{
		var limit = Time.realtimeSinceStartup + CharaInfoTimeout;

		var www = new WWW(CharaIntroImageBaseURL + fileName);
		while (!www.isDone && Time.realtimeSinceStartup < limit)
		{
			yield return null;
		}

		// Gives up after CharaInfoTimeout seconds and leaves the current image in place.
		if (!www.isDone)
		{
			DebugEx.LogError(www.error);

			www.Dispose();
			www = null;
			yield break;
		}

		if (www.error == null && www.texture != null)
		{
			if (!imgCharaInfo.enabled)
			{
				imgCharaInfo.enabled = true;
			}

			var loadTexture = www.textureNonReadable;
			// Builds a sprite covering the whole texture, with its pivot at the bottom-left
			// corner.
			imgCharaInfo.sprite = Sprite.Create(loadTexture, new Rect(0f, 0f, loadTexture.width, loadTexture.height), Vector2.zero);
		}
		else if (www.error != null)
		{
			DebugEx.LogError(www.error);
		}

		www.Dispose();
		www = null;

		// Waits one frame, then asks Unity to unload assets that are no longer referenced, which
		// can include textures from images replaced earlier.
		yield return null;

		Resources.UnloadUnusedAssets();
	}
}
