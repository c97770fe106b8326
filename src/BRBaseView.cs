using UnityEngine;

/// <summary>
/// Base of the battle result windows. BattleResultView opens the window of the phase it shows and
/// closes the others.
/// </summary>
public class BRBaseView : MonoBehaviour
{
	/// <summary>
	/// Shows the window.
	/// </summary>
	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the window; what it made stays under it.
	/// </summary>
	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
