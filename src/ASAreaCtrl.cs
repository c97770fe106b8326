/*
 * Passes unlock, lock and hide-animation commands to AreaInMonitorBtn entries in a serialized
 * list, picked by list index. Element 0 is never addressed: the single-button methods reject idx 0
 * and both loops start at 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Quarotor.Foundation;
using Quarotor.Unity3D;
using Quarotor.GUIDesign;
using Quarotor.Common.GUI;

/// <summary>
/// Monitor用ボタンを管理するスクリプト
/// </summary>
public class ASAreaCtrl : MonoBehaviour
{
	[SerializeField]
	List<AreaInMonitorBtn> listAreaBtns = new List<AreaInMonitorBtn>();
	
	/// <summary>
	/// モニタボタンを解禁する
	/// </summary>
	public void ChangeEnableArea( int idx, int id )
	{
		// Rejects 0 and anything past the end, so with three buttons only idx 1 and 2 get through.
		if( idx <= 0 || idx >= listAreaBtns.Count) {
			return;
		}
		// The area ID is assigned before the button is enabled and its Active animation plays.
		listAreaBtns[idx].SetBtnID(id);
		listAreaBtns[idx].ChangeEnable();
	}
	
	/// <summary>
	/// モニタボタンのロック設定（全ボタン）
	/// </summary>
	public void SetLockArea( bool isLock )
	{
		// Starts at 1, so element 0 keeps whatever lock state it had.
		for( int i = 1; i < listAreaBtns.Count; i++) {
			listAreaBtns[i].SetBtnLock(isLock);
		}
	}
	
	/// <summary>
	/// モニタボタンの画像を非表示にする（全ボタン）
	/// </summary>
	public void AllInactiveAnimPlay()
	{
		for( int i = 1; i < listAreaBtns.Count; i++) {
			listAreaBtns[i].InactiveAnimPlay();
		}
	}
	
	/// <summary>
	/// モニタボタンの画像を非表示する
	/// </summary>
	public void InactiveAnimPlay( int idx )
	{
		if( idx <= 0 || idx >= listAreaBtns.Count) {
			return;
		}
		listAreaBtns[idx].InactiveAnimPlay();
	}
}
