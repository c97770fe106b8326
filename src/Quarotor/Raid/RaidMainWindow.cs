/*
 * The raid main screen. On Start it asks the server for RaidHome and builds one panel per boss
 * from a hidden template, along with the life and unit name labels. Every panel button goes
 * through OnSelectBoss, which records the panel as selected before running the record, battle,
 * relief or reward handler, so those handlers read their boss from selectedRaidPnl. Every server
 * request here goes through WaitForRequest, which locks clicks and shows the load circle while
 * netManager works, then passes the response JSON on only on success. One popupObj field tracks
 * the open popup; DeletePopup destroys it and unlocks clicks, and closing the reward or repair
 * result popup fetches the home list again.
 */
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
	/// <summary>
	/// レイドのメイン画面（RaidView が生成する）。
	/// 出現中のボスを HP ゲージ付きで並べ、戦績・出撃・救援要請・報酬受取・ルール・部隊修理・遠征応援 (FriendView へ) を受け持つ
	/// </summary>
	public class RaidMainWindow : BaseView
	{
		#region シリアライズ変数
		/// <summary>
		/// Template panel. Start hides it, and SetHome clones it once per boss.
		/// </summary>
		[SerializeField, Header("Boss List")]
		private RaidBossPnl pnlBossBase;
		/// <summary>
		/// Parent of the cloned boss panels.
		/// </summary>
		[SerializeField]
		private Transform transBossList;
		/// <summary>
		/// Shown only when the RaidHome response lists no boss.
		/// </summary>
		[SerializeField]
		private Text lblNoBoss;

		[SerializeField, Header("Player")]
		private Text lblLife;
		[SerializeField]
		private Text lblUnitName;

		[SerializeField, Header("Buttons")]
		private UGUIMenuButton btnRule;
		[SerializeField]
		private UGUIMenuButton btnRepair;
		[SerializeField]
		private UGUIMenuButton btnFriend;
		#endregion

		#region 内部クラス
		/// <summary>ボス1体の情報（RaidHome の boss）</summary>
		public class RaidBoss
		{
			/// <summary>レイドボスID（出撃・救援・報酬のリクエストで送る）</summary>
			public int id { get; set; }
			public string name { get; set; }
			public int lv { get; set; }
			public int hp { get; set; }
			public int hp_max { get; set; }
			public string img { get; set; }
			/// <summary>救援要請の状態：0 未要請、1 戦友に要請済み、2 全体に要請済み</summary>
			public int open { get; set; }
			/// <summary>発見者の名前</summary>
			public string finder { get; set; }
			/// <summary>1 は戦友が発見したボス</summary>
			public int enc { get; set; }
			/// <summary>自分が与えたダメージ</summary>
			public int dmg { get; set; }
			/// <summary>1 は撃破済み（報酬を受け取れる）</summary>
			public int finish { get; set; }
			/// <summary>終了日時</summary>
			public string edt { get; set; }
		}

		/// <summary>RaidHome のレスポンス</summary>
		private class ResRaidHome
		{
			public Api_Res api_res { get; set; }
			public CostInfo life { get; set; }
			public string unit_name { get; set; }
			public ResRepairUnitsAll repair { get; set; }
			/// <summary>
			/// May be absent from the JSON; SetHome then treats it as an empty list.
			/// </summary>
			public List<RaidBoss> boss { get; set; }
		}

		/// <summary>参加戦績（RaidRecord の record）</summary>
		public class RaidRecord
		{
			public int maxlv { get; set; }
			public int encount { get; set; }
			public int encrare { get; set; }
			public int battle { get; set; }
			public int relief { get; set; }
			public int finish { get; set; }
		}

		/// <summary>戦績のボス情報（RaidRecord の boss）</summary>
		public class RaidBossRecord
		{
			public string name { get; set; }
			public string img { get; set; }
			/// <summary>開始日時</summary>
			public string sdt { get; set; }
			/// <summary>終了日時</summary>
			public string edt { get; set; }
		}

		/// <summary>RaidRecord のレスポンス</summary>
		private class ResRaidRecord
		{
			public Api_Res api_res { get; set; }
			public RaidRecord record { get; set; }
			public List<RaidBossRecord> boss { get; set; }
		}

		/// <summary>ボスの SD 画像（画像キーごと）</summary>
		public class RaidCharaSD
		{
			public Sprite sprite;
		}

		/// <summary>報酬ポップアップに渡すボス情報</summary>
		public class InPopRaidBoss
		{
			public string bossname;
			public int lv;
			public int hpmax;
			public int dmg;
			/// <summary>発見者の名前</summary>
			public string name;
			public int enc;
		}

		/// <summary>RaidBattleStart のレスポンス</summary>
		public class ResRaidBtl
		{
			public Api_Res api_res { get; set; }
			/// <summary>戦闘ID（戦闘結果で送り返す）</summary>
			public int rbdid { get; set; }
			public RaidEnemyInfo enemy_info { get; set; }
			public PVPPlayerInfo player { get; set; }
			public SortieTips word { get; set; }
		}

		/// <summary>ボスを指定するリクエスト</summary>
		private class ReqRaidBoss
		{
			public int rbid { get; set; }
		}

		/// <summary>救援要請のリクエスト（open 1 戦友、2 全体）</summary>
		private class ReqRaidRescue
		{
			public int rbid { get; set; }
			public int open { get; set; }
		}

		/// <summary>
		/// ボス1体のパネル
		/// </summary>
		public class RaidBossPnl : MonoBehaviour
		{
			[SerializeField]
			private Text lblName;
			[SerializeField]
			private Text lblLv;
			[SerializeField]
			private Text lblHp;
			[SerializeField]
			private Image imgHpGauge;
			[SerializeField]
			private Text lblFinder;
			[SerializeField]
			private UGUIMenuButton btnRecord;
			[SerializeField]
			private UGUIMenuButton btnAttack;
			[SerializeField]
			private UGUIMenuButton btnRelief;
			[SerializeField]
			private UGUIMenuButton btnReward;

			/// <summary>
			/// Kept by reference to the object in resHome.boss, so DoneRelief's change to open is
			/// seen through both.
			/// </summary>
			private RaidBoss bossInfo;
			public RaidBoss RaidBossInfo
			{
				get { return bossInfo; }
			}

			/// <summary>
			/// 表示とボタンの設定：撃破済みのボスは報酬受取だけ、それ以外は出撃と救援要請
			/// </summary>
			public void SetInfo( RaidBoss info, RaidMainWindow owner )
			{
				bossInfo = info;
				lblName.text = info.name;
				lblLv.text = "Lv." + info.lv;
				// Numbers are written with the group separator, e.g. 1234567 becomes "1,234,567"
				// under a culture that uses commas.
				lblHp.text = string.Format( "{0:#,0}/{1:#,0}", info.hp, info.hp_max );
				// Fill is hp over hp_max, e.g. 3000/12000 gives 0.25. A zero hp_max gives an empty
				// gauge instead of dividing by zero.
				imgHpGauge.fillAmount = ( info.hp_max > 0 ) ? (float)info.hp / (float)info.hp_max : 0f;
				lblFinder.text = "発見者：" + info.finder;
				// Each handler is assigned with "=", so calling SetInfo again on a panel replaces
				// the old handlers instead of adding to them.
				btnRecord.onClick = ( sender ) => { owner.OnSelectBoss( this, sender, owner.ReqRecord ); };
				btnAttack.onClick = ( sender ) => { owner.OnSelectBoss( this, sender, owner.ReqBattle ); };
				btnRelief.onClick = ( sender ) => { owner.OnSelectBoss( this, sender, owner.OpenRelief ); };
				btnReward.onClick = ( sender ) => { owner.OnSelectBoss( this, sender, owner.ReqReward ); };
				// Any nonzero finish counts as defeated: only the reward button shows, and attack
				// and relief are hidden.
				bool isFinish = info.finish != 0;
				btnAttack.gameObject.SetActive( !isFinish );
				btnRelief.gameObject.SetActive( !isFinish );
				btnReward.gameObject.SetActive( isFinish );
				// An open value of 0 or 1 leaves the relief button usable. Only 2 or more disables
				// it.
				if( info.open >= 2 )
				{
					DoneRelief();
				}
			}

			/// <summary>
			/// 全体へ救援要請したあと、救援ボタンを押せなくする
			/// </summary>
			public void DoneRelief()
			{
				// Keeps the boss data in step with the disabled button.
				bossInfo.open = 2;
				btnRelief.IsUsed = true;
				btnRelief.IsEnable = false;
			}
		}
		#endregion

		#region 変数
		/// <summary>
		/// Cache for the raidView property, which looks it up on the main camera on first use.
		/// </summary>
		private RaidView refRaidView;
		private RaidBossPnl selectedRaidPnl;
		private List<RaidBossPnl> listBossPnl = new List<RaidBossPnl>();
		/// <summary>
		/// Sprites by image key, kept for the window's life. The record modal receives the whole
		/// dictionary.
		/// </summary>
		private Dictionary<string, RaidCharaSD> dictCharaSD = new Dictionary<string, RaidCharaSD>();
		/// <summary>
		/// Latest RaidHome response. It is null until the first one arrives, which OnClickRepair
		/// guards against.
		/// </summary>
		private ResRaidHome resHome;
		/// <summary>
		/// Only one popup is tracked. Opening another overwrites the reference.
		/// </summary>
		private GameObject popupObj;
		#endregion

		#region プロパティ
		private RaidView raidView
		{
			get
			{
				if( refRaidView == null )
				{
					refRaidView = Camera.main.GetComponent<RaidView>();
				}
				return refRaidView;
			}
		}

		/// <summary>選択中（最後にボタンを押した）ボスのパネル</summary>
		public RaidBossPnl SelectedRaidPnl
		{
			get { return selectedRaidPnl; }
		}
		#endregion

		#region UnityMessage
		private void Start()
		{
			// Hidden so that only the clones appear in the list.
			pnlBossBase.gameObject.SetActive( false );
			btnRule.onClick = OnClickRule;
			btnRepair.onClick = OnClickRepair;
			btnFriend.onClick = OnClickFriend;
			// Casting null to object makes T object, so WaitForRequest takes the PostRequest
			// branch without a parameter.
			StartCoroutine( WaitForRequest( WWWDef.APIType.RaidHome, (object)null, SetHome ) );
		}
		#endregion

		#region 配置
		/// <summary>
		/// 親（RaidView のキャンバス）の下に置く
		/// </summary>
		public void SetTransform( Transform parent )
		{
			transform.SetParent( parent );
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
		}
		#endregion

		#region ボス一覧
		private void SetHome( string json )
		{
			resHome = JsonUtil.Deserialize<ResRaidHome>( json );
			// When life is missing, the label keeps its previous text.
			if( resHome.life != null )
			{
				lblLife.text = string.Format( "{0}/{1}", resHome.life.now, resHome.life.max );
			}
			lblUnitName.text = resHome.unit_name;
			// Old panels are destroyed first, so a refresh does not duplicate the list.
			foreach( RaidBossPnl pnl in listBossPnl )
			{
				Destroy( pnl.gameObject );
			}
			listBossPnl.Clear();
			List<RaidBoss> bosses = resHome.boss ?? new List<RaidBoss>();
			foreach( RaidBoss boss in bosses )
			{
				RaidBossPnl pnl = Instantiate<RaidBossPnl>( pnlBossBase );
				// Passing false keeps the prefab's local layout values instead of its world
				// position.
				pnl.transform.SetParent( transBossList, false );
				pnl.gameObject.SetActive( true );
				pnl.SetInfo( boss, this );
				listBossPnl.Add( pnl );
			}
			lblNoBoss.gameObject.SetActive( bosses.Count == 0 );
			FindLockClick();
		}

		private void OnSelectBoss( RaidBossPnl pnl, ClickableObj sender, System.Action action )
		{
			( sender as UGUIMenuButton ).Prepare();
			// Must be set before action runs, because every handler reads the boss from
			// selectedRaidPnl.
			selectedRaidPnl = pnl;
			action();
		}
		#endregion

		#region 戦績
		private void ReqRecord()
		{
			ReqRaidBoss param = new ReqRaidBoss();
			param.rbid = selectedRaidPnl.RaidBossInfo.id;
			StartCoroutine( WaitForRequest( WWWDef.APIType.RaidRecord, param, ShowRecord ) );
		}

		private void ShowRecord( string json )
		{
			ResRaidRecord res = JsonUtil.Deserialize<ResRaidRecord>( json );
			// When the server sends no boss history, one entry is built from the selected boss so
			// the modal has something to show. Its sdt stays null.
			if( res.boss == null || res.boss.Count == 0 )
			{
				RaidBossRecord bossRecord = new RaidBossRecord();
				bossRecord.name = selectedRaidPnl.RaidBossInfo.name;
				bossRecord.img = selectedRaidPnl.RaidBossInfo.img;
				bossRecord.edt = selectedRaidPnl.RaidBossInfo.edt;
				res.boss = new List<RaidBossRecord>() { bossRecord };
			}
			foreach( RaidBossRecord boss in res.boss )
			{
				// Loads each sprite into dictCharaSD ahead of time, since the modal looks sprites
				// up by img there.
				GetCharaSD( boss.img );
			}
			RaidRecordModal modal = Instantiate<RaidRecordModal>( Resources.Load<RaidRecordModal>( "Prefabs/RaidView/RaidRecordModal" ) );
			popupObj = modal.gameObject;
			modal.Show( raidView.TransPopupCanvas, ( closeModal ) => { DeletePopup(); } );
			// A missing record is replaced by one with all counts zero.
			modal.SetResData( res.record ?? new RaidRecord(), res.boss, dictCharaSD );
		}

		/// <summary>ボスの SD 画像（読み込み済みならそれを返す）</summary>
		private RaidCharaSD GetCharaSD( string img )
		{
			// A null img becomes the empty key, because Dictionary rejects null keys. A sprite
			// that fails to load is cached as null and not loaded again.
			string key = img ?? string.Empty;
			RaidCharaSD sd;
			if( !dictCharaSD.TryGetValue( key, out sd ) )
			{
				sd = new RaidCharaSD();
				sd.sprite = Resources.Load<Sprite>( "Images/RaidView/Boss/" + key );
				dictCharaSD[key] = sd;
			}
			return sd;
		}
		#endregion

		#region 出撃
		private void ReqBattle()
		{
			ReqRaidBoss param = new ReqRaidBoss();
			param.rbid = selectedRaidPnl.RaidBossInfo.id;
			StartCoroutine( WaitForRequest( WWWDef.APIType.RaidBattleStart, param, ( json ) => {
				// WaitForRequest has already unlocked clicks before this callback, so they are
				// locked again while the combat scene loads.
				LockClick();
				raidView.LoadSceneCombat( JsonUtil.Deserialize<ResRaidBtl>( json ) );
			} ) );
		}
		#endregion

		#region 救援要請
		private void OpenRelief()
		{
			RaidReliefPopup popup = Instantiate<RaidReliefPopup>( Resources.Load<RaidReliefPopup>( "Prefabs/RaidView/RaidReliefPopup" ) );
			popupObj = popup.gameObject;
			popup.raidMainWindow = this;
			popup.SetTransform( raidView.TransPopupCanvas );
			popup.Show( ( act ) => { DeletePopup(); } );
			// The popup's buttons follow the boss's current open state.
			popup.SetBtnState( selectedRaidPnl.RaidBossInfo.open );
			popup.ShowPopup();
		}

		/// <summary>
		/// 選択中のボスの救援要請を送る（openParam 1 戦友、2 全体）
		/// </summary>
		public void ReqRelief( int openParam )
		{
			ReqRaidRescue param = new ReqRaidRescue();
			param.rbid = selectedRaidPnl.RaidBossInfo.id;
			param.open = openParam;
			// No success callback is given, so nothing on this screen, including the boss panel,
			// changes after the request.
			StartCoroutine( WaitForRequest( WWWDef.APIType.RaidRescue, param, null ) );
		}
		#endregion

		#region 報酬
		private void ReqReward()
		{
			ReqRaidBoss param = new ReqRaidBoss();
			param.rbid = selectedRaidPnl.RaidBossInfo.id;
			StartCoroutine( WaitForRequest( WWWDef.APIType.RaidGetReward, param, ShowReward ) );
		}

		private void ShowReward( string json )
		{
			// The boss data comes from the selected panel, not from the reward response.
			RaidBoss boss = selectedRaidPnl.RaidBossInfo;
			InPopRaidBoss bossInfo = new InPopRaidBoss();
			bossInfo.bossname = boss.name;
			bossInfo.lv = boss.lv;
			bossInfo.hpmax = boss.hp_max;
			bossInfo.dmg = boss.dmg;
			bossInfo.name = boss.finder;
			bossInfo.enc = boss.enc;

			RaidRewardPopup popup = Instantiate<RaidRewardPopup>( Resources.Load<RaidRewardPopup>( "Prefabs/RaidView/RaidRewardPopup" ) );
			popupObj = popup.gameObject;
			popup.SetTransform( raidView.TransPopupCanvas );
			// A taken reward removes the boss, so the list is fetched again when the popup closes.
			popup.Show( ( act ) => { DeletePopup(); RefreshHome(); } );
			popup.SetResData( bossInfo, JsonUtil.Deserialize<ResRaidReward>( json ), GetCharaSD( boss.img ).sprite );
		}
		#endregion

		#region ルール
		private void OnClickRule( ClickableObj sender )
		{
			( sender as UGUIMenuButton ).Prepare();
			RaidRulePopup popup = Instantiate<RaidRulePopup>( Resources.Load<RaidRulePopup>( "Prefabs/RaidView/RaidRulePopup" ) );
			popupObj = popup.gameObject;
			popup.SetTransform( raidView.TransPopupCanvas );
			popup.Show( ( act ) => { DeletePopup(); } );
			popup.ShowPopup();
		}
		#endregion

		#region 遠征応援
		private void OnClickFriend( ClickableObj sender )
		{
			raidView.LoadFriendView();
		}
		#endregion

		#region 部隊修理
		private void OnClickRepair( ClickableObj sender )
		{
			( sender as UGUIMenuButton ).Prepare();
			RepairBattalionPopup popup = Instantiate<RepairBattalionPopup>( Resources.Load<RepairBattalionPopup>( "Prefabs/Common/Popup/RepairBattalionConfPopup" ) );
			popupObj = popup.gameObject;
			popup.transform.SetParent( raidView.TransPopupCanvas );
			// Before the first RaidHome response, the popup gets null repair data and a null unit
			// name.
			popup.Init( RepairBattalionPopup.TargetScene.RaidView, resHome == null ? null : resHome.repair, resHome == null ? null : resHome.unit_name );
			// Stays locked until NotifyCloseUnitsRepair calls DeletePopup.
			LockClick();
		}

		/// <summary>
		/// 修理確認ポップアップが閉じた：OK なら修理を送り、結果ポップアップを出す
		/// </summary>
		public void NotifyCloseUnitsRepair( RepairBattalionPopup.Action act )
		{
			// Runs before the Ok check, so a cancel also removes the confirmation popup and
			// unlocks clicks.
			DeletePopup();
			if( act != RepairBattalionPopup.Action.Ok )
			{
				return;
			}
			StartCoroutine( WaitForRequest( WWWDef.APIType.RepairUnitDo, (object)null, ( json ) => {
				RepairBattalionResultPopup popup = Instantiate<RepairBattalionResultPopup>( Resources.Load<RepairBattalionResultPopup>( "Prefabs/Common/Popup/RepairBattalionResultPopup" ) );
				popupObj = popup.gameObject;
				popup.Init( RepairBattalionResultPopup.TargetView.Raid, raidView.TransPopupCanvas );
				LockClick();
			} ) );
		}

		/// <summary>
		/// 修理結果ポップアップが閉じた：一覧を取り直す
		/// </summary>
		public void NotifyCloseUnitsRepairResult()
		{
			DeletePopup();
			RefreshHome();
		}
		#endregion

		#region 共通
		private void RefreshHome()
		{
			StartCoroutine( WaitForRequest( WWWDef.APIType.RaidHome, (object)null, SetHome ) );
		}

		private void DeletePopup()
		{
			if( popupObj != null )
			{
				Destroy( popupObj );
				popupObj = null;
			}
			UnlockClick();
		}

		/// <summary>
		/// リクエストを送り、成功したら onSuccess に応答の JSON を渡す（param が null なら引数なしで送る）
		/// </summary>
		private IEnumerator WaitForRequest<T>( WWWDef.APIType type, T param, System.Action<string> onSuccess )
		{
			// A null param, as in Start, RefreshHome and the repair request, sends the request
			// without a body.
			bool isSend = ( param == null ) ? netManager.PostRequest( type ) : netManager.PostRequest<T>( type, param );
			// When the send is refused, nothing is locked and no callback runs.
			if( !isSend )
			{
				yield break;
			}
			LockClick();
			raidView.ShowLoadCircle();
			// Polls netManager once per frame until the request reaches Finish.
			while( netManager.WWWState != WWWDef.WWWState.Finish )
			{
				yield return null;
			}
			raidView.HideLoadCircle();
			// Clicks are unlocked before the error branch and the callback. A callback that opens
			// a popup or changes scene must lock again itself.
			UnlockClick();
			if( netManager.Result != WWWDef.Result.Success )
			{
				// On failure the error handling runs in place of onSuccess.
				raidView.ConectionErrorProcess();
				yield break;
			}
			string json = netManager.GetReponsJSON();
			if( onSuccess != null )
			{
				onSuccess( json );
			}
		}
		#endregion
	}
}
