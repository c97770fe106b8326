// Stand-in for Unity's UnityEngine.GameObject: a node of the scene tree holding its components
// (the first is always its Transform) and its own active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool dontDestroyOnLoad;
		/// <summary>Made by the stand-in for content it does not have (see Placeholder).</summary>
		internal bool placeholder;
		/// <summary>An asset (what Resources/bundles return): outside the scene, no lifecycle until instantiated.</summary>
		internal bool asset;
		/// <summary>The key of the prefab or scene facts this placeholder root was made for (see PrefabFacts).</summary>
		internal string factKey;
		/// <summary>The scene's main camera by the facts: GameObject.Find("MainCamera") finds it.</summary>
		internal bool sceneCamera;

		public GameObject(string name) : this(name, null, false, false) { }

		public GameObject(string name, params Type[] components) : this(name, components, false, false) { }

		internal GameObject(string name, Type[] types, bool asset, bool rect)
		{
			this.name = name;
			this.asset = asset;
			bool wantsRect = rect;
			if (types != null)
			{
				foreach (Type t in types) if (t == typeof(RectTransform)) wantsRect = true;
			}
			Transform tr = wantsRect ? new RectTransform() : new Transform();
			tr.gameObject = this;
			components.Add(tr);
			if (!asset) Engine.AddRoot(this);
			if (types != null)
			{
				foreach (Type t in types)
				{
					if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
				}
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (!t.gameObject.activeSelfFlag) return false;
				}
				return true;
			}
		}

		/// <summary>In a loaded scene (not an asset, not destroyed).</summary>
		internal bool inScene
		{
			get { GameObject root = transform.root.gameObject; return !root.asset && !root.destroyed; }
		}

		/// <summary>This object or an ancestor is a placeholder.</summary>
		internal bool isPlaceholder
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (t.gameObject.placeholder) return true;
				}
				return false;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Lifecycle.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Lifecycle.Add(this, componentType, true);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>The first component of the type; on a placeholder a missing one is added.</summary>
		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			if (c == null && isPlaceholder) c = Placeholder.AddMissing(this, type);
			return c;
		}

		internal Component Find(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component c = FindInChildren(typeof(T), includeInactive);
			if (c == null && isPlaceholder) c = Placeholder.AddMissingChild(this, typeof(T));
			return (T)(object)c;
		}

		internal Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = Find(type);
			if (c != null) return c;
			foreach (Transform child in transform.children.ToArray())
			{
				c = child.gameObject.FindInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
			{
				if (c is T) list.Add((T)(object)c);
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.CollectInChildren(list, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.Find(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>The active object at the path ("a/b"; "/a" from a root) in the loaded scenes.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject root in Engine.Roots())
			{
				if (!root.activeSelfFlag) continue;
				if (slash < 0 && !name.StartsWith("/"))
				{
					GameObject hit = FindActiveByName(root, path);
					if (hit != null) return hit;
					continue;
				}
				if (!root.Named(first)) continue;
				Transform t = slash < 0 ? root.transform : root.transform.FindExisting(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			if (slash >= 0 && !name.StartsWith("/"))
			{
				foreach (GameObject go in Engine.AllSceneObjects())
				{
					if (!go.activeInHierarchy) continue;
					Transform t = go.transform.FindExisting(path);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}

		static GameObject FindActiveByName(GameObject go, string name)
		{
			if (!go.activeSelfFlag) return null;
			if (go.Named(name)) return go;
			foreach (Transform child in go.transform.children.ToArray())
			{
				GameObject hit = FindActiveByName(child.gameObject, name);
				if (hit != null) return hit;
			}
			return null;
		}

		/// <summary>Named so, or the scene's main camera asked for as "MainCamera".</summary>
		bool Named(string n) { return name == n || (sceneCamera && n == "MainCamera"); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				if (go.activeInHierarchy && go.tag == tag) return go;
			}
			return null;
		}
	}
}
