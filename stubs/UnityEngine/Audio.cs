// Stand-in for Unity's UnityEngine.AudioSource. There is no sound device and the clips are
// missing: a played clip lasts no time, so a source is never playing.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop;
		float m_Time;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

		/// <summary>The playback position; kept as set (there is nothing to play).</summary>
		public float time { get { return m_Time; } set { m_Time = value; } }

		public bool isPlaying { get { return false; } }

		public void Play() { m_Time = 0f; }
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { m_Time = 0f; }
	}
}
