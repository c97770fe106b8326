/// <summary>
/// 起動時処理用定義
/// </summary>
public static class TitleDef
{
	/// <summary> 起動時UnitリソースIDリスト取得のアセットバンドルパス </summary>
	public const string UnitResIDListBundlePath = "/Other/unitresidlist";
	/// <summary> AssetBundlePreloaderのPrefabPath </summary>
	public const string AssetBundlePreloaderPrefabPath = "Prefabs/TitleView/AssetBundlePreloader";
	/// <summary> PFTakeoverPopupのプレハブパス </summary>
	public const string PFTakeoverPopupPrefabPath = "Prefabs/Takeover/PFTakeoverPopup";
	/// <summary>NameInputPopupのPrefabPath</summary>
	public const string NameInputPopupPrefabPath = "Prefabs/TitleView/NameInputPopup";
	/// <summary> 引き継ぎポップアップのPrefabPath</summary>
	public const string TakeoverPopupPrefabPath = "Prefabs/Takeover/TakeoverPopup";
	/// <summary>キャッシュ削除確認ポップアップのPrefabPath</summary>
	public const string CacheDelConfirmPopupPrefabPath  = "Prefabs/TitleView/CacheDeleteConfirmPopup";
	/// <summary>ResourceInfoPopup（リソースの更新情報）のPrefabPath</summary>
	public const string ResourceInfoPopPrefabPath       = "Prefabs/TitleView/ResourceInfoPopup";
	/// <summary>利用規約/プライバシーポリシー確認ダイヤログのPrefabPath</summary>
	public const string ConfirmTOSPopupPrefabPath = "Prefabs/TitleView/ConfirmTOSPopup";
	/// <summary>TitleBackGroundのアセット名</summary>
	public const string TitleBGAssetName = "TitleBackGround";
	/// <summary>TitleBackGroundの取得先（ディレクトリ）</summary>
	public const string TitleBGAssetDir = "Images/TitleBackGround/";
	/// <summary>TitleBackGroundの取得先（フルパス）</summary>
	public const string TitleBGAssetPath = "Images/TitleBackGround/TitleBackGround";
	/// <summary>注意事項PanelのPrefabPath</summary>
	public const string AttentionPanelPrefabPath   = "Prefabs/TitleView/AttentionPanel";
	/// <summary>プロローグストーリーPanelのPrefPath</summary>
	public const string PrologueStoryPanelPrefPath       = "Prefabs/TitleView/StoryPanel";
	/// <summary> プロローグ背景BundleName</summary>
	public const string PrologueBGBundleName="PrologueBack";
	/// <summary> プロローグ背景BundlePass</summary>
	public const string PrologueBGBundlePath= "/Prefabs/TitleView/PrologueBack";
	
	/// <summary>"リソースチェック{0}%"</summary>
	public const string ResourceCheckMessage = "リソースチェック{0}%";
	/// <summary>"データDL:{0}%"</summary>
	public const string ResourceDLMessage = "データDL:{0}%";
	
	/// <summary>Yahoo!モバゲーIDが違う場合のエラータイトル</summary>
	public const string YahooMobageErrorTitle = "通信エラー";
	/// <summary>Yahoo!モバゲーIDが違う場合のエラーメッセージ</summary>
	public const string YahooMobageErrorMessage = "ユーザー情報を取得出来ませんでした。\nページをリロードして下さい。";
	
	/// <summary>マルチプラットフォームAPIエラーのエラータイトル</summary>
	public const string MultiPlatformAPIErrorTitle = "通信エラー";
	/// <summary>マルチプラットフォームAPIエラーのエラーメッセージ</summary>
	public const string MultiPlatformAPIErrorMessage = "ユーザー情報を取得出来ませんでした。\nページをリロードして下さい。";
	
	/// <summary>NijiMobileAuth認証エラーのエラータイトル</summary>
	public const string NijiMobileAuthErrorTitle = "認証エラー";
	/// <summary>NijiMobileAuth認証エラーのエラーメッセージ</summary>
	public const string NijiMobileAuthErrorMessage = "ユーザー情報を取得出来ませんでした。\nアプリケーションを起動しなおして下さい。";
	
	/// <summary>指揮官番号の前に付ける文字列</summary>
	public const string PlayerIcdString = "Code:";
}
