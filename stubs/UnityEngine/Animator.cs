// Stand-in for Unity's UnityEngine.Animator, AnimatorStateInfo, AnimatorClipInfo, AnimationClip
// and the legacy Animation. The clips are missing art: a played state lasts no time. A clip's end
// event is data: Resources/AnimationEvents.txt (src/Resources/AnimationEvents.txt) lists lines
// "Name=Method", where Name is a state played with Play, or a trigger/bool parameter set (true);
// when that state is played or that parameter set, Method is sent (SendMessage) to the animator's
// object on the next frame, if it is still active. A line "Entry:Class=Method" is the end event of
// the default state, which plays when an Animator becomes active and enabled: it is sent when the
// animator's object carries a component of class Class.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AnimationClip : Object { }

	public struct AnimatorStateInfo
	{
		internal float m_NormalizedTime;

		/// <summary>Clips take no time: every state is at its end (1).</summary>
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip m_Clip;

		public AnimationClip clip { get { return m_Clip; } }
	}

	internal static class AnimationEvents
	{
		static Dictionary<string, List<string>> table;
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		internal static int Hash(string name)
		{
			uint h = 2166136261;
			foreach (char ch in name) { h ^= ch; h *= 16777619; }
			names[(int)h] = name;
			return (int)h;
		}

		/// <summary>The entry (default state) events for the classes of the object's components.</summary>
		internal static List<string> EntryMethods(GameObject go)
		{
			if (table == null) Load();
			List<string> result = new List<string>();
			foreach (Component c in go.components)
			{
				List<string> list;
				if (c != null && table.TryGetValue("Entry:" + c.GetType().Name, out list)) result.AddRange(list);
			}
			return result;
		}

		internal static string Name(int hash)
		{
			string n;
			return names.TryGetValue(hash, out n) ? n : null;
		}

		/// <summary>Queues the end events listed for name (a state or parameter) for the next frame.</summary>
		internal static void Fire(Component source, string name)
		{
			if (name == null) return;
			if (table == null) Load();
			List<string> list;
			if (!table.TryGetValue(name, out list)) return;
			foreach (string method in list) Engine.QueueAnimationEvent(source, method);
		}

		static void Load()
		{
			table = new Dictionary<string, List<string>>();
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", "AnimationEvents.txt");
			if (!File.Exists(file)) return;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.Length == 0 || line.StartsWith("#") || eq <= 0) continue;
				string key = line.Substring(0, eq).Trim();
				List<string> list;
				if (!table.TryGetValue(key, out list)) table[key] = list = new List<string>();
				list.Add(line.Substring(eq + 1).Trim());
			}
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		string state;
		internal bool entered;

		/// <summary>On becoming active and enabled the default state plays (its end event is queued).</summary>
		internal void Refresh()
		{
			bool live = m_Enabled && !destroyed && m_GameObject.activeInHierarchy && m_GameObject.inScene;
			if (live && !entered) Engine.QueueAnimationEvent(this, null);
			entered = live;
		}

		public float speed { get; set; } = 1f;

		public static int StringToHash(string name) { return AnimationEvents.Hash(name); }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }

		public void Play(int stateNameHash, int layer, float normalizedTime) { Play(AnimationEvents.Name(stateNameHash), layer, normalizedTime); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (stateName == null) return;
			state = stateName;
			AnimationEvents.Fire(this, stateName);
		}

		public void SetTrigger(int id) { AnimationEvents.Fire(this, AnimationEvents.Name(id)); }

		public void ResetTrigger(int id) { }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

		public void SetBool(int id, bool value)
		{
			bools[id] = value;
			if (value) AnimationEvents.Fire(this, AnimationEvents.Name(id));
		}

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(StringToHash(name), out v) && v;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_NormalizedTime = 1f };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			if (state == null) return new AnimatorClipInfo[0];
			return new AnimatorClipInfo[] { new AnimatorClipInfo { m_Clip = new AnimationClip { name = state } } };
		}
	}

	/// <summary>The legacy animation component: Play plays a clip that lasts no time.</summary>
	public class Animation : Behaviour
	{
		public bool Play(string animation)
		{
			AnimationEvents.Fire(this, animation);
			return true;
		}
	}
}
