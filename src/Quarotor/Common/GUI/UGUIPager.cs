/*
 * Lays out a row of numbered page buttons copied from btnPagerBase, as many as fit the width of
 * rectPageList, plus previous and next buttons. Initialize rebuilds the row. SetCurrentPage checks
 * the requested page and calls SetButtonPages, which picks the row's first page number so the
 * current page stays visible. SetButtonHeadTailPage then turns the end buttons into page 1 and the
 * last page and enables the move buttons. The OnChangePage callback runs after the buttons have
 * been updated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Quarotor.Common.GUI
{
	public partial class UGUIPager : UGUIPanel
	{
		// コールバック用デリゲート
		public delegate void OnChangePage(UGUIPager sender, int pageNew, int pageOld);

		private OnChangePage delegateChangePage;
		/// <summary>
		/// Assigning replaces any earlier handler instead of adding to it.
		/// </summary>
		public OnChangePage onChangePage { get { return delegateChangePage; } set { delegateChangePage = value; } }

		/// <summary>最大ページパーマ									</summary>
		[SerializeField]
		private int maxPage = 1;
		/// <summary>最大ページ数									</summary>
		public int MaxPage
		{
			get { return maxPage; }
			set
			{
				// Negative or unchanged values are ignored; any other value rebuilds all page
				// buttons.
				if (value >= 0 && maxPage != value)
				{
					Initialize(value);
				}
			}
		}

		/// <summary>現在ページパーマ									</summary>
		[SerializeField]
		private int currentPage = 1;
		/// <summary>現在ページ指定									</summary>
		public int CurrentPage
		{
			get { return currentPage; }
			set { SetCurrentPage(value); }
		}

		/// <summary>前へボタン										</summary>
		[SerializeField, Header("Page move buttons")]
		private UGUIMenuButton btnPrev;
		/// <summary>次へボタン										</summary>
		[SerializeField]
		private UGUIMenuButton btnNext;

		/// <summary>ページリストの背後Rect							</summary>
		[SerializeField, Header("Pager")]
		private RectTransform rectPageList;

		/// <summary>ページボタンベース								</summary>
		[SerializeField]
		private PagerItemButton btnPagerBase;
		/// <summary>ページボタンの間隔								</summary>
		[SerializeField]
		private float pageButtonGapX = 60.0f;

		// 色
		[SerializeField, Header("Pager colors")]
		private Color colorNormal = new Color32(169, 169, 169, 255);
		[SerializeField]
		private Color colorCurrent = new Color32(255, 255, 255, 255);
		[SerializeField]
		private Color colorTerm = new Color32(32, 96, 201, 255);

		/// <summary>ページボタン格納								</summary>
		private List<PagerItemButton> listPageButtons = new List<PagerItemButton>();


		// Use this for initialization
		void Awake()
		{
			// ボタン系セットアップ
			if (btnPrev != null)
			{
				btnPrev.onClick = OnClickPrev;
			}

			if (btnNext != null)
			{
				btnNext.onClick = OnClickNext;
			}

			// ページボタンベース非表示化
			if (btnPagerBase != null)
			{
				// The base is only a template; the visible buttons are copies of it.
				btnPagerBase.gameObject.SetActive(false);
			}

			// ページボタン生成
			Initialize(maxPage);
		}

		// 現在のページボタンを消去
		void ClearPageButtons()
		{
			if (listPageButtons != null)
			{
				foreach (PagerItemButton btnPage in listPageButtons)
				{
					if (btnPage != null)
					{
						GameObject.Destroy(btnPage.gameObject);
					}
				}
			}
			// A new list is created even when the old one was null.
			listPageButtons = new List<PagerItemButton>();
		}

		// 初期化
		public void Initialize(int max)
		{
			maxPage = max;


			// Without a template the page count is still recorded, but no buttons are built.
			if (btnPagerBase == null)
			{
				// ページボタンベースがnullの場合は動作させない
				return;
			}

			// 一度これまでのボタンを全て消去
			ClearPageButtons();

			// ページがない場合
			if (maxPage <= 0)
			{
				// With no pages the list stays empty and both move buttons are disabled.
				SetButtonHeadTailPage();
				return;
			}

			// ベースを基準に場所を設定
			Vector3 posBase = btnPagerBase.gameObject.transform.localPosition;
			// ベースのRect左端を取得
			float pageBaseX = btnPagerBase.rectTransform.anchoredPosition.x;
			// 配置する広さを取得
			float width = rectPageList.sizeDelta.x;
			// ストレッチ設定の場合は親の長さから求める
			if (rectPageList.anchorMin.x != rectPageList.anchorMax.x)
			{
				// For a stretched rect, sizeDelta is relative to the parent, so the parent's width
				// is added to get the real width.
				width += ((RectTransform)rectPageList.parent).sizeDelta.x;
			}
			// ベースのRect左端の左右合計を長さから引いて中央寄せ
			float widthResult = width - (pageBaseX * 2);

			// ボタンが広さに何個並ぶか事前計算
			int buttonCount = ((int)(widthResult / pageButtonGapX)) + 1;
			// 並ぶ数がページ数より多い場合はページ数に合わせる（最大個数を超えないようにする）
			if (buttonCount > max) { buttonCount = max; }

			// With width 500, a base left offset of 40 and a gap of 60, 500 - 80 = 420 gives 7
			// full gaps, so 8 buttons, or fewer if max is smaller.
			for (int index = 0; index < buttonCount; index++)
			{
				// ページボタンをベースを元に生成
				PagerItemButton btnPage = Instantiate(btnPagerBase) as PagerItemButton;
				// Copies share the base's parent and start at its local position, each placed
				// pageButtonGapX further right than the one before.
				btnPage.gameObject.transform.SetParent(btnPagerBase.gameObject.transform.parent);
				btnPage.transform.localScale = Vector3.one;
				btnPage.gameObject.transform.localPosition = posBase;
				btnPage.gameObject.SetActive(true);

				// ページ番号を設定
				btnPage.PageNo = index + 1;

				// 共通クリックメソッドを設定
				btnPage.onClick = OnClickPageItem;

				// ボタンリストに追加
				listPageButtons.Add(btnPage);

				// ページボタンの座標をボタン幅分ずらす
				posBase.x += pageButtonGapX;
			}

			// Keeps the previous current page if it is still in range, otherwise shows the last
			// page; onChangePage is not called here.
			SetButtonPages(Mathf.Min(currentPage, maxPage));
		}

		// ページ数セット（0は無効）
		public void SetCurrentPage(int page)
		{
			// 0以下はない
			if (page <= 0) { return; }
			// 最大ページ以上はない
			if (page > MaxPage) { return; }
			// 同じページが指定されてもなにもしない
			if (page == currentPage) { return; }

			// The old page is saved so the callback receives both the new and the old value.
			int pageCurrent = currentPage;
			SetButtonPages(page);
			// コールバックの通知
			if (delegateChangePage != null)
			{
				// Runs after the buttons are relabelled, so handlers see the updated row.
				delegateChangePage(this, currentPage, pageCurrent);
			}
		}

		// ページボタンのラベル（テキスト）とページ変更ボタンの有効化
		void SetButtonPages(int pageNew)
		{
			// 引数 pageNew は変更後のページ数値で指定する
			currentPage = pageNew;

			// SetButtonHeadTailPage replaces slot 0 and the last slot with page 1 and the last
			// page, so the visible range is read from the second and second-to-last slots.
			int tempPageHeadID = 0;
			if (listPageButtons.Count > 1)
			{
				tempPageHeadID = 1;
			}

			// ページリストの先頭から2番目（1個しかない場合は先頭）のページ番号を取得
			int pageHead = listPageButtons[tempPageHeadID].PageNo;
			// ページリストの終端から2番目のページ番号を取得
			int indexTemp = listPageButtons.Count - 2;
			if (indexTemp < 0) { indexTemp = 0; }
			int pageTail = listPageButtons[indexTemp].PageNo;

			// 次の遷移が現在の表示ページ数の左端から外側に出る場合は、左端を移動させる
			int pageIndex = maxPage - listPageButtons.Count + 1;
			// pageIndex is the largest first number that still ends the row at maxPage; with 20
			// pages and 7 buttons it is 14.
			int pageHeadTemp = currentPage >= pageIndex ? pageIndex : 1;
			if (pageHead >= currentPage)
			{
				// Reaching or passing the second slot pulls the row back by two. From 1 3 4 5 6 7
				// 20, page 3 gives first number 1 and the row 1 2 3 4 5 6 20.
				pageHeadTemp = Mathf.Clamp(pageHead - 2, 1, pageIndex);
			}

			// 次の遷移が現在の表示ページ数の右端から外側に出る場合は、右端を移動させる
			if (pageTail <= currentPage)
			{
				// Reaching the second-to-last slot shifts the row forward by one. On 20 pages with
				// 7 buttons showing 1 2 3 4 5 6 20, moving to 6 gives first number 2 and the row 1
				// 3 4 5 6 7 20.
				pageHeadTemp = Mathf.Clamp(pageHead, 1, pageIndex);
			}

			// 現在ページが表示範囲の内側から外れる場合は、現在ページを中央に寄せる
			if (currentPage < pageHeadTemp + 1 || currentPage > pageHeadTemp + listPageButtons.Count - 2)
			{
				// A jump outside the inner slots centres the current page: going to 12 gives 12 -
				// 3 = 9 and the row 1 10 11 12 13 14 20.
				pageHeadTemp = Mathf.Clamp(currentPage - (listPageButtons.Count - 1) / 2, 1, pageIndex);
			}

			// さらに最小ページ番号以下、最大ページ番号に戻ることがあり得るので、歯止めをかける
			if ((currentPage <= 1)) { pageHeadTemp = 1; }
			// On the first or last page the row is pinned to its start or its end.
			if ((currentPage >= maxPage)) { pageHeadTemp = pageIndex; }

			int pageNo = pageHeadTemp;
			foreach (PagerItemButton btnPage in listPageButtons)
			{
				btnPage.PageNo = pageNo;
				// 現在ページはボタンを明るくして目立たせる
				btnPage.Label.color = pageNo == currentPage ? colorCurrent : colorNormal;
				pageNo++;
			}

			SetButtonHeadTailPage();

		}

		// ページの末端部分の見た目を変える
		void SetButtonHeadTailPage()
		{
			// Skipped when there are no pages, because the list is empty then.
			if (maxPage > 0)
			{
				// ページリスト左端のページ番号が1より大きい場合は
				if (listPageButtons[0].PageNo > 1)
				{
					// ページリスト左端にいるページボタンのページ番号を1にして、文字色を末番の色に設定
					PagerItemButton btnPage = listPageButtons[0];
					btnPage.PageNo = 1;
					// For this slot, colorTerm overrides the color set in SetButtonPages.
					btnPage.Label.color = colorTerm;
				}

				int indexTemp = listPageButtons.Count - 1;
				if (listPageButtons[indexTemp].PageNo < MaxPage)
				{
					// ページリスト右端にいるページボタンのページ番号を最大ページにして、文字色を末番の色に設定
					PagerItemButton btnPage = listPageButtons[indexTemp];
					btnPage.PageNo = MaxPage;
					btnPage.Label.color = colorTerm;
				}
			}

			// ページ移動ボタンをページ数に応じて有効化する
			if (btnPrev != null) { btnPrev.IsEnable = (maxPage > 0 && currentPage > 1); }
			// Both move buttons are disabled at the ends of the page range and when there are no
			// pages.
			if (btnNext != null) { btnNext.IsEnable = (maxPage > 0 && currentPage < maxPage); }
		}
	}
}
