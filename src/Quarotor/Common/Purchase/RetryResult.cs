/*
 * Reports one retry outcome: an item name, whether to notify the user, and the RetryState.
 */
using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using LitJson;

namespace Quarotor.Common.Purchase
{
public class RetryResult
{
    public string itemName;
    public bool needNotice;
    public PurchaseVMDef.RetryState state;
}
}
