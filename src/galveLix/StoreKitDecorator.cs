/*
 * Runs in-app purchases through Unity IAP for a fixed catalogue of consumable items, each mapped
 * to a Google Play id and an Apple App Store id. initialize builds the catalogue and hands this
 * object to UnityPurchasing, which later calls OnInitialized or OnInitializeFailed. purchase,
 * restore and getProductLocalizedPrice need OnInitialized to have stored the controller and the
 * Apple extensions first. A purchase sets a busy flag, which ProcessPurchase or OnPurchaseFailed
 * clears before raising onPurchaseEvent, and restore raises onPurchasesRestoredEvent.
 * ProcessPurchase also parses the receipt in two JSON layers to pass Google Play data to
 * analytics.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace galveLix {
    /// <summary>
    /// Mirrors the outer receipt JSON. JsonUtility fills public fields by exact name, so Store,
    /// TransactionID and Payload must keep this spelling and case, and absent keys leave fields
    /// null.
    /// </summary>
    [Serializable]
    class PurchaseReceipt {

        // Construct the PurchaseReceipt object from JSON.
        public static PurchaseReceipt createFromJSON(String jsonString) {
            return JsonUtility.FromJson<PurchaseReceipt>(jsonString);
        }

        public string Store;
        public string TransactionID;
        public string Payload;

        public PurchaseReceipt() {
        }
    }

    /// <summary>
    /// Inner layer of a Google Play receipt, since the Payload string is itself JSON; json and
    /// signature must match its key names.
    /// </summary>
    [Serializable]
    class GooglePayload {

        // Construct the GooglePayload object from JSON.
        public static GooglePayload createFromJSON(String jsonString) {
            return JsonUtility.FromJson<GooglePayload>(jsonString);
        }

        public string json;
        public string signature;

        public GooglePayload() {
        }
    }

    /// <summary>
    /// Lazily created singleton that is passed to UnityPurchasing as the store listener in
    /// initialize.
    /// </summary>
    public class StoreKitDecorator : IStoreListener {
        private static StoreKitDecorator _instance = null;

        private const string googlePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        /// <summary>
        /// Both stay null until OnInitialized; isInitialized checks only the controller.
        /// </summary>
        private IStoreController _controller;
        private IAppleExtensions _appleExtensions;

        /// <summary>
        /// Set by purchase and restore and cleared by their result callbacks; a deferred purchase
        /// leaves _purchaseInProgress set until its final outcome.
        /// </summary>
        private bool _purchaseInProgress;
        private bool _restoreInProgress;

        /// <summary>
        /// Raised with true and the internal product id after a processed purchase, or with false
        /// and null after a failure.
        /// </summary>
        public Action<bool, string> onPurchaseEvent;

        public Action<bool> onPurchasesRestoredEvent;

        private StoreKitDecorator() {
        }

        public static StoreKitDecorator instance {
            get {
                if (_instance == null) {
                    _instance = new StoreKitDecorator();
                }
                return _instance;
            }
        }

        public bool isInitialized {
            get { return (_controller != null); }
        }

        public bool isPurchaseInProgress {
            get { return _purchaseInProgress; }
        }

        public bool isRestoreInProgress {
            get { return _restoreInProgress; }
        }

        public string getProductLocalizedPrice(string productIdentifier) {
            Console.trace("getProductLocalizedPrice(): " + productIdentifier);
            // Takes the internal id registered in initialize, such as BabyCar, not a
            // store-specific id; needs a finished initialization.
            Product product = _controller.products.WithID(productIdentifier);
            return product.metadata.localizedPriceString;
        }

        public void initialize() {
            Console.trace("StoreKitDecorator::initialize()");
            
            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Google Play settings go through the builder's configuration extension for that
            // store.
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(googlePlayPublicKey);

            // Each product has an internal id, used by purchase and reported as definition.id,
            // plus one id per store. Consumable means it can be bought again, and each purchase is
            // finished only when ProcessPurchase returns Complete.
            builder.AddProduct("BabyCar", ProductType.Consumable, new IDs {
                {"outofbrakes.babycar", GooglePlay.Name},
                {"outOfBrakes.BabyCar", AppleAppStore.Name}
            });

            builder.AddProduct("BathroomDuck", ProductType.Consumable, new IDs {
                {"outofbrakes.bathroomduck", GooglePlay.Name},
                {"outOfBrakes.BathroomDuck", AppleAppStore.Name}
            });

            builder.AddProduct("Bobsleigh", ProductType.Consumable, new IDs {
                {"outofbrakes.bobsleigh", GooglePlay.Name},
                {"outOfBrakes.Bobsleigh", AppleAppStore.Name}
            });

            builder.AddProduct("BugCar", ProductType.Consumable, new IDs {
                {"outofbrakes.bugcar", GooglePlay.Name},
                {"outOfBrakes.BugCar", AppleAppStore.Name}
            });

            builder.AddProduct("Buggy", ProductType.Consumable, new IDs {
                {"outofbrakes.buggy", GooglePlay.Name},
                {"outOfBrakes.Buggy", AppleAppStore.Name}
            });

            builder.AddProduct("Bus", ProductType.Consumable, new IDs {
                {"outofbrakes.bus", GooglePlay.Name},
                {"outOfBrakes.Bus", AppleAppStore.Name}
            });

            builder.AddProduct("Carriage", ProductType.Consumable, new IDs {
                {"outofbrakes.carriage", GooglePlay.Name},
                {"outOfBrakes.Carriage", AppleAppStore.Name}
            });

            builder.AddProduct("Cart", ProductType.Consumable, new IDs {
                {"outofbrakes.cart", GooglePlay.Name},
                {"outOfBrakes.Cart", AppleAppStore.Name}
            });

            builder.AddProduct("Chopper", ProductType.Consumable, new IDs {
                {"outofbrakes.chopper", GooglePlay.Name},
                {"outOfBrakes.Chopper", AppleAppStore.Name}
            });

            builder.AddProduct("DriverlessCar", ProductType.Consumable, new IDs {
                {"outofbrakes.driverlesscar", GooglePlay.Name},
                {"outOfBrakes.DriverlessCar", AppleAppStore.Name}
            });

            builder.AddProduct("FlyingSaucer", ProductType.Consumable, new IDs {
                {"outofbrakes.flyingsaucer", GooglePlay.Name},
                {"outOfBrakes.FlyingSaucer", AppleAppStore.Name}
            });

            builder.AddProduct("FormulaRetro", ProductType.Consumable, new IDs {
                {"outofbrakes.formularetro", GooglePlay.Name},
                {"outOfBrakes.FormulaRetro", AppleAppStore.Name}
            });

            builder.AddProduct("FormulaTwo", ProductType.Consumable, new IDs {
                {"outofbrakes.formulatwo", GooglePlay.Name},
                {"outOfBrakes.FormulaTwo", AppleAppStore.Name}
            });

            builder.AddProduct("GarbageTruck", ProductType.Consumable, new IDs {
                {"outofbrakes.garbagetruck", GooglePlay.Name},
                {"outOfBrakes.GarbageTruck", AppleAppStore.Name}
            });

            builder.AddProduct("Handcart", ProductType.Consumable, new IDs {
                {"outofbrakes.handcart", GooglePlay.Name},
                {"outOfBrakes.Handcart", AppleAppStore.Name}
            });

            builder.AddProduct("Harvester", ProductType.Consumable, new IDs {
                {"outofbrakes.harvester", GooglePlay.Name},
                {"outOfBrakes.Harvester", AppleAppStore.Name}
            });

            builder.AddProduct("Lorry", ProductType.Consumable, new IDs {
                {"outofbrakes.lorry", GooglePlay.Name},
                {"outOfBrakes.Lorry", AppleAppStore.Name}
            });

            builder.AddProduct("MoonBuggy", ProductType.Consumable, new IDs {
                {"outofbrakes.moonbuggy", GooglePlay.Name},
                {"outOfBrakes.MoonBuggy", AppleAppStore.Name}
            });

            builder.AddProduct("MoonRover", ProductType.Consumable, new IDs {
                {"outofbrakes.moonrover", GooglePlay.Name},
                {"outOfBrakes.MoonRover", AppleAppStore.Name}
            });

            builder.AddProduct("Motorcycle", ProductType.Consumable, new IDs {
                {"outofbrakes.motorcycle", GooglePlay.Name},
                {"outOfBrakes.Motorcycle", AppleAppStore.Name}
            });

            builder.AddProduct("Police", ProductType.Consumable, new IDs {
                {"outofbrakes.police", GooglePlay.Name},
                {"outOfBrakes.Police", AppleAppStore.Name}
            });

            builder.AddProduct("RomanticJacuzzy", ProductType.Consumable, new IDs {
                {"outofbrakes.romanticjacuzzy", GooglePlay.Name},
                {"outOfBrakes.RomanticJacuzzy", AppleAppStore.Name}
            });

            builder.AddProduct("Sidecar", ProductType.Consumable, new IDs {
                {"outofbrakes.sidecar", GooglePlay.Name},
                {"outOfBrakes.Sidecar", AppleAppStore.Name}
            });

            builder.AddProduct("SnowScooter", ProductType.Consumable, new IDs {
                {"outofbrakes.snowscooter", GooglePlay.Name},
                {"outOfBrakes.SnowScooter", AppleAppStore.Name}
            });

            builder.AddProduct("Tractor", ProductType.Consumable, new IDs {
                {"outofbrakes.tractor", GooglePlay.Name},
                {"outOfBrakes.Tractor", AppleAppStore.Name}
            });

            builder.AddProduct("TrojanHorse", ProductType.Consumable, new IDs {
                {"outofbrakes.trojanhorse", GooglePlay.Name},
                {"outOfBrakes.TrojanHorse", AppleAppStore.Name}
            });

            builder.AddProduct("Truck", ProductType.Consumable, new IDs {
                {"outofbrakes.truck", GooglePlay.Name},
                {"outOfBrakes.Truck", AppleAppStore.Name}
            });

            builder.AddProduct("Wrecker", ProductType.Consumable, new IDs {
                {"outofbrakes.wrecker", GooglePlay.Name},
                {"outOfBrakes.Wrecker", AppleAppStore.Name}
            });

            builder.AddProduct("Yacht", ProductType.Consumable, new IDs {
                {"outofbrakes.yacht", GooglePlay.Name},
                {"outOfBrakes.Yacht", AppleAppStore.Name}
            });

            // Asynchronous: the result arrives through OnInitialized or OnInitializeFailed on this
            // listener.
            UnityPurchasing.Initialize(this, builder);
        }

        // Local pending request
        public void purchase(string productIdentifier) {
            // Calls made while a purchase is pending, including a deferred one, are dropped. The
            // flag is set before InitiatePurchase so a second tap is ignored, and the result
            // arrives later in ProcessPurchase or OnPurchaseFailed.
            Console.trace("purchase(): productIdentifier=" + productIdentifier);
            if (_purchaseInProgress == true) {
                return;
            }
            _purchaseInProgress = true;
            _controller.InitiatePurchase(productIdentifier);
        }

        public void restore() {
            Console.trace("restore()");

            // Set before the request so isRestoreInProgress is already true while the platform
            // works; _appleExtensions exists only after OnInitialized.
            _restoreInProgress = true;

            _appleExtensions.RestoreTransactions(OnTransactionsRestored);
        }
        
        /// <summary>
        /// Only logs, so a purchase awaiting approval stays marked in progress until
        /// ProcessPurchase or OnPurchaseFailed delivers the outcome.
        /// </summary>
        private void OnDeferred(Product item) {
            Console.trace("OnDeferred: " + item.definition.id);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            Console.trace("StoreKitDecorator::OnInitialized(): " + controller + ", " + extensions);
            _controller = controller;
            // restore and the deferred-purchase listener below both use this Apple extension.
            _appleExtensions = extensions.GetExtension<IAppleExtensions>();
            _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
            Console.trace("Available items Count " + controller.products.all.Length);
        }

        /// <summary>
        /// Only logs; _controller stays null, so isInitialized stays false.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error) {
            Console.error("StoreKitDecorator::OnInitializeFailed(): " + error);
        }

        private void OnTransactionsRestored(bool success) {
            Console.warning("Transactions restored.");

            // Handlers run while isRestoreInProgress is still true, because the flag is cleared
            // only afterward.
            if(onPurchasesRestoredEvent != null) {
                onPurchasesRestoredEvent(success);
            }

            _restoreInProgress = false;
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
            Console.trace("StoreKitDecorator::ProcessPurchase(): " + e);

            Product purchasedProduct = e.purchasedProduct;
            Console.trace("purchasedProduct: " + purchasedProduct);
            
            Console.trace("Purchase id: " + purchasedProduct.definition.id);

            // The outer receipt gives Store, TransactionID and a Payload string that is parsed
            // again below.
            PurchaseReceipt purchasedProductReceipt = PurchaseReceipt.createFromJSON(purchasedProduct.receipt);

            Console.trace("purchasedProductReceipt.Store: " + purchasedProductReceipt.Store);
            Console.trace("purchasedProductReceipt.TransactionID: " + purchasedProductReceipt.TransactionID);

            // Cleared before notifying, so the flag is reset even when a handler throws and the
            // method returns Pending.
            _purchaseInProgress = false;

            // If the handler throws, Pending leaves the transaction unfinished so the store can
            // deliver it to ProcessPurchase again.
            try {
                if (onPurchaseEvent != null) {
                    onPurchaseEvent(true, purchasedProduct.definition.id);
                }
            }
            catch (Exception) {
                Console.error("Exception while purchasing product.");
                return PurchaseProcessingResult.Pending;
            }

            // Parses the inner Google Play payload for analytics. This step runs after handlers
            // were already told of success, so a failure here returns Pending and a later
            // redelivery raises onPurchaseEvent again for the same purchase.
            try {
                GooglePayload payload = GooglePayload.createFromJSON(purchasedProductReceipt.Payload);

                AnalyticsDecorator.instance.transactionGooglePlay(purchasedProduct.definition.id, purchasedProduct.metadata.localizedPrice, purchasedProduct.metadata.isoCurrencyCode, payload.json, payload.signature);
            }
            catch (Exception) {
                Console.error("Exception while processing receipt: " + purchasedProductReceipt.Payload);
                return PurchaseProcessingResult.Pending;
            }

            Console.trace("return PurchaseProcessingResult.Complete");
            // Complete finishes the consumable transaction, so the store does not deliver it
            // again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
            Console.error("StoreKitDecorator::OnPurchaseFailed(): " + i + ", " + p);

            // Handlers get false with a null id; the product and failure reason appear only in the
            // log above.
            _purchaseInProgress = false;

            if (onPurchaseEvent != null) {
                onPurchaseEvent(false, null);
            }
        }
    }
}
