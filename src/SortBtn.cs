/*
 * A sort button that holds a sort type number and a done flag, and whose used state also changes
 * its look. Setting IsUsedSortBtn passes the value to the base IsUsed and swaps the button's own
 * image for the sortBtnActive child, or back again.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// ソートボタン
/// 正直使うのはリアルBNのみになってしまっているので、変数名と
/// プロパティ名はリアルBN向けになってます。
/// </summary>
public class SortBtn : UGUIMenuButton
{
	/// <summary>
	/// Write-only; passes the label to the base Text property.
	/// </summary>
	public string BtnName {
		set {
			this.Text = value; }
	}

	/// <summary>
	/// ソートボタン種別を取得/設定
	/// 0：戦力、1：兵装、2：CP
	/// </summary>
	public int SortType {
		get {
			return this.sortType;
		}
		set {
			this.sortType = value;
		}
	}


	/// <summary>
	/// 各ソートボタン表示が切り替わったフラグを取得/設定
	/// </summary>
	public bool IsDone	{
		get {
			return isDone;
		}
		set {
			isDone = value;
		}
	}

	/// <summary>
	/// 使用済みフラグを取得/設定
	/// </summary>
	public bool IsUsedSortBtn {
		get {
			return this.isUsedSortBtn;
		}
		set {
			this.isUsedSortBtn = value;
			// 画像表示切り替え
			base.IsUsed = isUsedSortBtn;
			// The child image replaces the base image while the button is used.
			if(isUsedSortBtn){
				gameObject.GetComponent<Image>().enabled = false;
				transform.FindChild("sortBtnActive").gameObject.SetActive(true);
			}else{
				gameObject.GetComponent<Image>().enabled = true;
				transform.FindChild("sortBtnActive").gameObject.SetActive(false);
			}
		}
		
	}
	int sortType;
	bool isDone;
	bool isUsedSortBtn;

	
}
