/// <summary>
/// イベントシナリオ用定義
/// </summary>
public static class EventDef
{
	/// <summary>イベント　開始</summary>
	public const string TextKey_Start         = "Section";
	/// <summary>話者</summary>
	public const string TextKey_Speaker       = "Speaker";
	/// <summary>話者違い</summary>
	public const string TextKey_SpeakerOp     = "SpeakerOp";
	/// <summary>テキスト</summary>
	public const string TextKey_Text          = "Text";
	/// <summary>イベント　終了</summary>
	public const string TextKey_End           = "End";
	/// <summary>イベント　バウンス</summary>
	public const string TextKey_Bounce        = "Bounce";
	/// <summary>キャラA/バウンス</summary>
	public const string TextKey_BounceA       = "BounceA";
	/// <summary>キャラB/バウンス</summary>
	public const string TextKey_BounceB       = "BounceB";
	/// <summary>キャラC/バウンス</summary>
	public const string TextKey_BounceC       = "BounceC";
	/// <summary>キャラD/バウンス</summary>
	public const string TextKey_BounceD       = "BounceD";
	/// <summary>キャラE/バウンス</summary>
	public const string TextKey_BounceE       = "BounceE";
	/// <summary>キャラA以外/バウンス</summary>
	public const string TextKey_BounceWithoutA= "BounceWithoutA";
	/// <summary>横断</summary>
	public const string TextKey_Traverse      = "Traverse";
	/// <summary>逆に横断</summary>
	public const string TextKey_Reverse       = "Reverse";
	/// <summary>キャラA、強調</summary>
	public const string TextKey_FocusA        = "FocusA";
	/// <summary>キャラB、強調</summary>
	public const string TextKey_FocusB        = "FocusB";
	/// <summary>キャラC、強調</summary>
	public const string TextKey_FocusC        = "FocusC";
	/// <summary>キャラD、強調</summary>
	public const string TextKey_FocusD        = "FocusD";
	/// <summary>キャラE、強調</summary>
	public const string TextKey_FocusE        = "FocusE";
	/// <summary>キャラA、アクティブ化</summary>
	public const string TextKey_ActiveA       = "ActiveA";
	/// <summary>キャラB、アクティブ化</summary>
	public const string TextKey_ActiveB       = "ActiveB";
	/// <summary>キャラC、アクティブ化</summary>
	public const string TextKey_ActiveC       = "ActiveC";
	/// <summary>キャラD、アクティブ化</summary>
	public const string TextKey_ActiveD       = "ActiveD";
	/// <summary>キャラE、アクティブ化</summary>
	public const string TextKey_ActiveE       = "ActiveE";
	/// <summary>キャラA、ディスアクティブ化</summary>
	public const string TextKey_DeActiveA    = "DeActiveA";
	/// <summary>キャラB、ディスアクティブ化</summary>
	public const string TextKey_DeActiveB    = "DeActiveB";
	/// <summary>キャラC、ディスアクティブ化</summary>
	public const string TextKey_DeActiveC    = "DeActiveC";
	/// <summary>キャラD、ディスアクティブ化</summary>
	public const string TextKey_DeActiveD    = "DeActiveD";
	/// <summary>キャラE、ディスアクティブ化</summary>
	public const string TextKey_DeActiveE    = "DeActiveE";
	/// <summary>指定した通常キャラを非表示にする</summary>
	public const string TextKey_DeActiveSp = "DeActiveSp";
	/// <summary>通常キャラを一時的に全て非表示にする</summary>
	public const string TextKey_DeActiveAll = "DeActiveAll";
	/// <summary>一時的に非表示にした通常キャラを表示状態に戻す。</summary>
	public const string TextKey_ActiveOthers = "ActiveOthers";
	/// <summary>キャラA、横切る</summary>
	public const string TextKey_AcrossA       = "AcrossA";
	/// <summary>キャラB、横切る</summary>
	public const string TextKey_AcrossB       = "AcrossB";
	/// <summary>キャラC、横切る</summary>
	public const string TextKey_AcrossC       = "AcrossC";
	/// <summary>キャラD、横切る</summary>
	public const string TextKey_AcrossD       = "AcrossD";
	/// <summary>キャラE、横切る</summary>
	public const string TextKey_AcrossE       = "AcrossE";
	/// <summary>キャラA、入ってくる</summary>
	public const string TextKey_JumpInA       = "JumpInA";
	/// <summary>キャラB、入ってくる</summary>
	public const string TextKey_JumpInB       = "JumpInB";
	/// <summary>キャラC、入ってくる</summary>
	public const string TextKey_JumpInC       = "JumpInC";
	/// <summary>キャラD、入ってくる</summary>
	public const string TextKey_JumpInD       = "JumpInD";
	/// <summary>キャラE、入ってくる</summary>
	public const string TextKey_JumpInE       = "JumpInE";
	/// <summary>BGM、指定</summary>
	public const string TextKey_BGM           = "BGM";
	/// <summary>ボイスA、再生</summary>
	public const string TextKey_VoiceA        = "VoiceA";
	/// <summary>ボイスB、再生</summary>
	public const string TextKey_VoiceB        = "VoiceB";
	/// <summary>ボイスC、再生</summary>
	public const string TextKey_VoiceC        = "VoiceC";
	/// <summary>ボイスD、再生</summary>
	public const string TextKey_VoiceD        = "VoiceD";
	/// <summary>ボイスE、再生</summary>
	public const string TextKey_VoiceE        = "VoiceE";
	/// <summary>キャラA、ID</summary>
	public const string TextKey_charaAID      = "charaAID";
	/// <summary>キャラB、ID</summary>
	public const string TextKey_charaBID      = "charaBID";
	/// <summary>キャラC、ID</summary>
	public const string TextKey_charaCID      = "charaCID";
	/// <summary>キャラD、ID</summary>
	public const string TextKey_charaDID      = "charaDID";
	/// <summary>キャラE、ID</summary>
	public const string TextKey_charaEID      = "charaEID";
	/// <summary>背景</summary>
	public const string TextKey_Bg             = "resourceID";
	/// <summary>背景色</summary>
	public const string TextKey_BgColor        = "BgColor";
	/// <summary>汎用イベントリソース1</summary>
	public const string TextKey_GeneralRes1    = "GeneralResource1";
	/// <summary>汎用イベントリソース2</summary>
	public const string TextKey_GeneralRes2    = "GeneralResource2";
	/// <summary>汎用イベントリソース3</summary>
	public const string TextKey_GeneralRes3    = "GeneralResource3";
	/// <summary>汎用イベントリソース4</summary>
	public const string TextKey_GeneralRes4    = "GeneralResource4";
	/// <summary>汎用イベントリソース5</summary>
	public const string TextKey_GeneralRes5    = "GeneralResource5";
	/// <summary>汎用イベントリソース6</summary>
	public const string TextKey_GeneralRes6    = "GeneralResource6";
	/// <summary>汎用イベントリソース7</summary>
	public const string TextKey_GeneralRes7    = "GeneralResource7";
	/// <summary>汎用イベントリソース8</summary>
	public const string TextKey_GeneralRes8    = "GeneralResource8";
	/// <summary>汎用イベントリソース9</summary>
	public const string TextKey_GeneralRes9    = "GeneralResource9";
	/// <summary>汎用イベントリソース10</summary>
	public const string TextKey_GeneralRes10   = "GeneralResource10";
	/// <summary>フェードイン</summary>
	public const string TextKey_FadeIn         = "FadeIn";
	/// <summary>フェードアウト</summary>
	public const string TextKey_FadeOut        = "FadeOut";
	/// <summary>フェードWhite</summary>
	public const string TextKey_FadeWhite      = "FadeWhite";
	/// <summary>背景切り替え</summary>
	public const string TextKey_ChangeBg       = "ChangeBg";
	/// <summary>BGM切り替え</summary>
	public const string TextKey_ChangeBGM      = "ChangeBGM";
	/// <summary>非同期処理</summary>
	public const string TextKey_Transaction    = "Transaction";
	/// <summary>カメラ振動</summary>
	public const string TextKey_ShakeCamera    = "ShakeCamera";
	/// <summary>キャラA、ウェイクイン</summary>
	public const string TextKey_WakeA          = "WakeA";
	/// <summary>キャラB、ウェイクイン</summary>
	public const string TextKey_WakeB          = "WakeB";
	/// <summary>キャラC、ウェイクイン</summary>
	public const string TextKey_WakeC          = "WakeC";
	/// <summary>キャラD、ウェイクイン</summary>
	public const string TextKey_WakeD          = "WakeD";
	/// <summary>キャラE、ウェイクイン</summary>
	public const string TextKey_WakeE          = "WakeE";

	/// <summary>
	/// イベントシーン区別用
	/// </summary>
	public enum Section
	{
		/// <summary>
		/// ココネ・イベントページ
		/// </summary>
		KokoneEventAdv,

		/// <summary>
		/// 愛花・イベントページ
		/// </summary>
		IchigayaEventAdv,

		/// <summary>
		/// 伝説の戦い・ページ
		/// </summary>
		legendWorldAdv
			
	}
	
	/// <summary>ホームのチュートリアルPrefabPath</summary>
	public const string TutorialHomePrefPath = "Prefabs/Tutorial/HomeTutorialBox";
	/// <summary>
	/// Resource path of the tutorial focus-arrow prefab, written like the other prefab paths here:
	/// relative, starting at "Prefabs/", with no leading slash and no file extension.
	/// TutorialDef.TutorialFocusArrow holds the same string, and TutorialHomePrefPath is also
	/// repeated there, so if the prefab is moved or renamed, both classes must be edited together
	/// or the two definitions will point at different assets. Being a const, the value is compiled
	/// into every assembly that uses it, so those assemblies must be rebuilt after a change.
	/// </summary>
	public const string TutorialFocusArrow = "Prefabs/Tutorial/FocusArrow";
	/// <summary>
	/// Unlike the prefab paths above, this is a bare lower-case name with no directory part and no
	/// slash, so it cannot be used in place of them, nor they in place of it. It is the only member
	/// of the class outside the "TextKey_" keys, the Section enum and the "Prefabs/Tutorial/"
	/// paths. As a const its value is copied into callers at compile time, so renaming the target
	/// asset means changing this string and rebuilding everything that refers to it.
	/// </summary>
	public const string GifuFesURLName = "gifu_op";          // 岐阜ふぇすシーンのPrefabＵＲＬ
}
