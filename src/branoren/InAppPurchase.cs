/*
 * Wraps Google Play billing through the Prime31 GoogleIAB plugin and rebroadcasts purchase
 * outcomes as InAppPurchaseEvent objects through the dispatcher base. requestProductData stores
 * lowercased SKUs. On the first call it starts init, and the billingSupportedEvent callback then
 * queries the inventory for those SKUs. Once billing is known to be supported, it queries
 * directly. A successful inventory query unlocks vehicles for owned products and caches purchases
 * and SKU info, which getProduct and ToString read. purchaseProduct only starts a purchase; its
 * result arrives later as an UPGRADE_COMLETE or UPGRADE_ERROR event. Plugin callbacks reach this
 * object only between OnEnable and OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using branoren;
using galveLix;
using Prime31;

namespace branoren
{
	public class InAppPurchaseEvent : CustomEvent
	{
		public const string UPGRADE_COMLETE = "upgradeComplete";
		public const string UPGRADE_CANCEL = "upgradeCancel";
		public const string UPGRADE_ERROR = "upgradeError";
		public const string RESTORE_COMLETE = "restoreComplete";
		public const string RESTORE_ERROR = "restoreError";
		
		private object _transaction;
		
		public InAppPurchaseEvent(string type, object transaction = null) : base(type, null) 
		{
			_transaction = transaction;
		}

		public string productIdentifier
		{
			// These getters work only on events built with a GooglePurchase, as in the
			// purchase-success path. Error events carry no transaction, so reading these
			// properties on them dereferences null.
			get { return (_transaction as GooglePurchase).productId; }
		}
		
		public string transactionReceipt
		{
			get { return (_transaction as GooglePurchase).originalJson; }
		}
		
		public string transactionSignature
		{
			get { return (_transaction as GooglePurchase).signature; }
		}
	}
	
	public class StoreKitDecorator : MonoBehaviourDispatcher
	{
		private const string licenseKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		
		private bool _isBillingSupported;
		private string[] _skus;
		private List<GoogleSkuInfo> _products = new List<GoogleSkuInfo>();
		private List<GooglePurchase> _purchases = new List<GooglePurchase>();
		
		public StoreKitDecorator()
		{
		}
		
		public void OnEnable()
		{
			Console.trace("StoreKitDecorator::OnEnable()");
			
			// Subscribing here and removing the same handlers in OnDisable stops the static plugin
			// events from calling a disabled component. It also keeps re-enabling from adding
			// duplicate handlers.
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}
		
		public void OnDisable()
		{
			Console.trace("StoreKitDecorator::OnDisable()");
			
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}
		
		private void billingSupportedEvent()
		{
			Console.trace("billingSupportedEvent");
			// Uses the SKUs saved by requestProductData, which is the method that triggered init
			// and so this callback.
			GoogleIAB.queryInventory(_skus);
			_isBillingSupported = true;
		}
		
		private void billingNotSupportedEvent(string error)
		{
			Console.error("billingNotSupportedEvent: " + error);
			_isBillingSupported = false;
		}

		private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Console.trace(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
			
			var market = GalveLix.instance.market;
			var inAppStoreIdentifiers = market.getInAppStoreIdentifiers();
			for (var i = 0; i < purchases.Count; i++)
			{
				var purchase = purchases[i];
				for (var j = 0; j < inAppStoreIdentifiers.Length; j++)
				{
					var id = inAppStoreIdentifiers[j];
					
					// Market ids are lowercased before comparing because the SKUs were queried in
					// lowercase.
					if (id.ToLower() == purchase.productId)
					{
						// Takes the second dot-separated segment of the original-case id, so
						// "game.Truck.pack" unlocks "Truck". This needs at least one dot in the
						// id.
						var parts = id.Split('.');
						SettingManager.instance.addVehicle(parts[1]);
						// Stops at the first identifier matching this purchase.
						break;
					}
				}
			}
			
			// Replaces the cached lists wholesale rather than merging them.
			_purchases = purchases;
			_products = skus;
			
			Console.trace(ToString());
		}
		
		private void queryInventoryFailedEvent(string error)
		{
			Console.error("queryInventoryFailedEvent: " + error);
		}
		
		private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
		{
			Console.trace("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
		}
		
		private void purchaseSucceededEvent(GooglePurchase purchase)
		{
			Console.trace("purchaseSucceededEvent: " + purchase);
			// Attaches the purchase so listeners can read its product id, receipt JSON and
			// signature.
			dispatchEvent(new InAppPurchaseEvent(InAppPurchaseEvent.UPGRADE_COMLETE, purchase));
		}
		
		private void purchaseFailedEvent(string error, int response)
		{
			Console.error("purchaseFailedEvent: " + error + ", response: " + response);
			// Carries no transaction, so listeners must not read the transaction properties.
			dispatchEvent(new InAppPurchaseEvent(InAppPurchaseEvent.UPGRADE_ERROR));
		}
		
		private void consumePurchaseSucceededEvent(GooglePurchase purchase)
		{
			Console.trace("consumePurchaseSucceededEvent: " + purchase);
		}
		
		private void consumePurchaseFailedEvent(string error)
		{
			Console.error("consumePurchaseFailedEvent: " + error);
			dispatchEvent(new InAppPurchaseEvent(InAppPurchaseEvent.UPGRADE_ERROR));
		}
		
		public string getProductFormattedPrice(string productIdentifier)
		{
			// Returns the same text for every identifier without consulting the cached SKU info.
			return "$0.99";
		}
		
		public bool canMakePayments()
		{
			// False until billingSupportedEvent fires, and false again after
			// billingNotSupportedEvent.
			return _isBillingSupported;
		}
		
		public GoogleSkuInfo getProduct(string productIdentifier)
		{
			// Exact, case-sensitive linear search of the cached SKU info. Returns null if nothing
			// matches or no inventory has arrived yet.
			foreach (var product in _products)
			{
				if (productIdentifier == product.productId)
				{
					return product;
				}
			}
			
			return null;
		}
		
		public void requestProductData(string[] productIdentifiers)
		{
			// Saved so the deferred query in billingSupportedEvent can use it after init
			// completes.
			_skus = new string[productIdentifiers.Length];
			for (var i = 0; i < productIdentifiers.Length; i++)
			{
				_skus[i] = productIdentifiers[i].ToLower();
			}
			
			// While billing is unsupported, each call runs init again instead of querying.
			if (!_isBillingSupported)
			{
				Console.trace("GoogleIAB.init()");
				GoogleIAB.init(licenseKey);
			}
			else
			{
				Console.trace("GoogleIAB.queryInventory()");
				GoogleIAB.queryInventory(_skus);
			}
		}
		
		public bool purchaseProduct(string identifier)
		{
			// Lowercased to match the SKU form sent to queryInventory.
			identifier = identifier.ToLower();
			Console.trace("purchaseProduct(): " + identifier);
			GoogleIAB.purchaseProduct(identifier);
			
			// Always true because it only reports that the request was sent; the outcome comes
			// through events.
			return true;
		}
		
		public bool restoreProducts()
		{
			// Always false, and this class never dispatches the RESTORE event types.
			return false;
		}
		
		public override string ToString()
		{
			// Purchases a, b and product c give "purchases: a,b,\nproducts: c,", with trailing
			// commas kept.
			var str = "purchases: ";
			foreach (var item in _purchases)
			{
				str += item.productId + ",";
			}
			
			str += "\nproducts: ";
			foreach (var item in _products)
			{
				str += item.productId + ",";
			}
			
			return str;
		}
	}
}
