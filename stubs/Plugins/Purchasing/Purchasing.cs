// Stand-in for Unity IAP's types (UnityEngine.Purchasing), written for this project from its callers.
using System;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown,
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	// No price list is fetched here: the strings stay empty.
	public class ProductMetadata
	{
		public string localizedPriceString { get { return ""; } }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }

		// Public here so that a test can make a product to pass to ProcessPurchase.
		public Product(ProductDefinition definition, ProductMetadata metadata = null, bool availableToPurchase = true)
		{
			this.definition = definition;
			this.metadata = metadata ?? new ProductMetadata();
			this.availableToPurchase = availableToPurchase;
		}
	}

	public class ProductCollection
	{
		readonly Product[] mAll;

		public ProductCollection(Product[] all) { mAll = all ?? new Product[0]; }

		public Product[] all { get { return mAll; } }

		public Product WithID(string id)
		{
			foreach (Product p in mAll)
				if (p.definition.id == id) return p;
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		// Public here so that a test can drive IStoreListener.ProcessPurchase as a paid purchase.
		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}
}
