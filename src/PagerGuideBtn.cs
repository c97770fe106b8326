using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// ページ遷移案内ボタン
/// </summary>
public class PagerGuideBtn : UGUIMenuButton
{
	/// <summary>
	/// ページ番号を取得/設定
	/// </summary>
	/// <remarks>
	/// 表示上のページは、0から始まる番号のため+1している。
	/// </remarks>
	public int PageNo
	{
		// Zero-based page index; the label shows it plus one.
		get
		{
			return this.pageNo;
		}
		set
		{
			// The label is rewritten only here, so a page set before the child "Text" exists
			// throws.
			this.pageNo = value;
			// Index 0 is shown as "1", index 4 as "5".
			int workPage = this.pageNo + 1;
			this.transform.FindChild("Text").gameObject.GetComponent<Text>().text = workPage.ToString();
		}
	}

	/// <summary>
	/// ページ番号
	/// </summary>
	private int pageNo;




	/// <summary>
	/// 表示色を取得/設定
	/// </summary>
	public Color32 PagerColor {
		get {
			return this.pagerColor;
		}
		// Only the child "Text" is tinted; the button's own image keeps its colour.
		set {
			this.pagerColor = value;
			// Color32 converts implicitly to the Color that Text.color expects.
			this.transform.FindChild("Text").gameObject.GetComponent<Text>().color = this.pagerColor;
		}
	}

	/// <summary>
	/// ページ表示色
	/// </summary>
	private Color32 pagerColor;



	/// <summary>
	/// このコンポネントが属するゲームオブジェクトの Awake です。
	/// </summary>
	/// <remarks>
	/// このメソッドはコンポネントのインスタンスの状態が更新された直後に処理されます。
	/// </remarks>
	protected override void Awake() {
		// The lifecycle overrides only forward to the base, so UGUIMenuButton behaviour is
		// unchanged.
		base.Awake();
	}

	/// <summary>
	/// このコンポネントが属するゲームオブジェクトの Start です。
	/// </summary>
	/// <remarks>
	/// このメソッドは更新前に処理されます。
	/// </remarks>
	protected override void Start() {
		base.Start();
	}

	/// <summary>
	/// このコンポネントが属するゲームオブジェクトの Update です。
	/// </summary>
	/// <remarks>
	/// このメソッドは毎フレーム更新で処理されます。
	/// </remarks>
	protected override void Update() {
		base.Update();
	}

	/// <summary>
	/// 何かしらのアクションが実行された時の処理（クリックorタップ）
	/// </summary>
	protected override void ActionDone() {

	}
}
