/*
 * Wraps Unity IAP for five consumable coin packs and credits the bought coins to the ScoreKeeper.
 * Start initializes purchasing once. The store controller and extension provider are static and
 * only set in OnInitialized, so until that callback arrives every purchase or restore request just
 * logs and returns. A purchase goes from BuyConsumable through BuyProductID to InitiatePurchase.
 * The store then calls ProcessPurchase, which matches the product ID and adds that pack's coin
 * count.
 */
using UnityEngine;
using UnityEngine.Purchasing;
namespace CompleteProject{
	public class Purchaser: MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Set by the first instance to start; that object survives scene loads.
		/// </summary>
		public static Purchaser pInstance;
		public ScoreKeeper scrMgr;
		public const string IAP_PACKOFCOINS_A = "tinycoinspack";
		public const string IAP_PACKOFCOINS_B = "smallcoinspack";
		public const string IAP_PACKOFCOINS_C = "normalcoinspack";
		public const string IAP_PACKOFCOINS_D = "largecoinspack";
		public const string IAP_PACKOFCOINS_E = "extralargepack";
		/// <summary>
		/// Coins granted per pack, paired with the IDs above by letter in ProcessPurchase.
		/// </summary>
		public const int CoinPack_A = 1000;
		public const int CoinPack_B = 6000;
		public const int CoinPack_C = 8000;
		public const int CoinPack_D = 10000;
		public const int CoinPack_E = 12000;
		private static IStoreController m_StoreController;      
		private static IExtensionProvider m_StoreExtensionProvider;
		private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new"; 
		private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original";

		void Start ()
		{
			if(pInstance == null)
			{
				pInstance = this;
				DontDestroyOnLoad (this.gameObject);
			}

			// The controller is static, so a later instance skips initialization once an earlier
			// one has succeeded.
			if (m_StoreController == null) 
			{      
				InitializePurchasing ();
			}
		}

		public void InitializePurchasing() 
		{
			if (IsInitialized()) 
			{      
				return;        
			}

			// Registers the five IDs as consumables; initialization is asynchronous and ends in
			// OnInitialized or OnInitializeFailed.
			var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
			builder.AddProduct (IAP_PACKOFCOINS_A, ProductType.Consumable);
			builder.AddProduct (IAP_PACKOFCOINS_B, ProductType.Consumable);
			builder.AddProduct (IAP_PACKOFCOINS_C, ProductType.Consumable);
			builder.AddProduct (IAP_PACKOFCOINS_D, ProductType.Consumable);
			builder.AddProduct (IAP_PACKOFCOINS_E, ProductType.Consumable);
			UnityPurchasing.Initialize (this, builder);
		}

		private bool IsInitialized()
		{
			// Both are assigned together in OnInitialized, so either being null means
			// initialization has not succeeded.
			return (m_StoreController != null && m_StoreExtensionProvider != null);
		}

		public void BuyConsumable (string product_id) 
		{
			BuyProductID (product_id);
		}

		private void BuyProductID(string productId)
		{
			if (IsInitialized()) {      
				Product product = m_StoreController.products.WithID(productId);

				// IDs the store does not know, and products it lists as unavailable, are only
				// logged.
				if (product != null && product.availableToPurchase) {          
					Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));              
					m_StoreController.InitiatePurchase (product);
				} 	
				else {          
					Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			} 		
			else {
				Debug.Log ("BuyProductID FAIL. Not initialized.");
			}
		}

		public void RestorePurchases()
		{
			if (!IsInitialized()) {        
				Debug.Log ("RestorePurchases FAIL. Not initialized.");        
				return;
			}

			// Restore is only attempted on iOS and macOS players, and its callback only logs the
			// result.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
				Debug.Log ("RestorePurchases started ...");
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();

				apple.RestoreTransactions ((result) => { 
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			} 
			else {
				Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log ("OnInitialized: PASS");      
			m_StoreController = controller;      
			m_StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed (InitializationFailureReason error)
		{
			Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
		}

		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
		{
			// The ScoreKeeper is looked up by object name at purchase time; if that object has no
			// ScoreKeeper component, no coins are added but the purchase is still completed.
			ScoreKeeper scoreMngr = GameObject.Find ("ScoreKeeper").GetComponent<ScoreKeeper> ();
			// IDs are compared ordinally, so matching is exact and case-sensitive.
			if (string.Equals (args.purchasedProduct.definition.id, IAP_PACKOFCOINS_A, System.StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				if (scoreMngr != null) {
					scoreMngr.coinOwned += CoinPack_A;
				}
			}

			else if (string.Equals (args.purchasedProduct.definition.id, IAP_PACKOFCOINS_B, System.StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				if (scoreMngr != null) {
					scoreMngr.coinOwned += CoinPack_B;
				}
			}

			else if (string.Equals (args.purchasedProduct.definition.id, IAP_PACKOFCOINS_C, System.StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				if (scoreMngr != null) {
					scoreMngr.coinOwned += CoinPack_C;
				}
			}

			else if (string.Equals (args.purchasedProduct.definition.id, IAP_PACKOFCOINS_D, System.StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				if (scoreMngr != null) {
					scoreMngr.coinOwned += CoinPack_D;
				}
			}

			else if (string.Equals (args.purchasedProduct.definition.id, IAP_PACKOFCOINS_E, System.StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				if (scoreMngr != null) {
					scoreMngr.coinOwned += CoinPack_E;
				}
			}

			else
			{				
				Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
			// Complete is returned for every product, recognized or not, which tells Unity IAP the
			// purchase is finished and need not be delivered again.
			return PurchaseProcessingResult.Complete; 
		}

		public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
		{
			// Failures are only logged; the coin balance is untouched.
			Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
		static System.Action<bool> ur;
	}
}
