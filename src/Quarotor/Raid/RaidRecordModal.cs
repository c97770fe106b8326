/*
 * Fills a slide-in modal with the player's raid record: encounter counts, challenge and relief
 * counts, and crushes. It also shows the boss name, image and period, taken from the first boss
 * entry. SetResData is the single entry point and writes every label in one pass. The player name
 * comes from appData rather than from the record. The close button, wired in Start, only calls
 * ClosePopup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Toast;
using Quarotor.Common;
using Quarotor.Common.Extension;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.Protocol;
using Quarotor.Common.Network.Protocol.Data;
using Quarotor.Common.Resource;

namespace Quarotor.Raid
{
	public class RaidRecordModal : PVPSlideInModalBase
	{
		[SerializeField]
		private Text lblUserName;

		[SerializeField,Header("Encount")]
		private Text lblMaxLv;
		[SerializeField]
		private Text lblNormalEnc;
		[SerializeField]
		private Text lblRareEnc;
		[SerializeField]
		private Text lblRareEncTitle;

		[SerializeField,Header("Challenge")]
		private Text lblUserJoin;
		[SerializeField]
		private Text lblLeliefJoin;

		[Header("Crush")]
		[SerializeField]
		private Text lblCrushNum;

		[SerializeField,Header("Boss Info")]
		private Text lblBossName;
		[SerializeField]
		private Image imgBoss;

		[SerializeField]
		private Text lblStartDate;
		[SerializeField]
		private Text lblEndDate;

		[SerializeField,Header("Button")]
		private UGUIMenuButton btnClose;

		[SerializeField,Space(20)]
		private MoveText moveTxt;

		protected override void Start()
		{
			base.Start();

			InitBtns();
		}
		public override void Hide()
		{
			base.Hide();
		}
		#region Button Method
		private void InitBtns()
		{
			btnClose.onClick = OnClickClose;
		}
		private void OnClickClose(ClickableObj sender)
		{
			ClosePopup();
		}
		#endregion

		/// <summary>
		/// bossDataList needs at least one element, and dict needs a sprite keyed by that element's
		/// img value. Only element 0 is read; an empty list or a missing key throws before any
		/// label is set, because the image is assigned second.
		/// </summary>
		public void SetResData( RaidMainWindow.RaidRecord recordData, List<RaidMainWindow.RaidBossRecord> bossDataList,Dictionary<string, RaidMainWindow.RaidCharaSD> dict)
		{
			lblUserName.text = appData.playerPersonalData.name;
			imgBoss.sprite = dict[bossDataList[0].img].sprite;
			
			SetMaxLv(recordData.maxlv);
			SetEncNormal( recordData.encount );
			SetRareEnc( recordData.encrare );

			SetUserJoin( recordData.battle );
			SetReliefJoin( recordData.relief );
			SetCrushNum( recordData.finish );
			
			SetBossName( bossDataList[0].name );
			SetStateDate( bossDataList[0].sdt );
			SetEndDate(bossDataList[0].edt);
			SetMoveMsg();
		}
		private void SetMaxLv( int lv )
		{
			lblMaxLv.text = "Lv." + lv;
		}
		private void SetEncNormal( int encNum )
		{
			lblNormalEnc.text = encNum + "回";
		}
		/// <summary>
		/// The rare encounter title and count are switched on only when the count is positive. A
		/// zero or negative count leaves both labels in their current enabled state and their text
		/// unchanged.
		/// </summary>
		private void SetRareEnc( int encNum )
		{
			if( encNum > 0 )
			{
				lblRareEncTitle.enabled = true;
				lblRareEnc.enabled = true;
				lblRareEnc.text = encNum + "回";
			}
		}
		private void SetUserJoin( int joinNum )
		{
			lblUserJoin.text = joinNum + "回";
		}
		private void SetReliefJoin( int joinNum )
		{
			lblLeliefJoin.text = joinNum + "回";
		}
		private void SetCrushNum( int crushNum )
		{
			lblCrushNum.text = crushNum + "体";
		}

		/// <summary>
		/// Starts the scrolling text with the same fixed message every time data is set.
		/// </summary>
		private void SetMoveMsg()
		{
			moveTxt.SetStringAndStartMove("マグマ軍遊撃要塞を観測しました。");
			
		}
		private void SetBossName( string name )
		{
			lblBossName.text = name;
		}

		private void SetStateDate( string sDate )
		{
			lblStartDate.text = sDate;
		}
		private void SetEndDate( string eDate )
		{
			lblEndDate.text = eDate;
		}
	}
}
