using UnityEngine;

namespace Quarotor.Raid
{
	/// <summary>
	/// レイドの定義
	/// </summary>
	public static class RaidDef
	{
		#region 報酬
		/// <summary>
		/// 報酬一覧の先頭行の位置（行は 85 ずつ下に並ぶ）
		/// </summary>
		public static Vector3 raidRwdBasePos = new Vector3(0f, -42.5f, 0f);
		#endregion
	}
}
