/// <summary>
/// Shared constants for post selection: three prefecture display names next to the three-member
/// characterKeys enum, animation state names, and resource paths, including the introduction text
/// that PostAreaInfoPearser also reads.
/// </summary>
public static class PostSelDef{
	public static readonly  string[] prefectureName = 
	{
	    "富山",
	    "石川",
	    "福井"
	};
	
	//場所のキー
	public enum characterKeys{
	    Toyama,
	    Ishikawa,
	    Fukui
	}

	public static string AnimKeyNameHideToLeft = "hideToLeft";
	public static string AnimKeyNameHideToRight = "hideToRight";
	public static string AnimKeyNameShowFromLeft = "showFromLeft";
	public static string AnimKeyNameShowFromRight = "showFromRight";

	public const string InfoDataFilePath = "Texts/post_introduction_jp";

    public static string NameSpritePathBase = "Images/PostSelectionView/op_name_";

}
