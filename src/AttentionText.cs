/*
 * Fades a text label in and out. On first use the label loads its text from Resources. ShowUp
 * starts from full transparency, fades in and reports Stay. Hide fades out from the current alpha
 * and reports Finish. Both fades share fadeCount, and currentRoutine tracks the running fade so
 * that a new one can stop it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Audio;


public class AttentionText : MonoBehaviour 
{
	public enum State
	{
		Stay,
		Finish,
	}
	/// <summary>
	/// Resources path of the TextAsset that LabelMessage loads once.
	/// </summary>
	const string AttentionTextPath = "Texts/Attention_jp";

	[SerializeField]
	float fadeTime = 1.5f;

	float fadeCount = 0f;	//追加 1/5

	IEnumerator currentRoutine = null;

	UnityEngine.UI.Text lblMessage;


	public delegate void StateChangedDelegate(State state);
	StateChangedDelegate stateChangedDelegate;
	public void ShowUp(StateChangedDelegate _delegate)
	{
		stateChangedDelegate = _delegate;
		gameObject.SetActive(true);
		// Stops any running fade so that two coroutines do not change fadeCount at the same time.
		if(currentRoutine != null)
		{
			StopCoroutine(currentRoutine);
		}
		// Resetting the count makes every ShowUp fade in from alpha 0.
		fadeCount = 0;
		LabelMessage.SetAlpha(0);

		currentRoutine = FadeIn();
		StartCoroutine(currentRoutine);
	}

	//追加 1/5 開始
	public void Hide()
	{
		if(currentRoutine != null)
		{
			StopCoroutine(currentRoutine);
		}
		// FadeOut starts from the current fadeCount. A Hide at fadeCount 0.75 of 1.5 starts at
		// alpha 0.5 and takes 0.75 s.
		currentRoutine = FadeOut();
		StartCoroutine(currentRoutine);
	}
	//追加 1/5 終了

	IEnumerator FadeIn()
	{
		bool isFadeFinish = false;
		while(!isFadeFinish)
		{
			if(fadeCount < fadeTime)
			{
				fadeCount += Time.deltaTime;
			}

			if(fadeCount >= fadeTime)
			{
				isFadeFinish = true;
				fadeCount = fadeTime;
			}
			float alpha = fadeCount / fadeTime;
			LabelMessage.SetAlpha(alpha);
			yield return new WaitForEndOfFrame();
		}

		// Clearing the field stops a later ShowUp or Hide from stopping a routine that has already
		// ended.
		currentRoutine = null;
		
		// The delegate is called without a null check, so ShowUp must have been given one.
		stateChangedDelegate(State.Stay);
	}

	IEnumerator FadeOut()
	{
		bool isFadeFinish = false;
		while(!isFadeFinish)
		{
			if(fadeCount > 0)
			{
				fadeCount -= Time.deltaTime;
			}

			// Ends once the count reaches zero, so the last frame is drawn at alpha 0.
			if(fadeCount <= 0)
			{
				isFadeFinish = true;
				fadeCount = 0;
			}
			float alpha = fadeCount / fadeTime;
			LabelMessage.SetAlpha(alpha);
			yield return new WaitForEndOfFrame();
		}

		stateChangedDelegate(State.Finish);
	}

	/// <summary>
	/// The first read gets the Text component and replaces its text with the loaded asset; later
	/// reads return the cached component.
	/// </summary>
	UnityEngine.UI.Text LabelMessage
	{
		get
		{
			if(lblMessage == null)
			{
				lblMessage = GetComponent<UnityEngine.UI.Text>();
				lblMessage.text = Resources.Load<TextAsset>(AttentionTextPath).text;
			}

			return lblMessage;
		}
	}
}
