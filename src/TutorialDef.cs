/// <summary>
/// チュートリアル用定義
/// </summary>
public static class TutorialDef
{
	/// <summary>チュートリアル　開始</summary>
	public const string TextKey_Start         = "Section";
	/// <summary>話者</summary>
	public const string TextKey_Speaker       = "Speaker";
	/// <summary>テキスト</summary>
	public const string TextKey_Text          = "Text";
	/// <summary>Subviewのエントリー</summary>
	public const string TextKey_ShowLifeCycle = "ShowLifeCycle";
	/// <summary>SubViewのEXIT</summary>
	public const string TextKey_HideLifeCycle = "HideLifeCycle";
	/// <summary>チュートリアル　終了</summary>
	public const string TextKey_End           = "End";

	/// <summary>
	/// ホームのチュートリアルの開始地点
	/// </summary>
	public enum HomeStartTutorial
	{
		/// <summary>
		/// None is 0 and is the default when no start point is set. The other members follow the
		/// home tutorial's order (Combat, Mission, Repair, Finish), and Finish is declared last.
		/// Adding a member in the middle shifts the numbers of the ones after it.
		/// </summary>
		None,
		Combat,
		Mission,
		Repair,
		Finish
	}

	/// <summary>
	/// チュートリアルシーン区別用
	/// </summary>
	public enum Section
	{
		/// <summary>タイトル画面　オープニング</summary>
		Opening,
		/// <summary>ホーム;区画画面→出撃区画</summary>
		HomeToSally,
		/// <summary>ホーム;出撃区画</summary>
		Sally,
		/// <summary>ホーム;出撃区画;偵察</summary>
		Recominance,
		/// <summary>ホーム;出撃区画;空爆支援</summary>
		SupportBombing,
		/// <summary>ホーム;出撃区画;ユニット移動</summary>
		UnitMove,
		/// <summary>ホーム;出撃区画;ユニット攻撃</summary>
		UnitAttack,
		/// <summary>ホーム;出撃区画;勝利条件</summary>
		HowWin,
		/// <summary>ホーム;出撃区画;勝利結果</summary>
		WinResult,
		/// <summary>ホーム;出撃区画;戦闘結果</summary>
		BattleResult,
		/// <summary>ホーム;出撃区画;命令リスト</summary>
		OrderList,
		/// <summary>修理</summary>
		Repair,
		/// <summary>任務結果ページ</summary>
		Finish,
		/// <summary>調査区画</summary>
		Investigation,
		/// <summary>遠征区画</summary>
		Expedition,
		/// <summary>機動区画</summary>
		Maneuver,
		/// <summary>編成</summary>
		UnitOrganization,
		/// <summary>ショップ</summary>
		Shop,
		/// <summary>ボスマップ</summary>
		Boss,
	}

	/// <summary>ホームのチュートリアル用PrefabPath</summary>
	public const string TutorialHomePrefPath = "Prefabs/Tutorial/HomeTutorialBox";
	public const string TutorialFocusArrow = "Prefabs/Tutorial/FocusArrow";
}
