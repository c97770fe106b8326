/*
 * Shows one sprite through the Image on the same object, and reparents that object at unit scale.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像1枚の表示部品（UnitBanner の装備スロットなど）
/// </summary>
public class CustomImage : CustomBehaviour
{
	#region Field
	private Image image;
	#endregion

	/// <summary>
	/// 画像を設定する
	/// </summary>
	public void SetImage(Sprite sprite)
	{
		// The Image is looked up on the first SetImage call and kept for later calls.
		if (image == null) {
			image = GetComponent<Image>();
		}
		image.sprite = sprite;
	}

	/// <summary>
	/// 親を設定する（拡大率は等倍）
	/// </summary>
	public void SetTransform(Transform parent)
	{
		CashTransform.SetParent(parent);
		// SetParent keeps the world scale by default, so the local scale is reset to one after the
		// move.
		CashTransform.localScale = Vector3.one;
	}
}
