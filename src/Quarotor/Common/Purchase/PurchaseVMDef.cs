/*
 * Shared constants for the purchase flow: server status codes, a retry timeout, debug
 * error-injection modes, retry dialog texts, retry outcomes and transaction stages, plus helpers
 * that derive store SKU bases and a Google Play public key from the app bundle identifier.
 */
namespace Quarotor.Common.Purchase
{
public class PurchaseVMDef
{
    #region PurchaseAPI
    public const string PurchaseObjName = "PurchaseVM";

    // Server Info
    public const int PurchaseAPIStatOK = 200;
    public const int PurchaseAPIStatUnknown = 400;  // Unknownの場合、ネットワークエラー含めてリトライ
    public const int PurchaseAPIStatNG = 500;

    public const float RetryTimeout = 60;

    // Debug
    public enum ErrorTestMode
    {
        None,
        ErrorTestStartFailed,
        ErrorTestReceivedProcessPurchaseFailed,
        ErrorTestUpdateFailed,
        ErrorTestFinishFailed,
        ErrorTestResumeFailed,

        /// <summary>
        /// Count is not a mode; its value, 6, equals the number of modes before it.
        /// </summary>
        Count,
    }
    #endregion

    #region Retry
    public const string RestoreTitle = "確認";
    public const string RestoreMessage = "購入が完了していない陸貨があります。\nリトライします。";
    public const string RestoredTitle = "完了";
    /// <summary>
    /// {0} is a format slot, so this text needs string formatting with one argument.
    /// </summary>
    public const string RestoredMessage = "{0}\nが追加されました。";
    public const string RestoreErrorTitle = "エラー";
    public const string RestoreErrorMessage = "陸貨購入のリトライに失敗しました。\n恐れ入りますが、時間をおいてから\n再度お試しください。";

    public enum RetryState
    {
        None,
        Success,
        TimeOut,
        ErrorOnUpdate,
        ErrorOnFinish,
    }
    #endregion

    #region TransactionState
    /// <summary>
    /// Explicit values order the stages, so a later stage compares greater: Start 0 up to Consumed
    /// 3.
    /// </summary>
    public enum TransactionState
    {
        Start = 0,
        Purchased = 1,
        ReceiptVerified = 2,
        Consumed = 3,
    }
    #endregion

    #region SKU ID
    public static string GetGoogleSKUIDBase()
    {
        return UnityEngine.Application.bundleIdentifier;
    }

    public static string GetAppleSKUBase()
    {
        var bundleName = UnityEngine.Application.bundleIdentifier;
        // Hyphens become underscores, e.g. com.example.my-app yields com.example.my_app; the
        // Google base keeps the identifier unchanged.
        bundleName = bundleName.Replace("-", "_");
        return bundleName;
    }

    public static string GetGooglePlayPublicKey()
    {
        // Identifiers starting with the prefix checked here get their own key; every other bundle
        // identifier gets the default key.
        if ( UnityEngine.Application.bundleIdentifier.StartsWith("jp.co.valvilia") ) {
            return "YOUR_PARTNER_GOOGLE_PLAY_PUBLIC_KEY";
        }
        return "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    }
    #endregion
}
}
