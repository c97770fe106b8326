/*
 * Holds three inspector-assigned lists of BGM, sound effect and jingle clips, and exposes each
 * through a getter-only property that returns the same list object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarotor.Common.Audio
{
	/// <summary>
	/// 編成画面 サウンドマネージャー
	/// </summary>
	public class UnitOrganizationSoundManager : MonoBehaviour {
		[SerializeField] List<AudioClip> bgmClips;
		[SerializeField] List<AudioClip> seClips;
		[SerializeField] List<AudioClip> jingleClips;
		public List<AudioClip> BGMClips { get { return bgmClips; } }
		public List<AudioClip> SEClips { get { return seClips; } }
		public List<AudioClip> JingleClips { get { return jingleClips; } }
	}
}
