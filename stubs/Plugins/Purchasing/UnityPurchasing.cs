// Stand-in for Unity IAP's store side (UnityPurchasing, ConfigurationBuilder, StandardPurchasingModule), written for this project from its callers: no store is reached, nothing is ever paid.
using System.Collections.Generic;
using PluginStandIns;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		readonly List<ProductDefinition> mProducts = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public IEnumerable<ProductDefinition> products { get { return mProducts; } }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			mProducts.RemoveAll(p => p.id == id);
			mProducts.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// On a later frame: OnInitialized with the builder's products (empty prices), or
		// OnInitializeFailed(NoProductsAvailable) when it has none.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = new List<Product>();
			foreach (ProductDefinition d in builder.products) products.Add(new Product(d));
			Later.Run(0f, () =>
			{
				if (products.Count == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(new Store(listener, products.ToArray()), new Extensions());
			});
		}

		sealed class Store : IStoreController
		{
			readonly IStoreListener mListener;
			readonly ProductCollection mProducts;

			public Store(IStoreListener listener, Product[] products)
			{
				mListener = listener;
				mProducts = new ProductCollection(products);
			}

			public ProductCollection products { get { return mProducts; } }

			// Nobody pays here: on a later frame the purchase fails as declined.
			public void InitiatePurchase(Product product)
			{
				Later.Run(0f, () => mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
			}
		}

		sealed class Extensions : IExtensionProvider, IAppleExtensions
		{
			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T ext ? ext : default(T);
			}

			// Nothing was ever bought: answers false on a later frame.
			public void RestoreTransactions(System.Action<bool> callback)
			{
				Later.Run(0f, () => { if (callback != null) callback(false); });
			}
		}
	}
}
