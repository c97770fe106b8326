/*
 * A tooltip-style panel that is placed at a local position, given a text, and then opened by a
 * coroutine. The coroutine grows the base panel from zero to a target size over a given time while
 * moving the right and left edge parts outward. The text label is switched on only after the
 * growth ends.
 */
using UnityEngine;
using System.Collections;
using Quarotor.Common.GUI;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExplainPanel : CustomBehaviour 
{
	public const string ExplainPrefabPath = "Prefabs/Common/Popup/ExplainPanel";

	[SerializeField]
	private Canvas canvas = null;
	[SerializeField]
	[Space(10)]
	private Transform transPanel = null;

	[SerializeField]
	private Text lblInfo  = null;

	[SerializeField]
	private RectTransform rTransBasePanel = null;

	[SerializeField]
	private Transform transRightParts = null;

	[SerializeField]
	private Transform transLeftParts = null;

	// Use this for initialization
	void Start ()
	{
		// エラーになるのでここで初期化
		canvas.worldCamera = Camera.main;
	}

	public void SetExplain(Vector3 pos, string str)
	{
		SetPositon (pos);
		SetExplainStr (str);
	}

	public void SetPositon(Vector3 setPos)
	{
		transPanel.localPosition = setPos;
	}

	public void SetExplainStr(string str)
	{
		lblInfo.text = str;
	}

	public void OpenPanel(Vector2 pnlSize, float time = 0.5f)
	{
		StartCoroutine (WaitForOpen (pnlSize, time));
	}

	private IEnumerator WaitForOpen (Vector2 pnlSize, float time)
	{
		float elapsedTime = 0f;
		
		// The speeds are in units per second. For example, with pnlSize (200,100) and time 0.5,
		// speedX is 400, so at 0.25s the size is (100,50).
		float speedX = pnlSize.x / time;
		float speedY = pnlSize.y / time;

		Vector2 partsPos = transRightParts.localPosition;
		
		while (elapsedTime < time) 
		{
			elapsedTime += Time.deltaTime;

			rTransBasePanel.sizeDelta = new Vector2 (speedX * elapsedTime, speedY * elapsedTime);
			// The right part moves at half the width growth, which is 50 units at 0.25s in that
			// example. The left part mirrors it across x = 0.
			transRightParts.localPosition = new Vector2(partsPos.x + (speedX / 2) * elapsedTime, partsPos.y);
			transLeftParts.localPosition = new Vector2(-transRightParts.localPosition.x, partsPos.y);

			yield return null;
		}

		// The label stays hidden during growth and appears only once the elapsed time reaches the
		// duration.
		lblInfo.enabled = true;

	}
}
