// Stand-in for Unity's UnityEngine.AssetBundle and AssetBundleCreateRequest. The content is
// missing: a bundle is made from any bytes; its name is the text after a leading "UnityFS" header
// (NULs and blanks trimmed), and every asset asked of it is a placeholder of the asked type
// named after the asset (LoadAllAssets: one, named after the bundle).
using System;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static readonly byte[] Header = Encoding.ASCII.GetBytes("UnityFS");

		AssetBundle() { }

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			bundle.name = NameOf(binary);
			return bundle;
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
			return Encoding.UTF8.GetString(binary, Header.Length, binary.Length - Header.Length).Trim('\0', ' ', '\t', '\r', '\n');
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		public Object LoadAsset(string name, Type type)
		{
			return Placeholder.Create(type, System.IO.Path.GetFileNameWithoutExtension(name));
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			return new T[] { LoadAsset<T>(name) };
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
