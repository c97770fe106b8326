/*
 * Shows, hides or toggles its own GameObject through virtual methods that subclasses can override.
 */
using UnityEngine;

using Quarotor.Foundation;
using Quarotor.Unity3D;
using Quarotor.GUIDesign;
using Quarotor.Common.GUI;

public class ASBaseView : MonoBehaviour
{
	public virtual void Open()
	{
		gameObject.SetActive (true);
	}
	public virtual void Close()
	{
		gameObject.SetActive (false);
	}
	public virtual void Switch()
	{
		gameObject.SetActive (!gameObject.activeSelf);
	}
}
