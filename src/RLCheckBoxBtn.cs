/*
 * A checkbox for the fast-repair option. Start compares the held rapidrepair item count, read from
 * RepairLineView's JSON, with what the current tab needs and disables the button when there are
 * too few. Update flips isCheck on each click and shows or hides the tick image and the sibling
 * FastPanel image together.
 */
using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using UnityEngine.UI;

public class RLCheckBoxBtn : MonoBehaviour
{
	#region refcomponents
		/// <summary>
		/// Each reference below is looked up on first access and then cached; a destroyed component
		/// compares equal to null in Unity, so its lookup runs again.
		/// </summary>
		private UGUIMenuButton refCheckBtn;
		private Image refCheckImage;
		private Image refPanelImage;
		private RepairLineView refLineView;
		private Image refMyImage;
	#endregion
	#region getcomponents
		public UGUIMenuButton CheckBtn
		{
				get
				{
						if (refCheckBtn == null)
						{
								refCheckBtn = GetComponent<UGUIMenuButton>();
						}
						return refCheckBtn;
				}
		}
		private Image CheckImage
		{
				get
				{
						if (refCheckImage == null)
						{
								refCheckImage = transform.FindChild("CheckImage").gameObject.GetComponent<Image>();
						}
						return refCheckImage;
				}
		}
		private Image PanelImage
		{
				get
				{
						if (refPanelImage == null)
						{
								// FastPanel is a sibling under the same parent, not a child; if it
								// is absent, FindChild returns null and .gameObject throws.
								refPanelImage = transform.parent.FindChild("FastPanel").gameObject.GetComponent<Image>();
						}
						return refPanelImage;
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
		public Image MyImage
		{
				get
				{
						if (refMyImage == null)
						{
								refMyImage = GetComponent<Image>();
						}
						return refMyImage;
				}
		}
	#endregion

		// Use this for initialization; RepairLineView runs it again when the item count changes.
		public void Start ()
		{
				RLJSON tmpJSON = LineView.ReadWriteJSON();
				if (tmpJSON.repair_info.items.rapidrepair <= 0)
				{
						CheckBtn.IsUsed = true;
						CheckBtn.IsEnable = false;
				}
				switch (LineView.currentTabNo)
				{
						case RLDefine.SwitchTabNumRepair:
								if (tmpJSON.repair_info.items.rapidrepair <= 0)
								{
										CheckBtn.IsUsed = true;
										CheckBtn.IsEnable = false;
								}
								break;
						case RLDefine.SwitchTabNumRevival:
								// Revival needs rev.need items at once: with 2 held and need 3 the
								// box is disabled, with 3 held it stays usable.
								if (tmpJSON.repair_info.items.rapidrepair < tmpJSON.rev.need)
								{
										CheckBtn.IsUsed = true;
										CheckBtn.IsEnable = false;
								}
								break;
				}
				// A box that can no longer be used is unticked, as on a fresh visit.
				if (CheckBtn.IsUsed && isCheck)
				{
						isCheck = false;
						CheckImage.enabled = false;
						PanelImage.enabled = false;
				}
	
				// Start and Update both reset this image to fully transparent, so only the child
				// images show.
				MyImage.color = new Color (0f, 0f, 0f, 0f);
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (CheckBtn.ClickAction())
				{
						isCheck = !isCheck;
						CheckImage.enabled = isCheck;
						PanelImage.enabled = isCheck;
				}
				MyImage.color = new Color (0f, 0f, 0f, 0f);
		}
	/// <summary>
	/// Start only ever sets IsUsed true and IsEnable false, and never restores them.
	/// </summary>
	public bool isCheck;
}
