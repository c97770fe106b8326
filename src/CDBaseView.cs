/*
 * A panel whose Open, Close and Switch show, hide or toggle its GameObject; subclasses can
 * override these.
 */
using UnityEngine;

public class CDBaseView : MonoBehaviour {
	public virtual void Open()
	{
		gameObject.SetActive(true);
	}
	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
	public virtual void Switch()
	{
		gameObject.SetActive(!gameObject.activeSelf);
	}
}
