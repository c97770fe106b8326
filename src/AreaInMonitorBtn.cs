/*
 * Drives one monitor button through an optional blur image, a JurisdictionAreaBtn and an Animator.
 * Each is null-checked before use, so any of them can be left unassigned in the Inspector.
 * ASAreaCtrl calls these methods by list index to set the area ID, set the lock, unlock the button
 * and play its hide animation.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Foundation;
using Quarotor.Unity3D;
using Quarotor.GUIDesign;
using Quarotor.Common.GUI;

/// <summary>
/// Monitor上にあるボタンを制御するスクリプト
/// </summary>
public class AreaInMonitorBtn : MonoBehaviour
{
	[SerializeField]
	UnityEngine.UI.Image imgBlur;
	
	[SerializeField]
	JurisdictionAreaBtn btnArea;
	
	[SerializeField]
	Animator animator;
	
	/// <summary>
	/// The "Active" and "Inactive" state names are hashed once per instance rather than on every
	/// Play call.
	/// </summary>
	readonly int HashIDActive   = Animator.StringToHash("Active");
	readonly int HashIDInActive   = Animator.StringToHash("Inactive");

	/// <summary>
	/// ボタンのIDを変更する
	/// </summary>
	public void SetBtnID(int areaID)
	{
		if( btnArea != null ) {
			btnArea.SetInfo(areaID);
		}
	}
	
	/// <summary>
	/// ボタンのロック状態を設定する
	/// </summary>
	public void SetBtnLock( bool isLock )
	{
		if (btnArea != null)
		{
			btnArea.IsLock = isLock;
		}
	}
	
	/// <summary>
	/// 解禁
	/// </summary>
	public void ChangeEnable()
	{
		if(imgBlur != null) {
			// Turning on the blur image is the only change ChangeEnable makes that
			// InactiveAnimPlay does not undo.
			imgBlur.enabled = true;
		}
		if(animator != null)
		{
			// Plays on layer 0 from normalized time 0, so the animation restarts even when that
			// state is already playing.
			animator.Play (HashIDActive, 0, 0f);
		}
		if(btnArea != null)
		{
			btnArea.SetBtnEnabled(true);
		}
	}
	
	/// <summary>
	/// 画像を非表示
	/// </summary>
	public void InactiveAnimPlay()
	{
		if(animator != null)
		{
			animator.Play (HashIDInActive, 0, 0f);
		}
	}
}
