// Stand-in for Unity's UnityEngine.MonoBehaviour and its coroutine types (Coroutine,
// YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation). The engine calls the
// script's (often private) Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by name.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		/// <summary>Runs the routine now up to its first yield, then frame by frame (see Engine).
		/// On an inactive object it is not started (an error, as in the engine).</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine, null); }

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, null, routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }

		/// <summary>Calls the method (by name) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	public class YieldInstruction { }

	/// <summary>What StartCoroutine returns; yield it to wait for the routine's end.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal Coroutine parent;
		internal Coroutine child;
		internal object waitFor;
		internal float waitUntil;
		internal int yieldFrame;
		internal bool endOfFrame;
		internal int eofFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A background operation; done from the frame after it was made unless held back.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal readonly int startFrame = Time.frameCount;
		internal bool finished;
		internal bool manual;

		public bool allowSceneActivation { get; set; } = true;

		public bool isDone { get { return manual ? finished : Time.frameCount > startFrame; } }

		public float progress { get { return isDone ? 1f : 0.9f; } }
	}
}
