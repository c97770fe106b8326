/*
 * Toggles the zoom of the character dictionary's standing picture: each click that ActionClickUp
 * reports on this area flips isZoom and scales target between 1 and zoomScale.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// キャラ図鑑の立ち絵ズーム. エリアを押すごとに立ち絵を拡大/等倍に切り替える.
/// </summary>
public class CDCameraController : ClickableObj
{
	#region field
	/// <summary> ズームする立ち絵 </summary>
	[System.NonSerialized]
	public Transform target;
	/// <summary> 拡大率 </summary>
	[SerializeField]
	private float zoomScale = 2f;

	private bool isZoom;
	#endregion

	#region override
	protected override void Awake()
	{
		base.Awake();
		isUseUGUI = true;
	}

	protected override void Update()
	{
		base.Update();
		// With no target set, clicks are ignored and isZoom stays as it was.
		if (target == null || !ActionClickUp())
		{
			return;
		}
		isZoom = !isZoom;
		target.localScale = isZoom ? Vector3.one * zoomScale : Vector3.one;
	}
	#endregion
}
