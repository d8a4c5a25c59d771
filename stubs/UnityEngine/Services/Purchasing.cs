// Stand-in for Unity IAP (UnityEngine.Purchasing): Initialize answers OnInitialized with the configured products; every
// purchase answers OnPurchaseFailed (unpaid); RestoreTransactions answers false. No store is contacted.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
	public interface IStoreExtension { }
	public interface IStoreConfiguration { }
	public abstract class AbstractPurchasingModule : IPurchasingModule { }
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable = 0 }
	public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
	public enum PurchaseFailureReason { ProductUnavailable = 2, PaymentDeclined = 5 }
	public enum InitializationFailureReason { NoProductsAvailable = 1 }

	public class GooglePlay { public const string Name = "GooglePlay"; }
	public class AppleAppStore { public const string Name = "AppleAppStore"; }

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	// store name -> the product's id in that store
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private Dictionary<string, string> _ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) _ids[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
			isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; internal set; }
		public override string ToString() { return "Product(" + definition.id + ")"; }
	}

	public class ProductCollection
	{
		private Product[] _all;

		internal ProductCollection(Product[] all) { _all = all; }

		public Product[] all { get { return _all; } }

		// by the product id, or by an id in the store
		public Product WithID(string id)
		{
			foreach (Product p in _all)
			{
				if (p.definition.id == id) return p;
			}
			foreach (Product p in _all)
			{
				if (p.definition.storeSpecificId == id) return p;
			}
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public class StandardPurchasingModule : AbstractPurchasingModule
	{
		private static StandardPurchasingModule _instance;

		public static StandardPurchasingModule Instance()
		{
			if (_instance == null) _instance = new StandardPurchasingModule();
			return _instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();
		private readonly Configuration _configuration = new Configuration();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public T Configure<T>() where T : IStoreConfiguration { return (T)(object)_configuration; }

		// the store-specific id recorded is the Google Play one (the stand-in's store), else the product id
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = id;
			if (storeIDs != null)
			{
				foreach (KeyValuePair<string, string> e in storeIDs)
				{
					if (e.Key == GooglePlay.Name) storeId = e.Value;
				}
			}
			_products.RemoveAll(p => p.id == id);
			_products.Add(new ProductDefinition(id, storeId, type));
			return this;
		}

		private class Configuration : IGooglePlayConfiguration
		{
			/// <summary>
			/// The key is ignored; Unity IAP uses the Google Play public key to check purchase
			/// receipts on that store.
			/// </summary>
			public void SetPublicKey(string key) { }
		}
	}

	public abstract class UnityPurchasing
	{
		// answers at once: OnInitialized with the configured products, or OnInitializeFailed when there are none
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder._products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			List<Product> products = new List<Product>();
			foreach (ProductDefinition d in builder._products)
			{
				// Every product gets the same fixed metadata, a $0.99 USD price with its id as
				// title, whereas Unity IAP fills it from the store's localized price, title and
				// description.
				products.Add(new Product(d, new ProductMetadata("$0.99", d.id, "", "USD", 0.99m)));
			}
			StoreController controller = new StoreController(listener, new ProductCollection(products.ToArray()));
			listener.OnInitialized(controller, controller);
		}

		private class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener _listener;
			private readonly ProductCollection _products;

			public StoreController(IStoreListener listener, ProductCollection products) { _listener = listener; _products = products; }

			public ProductCollection products { get { return _products; } }

			public void InitiatePurchase(string productId)
			{
				Product product = _products.WithID(productId);
				if (product == null)
				{
					_listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				// A known product always fails as declined, so ProcessPurchase is never called; in
				// Unity IAP a completed store purchase is handed to ProcessPurchase.
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

			public void RestoreTransactions(Action<bool> callback) { callback(false); }

			/// <summary>
			/// The callback is dropped, as no purchase is ever deferred here; Unity calls it when
			/// an App Store purchase awaits approval.
			/// </summary>
			public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
		}
	}
}
