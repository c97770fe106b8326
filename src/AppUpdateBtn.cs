/*
 * A menu button that opens an external app detail page through Application.OpenURL when a click is
 * reported in its per-frame update.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class AppUpdateBtn : UGUIMenuButton {

    protected override void Update()
	{
		base.Update ();
        if (ClickAction())
        {
            // Rakuten Application
            Application.OpenURL("https://apps.rakuten.co.jp/detail/?appId=1230");
		}
	}

}
