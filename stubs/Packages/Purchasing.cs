// Stand-in for the Unity IAP package (UnityEngine.Purchasing): a billing stand-in. The store
// initialises with the products it is given and answers every purchase unpaid through
// OnPurchaseFailed; only a test's own call (UnityPurchasing.CompletePurchaseForTest) completes one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable = 0, NonConsumable = 1 }
	public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
	public enum PurchaseFailureReason { PurchasingUnavailable = 0, PaymentDeclined = 3 }
	public enum InitializationFailureReason { PurchasingUnavailable = 0 }

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get { return id; } }
		internal ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		/// <summary>
		/// Always true in this stub, whereas Unity IAP reports whether the store actually offers
		/// the product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> m_Products = new List<Product>();
		public Product WithID(string _id) { return m_Products.FirstOrDefault(p => p.definition.id == _id); }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product _product);
	}

	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> _callback); }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController _controller, IExtensionProvider _extensions);
		void OnInitializeFailed(InitializationFailureReason _error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _e);
		void OnPurchaseFailed(Product _product, PurchaseFailureReason _reason);
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule _module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string _id, ProductType _type)
		{
			m_Products.Add(new ProductDefinition { id = _id, type = _type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>The price the stand-in store lists for every product (setting STORE_PRICE).</summary>
		static string Price { get { return Environment.GetEnvironmentVariable("STORE_PRICE") ?? "0.99 $"; } }

		class Store : IStoreController, IExtensionProvider
		{
			internal IStoreListener m_Listener;
			public ProductCollection products { get; } = new ProductCollection();
			public void InitiatePurchase(Product _product)
			{
				Debug.Log("[Store] purchase of " + _product.definition.id + ": not paid");
				m_Listener.OnPurchaseFailed(_product, PurchaseFailureReason.PaymentDeclined);
			}
			/// <summary>
			/// Gives null for any extension, so a restore through IAppleExtensions fails here;
			/// Unity IAP returns the store's extension object.
			/// </summary>
			public T GetExtension<T>() where T : IStoreExtension { return default(T); }
		}

		static Store s_Store;

		public static void Initialize(IStoreListener _listener, ConfigurationBuilder _builder)
		{
			s_Store = new Store { m_Listener = _listener };
			foreach (ProductDefinition d in _builder.m_Products)
				s_Store.products.m_Products.Add(new Product { definition = d, metadata = new ProductMetadata { localizedPriceString = Price } });
			// Called synchronously inside Initialize here, while Unity IAP reports initialisation
			// later, after the store answers.
			_listener.OnInitialized(s_Store, s_Store);
		}

		/// <summary>For tests only: the store reports the product as paid.</summary>
		public static PurchaseProcessingResult CompletePurchaseForTest(string _productId)
		{
			return s_Store.m_Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = s_Store.products.WithID(_productId) });
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	/// <summary>Named only by a using directive of the game.</summary>
	public class CrossPlatformValidator { }
}
