using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ticker text: the message enters at the right edge of its window, runs left until it has left
/// the window on the left, and starts again from the right. The text's pivot is its left end and
/// the window's centre is x 0.
/// </summary>
public class MoveText : MonoBehaviour
{
	#region フィールド
	[SerializeField]
	private Text lblMessage;

	/// <summary>Width of the window the text runs through.</summary>
	[SerializeField]
	private float windowWidth = 640f;

	/// <summary>Width taken per character, which gives the length the text needs to leave the window.</summary>
	[SerializeField]
	private float charWidth = 24f;

	/// <summary>Distance per second.</summary>
	[SerializeField]
	private float moveSpeed = 120f;

	private bool isMoving = false;
	#endregion

	#region パブリックメソッド
	/// <summary>
	/// Sets the message, keeps its color, and runs it from the start.
	/// </summary>
	public void SetStringAndStartMove(string str)
	{
		lblMessage.text = str;
		StartMove();
	}

	public void SetStringAndStartMove(string str, Color color)
	{
		lblMessage.color = color;
		SetStringAndStartMove(str);
	}

	/// <summary>
	/// Shows the current message and runs it from the right edge.
	/// </summary>
	public void StartMove()
	{
		lblMessage.enabled = true;
		SetPosX(windowWidth * 0.5f);
		isMoving = true;
	}

	/// <summary>
	/// Hides the message and stops it until StartMove.
	/// </summary>
	public void HideText()
	{
		lblMessage.enabled = false;
		isMoving = false;
	}
	#endregion

	#region MonoBehaviour
	void Update()
	{
		if (!isMoving)
		{
			return;
		}
		float x = lblMessage.transform.localPosition.x - moveSpeed * Time.deltaTime;
		float textWidth = (lblMessage.text == null) ? 0f : lblMessage.text.Length * charWidth;
		// Once the tail has passed the left edge, start again at the right edge.
		if (x < -(windowWidth * 0.5f) - textWidth)
		{
			x = windowWidth * 0.5f;
		}
		SetPosX(x);
	}
	#endregion

	private void SetPosX(float x)
	{
		Vector3 pos = lblMessage.transform.localPosition;
		pos.x = x;
		lblMessage.transform.localPosition = pos;
	}
}
