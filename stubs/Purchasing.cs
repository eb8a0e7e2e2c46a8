// Stand-in for Unity IAP (UnityEngine.Purchasing and UnityEngine.Purchasing.Security). Not Unity
// IAP, and no store or billing service is reached. The store answers unpaid: a purchase ends in
// OnPurchaseFailed, unless a test's own call to StandardPurchasingModule.PayNextPurchase has set the
// next one paid. The validator accepts only a receipt that this store issued for a paid purchase.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, PaymentDeclined, Unknown }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	public class IDs : IEnumerable
	{
		readonly Dictionary<string, string> mIds = new Dictionary<string, string>();
		public void Add(string id, string store) { mIds[store] = id; }
		public IEnumerator GetEnumerator() { return mIds.GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductDefinition definition;
		public string receipt;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class StandardPurchasingModule
	{
		internal static bool sPayNext;
		internal static readonly HashSet<string> sIssuedReceipts = new HashSet<string>();

		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }

		/// <summary>For a test's own call only: the next purchase is paid.</summary>
		public static void PayNextPurchase() { sPayNext = true; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> mProducts = new List<string>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			mProducts.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, builder.mProducts);
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener mListener;
			readonly List<string> mProducts;

			public Store(IStoreListener listener, List<string> products)
			{
				mListener = listener;
				mProducts = products;
			}

			public void InitiatePurchase(string productId)
			{
				Product product = new Product { definition = new ProductDefinition { id = productId } };
				bool paid = StandardPurchasingModule.sPayNext && mProducts.Contains(productId);
				StandardPurchasingModule.sPayNext = false;
				if (!paid)
				{
					mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.receipt = Guid.NewGuid().ToString();
				StandardPurchasingModule.sIssuedReceipts.Add(product.receipt);
				mListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}

			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

			public void RestoreTransactions(Action<bool> callback) { callback(false); }
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception { }

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; internal set; }
		public DateTime purchaseDate { get; internal set; }
		public string transactionID { get; internal set; }
		public int purchaseState { get; internal set; }
		public string purchaseToken { get; internal set; }
	}

	/// <summary>This store issues Google Play receipts only.</summary>
	public class AppleInAppPurchaseReceipt
	{
		public string originalTransactionIdentifier { get; internal set; }
		public DateTime cancellationDate { get; internal set; }
		public int quantity { get; internal set; }
	}

	/// <summary>Generated holder of the store key in the real plug-in; this stand-in holds no key.</summary>
	public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }

	/// <summary>Generated holder of the store key in the real plug-in; this stand-in holds no key.</summary>
	public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		/// <summary>Accepts only a receipt that this store issued for a paid purchase.</summary>
		public IPurchaseReceipt[] Validate(string receipt)
		{
			if (receipt == null || !StandardPurchasingModule.sIssuedReceipts.Contains(receipt)) throw new IAPSecurityException();
			return new IPurchaseReceipt[] { new GooglePlayReceipt { transactionID = receipt, purchaseDate = DateTime.Now, purchaseToken = receipt } };
		}
	}
}
