/*
 * Switches the usability and lock state of UGUIMenuButton components, either those under this
 * object alone or those together with the ones under the object named GlobalBox. Both button sets
 * are searched again on every property access, inactive buttons included, so buttons added later
 * are picked up. CheckIsBlink keeps isBlinkWait between calls: it locks the local buttons while
 * any of them blinks and unlocks them once none does.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using System.Linq;//Concat用

public class UnitOrganizationBtnLockManager : MonoBehaviour {

	/// <summary>
	/// ボタンの状態
	/// </summary>
	public class BtnState {
		public enum _LIST_ {
			Unlock,		// 押せる
			Lock,		// ロック中
		}
	}

	/// <summary>
	/// 全体のボタン（親Object下全体）
	/// </summary>
	private UGUIMenuButton[] uguiButtons;
	/// <summary>
	/// ローカルなボタン（ = スクリプトがついてるobjectそれぞれの下の）
	/// </summary>
	private UGUIMenuButton[] localUguiButtons;
	private UGUIMenuButton[] UguiButtons
	{
		get
		{
			//MainCanvas下
			UGUIMenuButton[] uguiButton_localCanvas = GetComponentsInChildren<UGUIMenuButton>(true);
			//MainCanvas@General下
			UGUIMenuButton[] uguiButton_globalCanvas = GameObject.Find("GlobalBox").gameObject.GetComponentsInChildren<UGUIMenuButton> (true);

			// Local buttons come first in the result. GameObject.Find returns null when no
			// GlobalBox object exists, and the lookup then throws.
			uguiButtons = uguiButton_localCanvas.Concat(uguiButton_globalCanvas).ToArray();

			return uguiButtons;
		}
	}
	private UGUIMenuButton[] LocalUguiButtons
	{
		get
		{
			//ローカルな検索
			localUguiButtons = gameObject.GetComponentsInChildren<UGUIMenuButton>(true);

			return localUguiButtons;
		}
	}

	private bool isBlinkWait;

	void Awake () 
	{
		isBlinkWait = false;
	}

	/// <summary>
	/// 呼ぶとボタンが押せるようになったり、無効になる
	/// PS: すべて
	/// </summary>
	/// <param name="isUsed">If set to <c>true</c> is used.</param>
	public void SetIsUsedUGUIBtnAll(bool isUsed)
	{
		foreach(var btn in UguiButtons){

			btn.IsUsed = isUsed;
		}
		// The shared MainFunction flag takes the same value, and it is set after every button has
		// been updated.
		Quarotor.Foundation.SingletonMonoBehaviour<MainFunction>.Instance.IsButtonLockInAnimation = isUsed;
	}
	public void SetIsUsedUGUILocalBtnAll(bool isUsed)
	{
		foreach(var btn in LocalUguiButtons){
			
			btn.IsUsed = isUsed;
		}
		Quarotor.Foundation.SingletonMonoBehaviour<MainFunction>.Instance.IsButtonLockInAnimation = isUsed;
	}
	public void SetLock(bool rock)
	{
		if (LocalUguiButtons != null) {
			foreach(var btn in LocalUguiButtons){
				btn.SetLock(rock);
			}
		}
	}
	public void SetLockAll(bool isLock)
	{
		if (UguiButtons != null) {
			foreach(var btn in UguiButtons){
				btn.SetLock(isLock);
			}
		}
	}

	/// <summary>
	/// PointerDown時に呼び出す。ボタンのBlink情報を取得しロック状態を切り替える
	/// </summary>
	public void CheckIsBlink()
	{
		if (LocalUguiButtons != null) {
			if (!isBlinkWait) {
				foreach (var btn in LocalUguiButtons) {
					if (btn.isBlink) {
						// Each blinking button repeats the lock call, which has the same result as
						// a single call.
						SetLock (true);
						isBlinkWait = true;
					}
				}
			} else {
				bool _isBlink = false;
				foreach (var btn in LocalUguiButtons) {
					if (btn.isBlink) {
						_isBlink = true;
					}
				}
				// Unlocks only once no local button blinks any more, so one wait can last across
				// several pointer-down calls.
				if(!_isBlink){
					SetLock (false);
					isBlinkWait = false;
				}
			}
		}
	}

}
