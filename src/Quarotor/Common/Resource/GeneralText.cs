using UnityEngine;

namespace Quarotor.Common.Resource
{
	/// <summary>
	/// 汎用テキスト.
	/// The table of CommonRes.GenInfoText: one text per line of the text asset, in the enum's
	/// order; a written "\n" in a line stands for a line break.
	/// </summary>
	public class GeneralText
	{
		#region Member
		private string[] lines;
		#endregion // Member

		#region Method
		public GeneralText()
		{
			TextAsset textAsset = Resources.Load<TextAsset>(CommonRes.TextList_GeneralFilePath);
			lines = textAsset.text.Replace("\r", string.Empty).Split('\n');
		}

		/// <summary>
		/// 指定行のテキスト. Empty for a line the table does not have.
		/// </summary>
		public string GetStringLine(int line)
		{
			if (line < 0 || line >= lines.Length)
			{
				return string.Empty;
			}
			return lines[line].Replace("\\n", "\n");
		}
		#endregion // Method
	}
}
