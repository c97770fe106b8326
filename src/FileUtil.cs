using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// ファイル操作. Paths are relative to Application.persistentDataPath.
/// </summary>
public static class FileUtil
{
	#region Method
	/// <summary>
	/// データ領域のフルパス.
	/// </summary>
	private static string GetPath(string path)
	{
		return Path.Combine(Application.persistentDataPath, path);
	}

	/// <summary>
	/// セーブ用フォルダを作る.
	/// </summary>
	public static void CreateSaveDir(string dirName)
	{
		Directory.CreateDirectory(GetPath(dirName));
	}

	/// <summary>
	/// データ領域にファイルがあるか.
	/// </summary>
	public static bool IsExistFileInDataPath(string path)
	{
		return File.Exists(GetPath(path));
	}

	/// <summary>
	/// ファイルを文字列で読む. Null when the file is missing.
	/// </summary>
	public static string ReadFileString(string path)
	{
		string fullPath = GetPath(path);
		if (!File.Exists(fullPath))
		{
			return null;
		}
		return File.ReadAllText(fullPath, Encoding.UTF8);
	}

	/// <summary>
	/// 文字列をファイルに書く (the folder is made when missing).
	/// </summary>
	public static void WriteFileString(string path, string text)
	{
		string fullPath = GetPath(path);
		Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
		File.WriteAllText(fullPath, text, Encoding.UTF8);
	}
	#endregion // Method
}
