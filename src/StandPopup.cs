/*
 * Popup that previews one unit's stand image and its library image, swapping between them with the
 * next and preview buttons. SetUnit stores the member and starts a coroutine. The coroutine blocks
 * clicks, shows the loading panel, and loads both bundles through the base popup's bundle manager.
 * It then shows the stand image and re-enables clicks. Both sprites are kept in fields so that
 * OnDestroy can unload their textures.
 */
using UnityEngine;
using System.Collections;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

/// <summary>
/// ユニットの立ち絵をプレビューする為のポップアップ
/// </summary>
public class StandPopup : BasePopup
{
	[SerializeField]
	Canvas canvas;

	[SerializeField, Header("Button")]
	UGUIMenuButton btnClose;
	[SerializeField]
	UGUIMenuButton btnNext;
	[SerializeField]
	UGUIMenuButton btnPreview;

	[SerializeField, Header("Chara")]
	UnityEngine.UI.Image		imgDispStand;

	/// <summary>
	/// ユニットのデータ
	/// </summary>
	BattalionMember	member;

	Sprite	charaSprite;
	Sprite	charaLibralySprite;

	/// <summary>
	/// Starts true to match WaitLoad, which first shows the stand sprite.
	/// </summary>
	bool	isStand = true;

	void Start()
	{
		if (btnClose != null)
		{
			btnClose.onClick = OnClickClose;
		}
		if (btnPreview != null)
		{
			btnPreview.onClick = OnClickChange;
		}
		if (btnNext != null)
		{
			btnNext.onClick = OnClickChange;
		}
		FindLockClick();
	}

	void OnDestroy()
	{
		if( charaSprite != null )
		{
			Resources.UnloadAsset( charaSprite.texture );
		}
		if( charaLibralySprite != null )
		{
			Resources.UnloadAsset( charaLibralySprite.texture );
		}
	}

	public override void SetTransform( Transform parent = null )
	{
		if (parent != null)
		{
			CashTransform.SetParent(parent);
		}
		CashTransform.localScale = Vector3.one;
		CashTransform.localPosition = Vector3.zero;
		canvas.worldCamera = Camera.main;
	}
	
	/// <summary>
	/// Unlike the override, this overload never reparents. It only resets scale and position and
	/// points the canvas at the given camera.
	/// </summary>
	public void SetTransform( Camera dispCamera )
	{
		CashTransform.localScale = Vector3.one;
		CashTransform.localPosition = Vector3.zero;
		canvas.worldCamera = dispCamera;
	}

	/// <summary>
	/// 切り替えボタンを押した時の動作
	/// </summary>
	/// <param name="sender">イベントが発生したオブジェクト</param>
	void OnClickChange(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();

		isStand = ! isStand;
		imgDispStand.sprite = isStand ? charaSprite : charaLibralySprite;
		// The stand image is shown at 1024×1024 and the library image at 680×680. Both buttons
		// share this handler, so each press flips between the two.
		imgDispStand.rectTransform.sizeDelta = isStand ? new Vector2( 1024, 1024 ) : new Vector2( 680, 680 );
	}


	/// <summary>
	/// 閉じるボタンを押した時の動作
	/// </summary>
	/// <param name="sender">イベントが発生したオブジェクト</param>
	void OnClickClose(ClickableObj sender)
	{
		// With no callback assigned, pressing close does nothing and clicks stay unlocked.
		if (PopUpActCallBack != null)
		{
			LockClick();
			PopUpActCallBack(0);
		}
	}

	/// <summary>
	/// ポップアップで表示するユニットを設定し、組み込みを開始する
	/// </summary>
	/// <param name="mem">ユニットのデータ</param>
	public void SetUnit( BattalionMember mem )
	{
		member = mem;
		StartCoroutine( WaitLoad() );
	}

	IEnumerator WaitLoad()
	{
		LockClick();
		loadPanel.ShowUp( 0.1f );
		// Clicks remain locked and the loading panel stays visible until both bundles have
		// finished loading or failed.
		yield return WaitForLoadChara();
		loadPanel.Hide( 0.1f );
		imgDispStand.sprite = charaSprite;
		imgDispStand.enabled = true;
		UnlockClick();
	}

	/// <summary>
	/// キャラの読み込み待ち処理
	/// </summary>
	IEnumerator WaitForLoadChara()
	{
		System.Collections.Generic.List<string>	bundlePathList = new System.Collections.Generic.List<string>();
		string	assetName = string.Empty;

		// 立ち絵と立ち絵ライブラリ
		UnitDef.UnitState	charaState = UnitDef.GetCurrentStateWithOnlyHP( member.hp, member.hp_max );
		// The order matters: the success branch below reads index 0 as the stand image and index 1
		// as the library image.
		assetName = UnitDef.GetStandImagePath( charaState, member.img );
		bundlePathList.Add( assetName );
		assetName = UnitDef.GetStandLibraryImagePath( charaState, member.img );
		bundlePathList.Add( assetName );

		// アセットバンドル読み込み開始
		bundleManager.LoadAssetBundles( bundlePathList.ToArray(), true );

		// 読み込みの終了判定を行う
		ABDef.LoadState	state;
		// The do-while waits at least one frame before the first poll, then keeps polling while
		// the state is Connecting.
		do
		{
			yield return null;
			state = bundleManager.UpdateLoadState();
		}
		while( state == ABDef.LoadState.Connecting );
		// On any other result both sprites remain null, so the popup shows an empty image.
		if( state == ABDef.LoadState.Success )
		{
			int index = 0;
			charaSprite = bundleManager.LoaderList[ bundlePathList[ index ] ].GetBundleAssets<Sprite>()[0];
			index += 1;
			charaLibralySprite = bundleManager.LoaderList[ bundlePathList[ index ] ].GetBundleAssets<Sprite>()[0];
		}
		// The loader list is released whether or not the load succeeded.
		bundleManager.ReleaseLoaderList();
	}
}
