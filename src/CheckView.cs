/*
 * Creates the resource-check window from its prefab at startup and places it under the given
 * canvas at unit scale and the local origin.
 */
using UnityEngine;

public class CheckView : BaseView
{
	[SerializeField]
	private CheckResLoad checkPrefabPath;
	[SerializeField]
	private Transform transCanvas;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start()
	{
		// 画像が確認できるだけのシーン
		CheckResLoad load = Instantiate(
			checkPrefabPath);
		load.transform.SetParent(transCanvas);
        load.transform.localScale = Vector3.one;
        load.transform.localPosition = Vector3.zero;
	}
}
