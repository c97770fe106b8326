/*
 * Shows the result of a won raid: boss level and name, the discoverer, the player's contribution,
 * material rewards and a scrolling list of item rewards. SetResData stores the data and starts a
 * coroutine. The coroutine locks input, loads each item's icon bundle, fills the labels, builds
 * one row per reward, shows the popup and plays the win jingle. Prepare is guarded by isPrepare,
 * so button setup runs once whether SetResData or Start comes first. Closing hides the popup and
 * reports action 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.Protocol.Data;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Raid;

namespace Quarotor.Raid
{
	public class RaidRewardPopup : BasePopup
	{
		[SerializeField,Header("RaidBoss")]
		private Image imgBoss;
		[SerializeField]
		private Text lblBossLv;
		[SerializeField]
		private Text lblBossName;

		[SerializeField]
		private Text lblEncName;

		[SerializeField,Header("Player")]
		private Text lblContribution;

		[SerializeField,Header("Rewards")]
		private RewardItemPnl RwdFuel;
		[SerializeField]
		private RewardItemPnl RwdAmm;
		[SerializeField]
		private RewardItemPnl RwdStl;
		
		[SerializeField]
		private ScrollRect scrRwd;
		[SerializeField]
		private Transform transRewards;

		[SerializeField, Header("Buttones")]
		private UGUIMenuButton btnClose;

		/// <summary>
		/// Icon cache keyed by item.GetKey(), with one entry per distinct key. An entry gets its
		/// sprite only after a successful bundle load.
		/// </summary>
		private Dictionary<string, RaidItemIconBundle> dictItemIcons = new Dictionary<string, RaidItemIconBundle>();

		private RaidMainWindow.InPopRaidBoss bossData;
		private ResRaidReward rewardData;
		private bool isPrepare = false;

		private void Start()
		{
			Prepare(); 
		}

		private void Prepare()
		{
			if( !isPrepare )
			{
				FindLockClick();
				InitBtns();
				isPrepare = true;
			}
		}

		private void InitBtns()
		{
			if( btnClose != null )
			{
				btnClose.onClick = OnClickClose;
			}
		}
		private void OnClickClose( ClickableObj sender )
		{
			LockClick();
			Hide();
		}

		protected override void FinishHideAnimProcess()
		{
			PopUpActCallBack( 0 ); 
		}

		public void SetResData( RaidMainWindow.InPopRaidBoss bossInfo, ResRaidReward resData, Sprite bossSprite = null )
		{
			Prepare();
			bossData = bossInfo;
			rewardData = resData;
			imgBoss.sprite = bossSprite;
			StartCoroutine( WaitForConect() );
		}

		private void SetMaterial( MagumaMaterial lMat )
		{
			RwdFuel.SetNum( lMat.fuel );
			RwdAmm.SetNum( lMat.amm );
			RwdStl.SetNum( lMat.steel );
		}

		/// <summary>
		/// Rows start at RaidDef.raidRwdBasePos and step down 85 units each. Content height is 85
		/// plus 85 per row, so three rewards give 340. Each row reads dictItemIcons by key, so the
		/// icons must have been queued by WaitForLoadItem first. The scroll is reset to the top.
		/// </summary>
		private void SetRewards( List<RewardItem> rwdList )
		{

			Vector3 pos = RaidDef.raidRwdBasePos;
			float scrSize = 85f;
			foreach( RewardItem item in rwdList )
			{
				RewardItemPnl rwd = Instantiate<RewardItemPnl>( Resources.Load<RewardItemPnl>("Prefabs/RaidView/RewardItem"));
				rwd.SetTransform( pos, transRewards );
				rwd.SetReward( item, dictItemIcons[item.GetKey()].sprite );
				pos.y -= 85f;
				scrSize += 85f;
			}
			Vector2 scrViewSize = scrRwd.content.sizeDelta;
			scrViewSize.y = scrSize;

			scrRwd.content.sizeDelta = scrViewSize;
			scrRwd.verticalNormalizedPosition = 1f;
		}

		private void SetBossName( string bossName )
		{
			lblBossName.text = bossName;
		}
		private void SetLv( int lv )
		{
			lblBossLv.text = "Lv." + lv.ToString();
		}

		/// <summary>
		/// An encType of 1 appends a suffix tag after the name; any other value leaves just the
		/// prefix and the name.
		/// </summary>
		private void SetName( string name, int encType = 0 )
		{
			lblEncName.text = "発見者：" + name;
			switch( encType )
			{
			case 1:
				lblEncName.text += "[戦友]";
				break;
			}
		}

		/// <summary>
		/// A zero or negative damage shows 0% under a shorter label. Otherwise the percentage is
		/// floored and capped at 100: for example, 250 damage against 1000 HP gives 25. A bossHP of
		/// 0 with positive damage divides to infinity, which the cap turns into 100.
		/// </summary>
		private void SetContribution( int bossHP, int dmg = 0 )
		{
			if( dmg <= 0 )
			{
				lblContribution.text = "貢献度：0%";
				return;
			}
			float per = (float) dmg / (float) bossHP * 100;
			per = Mathf.Floor( per );
			if( per >= 100 )
			{
				per = 100;
			}
			lblContribution.text = "司令官の貢献度：" + per + "%";
			
		}


		/************************************************************************************************************
		 * 報酬取得処理
		 ************************************************************************************************************/
		private IEnumerator WaitForConect()
		{
			LockClick();
			loadPanel.ShowUp( 0 );
			// Labels and rows are written only after this wait, so the icon cache is filled before
			// SetRewards reads it.
			yield return WaitForLoadItem( rewardData.rwd );
			UnlockClick();
			loadPanel.Hide( 0 );

			SetBossName( bossData.bossname );
			SetLv( bossData.lv );
			SetName( bossData.name, bossData.enc );
			SetContribution( bossData.hpmax, bossData.dmg );

			SetRewards( rewardData.rwd );
			SetMaterial( rewardData.mg_mat );
			ShowPopup();

			soundManager.PlayJingle( GenAudioRes.JingleClip.RaidWin );
		}
		/// <summary>
		/// A null or empty list returns before any loading. Only keys not already cached are
		/// queued, and the load state is polled once per frame while it reports Connecting. On
		/// Success, each cache entry still lacking a sprite takes the first Sprite in its bundle.
		/// On any other state, those sprites stay null. The loader list is released in both cases.
		/// </summary>
		private IEnumerator WaitForLoadItem( List<RewardItem> rewards )
		{
			if( rewards == null || rewards.Count <= 0 )
			{
				yield break;
			}
			List<string> bundles = new List<string>();
			foreach( RewardItem item in rewards )
			{
				string key = item.GetKey();
				if( !dictItemIcons.ContainsKey( key ) )
				{
					RaidItemIconBundle bundle = new RaidItemIconBundle();
					bundle.key = key;
					bundle.assetPath = CommonRes.GetItemIconsBundlePath( item.type, item.id );
					dictItemIcons[key] = bundle;
					bundles.Add( bundle.assetPath );
				}
			}
			ABDef.LoadState LoadState = ABDef.LoadState.Connecting;
			bundleManager.LoadAssetBundles( bundles.ToArray(), true );
			do
			{
				yield return null;
				LoadState = bundleManager.UpdateLoadState();
			}
			while( LoadState == ABDef.LoadState.Connecting );
			if( LoadState == ABDef.LoadState.Success )
			{
				foreach( RaidItemIconBundle bundle in dictItemIcons.Values )
				{
					if( bundle.sprite == null )
					{
						bundle.sprite = bundleManager.LoaderList[ bundle.assetPath ].GetBundleAssets<Sprite>()[0];
					}
				}
			}
			bundleManager.ReleaseLoaderList();
		}
		private class RaidItemIconBundle
		{
			public string key;
			public string assetPath;
			public Sprite sprite;
		}
	}
}
