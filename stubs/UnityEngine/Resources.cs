// Stand-in for Unity's UnityEngine.Resources, TextAsset and ScriptableObject. Text data ships
// beside the game's code (src/Resources/, copied to <output>/Resources/): a TextAsset is read from
// there by its path (.txt, .json, .bytes, .csv, .xml, .html, .htm, .yaml); a missing one is null.
// Everything else is missing art or prefabs: a placeholder (see Placeholder) — a GameObject or a
// component's GameObject named after the path's last segment, kept outside the scene until
// instantiated; a Sprite, AudioClip, Texture, Material... is a blank object named after the path.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }

		internal static TextAsset FromBytes(string name, byte[] bytes)
		{
			TextAsset asset = new TextAsset();
			asset.name = name;
			asset.m_Bytes = bytes;
			return asset;
		}

		internal static TextAsset Read(string path)
		{
			string baseDir = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string ext in new string[] { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" })
			{
				string file = Path.Combine(baseDir, path + ext);
				if (File.Exists(file))
				{
					TextAsset asset = new TextAsset();
					asset.name = Path.GetFileName(path);
					asset.m_Bytes = File.ReadAllBytes(file);
					return asset;
				}
			}
			return null;
		}
	}

	public class ScriptableObject : Object { }

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance;
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				TextAsset text = TextAsset.Read(path);
				if (text != null || type == typeof(TextAsset)) return text;
			}
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				return Placeholder.Create(type, Path.GetFileName(path), path);
			}
			return Placeholder.Create(type, path, path);
		}

		/// <summary>A sheet's sprites are not here: none.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
