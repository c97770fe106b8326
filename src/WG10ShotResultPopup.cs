/*
 * Shows the characters gained from a ten-shot manufacture. Prepare keeps the view, hides the
 * template cell, disables close and starts the routine. The routine collects SD image bundle paths
 * for the result's non-null characters, loads them, clones one cell per character, then releases
 * the loaders and enables close. Closing sets the view's ivstat to MAKE_FINISH.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class WG10ShotResultPopup : MonoBehaviour
{
	[SerializeField] private Transform chara_base		= null;
	[SerializeField] private UGUIMenuButton btnClose	= null;
	[SerializeField] Color pickUpColor = Color.yellow;

	InvestigationView parentView	= null;
	private AssetBundlesManager bundleManager = null;

	public void Prepare(InvestigationView ivView)
	{
		parentView = ivView;
		chara_base.gameObject.SetActive(false);
		bundleManager	= SingletonMonoBehaviour<AssetBundlesManager>.Instance;

		btnClose.onClick = OnClickClose;
		btnClose.IsEnable = false;

		StartCoroutine(PrepareRoutine());
	}

	private IEnumerator PrepareRoutine()
	{
		parentView.ShowLoadCircle();

		// For a character whose img is "abc", the path is "/Images/Character/SD/abc_sd".
		List<string> bundlePathList = new List<string>();
		string assetName	= string.Empty;
		string bundlePath	= string.Empty;

		int charaCount = parentView.wgMake10ShowResult.chara.Length;

		for (int i = 0; i < charaCount; i++)
		{
			if (parentView.wgMake10ShowResult.chara[i] != null)
			{
				assetName = parentView.wgMake10ShowResult.chara[i].img;
				assetName += "_sd";
				bundlePath = "/Images/Character/SD/" + assetName;
				bundlePathList.AddWithoutOverlap(bundlePath);
			}
		}

		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
		ABDef.LoadState loadState = ABDef.LoadState.Connecting;
		// Any state other than Success or Error keeps polling, one frame at a time.
		while (loadState != ABDef.LoadState.Success)
		{
			loadState	= bundleManager.UpdateLoadState();
			// On a load error the loaders are released, the load circle is hidden and close is
			// enabled before the coroutine stops.
			if (loadState == ABDef.LoadState.Error)
			{
				bundleManager.ReleaseLoaderList ();
				btnClose.IsEnable = true;
				parentView.HideLoadCircle();
				yield break;
			}
			yield return null;
		}

		for (int i = 0; i < charaCount; i++)
		{
			if (parentView.wgMake10ShowResult.chara[i] != null)
			{
				InstantiateCharaCell(parentView.wgMake10ShowResult.chara[i]);
			}
		}

		bundleManager.ReleaseLoaderList ();

		btnClose.IsEnable = true;
		parentView.HideLoadCircle();
	}

	private void InstantiateCharaCell( WGMakeGetChara chara )
	{
		// Builds the path the same way as PrepareRoutine, so the lookup in LoaderList matches a
		// loaded bundle.
		string assetName = chara.img + "_sd";
		string bundlePath = "/Images/Character/SD/" + assetName;

		Transform insT = Instantiate(chara_base);

		insT.FindChild("SDimg").GetComponent<Image>().sprite = bundleManager.LoaderList[bundlePath].GetAsset<Sprite>(assetName);
		insT.FindChild( "name" ).GetComponent<Text>().text = chara.name;
		// A nonzero is_pickup tints the cell background with pickUpColor.
		if (chara.is_pickup != 0)
		{
			insT.GetComponent<Image>().color = pickUpColor;
		}
		insT.SetParent( chara_base.parent );
		insT.localPosition = Vector3.zero;
		insT.localScale = Vector3.one;
		insT.gameObject.SetActive	(true);
	}

	private void OnClickClose( ClickableObj sender )
	{
		parentView.ivstat = (int)STAT.MAKE_FINISH;
	}
}
