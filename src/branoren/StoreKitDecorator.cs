/*
 * Wraps Google Play in-app billing from the Prime31 plugin and rebroadcasts purchase results as
 * InAppPurchaseEvent through the dispatcher base class. requestProductData stores lowercased
 * product ids. It then either initialises billing or, once billing is known to be supported,
 * queries the inventory directly; billingSupportedEvent issues that query itself after
 * initialisation. A successful query unlocks vehicles for owned products and caches purchases and
 * product details for getProduct and ToString. Handlers stay attached to the plugin's static
 * events only while the component is enabled.
 */
using UnityEngine;

using System;
using Prime31;
using System.Linq;
using System.Collections.Generic;
using doodleRace;

namespace branoren {
	public class StoreKitDecorator : MonoBehaviourDispatcher {





        private const string licenseKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";




        /// <summary>
        /// False until the plugin reports billing support. It decides whether requestProductData
        /// initialises or queries, and canMakePayments returns it.
        /// </summary>
        private bool _isBillingSupported;
        /// <summary>
        /// Lowercased ids from the last requestProductData call. They must be set before
        /// billingSupportedEvent fires, because that handler queries with them.
        /// </summary>
        private string[] _skus;

        private List<GoogleSkuInfo> _products = new List<GoogleSkuInfo>();
        private List<GooglePurchase> _purchases = new List<GooglePurchase>();

        public StoreKitDecorator() {
            
        }

        public void OnEnable() {
			Console.trace("StoreKitDecorator::OnEnable()");


			// The plugin's events are static, so each += here has a matching -= in OnDisable.
			// Without it, handlers would keep firing into a disabled component and be added twice
			// on re-enable.
			GoogleIABManager.billingSupportedEvent 							+= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent 						+= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent 					+= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent 						+= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 		+= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent 						+= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent 							+= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent 					+= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent 					+= consumePurchaseFailedEvent;
		}
		
		
		
		
		
        public void OnDisable() {
			Console.trace("StoreKitDecorator::OnDisable()");


			GoogleIABManager.billingSupportedEvent 							-= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent 						-= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent 					-= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent 						-= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 		-= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent 						-= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent 							-= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent 					-= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent 					-= consumePurchaseFailedEvent;
        }
        
        




		void billingSupportedEvent() {
			Console.trace("billingSupportedEvent");

			GoogleIAB.queryInventory(_skus);

            _isBillingSupported = true;
		}





		void billingNotSupportedEvent( string error ) {
			Console.error("billingNotSupportedEvent: " + error);

            _isBillingSupported = false;
		}





		void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) {
			Console.trace(string. Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));


            MarketController marketController = DoodleRace.instance.market;

            string[] ids = marketController.getInAppStoreIdentifiers();

            for(int i = 0; i < purchases.Count; i++)
            {
                GooglePurchase purchase = purchases[i];

                for(int j = 0; j < ids.Length; j++)
                {
                    string id = ids[j];

                    // The store id is lowercased to match the lowercased ids that
                    // requestProductData and purchaseProduct send to the store.
                    if(id.ToLower() == purchase.productId)
                    {
                        // The vehicle name is the second dot-separated part, so "A.B.C" gives "B".
                        // An id with no dot throws at names[1].
                        string[] names = id.Split('.');
                        SettingManager.instance.addVehicle(names[1]);
                        break;
                    }
                }
            }


			// The cached lists replace the previous ones rather than merging with them.
			_purchases = purchases;
			_products = skus;

            Console.trace(ToString());
		}







		void queryInventoryFailedEvent( string error ) {
			Console.error("queryInventoryFailedEvent: " + error);
		}







		void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature ) {
			Console.trace("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
		}







		void purchaseSucceededEvent( GooglePurchase purchase ) {
			Console.trace("purchaseSucceededEvent: " + purchase);

            // Listeners receive the purchase itself, so the event's product, receipt and signature
            // accessors work here.
            dispatchEvent(new InAppPurchaseEvent(InAppPurchaseEvent.UPGRADE_COMLETE, purchase));
		}






		void purchaseFailedEvent( string error, int response ) {
			Console.error("purchaseFailedEvent: " + error + ", response: " + response);

            // Failure events carry no transaction, so listeners must not read the purchase
            // accessors from them.
            dispatchEvent(new InAppPurchaseEvent(InAppPurchaseEvent.UPGRADE_ERROR, null));
		}







		void consumePurchaseSucceededEvent( GooglePurchase purchase ) {
			Console.trace("consumePurchaseSucceededEvent: " + purchase);
		}






		void consumePurchaseFailedEvent( string error ) {
			Console.error("consumePurchaseFailedEvent: " + error);

            // A failed consume reaches listeners as the same UPGRADE_ERROR as a failed purchase.
            dispatchEvent(new InAppPurchaseEvent(InAppPurchaseEvent.UPGRADE_ERROR, null));
		}






		public string getProductFormattedPrice(string productIdentifier) {
            return "$0.99";
		}
		
		
		
		
		
		public bool canMakePayments() {
            // False before billingSupportedEvent has run, and again after
            // billingNotSupportedEvent.
            return _isBillingSupported;
		}


        public GoogleSkuInfo getProduct(string productIdentifier)
        {
            foreach(GoogleSkuInfo product in _products)
            {
                // The match is exact and case-sensitive, so pass the lowercased id the store uses.
                if(productIdentifier == product.productId) {
                    return product;
                }
            }

            return null;
        }
		
		public void requestProductData(string[] productIdentifiers) {
            _skus = new string[productIdentifiers.Length];

            for(int i = 0; i < productIdentifiers.Length; i++)
            {
                _skus[i] = productIdentifiers[i].ToLower();
            }
            
            
            // The first call initialises billing, and the query follows from
            // billingSupportedEvent. Later calls query at once.
            if(!_isBillingSupported) {
                Console.trace("GoogleIAB.init()");
               
                GoogleIAB.init(licenseKey);
            }
            else
            {
                Console.trace("GoogleIAB.queryInventory()");

                GoogleIAB.queryInventory(_skus);
            }
		}
		
		
		
		
		
		public bool purchaseProduct(string identifier) {
            // Lowercased to match the ids sent in requestProductData.
            identifier = identifier.ToLower();

            Console.trace("purchaseProduct(): " + identifier);

            GoogleIAB.purchaseProduct(identifier);
            // True means only that the request was sent. The outcome arrives through
            // purchaseSucceededEvent or purchaseFailedEvent.
            return true;
		}





        public bool restoreProducts() {
            return false;
        }






        public override string ToString ()
        {
            string result = "purchases: ";
            foreach (GooglePurchase purchase in _purchases) {
                result += purchase.productId + ",";
            }
            result += "\nproducts: ";
            foreach (GoogleSkuInfo product in _products) {
                result += product.productId + ",";
            }

            return result;
        }
    }
}
