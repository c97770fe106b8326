// Part of the engine stand-in: the facts of the missing prefabs and scenes that the code relies on
// and a placeholder can't guess (see Placeholder). They are data: Resources/PrefabFacts.txt
// (src/Resources/PrefabFacts.txt; its header tells the line format). A placeholder root carries the
// key it was made for (a scene's name, a Resources path, an asset's name); an object under it is
// keyed by that key and its path below the root. When the stand-in makes a placeholder, the facts
// of its key and of the keys below it are applied (children made, components added, serialized
// values set, objects made inactive, the scene's main camera marked), before the object awakes;
// when it fills an empty serialized field, a field the facts leave empty stays empty and a field
// the facts point to an object gets that object. Instantiate copies what the facts made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class PrefabFacts
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal sealed class Fact
		{
			public string path;
			public string component;
			public string field;
			public string value;
			public int count = -1;
			public bool camera;
			public bool prefab;
			public bool inactive;
			public string root;
			public string calls;
		}

		static List<Fact> facts;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		static List<Fact> All
		{
			get
			{
				if (facts == null) Load();
				return facts;
			}
		}

		static void Load()
		{
			facts = new List<Fact>();
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", "PrefabFacts.txt");
			if (!File.Exists(file)) return;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int cut = line.IndexOfAny(new char[] { ' ', '\t' });
				Fact f = new Fact { path = (cut < 0 ? line : line.Substring(0, cut)).TrimEnd('/') };
				string rest = cut < 0 ? "" : line.Substring(cut + 1).Trim();
				if (rest == "camera") f.camera = true;
				else if (rest == "prefab") f.prefab = true;
				else if (rest == "inactive") f.inactive = true;
				else if (rest.StartsWith("root ")) f.root = rest.Substring(5).Trim();
				else if (rest.StartsWith("+")) f.component = rest.Substring(1).Trim();
				else if (rest.Length > 0)
				{
					int dot = rest.IndexOf('.');
					int eq = rest.IndexOf('=');
					string member = (eq < 0 ? rest : rest.Substring(0, eq)).Trim();
					string[] words = member.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					bool calls = eq < 0 && words.Length == 4 && words[1] == "calls";
					if (dot <= 0 || (eq < 0 && !calls && (words.Length != 3 || words[1] != "count")))
					{
						Debug.LogError("PrefabFacts.txt: can't read \"" + line + "\"");
						continue;
					}
					f.component = words[0].Substring(0, words[0].IndexOf('.'));
					f.field = words[0].Substring(words[0].IndexOf('.') + 1);
					if (calls) f.calls = words[2];
					if (calls) f.value = words[3];
					else if (eq < 0) f.count = int.Parse(words[2], CultureInfo.InvariantCulture);
					else f.value = rest.Substring(eq + 1).Trim();
				}
				facts.Add(f);
			}
		}

		/// <summary>The object's key: its placeholder root's key and its path below that root (null outside one).</summary>
		internal static string Key(GameObject go)
		{
			string rel = null;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				GameObject o = t.gameObject;
				if (o.factKey != null) return rel == null ? o.factKey : o.factKey + "/" + rel;
				rel = rel == null ? o.name : o.name + "/" + rel;
			}
			return null;
		}

		/// <summary>The other root objects that the scene holds (their facts are under "Scene:Name").</summary>
		internal static List<string> SceneRoots(string scene)
		{
			List<string> names = new List<string>();
			foreach (Fact f in All)
			{
				if (f.root != null && f.path == scene) names.Add(f.root);
			}
			return names;
		}

		/// <summary>The facts say the field placeholder at key holds a prefab (an asset outside the scene).</summary>
		internal static bool IsPrefab(string key)
		{
			foreach (Fact f in All)
			{
				if (f.prefab && f.path == key) return true;
			}
			return false;
		}

		/// <summary>The path is at or below a prefab field placeholder under key (that prefab is made apart).</summary>
		static bool InPrefab(string path, string key)
		{
			foreach (Fact f in All)
			{
				if (f.prefab && f.path.StartsWith(key + "/") && (path == f.path || path.StartsWith(f.path + "/"))) return true;
			}
			return false;
		}

		/// <summary>The fact of the component's field on its object (null if none).</summary>
		internal static Fact FieldFact(Component c, string field)
		{
			if (All.Count == 0) return null;
			string key = Key(c.gameObject);
			if (key == null) return null;
			foreach (Fact f in All)
			{
				if (f.field == field && f.path == key && IsA(c.GetType(), f.component)) return f;
			}
			return null;
		}

		/// <summary>An empty Object field's value by the facts: the object at the path (from the root) the fact names, or null for "none".</summary>
		internal static Object Reference(Component c, Fact f, Type fieldType)
		{
			if (f.value == "none") return null;
			Transform root = c.transform;
			while (root.gameObject.factKey == null && root.parent != null) root = root.parent;
			Transform t = Placeholder.MakePath(root, f.value);
			t.gameObject.placeholder = true;
			if (fieldType == typeof(GameObject)) return t.gameObject;
			// the object's own class where the facts give one of the field's type (a subclass)
			string key = Key(t.gameObject);
			foreach (Fact g in All)
			{
				Type type = g.path == key && g.field == null && g.component != null ? TypeNamed(g.component) : null;
				if (type != null && fieldType.IsAssignableFrom(type)) return t.gameObject.GetComponent(type);
			}
			return t.gameObject.GetComponent(fieldType);
		}

		/// <summary>Marks go as the placeholder made for key and applies the facts of the key and those below it.</summary>
		internal static void Apply(GameObject go, string key)
		{
			if (go.transform.parent == null) go.factKey = key;
			if (All.Count == 0) return;
			foreach (Fact f in All)
			{
				if ((f.path != key && !f.path.StartsWith(key + "/")) || f.root != null || InPrefab(f.path, key)) continue;
				Transform t = f.path == key ? go.transform : Placeholder.MakePath(go.transform, f.path.Substring(key.Length + 1));
				GameObject target = t.gameObject;
				if (f.camera)
				{
					target.tag = "MainCamera";
					target.sceneCamera = true;
					target.GetComponent(typeof(Camera));
					continue;
				}
				if (f.inactive) target.SetActive(false);
				if (f.component == null || f.prefab) continue;
				Type type = TypeNamed(f.component);
				if (type == null)
				{
					Debug.LogError("PrefabFacts.txt: no component class " + f.component);
					continue;
				}
				Component c = target.GetComponent(type);
				if (c == null || f.field == null) continue;
				if (f.calls != null) Listen(c, f);
				else Set(c, f);
			}
		}

		static void Set(Component c, Fact f)
		{
			FieldInfo field = null;
			for (Type t = c.GetType(); t != null && field == null; t = t.BaseType) field = t.GetField(f.field, Any | BindingFlags.DeclaredOnly);
			if (field == null)
			{
				Debug.LogError("PrefabFacts.txt: " + c.GetType().Name + " has no field " + f.field);
				return;
			}
			Type ft = field.FieldType;
			if (f.count >= 0)
			{
				field.SetValue(c, Resize(c, field, f.count));
			}
			else if (typeof(Object).IsAssignableFrom(ft))
			{
				field.SetValue(c, Reference(c, f, ft));
			}
			else if (ft.IsEnum)
			{
				field.SetValue(c, Enum.Parse(ft, f.value));
			}
			else
			{
				field.SetValue(c, Convert.ChangeType(f.value, ft, CultureInfo.InvariantCulture));
			}
		}

		/// <summary>Adds the fact's persistent listener to the component's event: the method of the component of the class named there at the path f.calls from the root.</summary>
		static void Listen(Component c, Fact f)
		{
			Events.UnityEventBase e = (Events.UnityEventBase)c.GetType().GetProperty(f.field).GetValue(c);
			int dot = f.value.IndexOf('.');
			Object target = Reference(c, new Fact { value = f.calls }, TypeNamed(f.value.Substring(0, dot)));
			e.m_PersistentCalls.Add(new Events.UnityEventBase.PersistentCall { target = target, method = f.value.Substring(dot + 1) });
		}

		/// <summary>The array or list field with count elements: those it has, then defaults (placeholders for Object types).</summary>
		static object Resize(Component c, FieldInfo field, int count)
		{
			Type ft = field.FieldType;
			Type element = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
			IList old = (IList)field.GetValue(c);
			IList items = ft.IsArray ? (IList)Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(ft);
			for (int i = 0; i < count; i++)
			{
				object item = old != null && i < old.Count ? old[i] : null;
				if (item == null && typeof(Object).IsAssignableFrom(element)) item = Placeholder.Make(element, field.Name + "[" + i + "]", c.transform);
				if (item == null && element.IsValueType) item = Activator.CreateInstance(element);
				if (ft.IsArray) items[i] = item;
				else items.Add(item);
			}
			return items;
		}

		static bool IsA(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.Name == name) return true;
			}
			return false;
		}

		/// <summary>The component class with that simple name in the loaded assemblies.</summary>
		static Type TypeNamed(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			found = Engine.ClassNamed(name, typeof(Component));
			types[name] = found;
			return found;
		}
	}
}
