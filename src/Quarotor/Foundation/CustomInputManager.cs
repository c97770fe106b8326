using UnityEngine;

namespace Quarotor.Foundation
{
	/// <summary>
	/// 入力管理.
	/// Touch state read from the pointer (UnityEngine.Input's mouse): the index is the button,
	/// 0 being the one touch.
	/// </summary>
	public class CustomInputManager : SingletonMonoBehaviour<CustomInputManager>
	{
		#region Unity
		private void Awake()
		{
			// Only the first instance is kept.
			if (this != Instance)
			{
				Destroy(this);
			}
		}
		#endregion // Unity

		#region Method
		/// <summary>
		/// タッチ開始したフレームか.
		/// </summary>
		public bool GetTouchDown(int index)
		{
			return Input.GetMouseButtonDown(index);
		}

		/// <summary>
		/// タッチ中か (held, including the frames of down and up).
		/// </summary>
		public bool GetTouchDone(int index)
		{
			return Input.GetMouseButton(index);
		}

		/// <summary>
		/// タッチ終了したフレームか.
		/// </summary>
		public bool GetTouchUp(int index)
		{
			return Input.GetMouseButtonUp(index);
		}

		/// <summary>
		/// タッチ位置 (screen pixels).
		/// </summary>
		public Vector2 GetTouchPos(int index)
		{
			Vector3 pos = Input.mousePosition;
			return new Vector2(pos.x, pos.y);
		}

		/// <summary>
		/// 単一タッチの終了か.
		/// </summary>
		public bool GetSingleTouchUp()
		{
			return GetTouchUp(0);
		}
		#endregion // Method
	}
}
