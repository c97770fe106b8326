/// <summary>
/// 管轄地域データ（SortieAllowList の応答。AreaSelectView.jrsData）
/// </summary>
public class Jurisdiction
{
	#region 管轄地域
	/// <summary>
	/// 管轄地域1件
	/// </summary>
	public class Area
	{
		/// <summary>
		/// 管轄地域ID
		/// </summary>
		public int id { get; set; }

		/// <summary>
		/// 地図上のボタン番号（ASAreaCtrl の1から）
		/// </summary>
		public int idx { get; set; }

		/// <summary>
		/// 管轄地域名
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// イベント作戦なら1（ASDefine.EventArea）
		/// </summary>
		public int is_ev { get; set; }

		/// <summary>
		/// 管轄地域内の都道府県
		/// </summary>
		public Pref[] pref { get; set; } = new Pref[0];
	}
	#endregion

	/// <summary>
	/// 出撃を許可された管轄地域
	/// </summary>
	public Area[] area { get; set; } = new Area[0];

	/// <summary>
	/// 1なら地域選択チュートリアル中
	/// </summary>
	public int tuto { get; set; }
}
