/*
 * Scene view for raids. On Start it sets the BGM and menu bar, instantiates the RaidMainWindow
 * prefab under the canvas, and waits frame by frame for the scene loader to close. It also carries
 * out the scene changes the raid window asks for: combat, investigation equip making, the friend
 * view, or home on a connection error. For combat, the battle response is first converted into
 * appData.sortieStartData.
 */
using System.Collections;
using System.Collections.Generic;
using Mjolnir;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.Protocol;
using Quarotor.Common.Network.Protocol.Data;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Toast;

namespace Quarotor.Raid
{
	public class RaidView : BaseView
	{
		[SerializeField]
		private Transform transCanvas;
		[SerializeField]
		private Transform transPopupCanvas;

		private RaidMainWindow raidMainWindow;

		public Transform TransCanvas
		{
			get
			{
				return transCanvas;
			}
		}
		public Transform TransPopupCanvas
		{
			get
			{
				return transPopupCanvas;
			}
		}
		
		private void Start()
		{
			soundManager.PlayBGM( GenAudioRes.BGMClips.MainMenu );
			mainFunction.DispMenuList();
			mainFunction.DispPlayerInfo();
			mainFunction.HideMaterialInfo();
			mainFunction.LockMenuBtn(false);

			raidMainWindow = Instantiate( Resources.Load<RaidMainWindow>("Prefabs/RaidView/RaidMainWindow")) as RaidMainWindow;
			raidMainWindow.SetTransform( transCanvas );

			StartCoroutine( WaitCaptureClose() );
		}

		/// <summary>
		/// Ends only when the loader is active and CloseLoader returns true. While the loader is
		/// inactive, the loop keeps polling every frame.
		/// </summary>
		private IEnumerator WaitCaptureClose()
		{
			do
			{
				yield return null;
			}
			while( !UpdatePrepareSceane() );
		}

		#region UI展開
		private bool UpdatePrepareSceane()
		{
			if( sceneLoader.IsLoaderActive() )
			{
				if( sceneLoader.CloseLoader() )
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region 出撃処理
		/// <summary>
		/// Sortie data is stored in appData before LoadingView starts loading CombatView.
		/// </summary>
		public void LoadSceneCombat( RaidMainWindow.ResRaidBtl resBtlData )
		{
			SetSortieStartData(resBtlData);
			LoadingView loading = Instantiate( Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView")) as LoadingView;
			loading.InitWithSceneName("CombatView");
		}
		#endregion

		#region 戦力調整
		/// <summary>
		/// Sets the investigation start function on sceneLoader before the scene load and switches
		/// the menu button to investigation, so the next scene opens on SP equip making.
		/// </summary>
		public void LoadLimitedEquip()
		{
			sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.SPEquipMake;
			mainFunction.BtnChange( MainFunction.MenuId.MenuInvestigation );
			sceneLoader.LoadNextScene ("InvestigationView", SceneLoader.SwitchType.SW_FADE3D, 0.1f);
			return;
		}
		#endregion

		#region 遠征応援
		public void LoadFriendView()
		{
			mainFunction.BtnChange( MainFunction.MenuId.MenuNone );
			sceneLoader.LoadNextScene ("FriendView", SceneLoader.SwitchType.SW_FADE3D, 0.1f);
		}
		#endregion



		/// <summary>
		/// The boss id comes from the panel currently selected in raidMainWindow, and rbdid comes
		/// from the response. So a panel must be selected before combat starts.
		/// </summary>
		private void SetSortieStartData( RaidMainWindow.ResRaidBtl resBtl )
		{
			SortieStart sortieStart = ConvertRaidDatToSortie( resBtl );

			sortieStart.token_rbid = raidMainWindow.SelectedRaidPnl.RaidBossInfo.id;
			sortieStart.token_rbdid = resBtl.rbdid;

			appData.sortieStartData = sortieStart;
		}


		/// <summary>
		/// Copies only enemy leader, enemy and boss; the player unit's name and members; HQ life
		/// and defence; and word. Every other SortieStart field keeps its default.
		/// </summary>
		private SortieStart ConvertRaidDatToSortie( RaidMainWindow.ResRaidBtl resBtl )
		{
			SortieStart sortieStart = new SortieStart();
			Enemy_Unit enemyUnit = new Enemy_Unit();
			SallyUnit player = new SallyUnit();

			enemyUnit.leader = resBtl.enemy_info.leader;
			enemyUnit.enemy = resBtl.enemy_info.enemy;
			enemyUnit.boss = resBtl.enemy_info.boss;

			player.selectUnitName = resBtl.player.unit.name;
			player.hq_life = resBtl.player.hq_life;
			player.hq_def = resBtl.player.hq_def;
			player.member = resBtl.player.unit.member;

			sortieStart.enemy_unit = enemyUnit;
			sortieStart.sallyUnit = player;

			sortieStart.word = resBtl.word;
			return sortieStart;
		}

		public void ConectionErrorProcess()
		{
			// 本来は無いけど呼ばれたら即帰します
			sceneLoader.LoadNextScene( "HomeView", SceneLoader.SwitchType.SW_FADE3D, 0.1f );
		}

		public void ShowLoadCircle()
		{
			loadPanel.ShowUp( 0 );
		}
		public void HideLoadCircle()
		{
			loadPanel.Hide( 0 );
		}
	}
}
