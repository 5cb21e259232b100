// Stand-in for Unity IAP (UnityEngine.Purchasing), the app store's billing: there is no store
// here, so UnityPurchasing.Initialize answers OnInitializeFailed and nothing is ever paid. Only
// the types and members the game's scripts name.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PurchasingUnavailable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum ProductType { Consumable }

	public interface IExtensionProvider { }
	public interface IPurchasingModule { }

	public interface IStoreController
	{
		ProductCollection products { get; }
	}

	public class ProductCollection
	{
		public Product[] all = new Product[0];
	}

	public class ProductMetadata
	{
		public string localizedTitle, localizedPriceString;
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductMetadata metadata = new ProductMetadata();
		public ProductDefinition definition = new ProductDefinition();
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class IDs : IEnumerable
	{
		List<string> ids = new List<string>();
		public void Add(string id, string store) { ids.Add(store + ":" + id); }
		public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		/// <summary>
		/// Ignores its arguments and keeps no product, unlike the Unity IAP builder, which records
		/// each product it is given.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { return this; }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Fails at once, inside this call, where Unity IAP answers later once the store
			// replies; so OnInitialized, ProcessPurchase and OnPurchaseFailed are never called
			// here.
			listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
		}
	}
}
