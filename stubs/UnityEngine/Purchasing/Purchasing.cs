// Stand-in for Unity IAP (UnityEngine.Purchasing): the store. It initialises with the products
// the ConfigurationBuilder was given and answers every purchase unpaid (OnPurchaseFailed with
// PaymentDeclined). Only a test may set StandInStore.PurchasesSucceed; no start path does.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Initialize answers synchronously, and each product gets its id as its title, JPY as its
	/// currency and a price of 0, whereas Unity IAP initialises asynchronously and takes titles and
	/// prices from the store.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
		UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown,
	}

	public interface IPurchasingModule { }
	public interface IStoreConfiguration { }

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IExtensionProvider { }

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
		void ConfirmPendingPurchase(Product product);
	}

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	/// <summary>Store-specific ids of one product: id -> store names.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) ids[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal string For(string store) { string id; return ids.TryGetValue(store, out id) ? id : null; }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string title, string currencyCode, decimal localizedPrice)
		{
			localizedTitle = title;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedTitle { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		readonly Product[] products;

		internal ProductCollection(Product[] products) { this.products = products; }

		public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
		public Product[] all { get { return products; } }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; private set; }
	}

	public class ConfigurationBuilder
	{
		readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		/// <summary>
		/// The modules passed in are ignored here.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)(object)StandInStore.Configuration;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// Only the Google Play id is kept as storeSpecificId, falling back to the plain id,
			// whatever platform the app runs on.
			string storeId = (storeIDs != null ? storeIDs.For(GooglePlay.Name) : null) ?? id;
			definitions.Add(new ProductDefinition(id, storeId, type));
			return this;
		}

		internal List<ProductDefinition> Definitions { get { return definitions; } }
	}

	public static class UnityPurchasing
	{
		/// <summary>The store comes up at once and lists the builder's products.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener, builder.Definitions);
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>The stand-in store: the controller and extension provider handed to OnInitialized.</summary>
	public class StandInStore : IStoreController, IExtensionProvider
	{
		/// <summary>Test hook, off by default: when a test sets it, purchases are paid
		/// (ProcessPurchase with a receipt) instead of failing. No start path sets it.</summary>
		public static bool PurchasesSucceed;

		internal static readonly GooglePlayConfiguration Configuration = new GooglePlayConfiguration();

		readonly IStoreListener listener;
		readonly ProductCollection collection;
		int transactions;

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			collection = new ProductCollection(definitions
				.Select(d => new Product(d, new ProductMetadata(d.id, "JPY", 0m)))
				.ToArray());
		}

		public ProductCollection products { get { return collection; } }

		public void InitiatePurchase(Product product, string payload)
		{
			if (product == null || !product.availableToPurchase)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!PurchasesSucceed)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			transactions++;
			// Paid purchases get a counter-based id such as standin-1 and a receipt that always
			// takes the Google Play form.
			product.transactionID = "standin-" + transactions;
			string store = GooglePlay.Name;
			product.receipt = "{\"Store\":\"" + store + "\",\"TransactionID\":\"" + product.transactionID
				+ "\",\"Payload\":\"{\\\"productId\\\":\\\"" + product.definition.storeSpecificId
				+ "\\\",\\\"developerPayload\\\":\\\"" + payload + "\\\"}\"}";
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public void ConfirmPendingPurchase(Product product)
		{
			if (product != null)
			{
				product.receipt = null;
				product.transactionID = null;
			}
		}

		internal class GooglePlayConfiguration : IGooglePlayConfiguration
		{
			/// <summary>
			/// The key is ignored, and no receipt is ever checked against it.
			/// </summary>
			public void SetPublicKey(string key) { }
		}
	}
}
