/*
 * Defines two home-screen buttons. HomeManeuversButton finds its balloon child objects by path on
 * first use, then shows and animates them in SetLockInfo. HomeSallyButton caches three tank images
 * the same way. It writes overlayColor to the overlay image after each base Update, FixedUpdate
 * and color change, so whatever the base call sets, the overlay ends with overlayColor.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using UnityEngine.UI;




	//------------------------------作戦ボタン

	public class HomeManeuversButton : HomeButtonWithHexAnimation
	{
		public enum LockInfo
		{
			None,
			Tutorial,//チュートリアル中は使えない
			FewLv,//レベルが足りないので使えない

		}

		private GameObject lockObject;
		private Text balloonLabel;
		private Animator animBalloon;

		public GameObject LockObject
		{
			get
			{
				// Unity's bool check also treats a destroyed object as missing, so the child is
				// looked up again.
				if (!lockObject)
				{
					lockObject = transform.Find("baloon").gameObject;
				}
	
				return lockObject;
			}
		}

		public Text BalloonLabel
		{
			get
			{
				if (!balloonLabel)
				{
					balloonLabel = transform.Find("baloon/label").GetComponent<Text>();
				}

				return balloonLabel;
			}
		}

		public Animator AnimBalloon
		{
			get
			{
				if (!animBalloon)
				{
					animBalloon = transform.Find("baloon").GetComponent<Animator>();
				}
				
				return animBalloon;
			}
		}

		//ロック状態を設定する
		public void SetLockInfo( LockInfo lockInfo = LockInfo.None )
		{
			LockObject.SetActive(true);
			// Plays the state named Action, the same name HMDefine.HashIDBaloonAnim hashes.
			AnimBalloon.Play("Action");
		}
	}


	//-----------------------------急行ボタン
	/// <summary>
	/// ホーム用出撃ボタン
	/// </summary>
	public class HomeSallyButton : UGUIMenuButton
	{
		private Image imgTankIcon;
		private Image imgTankOverlay;
		private Image imgTankOverlayBlink;

		private Image TankIcon
		{
			get
			{
				if (imgTankIcon == null)
					imgTankIcon = transform.FindChild("imgTankIcon").GetComponent<Image>();

				return imgTankIcon;
			}
		}

		public Image TankOverlaySprite
		{
			get
			{
				if (imgTankOverlay == null)
					imgTankOverlay = transform.FindChild("imgTankIconOverlay").GetComponent<Image>();

				return imgTankOverlay;
			}
		}

		private Image TankOverlayBlink
		{
			get
			{
				if (imgTankOverlayBlink == null)
					imgTankOverlayBlink = transform.FindChild("imgTankOverlayBlink").GetComponent<Image>();

				return imgTankOverlayBlink;
			}
		}

		public override void Prepare()
		{
			// Set before base.Prepare, unlike the other overrides, which set it after their base
			// call.
			TankOverlaySprite.color = overlayColor;

			base.Prepare();
		}

		protected override void Update()
		{
			base.Update();
			TankOverlaySprite.color = overlayColor;
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();
			TankOverlaySprite.color = overlayColor;
		}

		protected override void ChangeColorWithState()
		{
			base.ChangeColorWithState();
			TankOverlaySprite.color = overlayColor;
		}

		/// <summary>
		///	有効状態の設定
		/// </summary>
		protected override void SetIsEnable()
		{
			base.SetIsEnable();

			// The label and tank icon share one color pair, while the blink image is switched on
			// or off instead of recolored.
			Label.color = isEnable ? defaultColor : disableColor;
			TankIcon.color = isEnable ? defaultColor : disableColor;
			TankOverlayBlink.enabled = isEnable;
		}
	}
