/*
 * Shows how much virtual money the player holds, split into free, paid and current totals. Start
 * wires the close button and runs a coroutine that posts a VMInfo request, locks clicks until the
 * network manager reports Finish, then fills the three labels from the response. Closing plays a
 * hide animation, and the hide-finished override reports act 0 to any callback before destroying
 * the popup.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Quarotor.Common.Attribute;
using static Quarotor.Common.Network.WWWDef;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Shop;

public class CheckVMOwnPopup : BasePopup
{
    [SerializeField]
    private Text txtFree;

    [SerializeField]
    private Text txtPaid;

    [SerializeField]
    private Text txtSum;

    [SerializeField]
    private UGUIMenuButton btnClose;

    private void Start()
    {
        btnClose.onClick = OnClick;

        StartCoroutine(WaitForCheckOwnVmoney());
    }

    IEnumerator WaitForCheckOwnVmoney()
    {
        netManager.PostRequest(APIType.VMInfo);

        // Clicks are unlocked before the result is inspected, so they are unlocked on success,
        // timeout and server error alike.
        LockClick();
        while (netManager.WWWState != WWWState.Finish)
        {
            yield return null;
        }
        UnlockClick();

        switch (netManager.Result)
        {
            case Result.Success:
                {
                    string jsonStr = netManager.GetReponsJSON();
                    VMOwnRes res = JsonUtil.Deserialize<VMOwnRes>(jsonStr);

                    txtFree.text = res.vm_free.ToString();
                    txtPaid.text = res.vm_paid.ToString();
                    txtSum.text = res.vm_now.ToString();
                }
                break;
            // On timeout or server error the labels keep the prefab's text.
            case Result.TimeOut:
                break;
            case Result.SurverError:
                break;
        }
    }

    void OnClick(ClickableObj clickable)
    {
        GetComponent<Animator>().Play("HidePopup");
    }

    protected override void FinishHideAnimProcess()
    {
        // The callback runs before Destroy so the receiver can react while this object still
        // exists.
        if (PopUpActCallBack != null)
        {
            PopUpActCallBack(0);
        }

        Destroy(gameObject);
    }
}
