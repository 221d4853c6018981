// Stand-in for Unity IAP's types (UnityEngine.Purchasing), written for this project from its callers.
using System;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }

	public enum PurchaseProcessingResult { Complete }

	public enum InitializationFailureReason { NoProductsAvailable }

	public enum PurchaseFailureReason { PaymentDeclined }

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
		public string storeSpecificId { get { return id; } }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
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
		public bool availableToPurchase { get { return true; } }

		// Public here so that a test can make a product to pass to ProcessPurchase.
		public Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}
	}

	public class ProductCollection
	{
		readonly Product[] mAll;

		public ProductCollection(Product[] all) { mAll = all ?? new Product[0]; }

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
