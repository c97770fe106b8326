/*
 * Receipt data holders: IAPReceiptJSON keeps a store name, transaction ID and payload;
 * IAPStoreReceipt records one consumable purchase as sku, token, payID and payload plus an
 * isGranted flag, and its constructor starts every string empty and the flag false.
 */
using System;
using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using LitJson;

namespace Quarotor.Common.Purchase
{
public class IAPReceiptJSON
{
    public string Store;

    // iOS
    public string TransactionID;
    public string Payload;
}

// 消費アイテムの購入情報
[System.Serializable]
public class IAPStoreReceipt
{
    public string sku;
    public string token;
    public string payID;
    public string payload; // iOSの場合はinAppのreceipt(Base64)
    public bool isGranted;

    public IAPStoreReceipt()
    {
        sku = string.Empty;
        token = string.Empty;
        payID = string.Empty;
        payload = string.Empty;
        isGranted = false;
    }
}
}
