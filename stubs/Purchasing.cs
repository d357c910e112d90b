// Stand-in for Unity IAP (UnityEngine.Purchasing): plain, prints what it does.
// The store never takes money: every purchase is answered unpaid (OnPurchaseFailed).
// Only a test may make it pay, through UnityPurchasing.PayForTest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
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
		public bool availableToPurchase { get; private set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// Every product is offered in this stub; in Unity IAP this is true only when the store
			// reports the product as available.
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> all;

		internal ProductCollection(List<Product> all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class StandardPurchasingModule
	{
		static StandardPurchasingModule instance;

		public static StandardPurchasingModule Instance()
		{
			if (instance == null)
				instance = new StandardPurchasingModule();
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			// The module argument is ignored.
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// The type is dropped and storeSpecificId is set to the id; Unity IAP's
			// ProductDefinition keeps the type.
			products.Add(new Product(new ProductDefinition(id, id)));
			return this;
		}
	}

	class Store : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		public Store(IStoreListener listener, List<Product> products)
		{
			this.listener = listener;
			this.products = new ProductCollection(products);
		}

		public void InitiatePurchase(Product product)
		{
			Console.WriteLine("[Store] purchase of " + product.definition.id + " answered unpaid");
			Host.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
		}

		// This store has no platform extensions.
		public T GetExtension<T>()
		{
			return default(T);
		}

		public PurchaseProcessingResult Pay(string productId)
		{
			Product product = products.WithID(productId);
			if (product == null)
				throw new ArgumentException("no such product: " + productId);
			Console.WriteLine("[Store] paid for " + productId);
			return listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}

	public static class UnityPurchasing
	{
		static Store store;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store newStore = new Store(listener, new List<Product>(builder.products));
			store = newStore;
			Console.WriteLine("[Store] initializing with " + builder.products.Count + " products");
			// Initialization always succeeds in this stub; Unity IAP calls OnInitializeFailed when
			// the store is unavailable.
			Host.Post(() => listener.OnInitialized(newStore, newStore));
		}

		// Only tests call this: it makes the store pay for the product, as a real payment would,
		// by calling ProcessPurchase of the listener given to Initialize.
		public static PurchaseProcessingResult PayForTest(string productId)
		{
			if (store == null)
				throw new InvalidOperationException("the store is not initialized");
			return store.Pay(productId);
		}
	}
}
