namespace Quarotor.Common.Network
{
	/// <summary>
	/// Furniture asset names placed in the home room ("furnitures"). Member names are the JSON keys.
	/// </summary>
	public class HomeFurnitures
	{
		public string wall_img { get; set; }
		public string floor_img { get; set; }
		public string desk_img { get; set; }
		public string window_img { get; set; }
		public string deco_img { get; set; }
		public string chest_img { get; set; }
	}
}
