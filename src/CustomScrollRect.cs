using UnityEngine;
using System.Collections;

using UnityEngine.EventSystems;
using UnityEngine.UI;

using Quarotor.Common.GUI;

/// <summary>
/// カスタムScrollRect.
/// </summary>
/// 描画範囲外でもクリックイベントが発生するのを防止する.
public class CustomScrollRect : ScrollRect
{
	ClickableObj[] listClickable;

	/// <summary>
	/// Finds the lock click.
	/// </summary>
	/// <returns>The lock click.</returns>
	public ClickableObj[] FindLockClick()
	{
		// Includes inactive children. The result is cached, so items added later are not locked
		// until this is called again.
		listClickable = this.content.GetComponentsInChildren<ClickableObj>(true);
		return listClickable;
	}

	/// <summary>
	/// Sets the lock click.
	/// </summary>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	void SetLockClick(bool isLock)
	{
		if (listClickable != null && listClickable.Length > 0)
		{
			foreach (var click in listClickable)
			{
				click.SetLock(isLock);
			}
		}
	}

	/// <summary>
	/// Unlocks the click.
	/// </summary>
	void UnlockClick()
	{
		SetLockClick(false);
	}

	/// <summary>
	/// Locks the click.
	/// </summary>
	void LockClick()
	{
		SetLockClick(true);
	}

	/// <summary>
	/// Raises the begin drag event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);

		// Locks after the base drag starts, so items under a dragging finger report no taps.
		LockClick();
	}

	/// <summary>
	/// Raises the end drag event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);

		// The delayed unlock stops the touch-up that ends a drag from counting as a tap on an
		// item.
		StartCoroutine(WaitForBtnDecision());
	}

	/// <summary>
	/// Waits briefly, then unlocks the click.
    /// </summary>
    private IEnumerator WaitForBtnDecision()
    {
        // 0.1 s real delay, scaled by Time.timeScale, so a timeScale of zero keeps the items
        // locked.
        yield return new WaitForSeconds(0.1f);
		UnlockClick();
    }
}
