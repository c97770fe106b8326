/*
 * Sells virtual money through Unity IAP while a game server tracks each purchase with a token. A
 * purchase runs as a chain: StartPurchase asks the server for a token, the store purchase follows,
 * ProcessPurchase hands the receipt to UpdatePurchase, and FinishPurchase closes it on the server
 * before the store purchase is confirmed. State shared across these steps lives in fields:
 * paymentPhase, transactionToken, purchasedProduct, selectedItem, and a per-sku receipt dictionary
 * persisted through AppData. A purchase cut short can be resent later through CheckReceipt. SetUp
 * must run and store initialization must succeed before purchases work, and outcomes are reported
 * through the onPurchaseResult delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.Purchasing;
using Quarotor.Foundation;

namespace Quarotor.Common.Purchase
{
    /// <summary>
    /// Singleton component that also receives Unity IAP callbacks as the IStoreListener passed to
    /// UnityPurchasing.Initialize.
    /// </summary>
    public class PurchaseVirtualMoney : SingletonMonoBehaviour<PurchaseVirtualMoney>,IStoreListener
    {
        /// <summary>
        /// Receives an error result from QuitTransaction, the final result from WaitForFinish, or
        /// one summary result at the end of a retry run.
        /// </summary>
        public delegate void OnPurchaseResult(ResultPayment result);

        /// <summary>
        /// Display name of the sku most recently parsed in ParseIAPEventArgs, looked up through
        /// vmDict.
        /// </summary>
        private string lastItemName = string.Empty;

        /// <summary>
        /// Server token from the PurchaseStart response. ProcessPurchase treats an empty token as
        /// "no purchase in progress", and FinishPurchase sends it to the server.
        /// </summary>
        private string transactionToken;

        /// <summary>
        /// Store product being processed. It is taken from the ProcessPurchase event in a normal
        /// purchase, or found by transaction id in StartRetry, where it can be null.
        /// </summary>
        private Product purchasedProduct;

        /// <summary>
        /// Item set in StartPurchase before the server request. WaitForStart reads its sku to save
        /// the token receipt and to start the store purchase.
        /// </summary>
        private StoreItem selectedItem;

        private IStoreController storeController;

        private IExtensionProvider extensionProvider;

        /// <summary>
        /// Maps sku to display name and is rebuilt by SetUp. Lookups in ParseIAPEventArgs and
        /// AddRetryResult throw for any sku not in the last vmList.
        /// </summary>
        private Dictionary<string, string> vmDict = new Dictionary<string, string>();

        private WWWManager netManager;

        /// <summary>
        /// Invoked with true on successful initialization, or with false on failure, after which it
        /// is cleared.
        /// </summary>
        private Action<bool> setupCallback;

		/// <summary>
		/// Set to Init by SetUp, Update after the server accepts a start, Retry while resending,
		/// and Start after any QuitTransaction.
		/// </summary>
		private ResultPayment.Phase paymentPhase;

        /// <summary>
        /// Handle of the most recently started network-wait coroutine; CancelRetry stops it.
        /// </summary>
        private Coroutine coroutine;

        /// <summary>
        /// Same dictionary object as AppData's savedata, written to disk whenever an entry is saved
        /// or removed. With one entry per sku, a new purchase of a sku replaces its older receipt.
        /// </summary>
        private Dictionary<string, IAPStoreReceipt> savedReceiptDict;
        /// <summary>
        /// One entry per receipt handled during a retry run, filled by AddRetryResult and cleared
        /// by CheckReceipt.
        /// </summary>
        private List<RetryResult> retryResultList = new List<RetryResult>();

		/// <summary>
		/// Debug switch that makes a chosen step fail on purpose; cycled by ChangeTestMode.
		/// </summary>
		private PurchaseVMDef.ErrorTestMode errorTestMode;

        /// <summary>
        /// Read by callers after a result to name the item involved.
        /// </summary>
        public string LastItemName
        {
            get
            {
                return lastItemName;
            }
        }

        /// <summary>
        /// Read after the retry summary callback to see each receipt's outcome.
        /// </summary>
        public List<RetryResult> RetryResultList
        {
            get
            {
                return retryResultList;
            }
        }

        /// <summary>
        /// Lets callers check for the singleton without creating it.
        /// </summary>
        public static bool IsCreated()
        {
            return PurchaseVirtualMoney.instance != null;
        }

        /// <summary>
        /// Returns the existing singleton, or instantiates the manager prefab from Resources; Awake
        /// then removes any copy that is not the registered Instance.
        /// </summary>
        public static PurchaseVirtualMoney CreateInstance()
        {
            if (PurchaseVirtualMoney.instance != null)
            {
                return PurchaseVirtualMoney.instance;
            }
            PurchaseVirtualMoney original = Resources.Load<PurchaseVirtualMoney>("Prefabs/Common/Mobile/PurchaseVMManager");
            return UnityEngine.Object.Instantiate<PurchaseVirtualMoney>(original);
        }

        /// <summary>
        /// Caches WWWManager on first use. It counts as ready only in the Ready or Finish state,
        /// which keeps two requests from sharing the manager.
        /// </summary>
        protected bool IsReadyWWW
        {
            get
            {
                if (this.netManager == null)
                {
                    this.netManager = (Quarotor.Foundation.SingletonMonoBehaviour<WWWManager>.Instance);
                }
                return this.netManager != null && (this.netManager.WWWState == WWWDef.WWWState.Ready || this.netManager.WWWState == WWWDef.WWWState.Finish);
            }
        }

		/// <summary>
		/// Fixed to GooglePlay, so the market check in SetUp always passes.
		/// </summary>
		public WWWDef.MarketType TargetMarket
		{
			get
			{
				return WWWDef.MarketType.GooglePlay;
			}
		}

		private PurchaseVirtualMoney.OnPurchaseResult delegateOnPurchaseResult;
		/// <summary>
		/// Plain accessor over the backing delegate. StartPurchase and CheckReceipt overwrite it,
		/// so only the latest caller gets results.
		/// </summary>
		public PurchaseVirtualMoney.OnPurchaseResult onPurchaseResult
		{
			get
			{
				return this.delegateOnPurchaseResult;
			}
			set
			{
				this.delegateOnPurchaseResult = value;
			}
		}

        /// <summary>
        /// Both are assigned together in OnInitialized, so either being null means the store is not
        /// usable yet.
        /// </summary>
        private bool IsInitialized
        {
            get
            {
                return this.storeController != null && this.extensionProvider != null;
            }
        }

        /// <summary>
        /// Adds a network reachability check to initialization. StartPurchase, HasRetryProduct,
        /// HasReceipt and HasUnGrantedProduct all return early when it is false.
        /// </summary>
        public bool IsAvailable
		{
			get
			{
                var result = IsInitialized;
                result &= (Application.internetReachability != NetworkReachability.NotReachable);
				return result;
			}
		}

        /// <summary>
        /// Returns a user-facing message for the first failing condition, store connection before
        /// network, or null when purchasing can proceed.
        /// </summary>
        public string CheckStoreError()
        {
            if (!IsInitialized)
            {
                return "ストアとの接続に失敗しました";
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return "ネットワーク接続がありません";
            }
            return null;
        }

        /// <summary>
        /// Destroys any copy that is not the singleton Instance, and keeps the real one alive
        /// across scene loads.
        /// </summary>
        void Awake()
        {
            if(this != PurchaseVirtualMoney.Instance)
            {
                Destroy(this.gameObject);
                return;
            }

            DontDestroyOnLoad(this.gameObject);
            this.gameObject.name = "PurchaseVM";

            // Hides the debug buttons at startup.
            CheckDebugButton();
        }

		/// <summary>
		/// Must run before any purchase. It binds the persisted receipts, rebuilds the sku map, and
		/// starts store initialization; a duplicate sku in vmList makes vmDict.Add throw.
		/// </summary>
		public void SetUp(VMList vmList,Action<bool> callback)
		{
			switch (this.TargetMarket)
			{
				case WWWDef.MarketType.AppStore:
				case WWWDef.MarketType.GooglePlay:
					break;
				default:
					UnityEngine.Object.Destroy(this.gameObject);
					return;
			}

            // Shares the savedata dictionary by reference, so in-memory changes and AppData.Save
            // write the same object.
            savedReceiptDict = AppData.Instance.savedata.savedReceiptDict;
            setupCallback = callback;
			paymentPhase = ResultPayment.Phase.Init;

			vmDict = new Dictionary<string, string>();
			// idList collects the skus in list order for product registration.
			string[] idList = new string[vmList.vmoney.Count];
			for (int i = 0; i < idList.Length; i++) {
                idList [i] = vmList.vmoney [i].sku;
                vmDict.Add(vmList.vmoney[i].sku, vmList.vmoney[i].name);
			}

			InitializePurchasing(idList);
		}

		/// <summary>
		/// Once initialized it returns at once, so a later SetUp refreshes vmDict and the callback
		/// but not the registered product set.
		/// </summary>
		private void InitializePurchasing(string[] itemIDs)
		{
            DebugEx.Log("購入機能初期化");
            if (IsInitialized)
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			var googlePlay = builder.Configure<IGooglePlayConfiguration>();
			// The public key lets Unity IAP check Google Play receipt signatures locally; a
			// mismatch surfaces as SignatureInvalid in OnPurchaseFailed.
			googlePlay.SetPublicKey(PurchaseVMDef.GetGooglePlayPublicKey());

			foreach(string itemID in itemIDs)
			{
                // Registers each sku as a consumable whose store id is the platform base, a dot,
                // then the sku; sku "gem100" becomes the Google base followed by ".gem100".
                builder.AddProduct(itemID, ProductType.Consumable, new IDs
				{
					{ PurchaseVMDef.GetGoogleSKUIDBase() + "." + itemID, GooglePlay.Name },
					{ PurchaseVMDef.GetAppleSKUBase() + "." + itemID, AppleAppStore.Name }
				});
			}

			// Asynchronous; the outcome arrives later in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
        }

        #region IStoreListener
        /// <summary>
        /// Stores the controller and extensions, which makes IsInitialized true, then reports
        /// success to the setup callback.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            DebugEx.Log(this.GetType().Name + ": Initialized.");
            this.storeController = controller;
            this.extensionProvider = extensions;
            if (setupCallback != null)
            {
                setupCallback(true);
            }
        }

		/// <summary>
		/// Maps the failure reason to a purchase status, reports it to any current purchase
		/// delegate, then reports false to the setup callback.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
        {
            DebugEx.Log("OnInitializeFailed:" + error);
            switch (error)
            {
                case InitializationFailureReason.PurchasingUnavailable:
                    QuitTransaction(PurchaseResultStat.BillingUnavailable);
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    QuitTransaction(PurchaseResultStat.BillingItemUnavailable);
                    break;
                case InitializationFailureReason.AppNotKnown:
                default:
                    QuitTransaction(PurchaseResultStat.InitBillingFail);
                    break;
            }

            if (setupCallback != null)
            {
                setupCallback(false);
                setupCallback = null;
            }
        }

		/// <summary>
		/// Public entry for a purchase. The delegate is stored first so even the early refusals
		/// reach the caller. A purchase is refused while any saved receipt still needs resending;
		/// CheckReceipt must clear those first.
		/// </summary>
		public void StartPurchase(StoreItem item, OnPurchaseResult onResult)
		{
			this.onPurchaseResult = onResult;
            if (!IsAvailable)
            {
				DebugEx.Log("StartPurchase: Store is not available.");
                QuitTransaction(PurchaseResultStat.InitBillingFail);
                return;
            }

            if (HasRetryProduct())
            {
                QuitTransaction(PurchaseResultStat.ConsumeFail);
                return;
            }

            this.StartPurchase(item);
		}

        /// <summary>
        /// Asks the store to buy a registered product, passing the server token as the purchase
        /// payload. A missing or unavailable product, or an uninitialized store, is only logged.
        /// </summary>
        void BuyProductID(string productId,string token)
        {
            if (IsInitialized)
            {
                Product product = storeController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    DebugEx.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    storeController.InitiatePurchase(product, token);
                }
                else
                {
                    DebugEx.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    DebugEx.Log("Failed Product ID:" + productId);
                }
            }
            else
            {
                DebugEx.Log("BuyProductID FAIL. Not initialized.");
            }
        }

		/// <summary>
		/// Maps the store failure reason to a status and reports it. It then deletes the saved
		/// receipt for the sku, dropping the token-only entry saved in WaitForStart.
		/// </summary>
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
            DebugEx.Log("OnPurchaseFailed:" + p.ToString());
			switch (p) {
				case PurchaseFailureReason.PurchasingUnavailable:
                    QuitTransaction(PurchaseResultStat.BillingUnavailable);
				    break;
				case PurchaseFailureReason.ExistingPurchasePending:
                    QuitTransaction(PurchaseResultStat.BillingItemAlreadyOwned);
				    break;
				case PurchaseFailureReason.ProductUnavailable:
                    QuitTransaction(PurchaseResultStat.BillingItemUnavailable);
					break;
				case PurchaseFailureReason.SignatureInvalid:
                    QuitTransaction(PurchaseResultStat.QueryUnavailable);
					break;
				case PurchaseFailureReason.UserCancelled:
                    QuitTransaction(PurchaseResultStat.UserCancel);
					break;
				case PurchaseFailureReason.PaymentDeclined:
                    QuitTransaction(PurchaseResultStat.PaymentFail);
					break;
				case PurchaseFailureReason.DuplicateTransaction:
				default:
                    QuitTransaction(PurchaseResultStat.UnknownBillingError);
					break;
			}

            //LocalReceiptの消去
            RemoveStoreReceipt(i.definition.id);
        }

        /// <summary>
        /// Unity IAP calls this for new purchases and for unconfirmed ones at initialization. Every
        /// path returns Pending, so the store keeps the transaction open until ConfirmPurchase runs
        /// after the server's finish step.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Test mode: simulates a failure on receipt arrival and leaves the transaction
            // pending.
            if (this.errorTestMode == PurchaseVMDef.ErrorTestMode.ErrorTestReceivedProcessPurchaseFailed)
            {
                DebugEx.Log(this.errorTestMode.ToString());
                QuitTransaction(PurchaseResultStat.UnknownBillingError);
                return PurchaseProcessingResult.Pending;
            }

            // Phaseが存在しない場合これ以上の処理を実施しない。
            // (イコールストアで何かしらの購入処理を受けている)
            if (paymentPhase != ResultPayment.Phase.Update || string.IsNullOrEmpty (transactionToken)) {

                // Reached when no server-started purchase is waiting, such as a purchase delivered
                // at launch. The receipt is stored for a later resend instead of being sent now.
                string sku = e.purchasedProduct.definition.id;

                // A sku with no local entry gets a fresh receipt without a token before parsing,
                // because ParseIAPEventArgs indexes the dictionary directly.
                if (!savedReceiptDict.ContainsKey(e.purchasedProduct.definition.id))
                {
                    DebugEx.LogError("ローカルに存在しない商品です。sku:"+sku);
                    savedReceiptDict.Add(sku, new IAPStoreReceipt());
                    savedReceiptDict[sku].sku = sku;
                    ParseIAPEventArgs(e);
                }
                else
                {
                    ParseIAPEventArgs(e);

                    DebugEx.Log("*** 未完了のレシート通知があります ***");
                }


                // 実際購入に成功したが、なんらかの理由でFinishPurchase 処理の以前に
                // アプリケーションがクラッシュした場合 Pending を返して消し込みを行う。
                return PurchaseProcessingResult.Pending;
             }

            // purchasedProductの再取得
            this.purchasedProduct = e.purchasedProduct;

            // Saves payID and payload into the receipt that already holds the token from
            // WaitForStart, then sends them to the server.
            var receipt = ParseIAPEventArgs(e);

            DebugEx.Log("transactionID =>" + e.purchasedProduct.transactionID);

            UpdatePurchase(receipt);

            // 今回のリクエストは終了
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Fills the saved receipt for the product's sku with the store transaction id and encoded
        /// payload, persists it, and sets lastItemName. The sku must already be in both
        /// savedReceiptDict and vmDict, or the indexers throw.
        /// </summary>
        private IAPStoreReceipt ParseIAPEventArgs(PurchaseEventArgs e)
        {
            var receipt = savedReceiptDict[e.purchasedProduct.definition.id];

            receipt.payID = e.purchasedProduct.transactionID;

            var iapReceipt = JsonUtil.Deserialize<IAPReceiptJSON>(e.purchasedProduct.receipt);

            // The Payload field of Unity's receipt JSON is base64-encoded from its UTF-8 bytes;
            // the payload "abc" becomes bytes 61 62 63 and then "YWJj".
            var byteArray = System.Text.Encoding.UTF8.GetBytes(iapReceipt.Payload);
            receipt.payload = Convert.ToBase64String(byteArray);

            SaveStoreReceipt(receipt);

            lastItemName = vmDict[e.purchasedProduct.definition.id];

            return receipt;
        }

        /// <summary>
        /// Ends the current flow with an error result. During a retry an UnknownBillingError is
        /// swallowed, because each receipt's outcome goes into retryResultList and the caller gets
        /// one summary from WaitForRetryPayment.
        /// </summary>
        private void QuitTransaction(PurchaseResultStat statDetail, string message = null)
        {
            // リトライの場合はPurchaseResultを返さない。
            if (paymentPhase == ResultPayment.Phase.Retry && statDetail == PurchaseResultStat.UnknownBillingError) {
                paymentPhase = ResultPayment.Phase.Start;
                return;
            }

            // The reported phase is always Start, since it is set before the result is built.
            paymentPhase = ResultPayment.Phase.Start;

            var result = new ResultPayment();
            result.phase = this.paymentPhase;
            result.status = ResultPayment.Status.Error;
            result.statDetail = statDetail;

			if (onPurchaseResult != null) {
				onPurchaseResult (result);
			}
        }

		/// <summary>
		/// Tells the store the consumable is delivered, closing the transaction left pending by
		/// ProcessPurchase; skipped when the store is not initialized.
		/// </summary>
		private void ConfirmPurchase(Product purchasedItem){
			DebugEx.Log ("called ConfirmPurchase");
            if (IsInitialized)
            {
                storeController.ConfirmPendingPurchase(purchasedItem);
            }
        }

        #endregion

        /// <summary>
        /// Replaces any entry with the same sku before adding, because Dictionary.Add throws on a
        /// duplicate key. It then writes the whole dictionary back to savedata and saves.
        /// </summary>
        private void SaveStoreReceipt (IAPStoreReceipt receipt){
			DebugEx.Log ("SaveStoreReceipt Called");

            //既存の処理を消去する
            if (savedReceiptDict.ContainsKey(receipt.sku))
            {
                savedReceiptDict.Remove(receipt.sku);
            }
            savedReceiptDict.Add(receipt.sku, receipt);

            var appData = AppData.instance;
            appData.savedata.savedReceiptDict = savedReceiptDict;
			appData.Save ();
		}

        /// <summary>
        /// Removes a sku's receipt and saves. An absent sku only logs a warning.
        /// </summary>
        private void RemoveStoreReceipt (string sku)
        {
            DebugEx.Log("RemoveStoreReceipt Called");
            if (!savedReceiptDict.ContainsKey(sku))
            {
                DebugEx.LogWarning("sku " + sku + " not include.");
                return;
            }
            savedReceiptDict.Remove(sku);

			var appData = AppData.Instance;
			appData.savedata.savedReceiptDict = savedReceiptDict;
			appData.Save ();

            DebugEx.Log("sku "+ sku + "has removed.");
        }

		#region RequestWWW

		/// <summary>
		/// First network step: sends the sku with the store's localized price and currency code to
		/// the server. item.sku must be a product id registered in InitializePurchasing.
		/// </summary>
		private bool StartPurchase (StoreItem item)
		{
			DebugEx.Log ("StartPurchase Called");

			// Test mode: fails before contacting the server.
			if (this.errorTestMode == PurchaseVMDef.ErrorTestMode.ErrorTestStartFailed) {
				DebugEx.Log (this.errorTestMode.ToString());
				QuitTransaction (PurchaseResultStat.UnknownBillingError);
				return false;
			}

            if (IsReadyWWW)
            {
                selectedItem = item;

                PurchaseStartReqParam param = new PurchaseStartReqParam();

                param.sku = item.sku;

                var product = storeController.products.WithID(item.sku);
                param.price = product.metadata.localizedPrice;
                param.cc = product.metadata.isoCurrencyCode;

                DebugEx.Log("sku => " + param.sku + ", price => " + param.price + ", cc => " + param.cc);

                // A false return means nothing was sent, so control falls through to the error
                // report.
                if (netManager.PostRequest<PurchaseStartReqParam>(Quarotor.Common.Network.WWWDef.APIType.PurchaseStart, param))
                {
                    // The coroutine polls WWWManager until the response is in and decides the next
                    // step.
                    coroutine = StartCoroutine (WaitForStart(netManager));
                    return true;
                }
            }

			QuitTransaction(PurchaseResultStat.UnknownBillingError);
			return false;

        }

        /// <summary>
        /// Second network step: sends the receipt's token, store transaction id and base64 payload.
        /// During a retry, failure to send also records ErrorOnUpdate for this receipt.
        /// </summary>
        private bool UpdatePurchase (IAPStoreReceipt receipt)
        {
			DebugEx.Log ("UpdatePurchase Called");

			if (this.errorTestMode == PurchaseVMDef.ErrorTestMode.ErrorTestUpdateFailed) {
				DebugEx.Log (this.errorTestMode.ToString());
				if (paymentPhase == ResultPayment.Phase.Retry) {
					AddRetryResult (receipt, PurchaseVMDef.RetryState.ErrorOnUpdate);
				}
				QuitTransaction (PurchaseResultStat.UnknownBillingError);
				return false;
			}

            if (IsReadyWWW)
            {
                PurchaseUpdateReqParam param = new PurchaseUpdateReqParam();

                param.tkn = receipt.token;
                param.payid = receipt.payID;
                param.extreceipt = receipt.payload;

                if (netManager.PostRequest<PurchaseUpdateReqParam>(Quarotor.Common.Network.WWWDef.APIType.PurchaseUpdate, param))
                {
                    coroutine = StartCoroutine(WaitForUpdate(netManager));
                    return true;
                }
            }

			if (paymentPhase == ResultPayment.Phase.Retry) {
				AddRetryResult (receipt, PurchaseVMDef.RetryState.ErrorOnUpdate);
			}

			QuitTransaction (PurchaseResultStat.UnknownBillingError);
			return false;
        }

        /// <summary>
        /// Last network step: sends only transactionToken. In a retry, StartRetry copies the
        /// receipt's token into that field first.
        /// </summary>
        private bool FinishPurchase()
        {
			DebugEx.Log ("FinishPurchase Called");

			if (this.errorTestMode == PurchaseVMDef.ErrorTestMode.ErrorTestFinishFailed) {
				DebugEx.Log (this.errorTestMode.ToString());
				QuitTransaction (PurchaseResultStat.UnknownBillingError);
				return false;
			}

			if (IsReadyWWW) {
				PurchaseFinishReqParam param = new PurchaseFinishReqParam ();

				param.tkn = transactionToken;

				if (netManager.PostRequest<PurchaseFinishReqParam> (Quarotor.Common.Network.WWWDef.APIType.PurchaseFinish, param)) {
					coroutine = StartCoroutine (WaitForFinish (netManager));
					return true;
				}
			}

			QuitTransaction (PurchaseResultStat.UnknownBillingError);
			return false;

        }
		#endregion

        /// <summary>
        /// Waits for the PurchaseStart response. Success requires a non-empty sku and token and
        /// stat 200; the phase then moves to Update, a token-only receipt is saved, and the store
        /// purchase begins. Every other path ends in QuitTransaction with UnknownBillingError.
        /// </summary>
        IEnumerator WaitForStart(WWWManager wwwManager)
        {
            DebugEx.Log("called WaitForStart()");
			var result = new ResultPayment();
			result.status = ResultPayment.Status.Success;

            // Yields one frame at a time until the request reaches Finish.
            while (wwwManager.WWWState != WWWDef.WWWState.Finish)
            {
                yield return null;

            }

			switch (wwwManager.Result)
			{
				case WWWDef.Result.Success:
					{
                        string jsonStr = wwwManager.GetReponsJSON ();
                        try
                        {
							// 正常にPOST通信ができた場合

                            PurchaseStartResParam res = JsonUtil.Deserialize<PurchaseStartResParam>(jsonStr);


                            transactionToken = res.tkn;

                            DebugEx.Log("WaitForStart: tkn => " + res.tkn);

                            // An empty sku or token skips the status check and falls through to
                            // the error report.
                            if (!string.IsNullOrEmpty(this.selectedItem.sku) && !string.IsNullOrEmpty(transactionToken))
                            {
                                switch (res.purchase_res.stat)
                                {
                                    case 200:
                                        { // 正常処理:

                                            // Setting Update before the store purchase makes
                                            // ProcessPurchase send the receipt to the server
                                            // instead of only storing it.
                                            paymentPhase = ResultPayment.Phase.Update;
                                            IAPStoreReceipt temptReceipt = new IAPStoreReceipt();
                                            temptReceipt.sku = selectedItem.sku;
                                            temptReceipt.token = res.tkn;
                                            // Saving the token before buying lets a receipt that
                                            // arrives after a crash be matched to this server
                                            // transaction when resent.
                                            SaveStoreReceipt(temptReceipt);

                                            BuyProductID(selectedItem.sku, transactionToken);
                                            // Ends without a result; the flow resumes in
                                            // ProcessPurchase or OnPurchaseFailed.
                                            yield break;
                                        }
                                    default:
                                        {
                                            // NG判定の場合はちゃんと見ない..
                                            result.status = ResultPayment.Status.Unknown;
                                            break;
                                        }

                                }
                            }
                        }
                        catch
                        {
                            result.status = ResultPayment.Status.Unknown;
                        }

                        break;
					}
				case WWWDef.Result.TimeOut:
					result.status = ResultPayment.Status.Timeout;
					break;
					
				default:
					result.status = ResultPayment.Status.NetworkError;
					break;
			}

			QuitTransaction(PurchaseResultStat.UnknownBillingError);

		}

        /// <summary>
        /// Waits for the PurchaseUpdate response. On stat 200 it sends the attribution event and
        /// chains into FinishPurchase; any other outcome records ErrorOnUpdate during a retry and
        /// reports an error.
        /// </summary>
        IEnumerator WaitForUpdate (WWWManager wwwManager)
        {
            DebugEx.Log("called WaitForUpdate()");
            while (wwwManager.WWWState != WWWDef.WWWState.Finish)
            {
                yield return null;
            }

			var result = new ResultPayment();

			switch (wwwManager.Result) {
				case WWWDef.Result.Success:
					{
						string jsonStr = wwwManager.GetReponsJSON();

						             DebugEx.Log(jsonStr);
                        try
                        {
							// 正常にPOST通信ができた場合

                            PurchaseUpdateResParam res = JsonUtil.Deserialize<PurchaseUpdateResParam>(jsonStr);

                            switch (res.purchase_res.stat)
                            {
                                case 200:
                                    { // 正常処理
                                        // Runs before FinishPurchase, while the receipt and its
                                        // isGranted flag are still stored.
                                        SendAppsFlyerPurchaseEvent();
                                        FinishPurchase();
                                        yield break;
                                    }
                                default:
                                    {
                                        // NG判定の場合はちゃんと見ない..
                                        result.status = ResultPayment.Status.Unknown;
                                        break;
                                    }

                            }
                        }
                        catch
                        {
                            result.status = ResultPayment.Status.Unknown;
                        }
                        
                        break;
					}
				case WWWDef.Result.TimeOut:
					result.status = ResultPayment.Status.Timeout;
					break;
					
				default:
					result.status = ResultPayment.Status.NetworkError;
					break;
			}

			if (paymentPhase == ResultPayment.Phase.Retry) {
				// Indexes by purchasedProduct, so this needs the product that StartRetry found by
				// transaction id.
				var receipt = this.savedReceiptDict[this.purchasedProduct.definition.id];
				AddRetryResult (receipt, PurchaseVMDef.RetryState.ErrorOnUpdate);
			}

			QuitTransaction(PurchaseResultStat.UnknownBillingError);

        }
        
        /// <summary>
        /// Waits for the PurchaseFinish response. On 200 it confirms with the store and deletes the
        /// receipt. On 400 the receipt is kept and the status is Unknown. On 500 the receipt is
        /// deleted without a store confirmation. Other stat codes leave the default status.
        /// </summary>
        IEnumerator WaitForFinish(WWWManager wwwManager)
        {
            DebugEx.Log("called WaitForFinish()");
            while (wwwManager.WWWState != WWWDef.WWWState.Finish)
            {
                yield return null;
            }

			var result = new ResultPayment();
			switch (wwwManager.Result)
			{
				case WWWDef.Result.Success:
					{
						string jsonStr = wwwManager.GetReponsJSON();

						DebugEx.Log(jsonStr);
                        try
                        {
							// 正常にPOST通信ができた場合

                            PurchaseFinishResParam res = JsonUtil.Deserialize<PurchaseFinishResParam>(jsonStr);

                            switch (res.purchase_res.stat)
                            {
                                case 200:
                                    { // 正常処理
                                        // Confirm comes before removal, so the store transaction
                                        // is closed only after the server has finished it.
                                        ConfirmPurchase(purchasedProduct);

										if (paymentPhase == ResultPayment.Phase.Retry) {
											var receipt = savedReceiptDict[purchasedProduct.definition.id];
											AddRetryResult (receipt, PurchaseVMDef.RetryState.Success);
										}
                                        RemoveStoreReceipt(purchasedProduct.definition.id);
										result.status = ResultPayment.Status.Success;
                                        break;
                                    }
                                case 400:
                                    { // 収納済み処理
                                        result.status = ResultPayment.Status.Unknown;
                                        break;
                                    }
                                case 500:
                                    { // エラー処理
                                        if (paymentPhase == ResultPayment.Phase.Retry)
                                        {
                                            var receipt = savedReceiptDict[purchasedProduct.definition.id];
                                            AddRetryResult(receipt, PurchaseVMDef.RetryState.ErrorOnFinish);
                                        }
                                        RemoveStoreReceipt(purchasedProduct.definition.id);

                                        result.status = ResultPayment.Status.Error;
                                        break;
                                    }

                            }
                        }
                        catch
                        {
                            result.status = ResultPayment.Status.Unknown;
                        }
                        
                        break;
					}
				case WWWDef.Result.TimeOut:
					result.status = ResultPayment.Status.Timeout;
					break;
					
				default:
					result.status = ResultPayment.Status.NetworkError;
					break;
			}

			// Timeouts, network errors and Unknown outcomes count as ErrorOnFinish during a retry.
			// Success and Error were already recorded in the switch above.
			if (paymentPhase == ResultPayment.Phase.Retry 
                && result.status != ResultPayment.Status.Success
                && result.status != ResultPayment.Status.Error) {
				var receipt = savedReceiptDict[purchasedProduct.definition.id];
				AddRetryResult (receipt, PurchaseVMDef.RetryState.ErrorOnFinish);
			}

			// In retry mode no per-receipt callback fires; WaitForRetryPayment sends one summary
			// at the end.
			if (paymentPhase != ResultPayment.Phase.Retry) {
				if (onPurchaseResult != null) {
					onPurchaseResult (result);
				}
			}
        }

        #region Receipt Retry

        /// <summary>
        /// True when any saved receipt has both payload and payID, meaning the store charged but
        /// the server flow did not finish. Token-only receipts from WaitForStart do not count.
        /// </summary>
        public bool HasRetryProduct ()
        {
            DebugEx.Log ("PurchaseVirtualMoney::HasRetryProduct():Call.");
            if (!IsAvailable) {
                DebugEx.Log ("PurchaseVirtualMoney::HasRetryProduct():Store not available");
                return false;
            }
            foreach (var key in savedReceiptDict.Keys) {
                if (HasReceipt (key)) {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// A receipt is resendable only when both the encoded payload and the store transaction id
        /// are present; false when the store is unavailable or the sku is absent.
        /// </summary>
        public bool HasReceipt(string sku)
        {
            if(!IsAvailable)
            {
                DebugEx.Log("HasReceipt() Store not available");
                return false;
            }
            
            if (!savedReceiptDict.ContainsKey(sku))
            {
                return false;
            }

            var receipt = savedReceiptDict[sku];
            return (!string.IsNullOrEmpty(receipt.payload) &&
                    !string.IsNullOrEmpty(receipt.payID));
        }

        /// <summary>
        /// True when any saved receipt has isGranted false; WaitForResumeToken sets that flag from
        /// the server.
        /// </summary>
        public bool HasUnGrantedProduct()
        {
            if (!IsAvailable)
            {
                DebugEx.Log("HasUnGrantedProduct::HasRetryProduct():Store not available");
                return false;
            }
            foreach (var key in savedReceiptDict.Keys)
            {
                var iapStoreReceipt = savedReceiptDict[key];
                if (!iapStoreReceipt.isGranted)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns whether the token lookup started; the real outcome comes later through callBack.
        /// It fails at once when WWWManager is busy.
        /// </summary>
        public bool ResumePurchaseToken(Action<bool> callBack)
        {
            DebugEx.Log("ResumePurchaseToken");
			if (this.errorTestMode == PurchaseVMDef.ErrorTestMode.ErrorTestResumeFailed) {
				DebugEx.Log (this.errorTestMode.ToString());
				return false;
			}

            if (IsReadyWWW)
            {
                StartCoroutine(WaitForResumeToken(netManager, callBack));

                return true;
            }

            this.QuitTransaction(PurchaseResultStat.UnknownBillingError);
            return false;

        }

        /// <summary>
        /// Asks the server for each receipt's token by sku and payID, one request at a time, and
        /// stores the token and granted flag in the shared entries. The callback gets true only
        /// when every receipt counted. For example, three receipts, one without a payID and two
        /// answered with tokens, give passCount 3 of 3.
        /// </summary>
        IEnumerator WaitForResumeToken(WWWManager wwwManager, Action<bool> callback)
        {
            int passCount = 0;
            foreach (var receipt in savedReceiptDict.Values)
            {
                if (String.IsNullOrEmpty(receipt.payID) &&
                    String.IsNullOrEmpty(receipt.payID))
                {
                    // Receipts without a payID have no store transaction to look up and count as
                    // passed.
                    passCount++;
                }
                else
                {
                    PurchaseResumeReqParam param = new PurchaseResumeReqParam();
                    param.sku = receipt.sku;
                    param.payid = receipt.payID;

                    var isSucc = netManager.PostRequest<PurchaseResumeReqParam>(Quarotor.Common.Network.WWWDef.APIType.PurchaseResumeToken, param);
                    // A failed send or a non-success response leaves passCount unchanged, so the
                    // callback reports false.
                    if (isSucc)
                    {
                        while (wwwManager.WWWState != WWWDef.WWWState.Finish)
                        {
                            yield return null;
                        }

                        switch (wwwManager.Result)
                        {
                            case WWWDef.Result.Success:
                                {
                                    string jsonStr = wwwManager.GetReponsJSON();

                                    try
                                    {
                                        PurchaseResumeResParam res = JsonUtil.Deserialize<PurchaseResumeResParam>(jsonStr);
                                        DebugEx.Log("token:" + res.tkn);
                                        DebugEx.Log("is_gave:" + res.is_gave);

                                        if (String.IsNullOrEmpty(res.tkn))
                                        {
                                            DebugEx.LogError("Resume Purchase Token = null. sku => " + receipt.sku);
                                        }
                                        else
                                        {
                                            receipt.token = res.tkn;
                                            receipt.isGranted = res.is_gave;
                                            passCount++;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        DebugEx.LogException(e);
                                    }

                                    break;
                                }
                        }
                    }
                }
            }

            if (null != callback)
            {
                callback(passCount == savedReceiptDict.Count);
            }
        }


        /// <summary>
        /// Starts a resend of stored receipts. It returns false when nothing needs resending or the
        /// store is unusable. A null onResult keeps the delegate already set, and results from an
        /// earlier run are cleared.
        /// </summary>
        public bool CheckReceipt(OnPurchaseResult onResult) {
			DebugEx.Log ("PurchaseVirtualMoney::CheckReceipt(onResult) Called");

			if (!HasRetryProduct ()) {
				DebugEx.Log ("リトライするべき商品が見つかりませんでした");
				return false;
			}
            if (CheckStoreError() != null)
            {
                DebugEx.Log("IAP初期化失敗のため再送処理中止");
                return false;
            }

			if (onResult != null) {
				this.onPurchaseResult = onResult;
			}

			retryResultList.Clear ();

            StartCoroutine (WaitForRetryPayment ());
			return true;
        }

        /// <summary>
        /// Prepares one receipt for resending: sets Retry, finds the store product by transaction
        /// id, restores the token, and goes straight to the update step.
        /// </summary>
        private bool StartRetry (IAPStoreReceipt receipt)
        {
			DebugEx.Log ("PurchaseVirtualMoney::StartRetry() Called");

			coroutine = null;
			paymentPhase = ResultPayment.Phase.Retry;

			purchasedProduct = GetPurchasedProduct (receipt.payID);
			transactionToken = receipt.token;

			return UpdatePurchase (receipt);
        }

        /// <summary>
        /// Resends stored receipts one at a time from a snapshot queue of keys. A new one starts
        /// when savedReceiptDict.Count differs from the last count seen, which happens after
        /// WaitForFinish removes a receipt. The loop ends when there is one result per snapshot
        /// receipt, or after 60 seconds with no change. A Retry/Success summary is always reported;
        /// per-receipt outcomes are in RetryResultList.
        /// </summary>
        IEnumerator WaitForRetryPayment()
        {
			DebugEx.Log ("PurchaseVirtualMoney::WaitForRetryPayment() Called");

			// With no saved receipts the summary is reported at once.
			if (savedReceiptDict.Count <= 0) {
				DebugEx.Log ("PurchaseVirtualMoney => レシートなし");
				var result = new ResultPayment ();
				result.phase = ResultPayment.Phase.Retry;
				result.status = ResultPayment.Status.Success;
				this.onPurchaseResult (result);
                yield break;
			}

			int receiptCount = savedReceiptDict.Count;
			var storedReceiptKeys = new Queue<string> (savedReceiptDict.Keys);
			int count = -1;
			float wait = 60f;
			// With receipts A and B: count starts at -1, so A begins at once. When A's finish
			// removes it, Count drops to 1, which differs from 2, so B begins. B's result brings
			// the list to 2 and the loop exits.
			while (retryResultList.Count < receiptCount) {
				if (count != savedReceiptDict.Count) {
					wait = 60f;
					count = savedReceiptDict.Count;
					var receipt = savedReceiptDict [storedReceiptKeys.Dequeue ()];
                    // A receipt with no store transaction id is recorded as None and not sent.
                    if (String.IsNullOrEmpty(receipt.payID) && String.IsNullOrEmpty(receipt.payID))
                    {
                        AddRetryResult(receipt, PurchaseVMDef.RetryState.None);
                        continue;
                    }
					StartRetry (receipt);
				}
				// The 60-second timer restarts each time a receipt begins, so it limits the wait
				// on a single receipt.
				wait -= Time.deltaTime;
				if (wait <= 0) {
					DebugEx.Log ("PurchaseVirtualMoney: レシート再送処理タイムアウト");
					// Stops the pending network coroutine, then marks every receipt still queued
					// as TimeOut, or None when it has no payID.
					CancelRetry ();
					if (storedReceiptKeys != null && storedReceiptKeys.Count > 0) {
						foreach (var key in storedReceiptKeys) {
							var notriedReceipt = savedReceiptDict [key];
                            if (String.IsNullOrEmpty(notriedReceipt.payID) && String.IsNullOrEmpty(notriedReceipt.payID))
                            {
                                AddRetryResult(notriedReceipt, PurchaseVMDef.RetryState.None);
                            }
                            else
                            {
                                AddRetryResult(notriedReceipt, PurchaseVMDef.RetryState.TimeOut);
                            }
						}
					}
					break;
				}
				yield return null;
			}
			var finishResult = new ResultPayment ();
			finishResult.phase = ResultPayment.Phase.Retry;
			finishResult.status = ResultPayment.Status.Success;
			this.onPurchaseResult (finishResult);
        }

        /// <summary>
        /// Stops only the coroutine held in the field, which is the latest network wait started by
        /// the Start, Update or Finish step.
        /// </summary>
        public void CancelRetry()
        {
			DebugEx.Log ("PaymentVirtualMoney::CancelRetry() Called");

			if (coroutine != null) {
				StopCoroutine (coroutine);
				coroutine = null;
			}
        }

        /// <summary>
        /// Records one outcome for the retry summary. needNotice is set for receipts the server has
        /// not marked granted, and the sku must be in vmDict.
        /// </summary>
        private void AddRetryResult (IAPStoreReceipt receipt, PurchaseVMDef.RetryState state)
        {
			var retryResult = new RetryResult ();
			retryResult.itemName = vmDict [receipt.sku];
			retryResult.needNotice = !receipt.isGranted;
			retryResult.state = state;
			retryResultList.Add (retryResult);
        }

        /// <summary>
        /// Linear search over the store's products by transaction id; returns null when the store
        /// is uninitialized or nothing matches.
        /// </summary>
        private Product GetPurchasedProduct(string payid)
        {
			DebugEx.Log ("called GetPurchasedItem");

			if (IsInitialized)
			{
				foreach (Product item in storeController.products.all)
				{
					if (item.transactionID == payid)
					{
						return item;
					}
				}

			}

			DebugEx.Log ("NOT found purchasedProduct for ConfirmPurchase");

			return null;
        }

        #endregion
        /// <summary>
        /// Sends a purchase event to AppsFlyer with the currency, sku and localized price of the
        /// current product. It skips the event when the product or receipt is missing or the server
        /// already granted the item.
        /// </summary>
        void SendAppsFlyerPurchaseEvent()
        {
            if (null == this.purchasedProduct)
            {
                return;
            }

            if (null == this.savedReceiptDict)
            {
                return;
            }
            if (!this.savedReceiptDict.ContainsKey(this.purchasedProduct.definition.id))
            {
                return;
            }

            if (this.savedReceiptDict[this.purchasedProduct.definition.id].isGranted)
            {//付与済みの場合は送らない
                return;
            }

            AppsFlyerManager.AFSendPurchaseEvent(this.purchasedProduct.metadata.isoCurrencyCode, this.purchasedProduct.definition.id, this.purchasedProduct.metadata.localizedPrice.ToString());
        }

        /// <summary>
        /// Looks up the DebugCanvas/Buttons child of the prefab and deactivates it, since isDebug
        /// is fixed to false.
        /// </summary>
        void CheckDebugButton()
        {
            bool isDebug = false;
            var canvas = this.transform.Find("DebugCanvas/Buttons");
            canvas.gameObject.SetActive(isDebug);
        }


        /// <summary>
        /// Confirms every store product that holds a receipt, with no server step. It reads
        /// storeController directly, so the store must be initialized.
        /// </summary>
        public void CompletePendingProduct()
        {
            foreach (Product item in storeController.products.all)
            {

                if (item.hasReceipt)
                {
                    DebugEx.Log(("Product:" + item.metadata.localizedTitle + " has receipt.").Color(Color.cyan));
                    ConfirmPurchase(item);
                }
            }
        }

		/// <summary>
		/// Steps to the next test mode. The postfix increment compares the old value with Count, so
		/// stepping from the last real mode lands on Count and the next call resets to None.
		/// </summary>
		public void ChangeTestMode ()
		{
			if (errorTestMode++ == PurchaseVMDef.ErrorTestMode.Count) {
				errorTestMode = PurchaseVMDef.ErrorTestMode.None;
			}

			DebugEx.Log ("ChangeTestMode: " + errorTestMode.ToString());
		}

        /// <summary>
        /// Replaces the persisted receipts with an empty dictionary and saves. The field is then
        /// pointed at the new object, so in-memory and saved data stay shared.
        /// </summary>
        public void CleanRetryReceipts()
        {
            DebugEx.Log("CleanRetryReceipts");
            var appData = AppData.Instance;
            appData.savedata.savedReceiptDict = new Dictionary<string, IAPStoreReceipt>();
            appData.Save();
            savedReceiptDict = appData.savedata.savedReceiptDict;
        }

        /// <summary>
        /// Logs each saved receipt's sku and token, and only whether its payID and payload exist.
        /// </summary>
        public void PrintReceiptQueue()
        {
            if (savedReceiptDict.Count <= 0)
            {
                DebugEx.Log("再送レシートなし");
                return;
            }
            int count = 0;
            foreach (var savedReceipt in savedReceiptDict.Values)
            {
                count++;
                DebugEx.Log("----- Saved Receipt " + count + " -----");
                DebugEx.Log("sku:"+ savedReceipt.sku);
                DebugEx.Log("Token:" + savedReceipt.token);
                DebugEx.Log("PayID is " + (string.IsNullOrEmpty(savedReceipt.payID) ? "not exist." : "exist."));
                DebugEx.Log("receipt is " + (string.IsNullOrEmpty(savedReceipt.payload) ? "not exist." : "exist."));
            }

        }

    }
}
