/*
 * Plays a reveal sequence for every character in a 10-shot result, one at a time behind an
 * animated shutter. Standby stores the result, hides the buttons and starts loading the first
 * character's image and voice bundles; StartEffect fires the Start trigger and plays the operator
 * voice. The public OnFinish methods continue the flow: each reveal waits in WaitAllowOpen for the
 * current load, swaps in the sprite and voice, opens the shutter and immediately starts loading
 * the next character, so loading overlaps display. Next closes the shutter, which leads to the
 * next reveal, or finishes after the last character. Skip and load failures go to FinishEffect,
 * which releases resources, calls the finish callback and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using Quarotor.Common.Audio;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class Obtain10ShotEffect : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer charaRenderer;
	[SerializeField]
	private Text lblMessage;
	[SerializeField]
	private Animator animRoot;
	[SerializeField]
	private UGUIMenuButton btnNext;
	[SerializeField]
	private UGUIMenuButton btnSkip;
	[SerializeField]
	private AudioClip operatorVoice;
	private AudioClip charaVoiceClip;

	private WGMakeChara10ShotResult resultData;
	private AssetBundlesManager bundleManager;
	private List<string> assetNamesList = new List<string>();
	private List<string> bundlePathList = new List<string>();
	private IEnumerator resourceLoadRoutine;
	private UnitVoiceManager voiceSet = new UnitVoiceManager();

	/// <summary>
	/// Index of the next character to load and show; WaitAllowOpen increments it after each reveal,
	/// so it is 1 while the first character is on screen.
	/// </summary>
	private int loadIndex;
	private bool loadFailed;

	/// <summary>
	/// Jingle playback starts 1.4 seconds in, and the character voice waits until playback reaches
	/// 4.7 seconds.
	/// </summary>
	private const float JingleStartTime = 1.4f;
	private const float JingleWaitSliceTime = 4.7f;
	private AudioSource jingleSource;

	private Action onFinishStartAnimation;
	private Action onFinishAll;

	private static int AnimKeyToClose = Animator.StringToHash("ToClose");
	private static int AnimKeyToOpen = Animator.StringToHash("ToOpen");
	private static int AnimKeyStart = Animator.StringToHash("Start");

	public void Standby(WGMakeChara10ShotResult result)
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;

		resultData = result;
		btnNext.onClick = OnClickNext;
		btnSkip.onClick = OnClickSkip;
		btnNext.gameObject.SetActive(false);
		btnSkip.gameObject.SetActive(false);

		gameObject.SetActive(true);

		// loadIndex is 0 here, so the first character starts loading before StartEffect is called.
		resourceLoadRoutine = BundleLoadRoutine(resultData.chara[loadIndex]);
		StartCoroutine(resourceLoadRoutine);
	}

	public void StartEffect(Action startCallBack, Action finishCallBack)
	{
		onFinishStartAnimation = startCallBack;
		onFinishAll = finishCallBack;
		animRoot.SetTrigger(AnimKeyStart);

		SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(operatorVoice);
	}

	public void OnFinishStart()
	{
		if (onFinishStartAnimation != null)
			onFinishStartAnimation();

		// The first reveal waits for the load Standby started.
		StartCoroutine(WaitAllowOpen());
	}

	public void OnFinishCloseShutter()
	{
		btnNext.gameObject.SetActive(false);
		btnSkip.gameObject.SetActive(false);
		if (charaVoiceClip != null)
		{
			Resources.UnloadAsset(charaVoiceClip);
			charaVoiceClip = null;
		}

		charaRenderer.SetAlpha(0); // 画像差し替え時の白味回避

		StartCoroutine(WaitAllowOpen());
	}
	public void OnFinishOpenShutter()
	{
		// Only the first character's jingle starts here; later ones start in WaitAllowOpen, when
		// loadIndex is above 0 before its increment.
		if (loadIndex == 1)
		{
			jingleSource = SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(GenAudioRes.JingleClip.GetUnit);
			if (jingleSource != null)
				jingleSource.time = JingleStartTime;
		}

		StartCoroutine(WaitFinishJingle());
	}

	private IEnumerator WaitFinishJingle()
	{
		// Waits until the jingle stops or reaches the cut time; with no jingle source, it doesn't
		// wait at all.
		while (jingleSource != null && jingleSource.isPlaying && jingleSource.time < JingleWaitSliceTime)
			yield return null;

		SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(charaVoiceClip);

		btnNext.gameObject.SetActive(true);
		btnNext.Prepare();
		// Skip is offered only while more characters remain to be shown.
		if (loadIndex < resultData.chara.Length)
		{
			btnSkip.gameObject.SetActive(true);
			btnSkip.Prepare();
		}
	}

	private IEnumerator BundleLoadRoutine(WGMakeGetChara chara)
	{
		assetNamesList.Clear();
		bundlePathList.Clear();
		string assetName = string.Empty;
		string bundlePath = string.Empty;

		// The stand-image asset name doubles as its bundle path, while the voice path is its root
		// path plus the converted asset name.
		assetName = UnitDef.GetStandImagePath(UnitDef.UnitState.None, chara.img);
		bundlePath = assetName;
		assetNamesList.Add(assetName);
		bundlePathList.Add(bundlePath);

		assetName = VoiceDef.GetVoiceAssetBaseName(chara.voice);
		assetName += VoiceDef.VoiceClass._usualy_voice;
		assetName = VoiceDef.ConvertAssetBaseName(assetName, 0);
		bundlePath = VoiceDef.GetVoiceRootPath(chara.voice) + assetName;
		assetNamesList.Add(assetName);
		bundlePathList.Add(bundlePath);

		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);

		var loadState = ABDef.LoadState.Connecting;
		// On Error the routine marks the load as failed and clears resourceLoadRoutine, so
		// WaitAllowOpen ends the sequence.
		while (loadState != ABDef.LoadState.Success)
		{
			loadState = bundleManager.UpdateLoadState();
			if (loadState == ABDef.LoadState.Error)
			{
				loadFailed = true;
				resourceLoadRoutine = null;
				yield break;
			}

			yield return null;
		}

		resourceLoadRoutine = null;
	}

	private IEnumerator WaitAllowOpen()
	{
		// BundleLoadRoutine clears this field on both success and error, which ends the wait.
		while (resourceLoadRoutine != null)
			yield return null;

		if (loadFailed)
		{
			FinishEffect();
			yield break;
		}

		int index = 0;
		if (charaRenderer.sprite != null && charaRenderer.sprite.texture != null)
			Resources.UnloadAsset(charaRenderer.sprite.texture);
		// Index 0 is the image bundle and index 1 the voice bundle, matching the order in
		// BundleLoadRoutine.
		charaRenderer.sprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
		index++;

		// The previous character's voices are unloaded and a new manager is built for this one.
		voiceSet.UnloadAllVoices();
		voiceSet = new UnitVoiceManager();
		voiceSet.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[index]].Bundle,
			VoiceDef.VoiceClass._usualy_voice, resultData.chara[loadIndex].voice, 0);

		charaVoiceClip = voiceSet.GetVoiceClip(VoiceDef.VoiceType._join);

		// Released after the assets are taken out, before the next BundleLoadRoutine refills the
		// loader list.
		bundleManager.ReleaseLoaderList();

		lblMessage.text = resultData.chara[loadIndex].name + "を獲得しました！";
		animRoot.ResetTrigger(AnimKeyToClose);
		animRoot.SetTrigger(AnimKeyToOpen);
		if (loadIndex > 0)
		{
			jingleSource = SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(GenAudioRes.JingleClip.GetUnit);
			if (jingleSource != null)
				jingleSource.time = JingleStartTime;
		}

		loadIndex++;

		// With 10 characters, showing the last one leaves loadIndex at 10, so no load starts, Next
		// is relabelled and OnClickNext will finish.
		if (loadIndex < resultData.chara.Length)
		{
			resourceLoadRoutine = BundleLoadRoutine(resultData.chara[loadIndex]);
			StartCoroutine(resourceLoadRoutine);
		}
		else
			btnNext.Text = "確認";
	}

	/// <summary>
	/// 次へボタン押下時の処理
	/// </summary>
	private void OnClickNext(ClickableObj sender)
	{
		// While characters remain, Next closes the shutter, and OnFinishCloseShutter then starts
		// the next reveal.
		if (loadIndex < resultData.chara.Length)
		{
			animRoot.ResetTrigger(AnimKeyToOpen);
			animRoot.SetTrigger(AnimKeyToClose);

			btnNext.gameObject.SetActive(false);
			btnSkip.gameObject.SetActive(false);
		}
		else
			FinishEffect();
	}

	/// <summary>
	/// スキップボタン押下時の処理
	/// </summary>
	private void OnClickSkip(ClickableObj sender)
	{
		FinishEffect();
	}

	private void FinishEffect()
	{
		// Stops a load still in progress before the loader list is released.
		if (resourceLoadRoutine != null)
			StopCoroutine(resourceLoadRoutine);
		
		bundleManager.ReleaseLoaderList();

		if (operatorVoice != null)
			Resources.UnloadAsset(operatorVoice);
		if (voiceSet != null)
			voiceSet.UnloadAllVoices();
		if (charaVoiceClip != null)
			Resources.UnloadAsset(charaVoiceClip);
		if (charaRenderer.sprite != null && charaRenderer.sprite.texture != null)
			Resources.UnloadAsset(charaRenderer.sprite.texture);

		if (onFinishAll != null)
			onFinishAll();

		UnityEngine.Object.Destroy(gameObject);
	}
}
