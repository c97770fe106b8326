/*
 * Returns from the repair line screen to HomeView. A click on the attached UGUIMenuButton asks the
 * SceneLoader singleton to load HomeView with a slide-right switch, and Start disables the button
 * while RepairLineView's tutorial flag is set.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;

public class RLGUIBackHomeBtn : MonoBehaviour
{
		private UGUIMenuButton refBackBtn;
		private RepairLineView refLineView;


		private UGUIMenuButton BackBtn
		{
				get
				{
						if (refBackBtn == null)
						{
								refBackBtn = GetComponent<UGUIMenuButton>();
						}
						return refBackBtn;
				}
		}
		private RepairLineView LineView
		{
				get
				{
						if (refLineView == null)
						{
								refLineView = GameObject.Find("MainCamera").gameObject.GetComponent<RepairLineView>();
						}
						return refLineView;
				}
		}

		// Use this for initialization
		void Start ()
		{
				// The flag is checked only once here, so clearing tutorialFlag later does not
				// re-enable the button.
				if (LineView.tutorialFlag)
				{
						BackBtn.IsEnable = false;
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (BackBtn.ClickAction())
				{
						SingletonMonoBehaviour<SceneLoader>.Instance.LoadNextScene("HomeView", SceneLoader.SwitchType.SlideRight, 0.1f);
				}
		}
}
