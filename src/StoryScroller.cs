/*
 * Scrolls story text upward while the host calls UpdateScroll each frame. Touching speeds up the
 * scroll. When the text rises past a set angle as seen from the story camera, the BGM fades out
 * and an overlay image fades in. UpdateScroll returns true on the frame the overlay becomes fully
 * opaque.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

using Quarotor.Characters;
using Quarotor.Foundation;
using Quarotor.Common.Audio;
using Quarotor.Common.Resource;
using Quarotor.Common.GUI;
using Quarotor.Adv;


public class StoryScroller : MonoBehaviour 
{
	[SerializeField]
	float scrollSpeed = 3.0f;

	[SerializeField]
	float skipSpeed = 10.0f;

	[SerializeField]
	float fadeTime = 2.0f;

	[SerializeField]
	float startFadeAngle = 0.0f;

	UnityEngine.UI.Text storyText;
	Camera castCamera;

	bool isStartFade = false;
	UnityEngine.UI.Image imgOverlay;
	float fadeCounter = 0.0f;

	Quarotor.Foundation.CustomInputManager refInputManager = null;	//追加 1/5
	/// <summary>
	/// Fetches the input manager singleton on first use and caches it.
	/// </summary>
	CustomInputManager inputManager
	{
		get
		{
			if(refInputManager == null)
			{
				refInputManager = SingletonMonoBehaviour<CustomInputManager>.Instance;
			}

			return refInputManager;
		}
	}

	void Awake () 
	{
		storyText = transform.FindChild("persCanvas").FindChild("basePanel").FindChild("storyText").GetComponent<UnityEngine.UI.Text>();
		castCamera = transform.FindChild("StoryCamera").GetComponent<Camera>();

		imgOverlay = transform.FindChild("persCanvas").FindChild("basePanel").FindChild("imgOverlay").GetComponent<UnityEngine.UI.Image>();
		
		Vector3 localPos = storyText.rectTransform.position;
		localPos.y = - (storyText.rectTransform.sizeDelta.y / 2.0f);

		fadeCounter = 0.0f;
		isStartFade = false;

		// Starts the story BGM when the object wakes; UpdateScroll later fades it out.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(GenAudioRes.BGMClips.SallyMagma);
	}

	void Start()
	{
	}

	public bool UpdateScroll()
	{
		float passSpeed = scrollSpeed;
		if(inputManager.GetTouchDone(0))
		{
			passSpeed = skipSpeed;
		}
		
		Vector3 localPos = storyText.rectTransform.localPosition;
		// The speed is multiplied by 100 per second, so 3.0 moves 300 units per second and the
		// skip speed 10.0 moves 1000.
		localPos.y += passSpeed * Time.deltaTime * 100.0f;
		storyText.rectTransform.localPosition = localPos;
		if(!isStartFade)
		{
			Vector3 textPos = storyText.transform.position;
			float dy = textPos.y - castCamera.transform.position.y;
			float dz = textPos.z - castCamera.transform.position.z;
			// Atan2(dy, dz) is positive exactly when the text is above the camera, so with
			// startFadeAngle at 0 the fade starts once the text's world y passes the camera's.
			float angle = Mathf.Atan2(dy, dz);
			
			float angleD = angle * Mathf.Rad2Deg;
			
			if(angleD > startFadeAngle)
			{
				isStartFade = true;
				fadeCounter = 0;
				SingletonMonoBehaviour<SoundManager>.Instance.FadeOutBGM(fadeTime);
			}
		}
		else if(fadeCounter < fadeTime)
		{
			fadeCounter += Time.deltaTime;
			if(fadeCounter >= fadeTime)
			{
				// Sets the overlay to exactly full alpha on the last step, because the ratio
				// fadeCounter / fadeTime could go past 1.
				imgOverlay.SetAlpha(1.0f);
				return true;
			}
			else
			{
				imgOverlay.SetAlpha(fadeCounter / fadeTime);
			}
		}
		
		return false;
	}
}
