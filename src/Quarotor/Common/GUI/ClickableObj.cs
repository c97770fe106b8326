/*
 * Base behaviour for clickable objects: it reports whether pointer 0 from CustomInputManager
 * touches this object and, when processingEventSelf is set, turns those checks into click and
 * hover callbacks every frame. IsPointerIn tries a 2D collider test first, then a UGUI raycast,
 * then a 3D raycast from eventCamera, and returns false while the object is locked. Subclasses
 * override the empty On methods, and SetLock may be called before Start without being undone
 * there.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quarotor.Foundation;
using System.Collections.Generic;

//---Clickableなオブジェクトのスクリプト
namespace Quarotor.Common.GUI
{
	public class ClickableObj : CustomBehaviour 
	{
        [SerializeField]
        protected Camera eventCamera;									//---Rayを飛ばすカメラ
        [SerializeField]
        protected bool isUseUGUI;											//UGUIのオブジェクトかどうか.
		[SerializeField]
		protected bool processingEventSelf;								//自身でイベントを処理するか.

		protected bool isMouseEnter;									//---マウスポインター直下にオブジェクトがあるか
		protected bool isUseColider2D;									//---2Dコライダーを使用するか

		/// <summary>
		/// While true, IsPointerIn returns false, so every click and hover check fails.
		/// </summary>
		protected bool lockFlag;										//操作のロックのフラグ.
        protected CustomInputManager refInputManager;                   //入力管理クラスの参照

		/// <summary>
		/// Lets Start clear lockFlag only when SetLock hasn't run first; without it a lock set
		/// before Start would be lost.
		/// </summary>
		private bool isStarted = false;									// Startが実行された.

		protected CustomInputManager inputManager
        {
            get
            {
                if (refInputManager == null)
                {
                    refInputManager = CustomInputManager.Instance;
                }
                return refInputManager;
            }
        }
        
        protected virtual void Awake()
        {
            if (this.eventCamera == null)
            {
                // Falls back to the main camera for the 3D raycast.
                this.eventCamera = Camera.main;
            }
        }

		protected virtual void Start()
        {
            // A Collider2D on this object switches IsPointerIn to the 2D test, which takes
            // priority over isUseUGUI.
            if (this.GetComponent<Collider2D>() != null) this.isUseColider2D = true;
            if (!isStarted)
            {
                isStarted = true;
                lockFlag = false;
			}
        }

		protected virtual void Update()
        {
			if (this.processingEventSelf)
            {
				this.UpdateEventProcess();
			}
        }

		protected virtual void FixedUpdate()
        {
        }

		// このクラスで完結するイベント用.
		protected void UpdateEventProcess()
		{
			// Down, held and up are checked independently against pointer 0, so one frame can fire
			// more than one of them.
			if(ActionClickDown())
            {
				OnClickDown();
			}
            if(ActionClickOn())
            {
				OnClicking();
			}
			if(ActionClickUp())
            {
				OnClickUp();
			}

			//マウスポインタの現在位置にオブジェクトがあるか
			if(!isMouseEnter && IsPointerIn())
            {
				// Hover fires only on transitions: enter once when the pointer arrives, exit once
				// when it leaves or the object becomes locked.
				isMouseEnter = true;
				OnPointerEnter();
			}
			if(isMouseEnter && !IsPointerIn())
            {
				isMouseEnter = false;
				OnPointerExit();			
			}
		}

		//ボタンクリック開始時に判定
        public bool ActionClickDown()
        {
            // A press counts only when it lands on this object.
            if (this.inputManager.GetTouchDown(0))
            {
                return this.IsPointerIn();
            }

            return false;
		}

		//ボタンクリック中に判定
        public bool ActionClickOn()
        {
            if (this.inputManager.GetTouchDone(0))
            {
                return this.IsPointerIn();
            }

            return false;
		}

		//ボタンクリック終了時に判定
        public bool ActionClickUp()
        {
            if (this.inputManager.GetTouchUp(0))
            {
                return this.IsPointerIn();
            }

            return false;
		}

		/// <summary>
		/// カーソル直下に対象のオブジェクトがあるか.
		/// </summary>
		/// <returns></returns>
		public virtual bool IsPointerIn()
        {
			// ロック中はfalseを返す.
			if (lockFlag)
            {
				return false;
			}

			//---2Dの判定.
            if (isUseColider2D)
            {
				// Uses Camera.main rather than eventCamera to map the touch into world space;
				// OverlapPointAll returns every collider at that point, so this object counts even
				// under another.
				Vector2 touchPos = Camera.main.ScreenToWorldPoint(this.inputManager.GetTouchPos(0));

				Collider2D[] hit = Physics2D.OverlapPointAll(touchPos);

                foreach (var each in hit)
                {
                    //---このオブジェクトに当たっている場合.
                    if (each.gameObject == this.gameObject)
                    {
                        return true;
                    }
                }

                return false;
			}

			//---UGUIの判定.
            if (isUseUGUI)
            {
				PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = this.inputManager.GetTouchPos(0);

				var objects = new List<RaycastResult>();
				// RaycastAll collects every UI hit under the pointer, so this object matches even
				// when drawn behind another.
				EventSystem.current.RaycastAll(pointer, objects);

				foreach (var obj in objects)
                {
					//---このオブジェクトに当たっている場合.
                    if (obj.gameObject == this.gameObject)
                    {
						return true;
					}
				}
                
                return false;
			}

			//---3Dの判定.
            if (this.eventCamera == null)
            {
				return false;
			}
			Ray ray = this.eventCamera.ScreenPointToRay(this.inputManager.GetTouchPos(0));		//カメラからタッチ位置にRayを飛ばす

			RaycastHit hitInfo;
			// Physics.Raycast reports only the nearest collider, so a 3D object behind another one
			// does not register.
			if (Physics.Raycast(ray, out hitInfo) && null != hitInfo.transform.gameObject
				&& hitInfo.transform.gameObject == this.gameObject)
            {
				return true;
			}

			return false;
		}

		/// <summary>
		/// ロックをセットする.
		/// </summary>
		public virtual void SetLock(bool isLock)
		{
			// Marks Start as done so that Start does not reset a lock set before it ran.
			if (!isStarted)
			{
				isStarted = true;
			}

			lockFlag = isLock;
		}

		protected virtual void OnClickDown()
        {
		}

		protected virtual void OnClicking()
        {
		}

		protected virtual void OnClickUp()
        {
		}

		protected virtual void OnPointerEnter()
        {
		}

		protected virtual void OnPointerExit()
        {
		}

		/// <summary>
		/// 各アクションが完了したとき.
		/// </summary>
		protected virtual void ActionDone()
		{
		}
	}
}
