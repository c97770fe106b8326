/// <summary>
/// InvestigationView.ivstat に渡す武器娘製造の状態 (0 は何もなし).
/// </summary>
public enum STAT
{
	NONE = 0,
	HOME = 100,		// ポップアップを閉じて製造画面へ戻る (確認ポップアップでは実行)
	MAKE_START,		// 10連製造開始ボタン
	MAKE_FINISH,	// 10連製造結果を閉じた
	MAKE10_POPUP,	// 10連製造確認をやめた
}
