// Part of the engine stand-in: placeholders for content that is not here (the art, prefabs and
// scene contents). A placeholder GameObject (and everything under it) makes a missing
// Transform.Find path of blank children and adds a missing component on GetComponent (on
// GetComponentInChildren: a child named after the type, carrying it). Empty
// serialized fields of Object types are given placeholders when a component is created:
// GameObject -> a child named after the field; a component type -> a child carrying it; other
// types (Sprite, AudioClip...) -> a blank object named after the field; arrays and List<T> of
// them -> ArrayCount of them (named "field[i]"). A component type already being filled further up
// the same chain is left empty (this stops cycles). Only fields declared by the game's own types
// are filled, not those of the engine stand-in's own components. Placeholder objects have a
// RectTransform (most of the game's objects are UI). The facts of a missing prefab or scene that a
// placeholder can't guess are applied as it is made (see PrefabFacts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Placeholder
	{
		/// <summary>How many placeholders an empty array or list field gets.</summary>
		public const int ArrayCount = 4;

		static readonly List<Type> chain = new List<Type>();
		static readonly Dictionary<Type, FieldInfo[]> gameFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> allFields = new Dictionary<Type, FieldInfo[]>();

		public static T Create<T>(string name) where T : Object
		{
			return (T)Create(typeof(T), name, name);
		}

		/// <summary>A placeholder asset: for GameObject (or Object) a blank GameObject outside the
		/// scene; for a component type such a GameObject carrying it (the component is returned);
		/// otherwise a blank object of the type. All named name; the facts of key (its path) apply.</summary>
		public static Object Create(Type type, string name, string key)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				return Facts(NewAsset(name, key));
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = NewAsset(name, key);
				Component c = go.GetComponent(type);
				Facts(go);
				return c;
			}
			return Blank(type, name);
		}

		internal static GameObject NewAsset(string name, string key)
		{
			GameObject go = new GameObject(name, null, true, true);
			go.placeholder = true;
			go.factKey = key;
			return go;
		}

		/// <summary>Applies the facts of the placeholder's key once its own component is there (its fields filled).</summary>
		internal static GameObject Facts(GameObject go)
		{
			string key = PrefabFacts.Key(go);
			if (key != null) PrefabFacts.Apply(go, key);
			return go;
		}

		static Object Blank(Type type, string name)
		{
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			Object o;
			try
			{
				o = (Object)Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			}
			o.name = name;
			return o;
		}

		/// <summary>GetComponent on a placeholder: adds the missing component (not abstract types).</summary>
		internal static Component AddMissing(GameObject go, Type type)
		{
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
			return Lifecycle.Add(go, type, true);
		}

		/// <summary>GetComponentInChildren on a placeholder: a child named after the type carrying it.</summary>
		internal static Component AddMissingChild(GameObject go, Type type)
		{
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
			return Lifecycle.Add(MakeChild(go.transform, type.Name).gameObject, type, true);
		}

		static Transform MakeChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, null, true, true);
			go.transform.m_Parent = parent;
			parent.children.Add(go.transform);
			go.asset = false;
			return go.transform;
		}

		/// <summary>Find on a placeholder: the missing segments of the path are made ("." is the object itself).</summary>
		internal static Transform MakePath(Transform from, string path)
		{
			Transform t = from;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0 || part == ".") continue;
				t = t.FindExisting(part) ?? MakeChild(t, part);
			}
			return t;
		}

		/// <summary>Gives each empty serialized Object field of the game's component a placeholder.</summary>
		internal static void FillFields(Component c)
		{
			Type type = c.GetType();
			chain.Add(type);
			try
			{
				foreach (FieldInfo f in SerializedFields(type, false))
				{
					Type ft = f.FieldType;
					object value = f.GetValue(c);
					PrefabFacts.Fact fact = PrefabFacts.FieldFact(c, f.Name);
					if (typeof(Object).IsAssignableFrom(ft))
					{
						if (ReferenceEquals(value, null)) f.SetValue(c, fact != null && fact.value != null ? PrefabFacts.Reference(c, fact, ft) : Make(ft, f.Name, c.transform));
						continue;
					}
					Type element = ElementType(ft);
					if (element == null || !typeof(Object).IsAssignableFrom(element)) continue;
					if (value != null && ((ICollection)value).Count > 0) continue;
					if (Blocked(element) || (fact != null && fact.value == "none")) continue;
					int count = fact != null && fact.count >= 0 ? fact.count : ArrayCount;
					IList items = ft.IsArray ? (IList)Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < count; i++)
					{
						Object item = Make(element, f.Name + "[" + i + "]", c.transform);
						if (ft.IsArray) items[i] = item;
						else items.Add(item);
					}
					f.SetValue(c, items);
				}
			}
			finally
			{
				chain.RemoveAt(chain.Count - 1);
			}
		}

		static bool Blocked(Type t) { return typeof(Component).IsAssignableFrom(t) && chain.Contains(t); }

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		/// <summary>A placeholder for an empty field of owner's component (the facts of its path apply).</summary>
		internal static Object Make(Type ft, string name, Transform owner)
		{
			if (ft == typeof(GameObject))
			{
				return Facts(MakeFieldChild(owner, name).gameObject);
			}
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (Blocked(ft) || ft.IsAbstract) return null;
				GameObject go = MakeFieldChild(owner, name).gameObject;
				Component c = go.GetComponent(ft);
				Facts(go);
				return c;
			}
			if (ft == typeof(Object)) return null;
			return Blank(ft, name);
		}

		static Transform MakeFieldChild(Transform owner, string name)
		{
			string ownerKey = PrefabFacts.Key(owner.gameObject);
			if (ownerKey != null && PrefabFacts.IsPrefab(ownerKey + "/" + name)) return NewAsset(name, ownerKey + "/" + name).transform;
			Transform child = MakeChild(owner, name);
			child.gameObject.placeholder = true;
			return child;
		}

		/// <summary>The fields the engine serializes (public or [SerializeField], not static, readonly or
		/// [NonSerialized], of a serializable type), base class first. withEngine: also those declared
		/// by the engine stand-in's own classes.</summary>
		internal static FieldInfo[] SerializedFields(Type type, bool withEngine)
		{
			Dictionary<Type, FieldInfo[]> cache = withEngine ? allFields : gameFields;
			FieldInfo[] result;
			if (cache.TryGetValue(type, out result)) return result;
			List<Type> types = new List<Type>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType) types.Insert(0, t);
			List<FieldInfo> list = new List<FieldInfo>();
			foreach (Type t in types)
			{
				if (!withEngine && t.Assembly == typeof(Object).Assembly) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (!Serializable(f.FieldType, 0)) continue;
					list.Add(f);
				}
			}
			result = list.ToArray();
			cache[type] = result;
			return result;
		}

		static bool Serializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (depth == 0)
			{
				Type element = ElementType(t);
				if (element != null) return Serializable(element, 1);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
	}
}
