// Stand-in for Unity's UnityEngine.AssetBundle and AssetBundleCreateRequest. The content is
// missing: a bundle is made from any bytes; its name is the text after a leading "UnityFS" header
// (NULs and blanks trimmed), and every asset asked of it is a placeholder of the asked type
// named after the asset (LoadAllAssets: one named after the bundle, or one per line of the bundle's
// data when it lists asset names). Text data is not missing: a
// TextAsset asked of a bundle holds the bundle's bytes (those after "UnityFS\0name\0" where present).
using System;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static readonly byte[] Header = Encoding.ASCII.GetBytes("UnityFS");

		byte[] data = new byte[0];

		AssetBundle() { }

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			bundle.name = NameOf(binary);
			bundle.data = DataOf(binary);
			return bundle;
		}

		static byte[] DataOf(byte[] binary)
		{
			if (binary == null) return new byte[0];
			if (NameOf(binary).Length == 0) return binary;
			int nul = Array.IndexOf(binary, (byte)0, Header.Length + 1);
			return nul < 0 ? new byte[0] : binary.AsSpan(nul + 1).ToArray();
		}

		/// <summary>Done on the next frame.</summary>
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(LoadFromMemory(binary));
		}

		static string NameOf(byte[] binary)
		{
			if (binary == null || binary.Length < Header.Length) return "";
			for (int i = 0; i < Header.Length; i++)
			{
				if (binary[i] != Header[i]) return "";
			}
			int start = Header.Length;
			while (start < binary.Length && binary[start] == 0) start++;
			int end = Array.IndexOf(binary, (byte)0, start);
			if (end < 0) end = binary.Length;
			return Encoding.UTF8.GetString(binary, start, end - start).Trim(' ', '\t', '\r', '\n');
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		public Object LoadAsset(string name, Type type)
		{
			if (type == typeof(TextAsset)) return TextAsset.FromBytes(System.IO.Path.GetFileNameWithoutExtension(name), data);
			return Placeholder.Create(type, System.IO.Path.GetFileNameWithoutExtension(name), name);
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			// A bundle of several assets lists their names, one a line, as its data.
			string[] names = Encoding.UTF8.GetString(data).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			if (typeof(T) == typeof(TextAsset) || name.Length == 0 || names.Length == 0) return new T[] { LoadAsset<T>(name) };
			return Array.ConvertAll(names, n => LoadAsset<T>(n.Trim()));
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle bundle;

		internal AssetBundleCreateRequest(AssetBundle bundle) { this.bundle = bundle; }

		public AssetBundle assetBundle { get { return isDone ? bundle : null; } }
	}
}
