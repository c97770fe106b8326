using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// サブラベル付きのメニューボタンの制御クラス
/// </summary>
public class SubLabelButton : Quarotor.Common.GUI.UGUIMenuButton
{
	#region Private field

	/// <summary>
	/// 「CircleEffect」パーティクル１への Transform
	/// </summary>
	Transform circleEffect;

	/// <summary>
	/// サブラベルへのTextコンポーネント
	/// </summary>
	Text		 lblSub;

	#endregion // Private field

	#region Property

	/// <summary>
	/// CircleEffect への Transform
	/// </summary>
	Transform CircleEffect
	{
		get
		{
			if( circleEffect == null ) {
				// The lookup is retried on every access until the "CircleEffect" child is found,
				// because the cache stays null while that child is missing.
				circleEffect = transform.FindChild( "CircleEffect" );
			}
			return circleEffect;
		}
	}


	/// <summary>
	/// サブラベルへのTextコンポーネント
	/// </summary>
	public Text SubLabel
	{
		get
		{
			if( lblSub == null ) {
				lblSub = transform.FindChild( "lblSub" ).GetComponent<Text>();
			}
			return lblSub;
		}
	}

	#endregion // Property

	/// <summary>
	/// 有効状態にする（オーバーライド）
	/// </summary>
	protected override void SetIsEnable()
	{
		// The base call comes first so that isEnable already holds the new state when the effect's
		// visibility is copied from it.
		base.SetIsEnable();

		CircleEffect.gameObject.SetActive( isEnable );
	}
}
