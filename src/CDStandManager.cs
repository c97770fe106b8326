/*
 * Drives the stand-image popup. On Start it greys out the pager buttons for levels above the
 * unit's state. Update then steps a four-stage load of the stand sprites through
 * CDResourceManager, one stage per frame, while the view is locked and a loading circle shows.
 * After loading, Update handles the close, previous, next and pager buttons. Each page change
 * calls pageUpdate to restyle the pagers and swap the displayed sprite, then ReloadButton to set
 * the arrow buttons, with pageIndex indexing both the pager lists and the loaded sprite list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class CDStandManager : MonoBehaviour {
	/// <summary>
	/// Unselected pagers are fully opaque; the selected one is drawn semi-transparent with the
	/// additive material.
	/// </summary>
	readonly Color DEFAULT_BTN_COLOR = new Color( 1f, 1f, 1f, 1f );
	readonly Color SELECT_BTN_COLOR = new Color( 1f, 1f, 1f, 0.406f );

	private int pageIndex;
	
	[SerializeField]
	private List<Sprite> standImageList;
	
	// Other CharaDictionaryView
	private CharaDictionaryView refDictionaryView = null;
	/// <summary>
	/// Found by name on first access and cached; the other references below follow the same lazy
	/// pattern.
	/// </summary>
	public CharaDictionaryView DictionaryView {
		get {
			if ( refDictionaryView == null ) {
				refDictionaryView = GameObject.Find( "MainCamera" ).GetComponent<CharaDictionaryView>();
			}
			return refDictionaryView;
		}
	}
	
	// カメラのトランスフォーム
	private Transform zoomCameraTransform;
	
	// CDCameraコントローラーの
	private CDCameraController cameraCnt = null;
	public CDCameraController CameraCnt {
		get {
			if ( cameraCnt == null ) {
				cameraCnt = GameObject.Find( "MainCamera/StandZoom/StandCameraArea" ).GetComponent<CDCameraController>();
			}
			return cameraCnt;
		}
	}
	
	// 立ち絵イメージ
	private Image refStandImage = null;
	public Image StandImage {
		get {
			if ( refStandImage == null ) {
				refStandImage = transform.FindChild( "StandUnit" ).GetComponent<Image>();
			}
			return refStandImage;
		}
	}
	
	// 立ち絵、左ボタン
	private UGUIMenuButton refBtnPrev = null;
	private UGUIMenuButton BtnPrev {
		get {
			if ( refBtnPrev == null ) {
				refBtnPrev = transform.FindChild( "PrevtBtn" ).GetComponent<UGUIMenuButton>();
			}
			return refBtnPrev;
		}
	}
	
	// 立ち絵、右ボタン
	private UGUIMenuButton refBtnNext = null;
	private UGUIMenuButton BtnNext {
		get {
			if ( refBtnNext == null ) {
				refBtnNext = transform.FindChild( "NextBtn" ).GetComponent<UGUIMenuButton>();
			}
			return refBtnNext;
		}
	}
	// 閉じるボタン
	private UGUIMenuButton refCloseBtn = null;
	private UGUIMenuButton CloseBtn {
		get {
			if( refCloseBtn == null ) {
				refCloseBtn = transform.FindChild( "CloseBtn" ).GetComponent<UGUIMenuButton>();
			}
			return refCloseBtn;
		}
	}

	// infoを管理
	private CDInfoManager refInfoManager = null;
	public CDInfoManager InfoManager {
		get {
			if ( refInfoManager == null ) {
				// Depends on the dictionary view's popup object carrying a CDInfoManager.
				refInfoManager = DictionaryView.popupObj.GetComponent<CDInfoManager>();
			}
			return refInfoManager;
		}
	}
	
	// ステータスページャー制御-gameObject
	[SerializeField]
	private List<GameObject> pagerObj;
	// ステータスページャー制御-Image
	[SerializeField]
	private List<Image> pagerImage;
	// ステータスページャー制御-ボタン
	[SerializeField]
	private List<UGUIMenuButton> pagerBtn;
	// ステータスページャー画像
	private Sprite pager1Image;
	private Sprite pager2Image;
	private Sprite pager3Image;
	/// <summary>
	/// True from Start until the receiveData stage; while it is set, Update skips all button
	/// handling.
	/// </summary>
	private bool isResourceLoading;
	/// <summary>
	/// Keeps Update idle until Start has prepared the pagers.
	/// </summary>
	private bool isStart = false;
	private CDDefine.CDResourceLoadStep rdlStep = CDDefine.CDResourceLoadStep.initData;

	// 開始
	void Start() {
		UAEventSender.SendViewCallEvent( GetType().FullName );
		// 表示するスプライトのload
		pager1Image = Resources.Load<Sprite>( "Images/CharaDictionaryView/stand/pager01" );
		pager2Image = Resources.Load<Sprite>( "Images/CharaDictionaryView/stand/pager02" );
		pager3Image = Resources.Load<Sprite>( "Images/CharaDictionaryView/stand/pager03" );

		// Pager部の初期化
		for ( int cnt=1; cnt<pagerObj.Count; cnt++ ) {
			if ( DictionaryView.stateNum < cnt ) {
				pagerImage[cnt].sprite = pager3Image;
				pagerBtn[cnt].IsUsed = true;
				pagerBtn[cnt].IsEnable = false;
			}
		}

		// load状態にする
		rdlStep = CDDefine.CDResourceLoadStep.initData;
		isStart = true;
		isResourceLoading = true;
		// 遷移ページ番号を取得
		pageIndex = InfoManager.clickPageIndex;
	}
	
	// 更新
	void Update() {
		if ( !isStart ) {
			return;
		}
		// ロード中の時だけ動く
		if ( isResourceLoading ) {
			// Each case returns, so one stage runs per frame and the button checks below never run
			// during loading.
			switch ( rdlStep ) {
				case CDDefine.CDResourceLoadStep.initData:
				// ボタン操作禁止
					DictionaryView.SetIsLockClickableObj( true );
					// ロード画面表示
					DictionaryView.ShowLoadCircle();
					rdlStep = CDDefine.CDResourceLoadStep.getData;
					return;
				case CDDefine.CDResourceLoadStep.getData:
					// 立ち絵画像のロード
					DictionaryView.ResourceManager.LoadBundleStand( DictionaryView.resCDDetail.detail );
					rdlStep = CDDefine.CDResourceLoadStep.waitResponce;
					return;
				case CDDefine.CDResourceLoadStep.waitResponce:
					// Polled every frame until the bundle manager reports success.
					if ( DictionaryView.ResourceManager.IsStandLoadFinished( DictionaryView.resCDDetail.detail ) ) {
						rdlStep = CDDefine.CDResourceLoadStep.receiveData;
					}
					return;
				case CDDefine.CDResourceLoadStep.receiveData:
					// リソースロード完了
					standImageList = CDResourceManager.Instance.GetStandSprites();
					// フラグを下げる
					isResourceLoading = false;
					// ページを初期化
					pageUpdate();
					ReloadButton();
					// The view stays locked until here, so no input reaches it while sprites load.
					DictionaryView.SetIsLockClickableObj( false );
					DictionaryView.HideLoadCircle();
					return;
			}
		}
		// 戻るボタン
		if ( CloseBtn.ClickAction() ) {
			// Closing is signalled through the view's cdStand field, and the info popup's overlay
			// is hidden at the same time.
			DictionaryView.cdStand = CharaDictionaryDisp.CD_DICT_BTN_CLOSE;
			InfoManager.OverrayImage.enabled = false;
		}
		// 次へ
		if ( BtnNext.ClickAction() ) {
			// pageIndex stays within 0..stateNum because ReloadButton disables Next on the last
			// page and Prev on the first.
			pageIndex++;
			pageUpdate();
			ReloadButton();
		}
		// 前へ
		if ( BtnPrev.ClickAction() ) {
			pageIndex--;
			pageUpdate();
			ReloadButton();
		}
		// ページャー制御
		foreach( UGUIMenuButton btnObj in pagerBtn ) {
			if ( btnObj.ClickAction() ) {
				// Finds the clicked button's position in pagerBtn and makes that position the
				// page.
				for ( int cnt=0; cnt<pagerObj.Count; cnt++ ) {
					if ( btnObj == pagerBtn[cnt] ) {
						pageIndex = cnt;
						pageUpdate();
						ReloadButton();
					}
				}
			}
		}
	}
	
	// ページの切り替え
	private void pageUpdate() {
		// ボタンの図の差し替え
		pagerImage[pageIndex].sprite = pager1Image;
		// The selected pager is locked so it can't be clicked again.
		pagerBtn[pageIndex].IsUsed = true;
		pagerBtn[pageIndex].IsEnable = false;
		pagerImage[pageIndex].material = ( Material )Resources.Load( "Materials/Common/AdditiveSynthesis", typeof( Material ) );
		pagerImage[pageIndex].color = SELECT_BTN_COLOR;
		// 立ち絵を切り替える
		StandImage.sprite = standImageList[pageIndex];
		StandImage.enabled = true;
		for ( int cnt=0; cnt<pagerObj.Count ; cnt++ ) {
			// Pagers up to stateNum, other than the selected one, are reset to the normal image
			// and re-enabled; those above keep the greyed look set in Start.
			if ( cnt <= DictionaryView.stateNum) {
				if ( pageIndex != cnt ) {
					pagerImage[cnt].sprite = pager2Image;
					pagerImage[cnt].material = null;
					pagerImage[cnt].color = DEFAULT_BTN_COLOR;
					pagerBtn[cnt].IsUsed = false;
					pagerBtn[cnt].IsEnable = true;
				}
			} else {
				continue;
			}
		}
	}

	// ボタンの活性化状態を更新
	private void ReloadButton() {
		// With stateNum 2, page 0 disables only Prev, page 2 disables only Next, and page 1
		// enables both.
		if ( pageIndex == 0 ) {
			BtnPrev.IsEnable = false;
			BtnPrev.IsUsed = true;
		} else {
			BtnPrev.IsEnable = true;
			BtnPrev.IsUsed = false;
		}
		if ( pageIndex == DictionaryView.stateNum) {
			BtnNext.IsEnable = false;
			BtnNext.IsUsed = true;
		} else {
			BtnNext.IsEnable = true;
			BtnNext.IsUsed = false;
		}
	}

}
