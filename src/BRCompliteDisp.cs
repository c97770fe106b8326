/*
 * Drives the area-unlock effect on the battle result screen. CreateOpenMapChipEffect spawns the
 * effect under this object and fills its before and after hex icons. Later calls put the unlocked
 * area's name into the effect's text or play named clips on its Animator. Result data comes from a
 * BattleResultView on the MainCamera object. Every other method does nothing until
 * CreateOpenMapChipEffect has run.
 */
using UnityEngine;

public class BRCompliteDisp : BRBaseView
{
	public GameObject	openMapChipEffPrefab;

	private GameObject	openMapChipEffObj;

	protected GameObject env;
	private BattleResultView main;

	/// <summary>
	/// Searches only while nothing is cached, so a failed lookup returns null and is retried on the
	/// next access.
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
	// 空いたエリアDispObjの作成処理
	//--------------------------------
	public void CreateOpenMapChipEffect(){
		openMapChipEffObj = Instantiate( openMapChipEffPrefab );
		openMapChipEffObj.transform.SetParent( transform );

		// Both icons use the same index, receiveSelMapChipData plus 4, into two name tables; a
		// value of 2 reads entry 6 of each.
		openMapChipEffObj.transform.FindChild("openMapChipEff/anime/mapChipBefore").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>( "Images/AreaSelect/HexIcon/" + PrfHexChipObj.HexIconImgNames[Main.receiveSelMapChipData+4] );
		openMapChipEffObj.transform.FindChild("openMapChipEff/anime/mapChipAfter").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>( "Images/AreaSelect/HexIcon/" + PrfHexChipObj.HexIconImgNames_Liberation[Main.receiveSelMapChipData+4] );
	}

	//--------------------------------
	// マスエリアの解放されたメッセージの表示
	//--------------------------------
	public void DispClearAreaName(){

		if( openMapChipEffObj != null ){
			openMapChipEffObj.transform.FindChild("TextImg/openExplainStr").GetComponent<TextMesh>().text = Main.resultData.liberate.sortie_name + "を解放しました";
		}
	}

	//--------------------------------
	// エフェクト退出アニメーション
	//--------------------------------
	public void PlayEffOutAnime(){
		if( openMapChipEffObj != null ){
			openMapChipEffObj.transform.GetComponent<Animator>().Play("AreaOpen_Out");
		}
	}

	//--------------------------------
	// カウンター発生エフェクト
	//--------------------------------
	public void PlayCounterEffInAnime(){
		if( openMapChipEffObj != null ){
			// The counter clips play on the same Animator as the area-unlock clips.
			openMapChipEffObj.transform.GetComponent<Animator>().Play("BossAppear_In");
		}
	}

	//--------------------------------
	// カウンター発生エフェクト消去
	//--------------------------------
	public void PlayCounterEffOutAnime(){
		if( openMapChipEffObj != null ){
			openMapChipEffObj.transform.GetComponent<Animator>().Play("BossAppear_Out");
		}
	}

}
