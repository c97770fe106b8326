using System.Collections;
using UnityEngine;
using Quarotor.Foundation;

namespace Quarotor.Common.Audio
{
	/// <summary>
	/// サウンド管理.
	/// One source each for BGM, voice and jingle; each sound effect plays on a source of its own
	/// child object, destroyed when it ends (a caller may destroy it sooner). The GenAudioRes clips are loaded from Sounds/BGM/, Sounds/SE/ and Sounds/JINGLE/ by name.
	/// </summary>
	public class SoundManager : SingletonMonoBehaviour<SoundManager>
	{
		#region Definition
		private const string BGMPath = "Sounds/BGM/";
		private const string SEPath = "Sounds/SE/";
		private const string JinglePath = "Sounds/JINGLE/";
		#endregion // Definition

		#region Member
		/// <summary>
		/// BGMフェードアウトの標準秒数.
		/// </summary>
		[SerializeField]
		private float defaultFadeTime = 1f;

		private AudioSource sourceBGM;
		private AudioSource sourceVoice;
		private AudioSource sourceJingle;

		private float bgmVolume = 1f;
		private float seVolume = 1f;
		private float voiceVolume = 1f;

		private IEnumerator fadeRoutine;
		#endregion // Member

		#region Property
		/// <summary>
		/// ボイス用AudioSource.
		/// </summary>
		public AudioSource SourceVoice
		{
			get
			{
				return sourceVoice;
			}
		}
		#endregion // Property

		#region Unity
		private void Awake()
		{
			if (this != Instance)
			{
				Destroy(this);
				return;
			}
			sourceBGM = gameObject.AddComponent<AudioSource>();
			sourceBGM.loop = true;
			sourceVoice = gameObject.AddComponent<AudioSource>();
			sourceJingle = gameObject.AddComponent<AudioSource>();
		}
		#endregion // Unity

		#region Method
		/// <summary>
		/// BGM再生. The clip already playing is left running.
		/// </summary>
		public void PlayBGM(GenAudioRes.BGMClips clip)
		{
			PlayBGM(Resources.Load<AudioClip>(BGMPath + clip.ToString()));
		}

		public void PlayBGM(AudioClip clip)
		{
			StopFade();
			sourceBGM.volume = bgmVolume;
			if (clip != null && sourceBGM.clip == clip && sourceBGM.isPlaying)
			{
				return;
			}
			sourceBGM.clip = clip;
			sourceBGM.Play();
		}

		public void StopBGM()
		{
			StopFade();
			sourceBGM.Stop();
		}

		/// <summary>
		/// BGMを指定秒数でフェードアウトして止める.
		/// </summary>
		public void FadeOutBGM()
		{
			FadeOutBGM(defaultFadeTime);
		}

		public void FadeOutBGM(float fadeTime)
		{
			StopFade();
			fadeRoutine = FadeOutRoutine(fadeTime);
			StartCoroutine(fadeRoutine);
		}

		private IEnumerator FadeOutRoutine(float fadeTime)
		{
			float count = 0f;
			while (count < fadeTime)
			{
				count += Time.deltaTime;
				sourceBGM.volume = bgmVolume * Mathf.Clamp01(1f - count / fadeTime);
				yield return null;
			}
			sourceBGM.Stop();
			sourceBGM.volume = bgmVolume;
			fadeRoutine = null;
		}

		private void StopFade()
		{
			if (fadeRoutine != null)
			{
				StopCoroutine(fadeRoutine);
				fadeRoutine = null;
			}
		}

		/// <summary>
		/// 効果音再生. Returns the source that plays it, on an object of its own.
		/// </summary>
		public AudioSource PlaySE(GenAudioRes.SEClips clip)
		{
			return PlaySE(Resources.Load<AudioClip>(SEPath + clip.ToString()));
		}

		public AudioSource PlaySE(AudioClip clip)
		{
			GameObject seObject = new GameObject("SE");
			seObject.transform.SetParent(transform, false);
			AudioSource source = seObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = seVolume;
			source.Play();
			StartCoroutine(DestroyOnEnd(source));
			return source;
		}

		private IEnumerator DestroyOnEnd(AudioSource source)
		{
			do
			{
				yield return null;
			} while (source != null && source.isPlaying);
			if (source != null)
			{
				Destroy(source.gameObject);
			}
		}

		/// <summary>
		/// ジングル再生. Returns the source that plays it.
		/// </summary>
		public AudioSource PlayJingle(GenAudioRes.JingleClip clip)
		{
			sourceJingle.Stop();
			sourceJingle.clip = Resources.Load<AudioClip>(JinglePath + clip.ToString());
			sourceJingle.volume = bgmVolume;
			sourceJingle.Play();
			return sourceJingle;
		}

		/// <summary>
		/// ボイス再生. A voice still playing is cut off.
		/// </summary>
		public void PlayVoice(AudioClip clip)
		{
			sourceVoice.Stop();
			sourceVoice.clip = clip;
			sourceVoice.volume = voiceVolume;
			sourceVoice.Play();
		}

		public void StopVoice()
		{
			sourceVoice.Stop();
		}

		/// <summary>
		/// 指定ボイスが再生中か.
		/// </summary>
		public bool IsPlayingVoice(AudioClip clip)
		{
			return sourceVoice.isPlaying && sourceVoice.clip == clip;
		}

		public void SetBgmVolume(float volume)
		{
			bgmVolume = volume;
			sourceBGM.volume = volume;
			sourceJingle.volume = volume;
		}

		public void SetSeVolume(float volume)
		{
			seVolume = volume;
		}

		public void SetVoiceVolume(float volume)
		{
			voiceVolume = volume;
			sourceVoice.volume = volume;
		}
		#endregion // Method
	}
}
