// Stand-in for Unity IAP (UnityEngine.Purchasing): the configuration builder, initialisation and
// a store that answers unpaid. Every purchase fails as PaymentDeclined, except one that a test
// has approved with TestStore.Approve, which reaches ProcessPurchase once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
	}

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

	public interface IPurchasingModule
	{
	}

	public interface IStoreConfiguration
	{
	}

	public interface IStoreExtension
	{
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	/// <summary>Product ids per store.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> _storeToId = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores)
				_storeToId[store] = id;
		}

		internal string For(string store)
		{
			string id;
			return _storeToId.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _storeToId.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }

		internal ProductDefinition(string id, string storeSpecificId)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		/// <summary>
		/// Always true in this stub, whereas in Unity IAP it reflects whether the store offered the
		/// product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> _all;

		internal ProductCollection(List<Product> all)
		{
			_all = all;
		}

		public Product WithID(string id)
		{
			return _all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class ConfigurationBuilder
	{
		class GooglePlayConfiguration : IGooglePlayConfiguration
		{
			public void SetPublicKey(string key)
			{
			}
		}

		readonly GooglePlayConfiguration _googlePlay = new GooglePlayConfiguration();
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			// Whatever T is, this returns the Google Play configuration, so any other T throws an
			// invalid cast here; Unity IAP gives the configuration of the requested store.
			return (T)(object)_googlePlay;
		}

		/// <summary>The store of this platform (Android: Google Play) sells the product under its id there.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			Products.Add(new ProductDefinition(id, storeIDs.For(GooglePlay.Name) ?? id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new TestStore(listener, builder.Products.Select(d => new Product(d)).ToList());
			// OnInitialized is called at once, inside Initialize, whereas Unity IAP answers
			// asynchronously after contacting the store.
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>
	/// The store behind the stand-in: nothing is paid here, so a purchase is declined unless the
	/// test itself approved that product, once.
	/// </summary>
	public class TestStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		static readonly List<string> _approved = new List<string>();
		static int _transactions;

		readonly IStoreListener _listener;

		public ProductCollection products { get; private set; }

		internal TestStore(IStoreListener listener, List<Product> all)
		{
			_listener = listener;
			products = new ProductCollection(all);
		}

		/// <summary>For tests only: the next purchase of this product id goes through.</summary>
		public static void Approve(string productId)
		{
			_approved.Add(productId);
		}

		public void InitiatePurchase(Product product)
		{
			if (!_approved.Remove(product.definition.id)) {
				Debug.Log("Store stand-in: purchase of " + product.definition.id + " declined (nothing is paid here)");
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.transactionID = "test-" + (++_transactions);
			product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
			Debug.Log("Store stand-in: purchase of " + product.definition.id + " approved by the test");
			// The result of ProcessPurchase is ignored here; in Unity IAP, Pending keeps the
			// transaction open and the store delivers it again later.
			_listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			// Reports success at once and restores nothing, unlike Unity IAP on Apple platforms,
			// which asks the App Store and replays restored purchases through ProcessPurchase.
			callback(true);
		}
	}
}
