/*
 * A page-number button for the pager. Setting PageNo writes the number into Label, and
 * rectTransform caches this object's transform cast to RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Common.GUI
{
	public class PagerItemButton : UGUIMenuButton
	{
		RectTransform refRectTransform;

		public RectTransform rectTransform
		{
			get
			{
				if (refRectTransform == null) { refRectTransform = (RectTransform)transform; }
				return refRectTransform;
			}
		}

		private int pageNo;
		public int PageNo
		{
			get { return pageNo; }
			set {
				pageNo = value;
				if (Label != null) { Label.text = pageNo.ToString(); }
			}
		}
	}
}
