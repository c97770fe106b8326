/*
 * Paged rule viewer. It loads the rule sprites from one asset bundle and lets the player move
 * between pages with radio buttons or prev/next buttons. Start locks input and runs the load; once
 * it ends, the current page is drawn, the popup is shown and input is unlocked. pageIndex is the
 * shared state that every page handler changes before calling PageUpdate. Destroying the popup
 * unloads the textures of the loaded sprites.
 */
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
	public class RaidRulePopup : BasePopup
	{
		[SerializeField,Header("Buttons")]
		private UGUIMenuButton btnClose;
		[SerializeField]
		private RadioButtonConrtoller radioCtrl;
		[SerializeField]
		private UGUIMenuButton btnPrev;
		[SerializeField]
		private UGUIMenuButton btnNext;

		[SerializeField,Header("Rule Image")]
		private Image imgRule;

		[SerializeField]
		private List< RadioButtonObj > btnList = new List<RadioButtonObj>();

		private Sprite[] ruleSpriteList;

		/// <summary>
		/// pageIndex is zero-based. pageMaxIndex is btnList.Count - 1, so four page buttons give
		/// pages 0 to 3.
		/// </summary>
		private int pageIndex = 0;
		private int pageMaxIndex = 0;


		private void Start()
		{
			FindLockClick();
			StartCoroutine( WaitForShowRule() );
		}

		protected override void GetComponentInsts()
		{
			base.GetComponentInsts();
			InitBtns();
		}

		/// <summary>
		/// The page count comes from btnList, not from the number of loaded sprites; a page with no
		/// loaded sprite shows no image.
		/// </summary>
		private void PageUpdate()
		{
			imgRule.enabled = true;
			imgRule.sprite = ( pageIndex < ruleSpriteList.Length ) ? ruleSpriteList[pageIndex] : null;
			// On the first page, prev is disabled and marked used; on the last page, next is. This
			// keeps OnClickPrev and OnClickNext from stepping outside btnList.
			if( pageIndex <= 0 )
			{
				btnPrev.IsEnable = false;
				btnPrev.IsUsed = true;
			}
			else
			{
				btnPrev.IsEnable = true;
				btnPrev.IsUsed =false;
			}

			if( pageIndex >= pageMaxIndex )
			{
				btnNext.IsEnable = false;
				btnNext.IsUsed = true;
			}
			else
			{
				btnNext.IsEnable = true;
				btnNext.IsUsed = false;
			}
		}

		/// <summary>
		/// Unloads the texture behind each non-null sprite, then drops the array.
		/// </summary>
		private void OnDestroy()
		{
			if( ruleSpriteList.Length > 0 )
			{
				foreach( Sprite sp in ruleSpriteList )
				{
					if( sp != null )
					{
						Resources.UnloadAsset( sp.texture );
					}
				}
				ruleSpriteList = null;
			}
		}

		#region Button Method-------------------------------------------------------
		/// <summary>
		/// Reads btnList at pageIndex, so the list needs at least one button. That first button is
		/// marked used and force-selected, so the radio group starts on page 0.
		/// </summary>
		private void InitBtns()
		{
			pageMaxIndex = btnList.Count - 1;
			for( int i = 0; i < btnList.Count; i++ )
			{
				btnList[i].onClick = OnClickPager;
			}
			btnNext.onClick = OnClickNext;
			btnPrev.onClick = OnClickPrev;

			btnList[pageIndex].IsUsed = true;
			radioCtrl.SetForceSelect( btnList[pageIndex] );

			btnClose.onClick = OnClickClose;
		}
		private void OnClickClose( ClickableObj sender )
		{
			LockClick();
			Hide();
		}
		/// <summary>
		/// Takes the sender's TagNo as the page. Tags must match positions in btnList for prev and
		/// next to select the right radio button afterwards.
		/// </summary>
		private void OnClickPager( ClickableObj sender )
		{
			RadioButtonObj btnObj = sender as RadioButtonObj;
			pageIndex = btnObj.TagNo;
			PageUpdate();
		}
		private void OnClickPrev( ClickableObj sender )
		{
			pageIndex--;
			radioCtrl.SetForceSelect( btnList[pageIndex] );
			PageUpdate();
		}
		private void OnClickNext( ClickableObj sender )
		{
			pageIndex++;
			radioCtrl.SetForceSelect( btnList[pageIndex] );
			PageUpdate();
		}
		#endregion

		#region ルール画像の読み込み
		private IEnumerator WaitForShowRule()
		{
			LockClick();
			this.loadPanel.ShowUp( 0 );
			yield return WaitForLoadRuleImg();

			imgRule.enabled = true;
			PageUpdate();
			ShowPopup();

			loadPanel.Hide( 0 );
			UnlockClick();
		}
		/// <summary>
		/// Polls once per frame until the bundle manager reports either Success or Error.
		/// </summary>
		private IEnumerator WaitForLoadRuleImg()
		{
			List<string> bundles = new List<string>();
			string bundlePath = "/Images/raid/raidtutorial";
			bundles.Add( bundlePath );

			bundleManager.LoadAssetBundles( bundles.ToArray(), true );
			ABDef.LoadState loadState;
			do
			{
				yield return null;
				loadState = bundleManager.UpdateLoadState();
			}
			while( loadState != ABDef.LoadState.Success && loadState != ABDef.LoadState.Error );
			// A failed load leaves no pages: the rule image stays blank and the popup can be closed.
			ruleSpriteList = ( loadState == ABDef.LoadState.Success ) ? bundleManager.LoaderList[ bundlePath ].GetBundleAssets<Sprite>() : new Sprite[ 0 ];
			bundleManager.ReleaseLoaderList();
			
		}
		protected override void FinishHideAnimProcess()
		{
			base.FinishHideAnimProcess();
			PopUpActCallBack( 0 ); 
		}
		#endregion
	}
}
