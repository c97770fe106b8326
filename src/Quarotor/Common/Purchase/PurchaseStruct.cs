/*
 * Request and response parameter shapes for the server purchase calls Start, Update, Finish and
 * Resume. A Start request sends sku, price and cc, and its response returns tkn, which the Update
 * and Finish requests carry back; Update also sends payid and extreceipt. The Start, Update and
 * Finish responses each pair api_res with purchase_res, while Resume sends sku and payid and gets
 * back tkn with is_gave.
 */
using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.Network;
using Quarotor.Foundation;

namespace Quarotor.Common.Purchase
{
#region PurchaseStart
public class PurchaseStartReqParam
{
    public string sku = null;
    public decimal price = 0.0M;
    public string cc = null;
}

public class PurchaseStartResParam
{
    public Api_Res api_res { set; get; }
    public Purchase_Res purchase_res { set; get; }
    public string tkn { set; get; }
}
#endregion

#region PurchaseUpdate
public class PurchaseUpdateReqParam
{
    public string tkn = null;
    public string payid = null;
    public string extreceipt = null;
}

public class PurchaseUpdateResParam
{
    public Api_Res api_res { set; get; }
    public Purchase_Res purchase_res { set; get; }
}
#endregion

#region PurchaseFinish
public class PurchaseFinishReqParam
{
    public string tkn = null;
}

public class PurchaseFinishResParam
{
    public Api_Res api_res { set; get; }
    public Purchase_Res purchase_res { set; get; }
}
#endregion

#region PurchaseResume
// リトライRequeststruct
public class PurchaseResumeReqParam
{
    public string sku { set; get; }
    public string payid { set; get; }
}

// リトライResponsestruct
public class PurchaseResumeResParam
{
    // Start返却時パラメータと同等
    public string tkn { set; get; }
    public bool is_gave { set; get; }
}
#endregion
}
