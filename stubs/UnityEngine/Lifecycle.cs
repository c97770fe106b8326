// Part of the engine stand-in: the MonoBehaviour lifecycle (Awake/OnEnable/OnDisable/OnDestroy,
// called by name as the engine does), AddComponent, SendMessage (animation events) and
// Instantiate's copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the MonoBehaviour lifecycle by reflection. Method finds a parameterless method by name
	/// and caches it per type, and Call and SendMessage invoke it, logging what it throws. Refresh
	/// calls Awake once and OnEnable or OnDisable as an object's active, enabled and in-scene state
	/// changes. DestroyNow tears down a hierarchy with OnDisable and OnDestroy. Cloner first builds
	/// the copied objects and components, then copies their serialized fields through a map from
	/// each original to its copy.
	/// </summary>
	internal static class Lifecycle
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>The parameterless instance method of that name (any access, bases included), cached per type.</summary>
		internal static MethodInfo Method(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!byName.TryGetValue(name, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					foreach (MethodInfo mi in t.GetMethods(Any | BindingFlags.DeclaredOnly))
					{
						if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition) { m = mi; break; }
					}
				}
				byName[name] = m;
			}
			return m;
		}

		/// <summary>Calls the named message; an exception is logged and the run goes on.</summary>
		internal static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return;
			object result = Invoke(b, m, null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && b.m_GameObject != null && b.m_GameObject.activeInHierarchy) Engine.StartCoroutine(b, routine);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>Brings every component of the hierarchy in line with its active/enabled state.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray()) Refresh(c);
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void Refresh(Component c)
		{
			Animator animator = c as Animator;
			if (animator != null) animator.Refresh();
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.destroyed) return;
			GameObject go = b.m_GameObject;
			bool live = go.activeInHierarchy && go.inScene;
			if (live && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
				live = !b.destroyed && go.activeInHierarchy && go.inScene;
			}
			bool enable = live && b.m_Enabled;
			if (enable && !b.onEnabled)
			{
				b.onEnabled = true;
				Call(b, "OnEnable");
			}
			else if (!enable && b.onEnabled)
			{
				b.onEnabled = false;
				Call(b, "OnDisable");
			}
			if (!live) Engine.StopCoroutines(b, null, null);
		}

		/// <summary>AddComponent: required components first, then (fill) placeholders for empty
		/// serialized fields, then Awake/OnEnable if the object is live.</summary>
		internal static Component Add(GameObject go, Type type, bool fill)
		{
			if (type == typeof(RectTransform) && !(go.transform is RectTransform)) return ToRect(go);
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add " + type.FullName + " to " + go.name);
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && go.Find(t) == null) Add(go, t, fill);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.components.Add(c);
			if (fill) Placeholder.FillFields(c);
			Refresh(c);
			return c;
		}

		/// <summary>Adding a RectTransform replaces the plain Transform, keeping its place and values.</summary>
		static RectTransform ToRect(GameObject go)
		{
			Transform old = go.transform;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = go;
			rt.localPosition = old.localPosition;
			rt.localScale = old.localScale;
			rt.localEulerAngles = old.localEulerAngles;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
			foreach (Transform child in old.children)
			{
				child.m_Parent = rt;
				rt.children.Add(child);
			}
			old.children.Clear();
			old.destroyed = true;
			go.components[0] = rt;
			return rt;
		}

		/// <summary>Calls the parameterless method on every MonoBehaviour of the object (an error if none has it).</summary>
		internal static bool SendMessage(GameObject go, string methodName, bool requireReceiver = true)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				MethodInfo m = Method(b.GetType(), methodName);
				if (m == null) continue;
				received = true;
				Invoke(b, m, null);
			}
			if (!received && requireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + go.name + ")");
			return received;
		}

		/// <summary>Destroys now: OnDisable and OnDestroy (for what was awake), coroutines stop.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
				else Engine.RemoveRoot(go);
				Teardown(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				TeardownComponent(c);
				c.m_GameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void Teardown(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) TeardownComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) Teardown(child.gameObject);
			go.destroyed = true;
		}

		static void TeardownComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.destroyed)
			{
				if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
				Engine.StopCoroutines(b, null, null);
				Engine.CancelInvokes(b);
				if (b.awoken) Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}
	}

	/// <summary>Instantiate: copies a hierarchy with its components and serialized field values;
	/// references to objects inside the copied hierarchy point to their copies.</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (go == null) go = comp.m_GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject root = CopyObject(go, null, map, sources);
			root.name = go.name + "(Clone)";
			foreach (Component src in sources) CopyFields(src, (Component)map[src], map);
			root.asset = false;
			Engine.AddRoot(root);
			Lifecycle.Refresh(root);
			return comp == null ? (Object)root : map[comp];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name, null, true, src.transform is RectTransform);
			dst.activeSelfFlag = src.activeSelfFlag;
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.placeholder = src.placeholder;
			dst.factKey = src.factKey;
			dst.sceneCamera = src.sceneCamera;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localScale = st.localScale;
			dt.localEulerAngles = st.localEulerAngles;
			RectTransform sr = st as RectTransform;
			// Of a RectTransform, only sizeDelta and the anchors are copied here. Unity's
			// Instantiate also copies the rest of it, such as the pivot.
			if (sr != null)
			{
				RectTransform dr = (RectTransform)dt;
				dr.sizeDelta = sr.sizeDelta;
				dr.anchorMin = sr.anchorMin;
				dr.anchorMax = sr.anchorMax;
			}
			if (parent != null)
			{
				dt.m_Parent = parent;
				parent.children.Add(dt);
				dst.asset = false;
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst;
				dst.components.Add(n);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in st.children) CopyObject(child.gameObject, dt, map, sources);
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			foreach (FieldInfo f in Placeholder.SerializedFields(src.GetType(), true))
			{
				f.SetValue(dst, Copy(f.GetValue(src), map, 0));
			}
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 10) return value;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(Copy(item, map, depth + 1));
				return list;
			}
			if (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = t.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				{
					// Every field of a serializable class or struct that is not marked
					// NonSerialized is copied, private ones included. Unity copies only the public
					// and [SerializeField] fields of such a class.
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsNotSerialized) f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
					}
				}
				return copy;
			}
			return value;
		}
	}
}
