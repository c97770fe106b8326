/*
 * Holds selection codes and the two popup prefabs for the character dictionary, and writes a
 * chosen button code into the CharaDictionaryView found on the MainCamera object.
 */
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Common.GUI;

public class CharaDictionaryDisp : CDBaseView {
	// --------------------------------------------------//
	// 表示の切り替えボタン採択
	//--------------------------------------------------//
	public const int CD_DICT_BTN_NONE = 0;
	public const int CD_DICT_BTN_INFO = 1;
	public const int CD_DICT_BTN_STAND = 2;
	/// <summary>
	/// Close uses 10, apart from the 0 to 2 display choices; CDStandManager writes it to cdStand.
	/// </summary>
	public const int CD_DICT_BTN_CLOSE = 10;
	
	//--------------------------------------------------//
	// prefab プロパティ  //
	//--------------------------------------------------//
	public GameObject popupDictCharaInfoPrefab;
	public GameObject popupDictCharaStandPrefab;
	
	// CharaDictionaryViewを持つオブジェクト
	protected GameObject env;

    private CharaDictionaryView main;
    /// <summary>
    /// Looked up lazily; if no MainCamera exists, it stays null and the lookup is retried on the
    /// next access.
    /// </summary>
    private CharaDictionaryView Main {
        get {
            if ( main == null ) {
                env = GameObject.Find( "MainCamera" );
                if ( env != null ) {
                    main = env.GetComponent<CharaDictionaryView>();
                }
            }
            return main;
        }
    }
	
	//選択されたボタンをCharaDictionaryの各種変数に格納する
	public void ActionSelBtn( int selBtn, int selOrderID ) {
		// Requires the MainCamera view to exist, since Main can return null.
		Main.cdstat = selBtn;
	}
	
	//各種ポップアップ開く
	public GameObject CreatePopupDictCharaInfo() {
		// Returns the assigned prefab itself; no instance is created here.
		return popupDictCharaInfoPrefab;
	}
	
	public GameObject CreatePopupDictCharaStand() {
		return popupDictCharaStandPrefab;
	}

    //--------------------------------------------------//
    // Baseクラスのプロトタイプ宣言  //
    //--------------------------------------------------//
    public override void Open() {
        base.Open();
    }
    //-外部操作: 画面クローズ
    public override void Close() {
        base.Close();
    }
}
