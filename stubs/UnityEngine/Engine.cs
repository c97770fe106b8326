// Part of the engine stand-in: the runner that does the engine player's work. It keeps the
// scene's root objects, runs frames (simulated time: each frame is FrameStep seconds), the
// lifecycle messages, coroutines, Invoke, animation end events and deferred Destroy, loads
// scenes, and is driven from outside (the Player, tests) with Click, Type and Screen.
//
// A frame: time advances; a queued scene load happens; Start for scripts not yet started;
// FixedUpdate (per fixed step passed); the UI click (on the up frame); Update; Invoke calls due;
// coroutines (yield null, WaitForSeconds, a nested IEnumerator/Coroutine, objects with
// keepWaiting/isDone such as WWW and AsyncOperation); animation end events; LateUpdate;
// WaitForEndOfFrame coroutines; Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Seconds of simulated time per frame.</summary>
		public const float FrameStep = 1f / 30f;

		/// <summary>Where Debug.Log/LogWarning go (null: nowhere).</summary>
		public static TextWriter Log;

		/// <summary>Where errors are written as they happen (null: only kept in Errors).</summary>
		public static TextWriter ErrorWriter = Console.Error;

		/// <summary>Debug.LogError/LogException and exceptions thrown in frames, in order.</summary>
		public static readonly List<string> Errors = new List<string>();

		/// <summary>The loaded scene's name.</summary>
		public static string SceneName { get; private set; } = "";

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<AnimationEventCall> animationEvents = new List<AnimationEventCall>();
		static readonly Dictionary<Type, PropertyInfo> waitProperties = new Dictionary<Type, PropertyInfo>();
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static bool inEndOfFrame;
		static GameObject pointed;
		internal static int clickStage;

		sealed class Invocation { public MonoBehaviour target; public string method; public float time; }
		sealed class AnimationEventCall { public Component source; public string method; public int frame; }

		#region Runner API

		/// <summary>Starts afresh with the save folder dataDir (Application.persistentDataPath; null keeps
		/// the default) and loads the game's assembly ("Game") so that its scene classes are found.</summary>
		public static void Boot(string dataDir)
		{
			Reset();
			if (dataDir != null)
			{
				Directory.CreateDirectory(dataDir);
				Application.persistentDataPath = Path.GetFullPath(dataDir);
			}
			try { Assembly.Load("Game"); } catch (IOException) { } catch (BadImageFormatException) { }
		}

		/// <summary>Destroys every object and clears time, errors and all pending work.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) Lifecycle.DestroyNow(root);
			roots.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			animationEvents.Clear();
			pendingScene = null;
			pendingOperation = null;
			pointed = null;
			clickStage = 0;
			SceneName = "";
			Time.Reset();
			Errors.Clear();
		}

		/// <summary>Loads scene name now (as the first scene is loaded).</summary>
		public static void LoadScene(string name) { DoLoadScene(name); }

		/// <summary>Runs count frames. Each leaves a millisecond of real time to the threads the game
		/// starts itself (the bundle cache downloads on one), as a real frame would.</summary>
		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				RunFrame();
				System.Threading.Thread.Sleep(1);
			}
		}

		/// <summary>Runs frames for the given simulated seconds.</summary>
		public static void Wait(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / FrameStep - 0.001));
		}

		/// <summary>Clicks the active object at the hierarchy path (as Screen prints it): the pointer
		/// goes down on it in one frame and up in the next (where a Button on it, or on its nearest
		/// ancestor with one, fires onClick).</summary>
		public static void Click(string path)
		{
			GameObject go = Find(path);
			if (go == null || !go.activeInHierarchy) throw new ArgumentException("No active object at " + path);
			pointed = go;
			try
			{
				clickStage = 1;
				RunFrame();
				clickStage = 2;
				RunFrame();
			}
			finally
			{
				clickStage = 0;
				pointed = null;
			}
		}

		/// <summary>Types text into the InputField at the path: its text is set (firing its change
		/// event) and then its end-edit event fires.</summary>
		public static void Type(string path, string text)
		{
			GameObject go = Find(path);
			InputField field = go == null ? null : (InputField)go.Find(typeof(InputField));
			if (field == null) throw new ArgumentException("No InputField at " + path);
			try
			{
				field.text = text;
				field.onEndEdit.Invoke(field.text);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>The object at the hierarchy path ("Root/Child/..."), preferring an active one. "Name#N" is the
		/// Nth active sibling of that name (as Screen prints it; the first is plain).</summary>
		public static GameObject Find(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string[] parts = path.Trim('/').Split('/');
			GameObject fallback = null;
			foreach (GameObject root in Roots())
			{
				if (root.name != parts[0]) continue;
				GameObject hit = Match(root.transform, parts, 1, ref fallback);
				if (hit != null) return hit;
			}
			return fallback;
		}

		static GameObject Match(Transform t, string[] parts, int index, ref GameObject fallback)
		{
			if (index == parts.Length)
			{
				if (t.gameObject.activeInHierarchy) return t.gameObject;
				if (fallback == null) fallback = t.gameObject;
				return null;
			}
			string name = parts[index];
			int nth = 0, hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth)) name = name.Substring(0, hash);
			int seen = 0;
			foreach (Transform child in t.children)
			{
				if (child.gameObject.name != name) continue;
				if (nth > 0 && (!child.gameObject.activeSelf || ++seen != nth)) continue;
				GameObject hit = Match(child, parts, index + 1, ref fallback);
				if (hit != null || nth > 0) return hit;
			}
			return null;
		}

		/// <summary>Moves the Slider at the path to value, as a drag does (its change event fires).</summary>
		public static void Slide(string path, float value)
		{
			GameObject go = Find(path);
			Slider slider = go == null ? null : (Slider)go.Find(typeof(Slider));
			if (slider == null || !go.activeInHierarchy) throw new ArgumentException("No active Slider at " + path);
			try
			{
				slider.value = value;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>The screen: every active object of the scene roots (then those kept across loads)
		/// in hierarchy order, one line each, indented, as its path, with each (enabled) Text's text,
		/// Image's sprite name, InputField's value, and [button] on an interactable Button. A same-named
		/// sibling after the first is printed "Name#2", "Name#3"...</summary>
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Roots()) Print(sb, root, root.name, 0);
			return sb.ToString();
		}

		static void Print(StringBuilder sb, GameObject go, string path, int depth)
		{
			if (!go.activeSelf) return;
			sb.Append(' ', depth * 2).Append(path);
			foreach (Component c in go.components)
			{
				Text text = c as Text;
				if (text != null && text.enabled) sb.Append(" \"").Append(Escape(text.text)).Append('"');
				Image image = c as Image;
				if (image != null && image.enabled) sb.Append(" [image: ").Append(image.sprite == null ? "none" : image.sprite.name).Append(']');
				InputField field = c as InputField;
				if (field != null && field.enabled) sb.Append(" [input: \"").Append(Escape(field.text)).Append("\"]");
				Button button = c as Button;
				if (button != null && button.IsInteractable()) sb.Append(" [button]");
			}
			sb.Append('\n');
			Dictionary<string, int> seen = new Dictionary<string, int>();
			foreach (Transform child in go.transform.children.ToArray())
			{
				string name = child.gameObject.name;
				int n;
				seen.TryGetValue(name, out n);
				if (child.gameObject.activeSelf) seen[name] = ++n;
				Print(sb, child.gameObject, path + "/" + (n > 1 ? name + "#" + n : name), depth + 1);
			}
		}

		static string Escape(string s)
		{
			return (s ?? "").Replace("\\", "\\\\").Replace("\r", "").Replace("\n", "\\n").Replace("\"", "\\\"");
		}

		#endregion

		#region Scene tree

		internal static void AddRoot(GameObject go)
		{
			if (!roots.Contains(go)) roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

		internal static void SetRootIndex(GameObject go, int index)
		{
			if (!roots.Remove(go)) return;
			roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
		}

		/// <summary>The root objects: the scene's, then those kept across scene loads.</summary>
		internal static List<GameObject> Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in roots) if (!go.dontDestroyOnLoad) list.Add(go);
			foreach (GameObject go in roots) if (go.dontDestroyOnLoad) list.Add(go);
			return list;
		}

		/// <summary>Every object in the loaded scenes (inactive ones too), in hierarchy order.</summary>
		internal static List<GameObject> AllSceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in Roots()) Collect(root.transform, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t.children) Collect(child, list);
		}

		#endregion

		#region Scenes

		internal static void QueueScene(string name, AsyncOperation operation)
		{
			pendingScene = name;
			pendingOperation = operation;
		}

		static void DoLoadScene(string name)
		{
			foreach (GameObject root in roots.ToArray())
			{
				if (!root.dontDestroyOnLoad) Lifecycle.DestroyNow(root);
			}
			SceneName = name;
			Time.levelLoadTime = Time.time;
			Type type = SceneClass(name);
			if (type == null) return;
			GameObject go = new GameObject(name, null, true, true);
			go.placeholder = true;
			go.factKey = name;
			Lifecycle.Add(go, type, true);
			PrefabFacts.Apply(go, name);
			go.asset = false;
			AddRoot(go);
			// The scene's other root objects, by the facts, awake first.
			List<GameObject> others = new List<GameObject>();
			foreach (string root in PrefabFacts.SceneRoots(name)) others.Add(Placeholder.Facts(Placeholder.NewAsset(root, name + ":" + root)));
			foreach (GameObject other in others)
			{
				other.asset = false;
				AddRoot(other);
			}
			foreach (GameObject other in others) Lifecycle.Refresh(other);
			Lifecycle.Refresh(go);
		}

		/// <summary>The MonoBehaviour class with that simple name in the loaded assemblies.</summary>
		static Type SceneClass(string name)
		{
			return name == "BlankScene" ? null : ClassNamed(name, typeof(MonoBehaviour));
		}

		/// <summary>The class of that simple name deriving from baseType (not abstract) in the loaded assemblies.</summary>
		internal static Type ClassNamed(string name, Type baseType)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				string an = asm.GetName().Name;
				if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard") continue;
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t != null && t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition && baseType.IsAssignableFrom(t)) return t;
				}
			}
			return null;
		}

		#endregion

		#region Frames

		static void RunFrame()
		{
			Time.Advance(FrameStep);
			if (pendingScene != null && (pendingOperation == null || pendingOperation.allowSceneActivation))
			{
				string name = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				DoLoadScene(name);
				if (op != null) op.finished = true;
			}
			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour b in scripts)
			{
				if (b.onEnabled && !b.started && !b.destroyed)
				{
					b.started = true;
					Lifecycle.Call(b, "Start");
				}
			}
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 0.0001f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Each(scripts, "FixedUpdate");
			}
			if (clickStage == 2) ClickUp();
			Each(scripts, "Update");
			RunInvokes();
			RunCoroutines(false);
			RunAnimationEvents();
			Each(scripts, "LateUpdate");
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			RunDestroys();
		}

		static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in AllSceneObjects())
			{
				foreach (Component c in go.components)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null) list.Add(b);
				}
			}
			return list;
		}

		static void Each(List<MonoBehaviour> scripts, string message)
		{
			foreach (MonoBehaviour b in scripts)
			{
				if (b.started && b.onEnabled && !b.destroyed) Lifecycle.Call(b, message);
			}
		}

		/// <summary>The pointer goes up: the nearest Button at or above the pointed object is clicked.</summary>
		static void ClickUp()
		{
			for (Transform t = pointed == null ? null : pointed.transform; t != null; t = t.parent)
			{
				Button button = (Button)t.gameObject.Find(typeof(Button));
				if (button == null) continue;
				try
				{
					button.OnPointerClick(new EventSystems.PointerEventData(EventSystems.EventSystem.current) { position = PointerPosition });
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				return;
			}
		}

		internal static GameObject Pointed { get { return clickStage != 0 && pointed != null && pointed.activeInHierarchy ? pointed : null; } }

		/// <summary>The pointer is at the screen centre.</summary>
		internal static Vector3 PointerPosition { get { return new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f); } }

		internal static void AddError(string message)
		{
			Errors.Add(message);
			if (ErrorWriter != null) ErrorWriter.WriteLine(message);
		}

		#endregion

		#region Coroutines, Invoke, animation events, Destroy

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.done) return;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				return;
			}
			if (c.done) return;
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.yieldFrame = Time.frameCount;
			c.waitFor = null;
			c.waitUntil = 0f;
			c.endOfFrame = false;
			c.child = null;
			if (y is WaitForSeconds)
			{
				c.waitUntil = Time.time + ((WaitForSeconds)y).seconds - 0.0001f;
			}
			else if (y is WaitForEndOfFrame)
			{
				c.endOfFrame = true;
				c.eofFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
			}
			else if (y is IEnumerator)
			{
				Coroutine child = new Coroutine(c.owner, (IEnumerator)y);
				child.parent = c;
				c.child = child;
				c.waitFor = child;
				coroutines.Add(child);
				Step(child);
			}
			else
			{
				c.waitFor = y;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && Ready(c, endOfFrame)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.endOfFrame) return endOfFrame && Time.frameCount >= c.eofFrame;
			if (endOfFrame || Time.frameCount <= c.yieldFrame || Time.time < c.waitUntil) return false;
			object w = c.waitFor;
			if (w == null) return true;
			Coroutine other = w as Coroutine;
			if (other != null) return other.done;
			return !StillWaiting(w);
		}

		/// <summary>keepWaiting (a custom yield) or !isDone (WWW, AsyncOperation); other objects wait one frame.</summary>
		static bool StillWaiting(object w)
		{
			Type t = w.GetType();
			PropertyInfo p;
			if (!waitProperties.TryGetValue(t, out p))
			{
				p = t.GetProperty("keepWaiting", typeof(bool)) ?? t.GetProperty("isDone", typeof(bool));
				waitProperties[t] = p;
			}
			if (p == null) return false;
			try
			{
				bool v = (bool)p.GetValue(w);
				return p.Name == "keepWaiting" ? v : !v;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return false;
			}
		}

		/// <summary>Stops the owner's coroutines: all, or the one started with routine, or co.</summary>
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine co)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner != owner || c.done) continue;
				if (routine != null && c.routine != routine) continue;
				if (co != null && c != co) continue;
				for (Coroutine s = c; s != null; s = s.child) s.done = true;
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay - 0.0001f });
		}

		internal static void CancelInvokes(MonoBehaviour target) { invokes.RemoveAll(i => i.target == target); }

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (Time.time < i.time || !invokes.Remove(i) || i.target.destroyed) continue;
				MethodInfo m = Lifecycle.Method(i.target.GetType(), i.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
				else Lifecycle.Invoke(i.target, m, null);
			}
		}

		internal static void QueueAnimationEvent(Component source, string method)
		{
			animationEvents.Add(new AnimationEventCall { source = source, method = method, frame = Time.frameCount });
		}

		/// <summary>End events queued in an earlier frame go to the animator's object if it is still active. The
		/// table is shared by every prefab, so a state's event needs no receiver.</summary>
		static void RunAnimationEvents()
		{
			foreach (AnimationEventCall e in animationEvents.ToArray())
			{
				if (e.frame >= Time.frameCount) continue;
				animationEvents.Remove(e);
				Behaviour b = e.source as Behaviour;
				if (e.source.destroyed || !e.source.gameObject.activeInHierarchy || (b != null && !b.enabled)) continue;
				List<string> methods = e.method != null ? new List<string> { e.method } : AnimationEvents.EntryMethods(e.source.gameObject);
				foreach (string method in methods)
				{
					// An animator the stand-in made for a serialized field sits on a child of its owner:
					// where its object has no receiver, the event goes to the nearest parent that has one.
					for (Transform t = e.source.transform; t != null; t = t.parent)
					{
						if (Lifecycle.SendMessage(t.gameObject, method, false) || !t.gameObject.placeholder) break;
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, time - 0.0001f));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (Time.time < d.Value) continue;
				destroys.Remove(d);
				if (!d.Key.destroyed) Lifecycle.DestroyNow(d.Key);
			}
		}

		#endregion
	}
}
