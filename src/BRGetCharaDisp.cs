/*
 * Shows the unit obtained in battle on the result screen. CreateObtainChara spawns the prefab
 * under this object, puts the obtained unit's sprite into both the image and silhouette renderers,
 * then writes the obtain message. The message takes its name and drop kind from a BattleResultView
 * on the MainCamera object.
 */
using UnityEngine.UI;
using UnityEngine;

public class BRGetCharaDisp : BRBaseView
{
	public GameObject	obtainCharaPrefab;

	protected GameObject env;
	private BattleResultView main;
	private GameObject	obtainCharaObj;

	/// <summary>
	/// The BattleResultView is cached after the first successful lookup; this returns null while no
	/// MainCamera object carrying one exists.
	/// </summary>
	private BattleResultView Main {
		get {
			if( main == null ) {
				env = GameObject.Find( "MainCamera" );
				if( env != null ) {
					main = env.GetComponent<BattleResultView>();
				}
			}
			return main;
		}
	}

	//--------------------------------
	// 入手キャラDispObjの作成処理
	//--------------------------------
	public void CreateObtainChara(){
		obtainCharaObj = Instantiate( obtainCharaPrefab );
		obtainCharaObj.transform.SetParent( transform );

		obtainCharaObj.transform.FindChild("images/chara/charaImg").GetComponent<SpriteRenderer>().sprite = BRUnitResManager.Instance.GetObtainCharaSprite();
		obtainCharaObj.transform.FindChild("images/chara/silhouetteImg").GetComponent<SpriteRenderer>().sprite = BRUnitResManager.Instance.GetObtainCharaSprite();

		CreateMsgWindow();
	}

	//--------------------------------
	// ドロップキャラの削除
	//--------------------------------
	public void DeleteObtainChara(){
		if( obtainCharaObj != null ){
			// Unity destroys the object at the end of the frame, after which the field compares
			// equal to null, so later calls skip it.
			Destroy( obtainCharaObj );
		}
	}

	//--------------------------------
	// ドロップキャラの入手メッセージ表示
	//--------------------------------
	public void CreateMsgWindow(){

		if( obtainCharaObj != null ){

			string	comMsg;

			// Any drop_kind other than 0 or 1 falls back to the normal message.
			switch( Main.resultData.drop_kind ){
			case (int)BRDefine.dropKind.normal:
				comMsg = BRDefine.NormalDropMsg;
				break;
			case (int)BRDefine.dropKind.capture:
				comMsg = BRDefine.CaptureDropMsg;
				break;
			default:
				comMsg = BRDefine.NormalDropMsg;
				break;
			}

			obtainCharaObj.transform.FindChild("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = Main.resultData.drop_name + comMsg;
		}
	}
}
