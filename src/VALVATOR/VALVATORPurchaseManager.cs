/*
 * Bridges in-app purchasing between C# and an Android Java purchase class. IsPurchasingAvailable
 * and GetPrice return a converted or raw string from Java. StartPurchasing, ConsumePurchase and
 * CheckBillingAvailable return nothing. A nested MonoBehaviour delegate carries notifications the
 * other way. The constructor subscribes six private handlers to it, each raising one public event
 * with its payload unchanged, and the finalizer removes them. Payload strings named jsonObject or
 * jsonArray are passed on without parsing.
 */
using System;
using UnityEngine;

namespace VALVATOR
{
    public class VALVATORPurchaseManager : VALVATORBase
    {
        /// <summary>
        /// This key is passed to GetMarshalingComponent for this manager's delegate and differs
        /// from the keys the other managers use.
        /// </summary>
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingPurchaseManager]";

        private readonly AndroidJavaObject valvaTorManager;
        /// <summary>
        /// The source of all six incoming notifications, set once in the constructor.
        /// </summary>
        private readonly VALVATORPurchaseDelegate purchaseDelegate;

        public event Action<string> OnPurchaseSucceeded;
        public event Action<string> OnPurchaseFailed;
        public event Action<string> OnPurchasesRestored;
        /// <summary>
        /// Carries the product list as the raw string received, so subscribers must parse it
        /// themselves.
        /// </summary>
        public event Action<string> OnLoadedValidIAPProducts;
        /// <summary>
        /// The configuration events carry no payload. Success and failure arrive as two separate
        /// events rather than as one bool.
        /// </summary>
        public event Action OnConfigurationSuccess;
        public event Action OnConfigurationFailed;

        public VALVATORPurchaseManager()
        {
            valvaTorManager = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORPurchaseManager");
            purchaseDelegate = VALVATORTypesMarshaling.GetMarshalingComponent<VALVATORPurchaseDelegate>(MARSHALING_GAME_OBJECT);

            // Each delegate event is wired to exactly one handler. The delegate's
            // ConfigurationFail feeds ConfigurationFailed, which raises OnConfigurationFailed.
            purchaseDelegate.PurchaseSucceeded += PurchaseSucceeded;
            purchaseDelegate.PurchaseFailed += PurchaseFailed;
            purchaseDelegate.PurchasesRestored += PurchasesRestored;
            purchaseDelegate.LoadedValidIAPProducts += LoadedValidIAPProducts;
            purchaseDelegate.ConfigurationSuccess += ConfigurationSuccess;
            purchaseDelegate.ConfigurationFail += ConfigurationFailed;
        }

        /// <summary>
        /// De-subscribing of events
        /// </summary>
        ~VALVATORPurchaseManager()
        {
            // Skips unsubscribing when construction never assigned the delegate.
            if(purchaseDelegate == null)
            {
                return;
            }

            // Each removal mirrors an addition in the constructor. When an event is added, both
            // lists must be kept in step.
            purchaseDelegate.PurchaseSucceeded -= PurchaseSucceeded;
            purchaseDelegate.PurchaseFailed -= PurchaseFailed;
            purchaseDelegate.PurchasesRestored -= PurchasesRestored;
            purchaseDelegate.LoadedValidIAPProducts -= LoadedValidIAPProducts;
            purchaseDelegate.ConfigurationSuccess -= ConfigurationSuccess;
            purchaseDelegate.ConfigurationFail -= ConfigurationFailed;
        }

        #region Purchase Delegate

        /// <summary>
        /// The text is forwarded untouched, and nothing here checks that it parses.
        /// </summary>
        private void PurchaseSucceeded(String jsonObject)
        {
            if(OnPurchaseSucceeded != null)
            {
                OnPurchaseSucceeded(jsonObject);
            }
        }

        private void PurchaseFailed(String jsonObject)
        {
            if(OnPurchaseFailed != null)
            {
                OnPurchaseFailed(jsonObject);
            }
        }

        private void PurchasesRestored(String jsonObject)
        {
            if(OnPurchasesRestored != null)
            {
                OnPurchasesRestored(jsonObject);
            }
        }

        /// <summary>
        /// The parameter is named jsonArray where the purchase handlers use jsonObject, but the
        /// string is passed through unchanged either way.
        /// </summary>
        private void LoadedValidIAPProducts(String jsonArray)
        {
            if(OnLoadedValidIAPProducts != null)
            {
                OnLoadedValidIAPProducts(jsonArray);
            }
        }

        private void ConfigurationSuccess()
        {
            if(OnConfigurationSuccess != null)
            {
                OnConfigurationSuccess();
            }
        }

        private void ConfigurationFailed()
        {
            if(OnConfigurationFailed != null)
            {
                OnConfigurationFailed();
            }
        }

        #endregion


        #region Purchase API methods

        /// <summary>
        /// Determines whether VALVATOR purchasing is available.
        /// </summary>
        /// <returns><c>true</c> if purchasing is available; otherwise, <c>false</c>.</returns>
        public bool IsPurchasingAvailable() 
        {
            bool isPurchasingAvailable;

            string res = valvaTorManager.CallStatic<string>("isBillingAvailable");
            // The Java method queried is isBillingAvailable, and its string reply becomes the bool
            // returned here.
            isPurchasingAvailable = VALVATORTypesMarshaling.ToBoolean(res);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseManager.IsPurchasingAvailable() = {0}", isPurchasingAvailable));
            }
            return isPurchasingAvailable;
        }

        /// <summary>
        /// Starts the purchase process for a specific product id.
        /// </summary>
        /// <param name="productId">Product identifier.</param>
        public void StartPurchasing(string productId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseManager.StartPurchasing({0})", productId));
            }
            // Nothing is returned, so this method gives no outcome for the purchase itself.
            valvaTorManager.CallStatic("buyIAPProduct", productId);
        }

        /// <summary>
        /// Consumes the purchased product
        /// </summary>
        /// <param name="productId">Product identifier.</param>
        public void ConsumePurchase(String productId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseManager.ConsumePurchase({0})", productId));
            }
            // Nothing here checks that productId was bought before asking Java to consume it.
            valvaTorManager.CallStatic("consumeIAPProduct", productId);
        }

        /// <summary>
        /// Starts the restore all purchases process.
        /// </summary>
        public void RestorePurchases()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseManager.RestorePurchases()"));
            }
        }

        /// <summary>
        /// Starts the request store products list process.
        /// </summary>
        public void RequestStoreProductsList()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseManager.RequestStoreProductsList()"));
            }
        }

        /// <summary>
        /// Gets the valid IAP products from store.
        /// </summary>
        /// <returns>The valid IAP products.</returns>
        public string GetValidIAPProducts()
        {
            string validIAPProducts = null;
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseManager.GetValidIAPProducts() = {0}", validIAPProducts));
            }
            return validIAPProducts;
        }

        /// <summary>
        /// Gets the item price.
        /// </summary>
        /// <returns>The item price.</returns>
        /// <param name="productId">Product identifier.</param>
        public string GetPrice(string productId)
        {
            // The price string is returned exactly as Java gives it, without parsing, and is null
            // if Java returns null.
            string price = valvaTorManager.CallStatic<string>("getItemPrice", productId);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseManager.GetPrice({0}) = {1}", productId, price));
            }
            return price;
        }
    
        /// <summary>
        /// Checks if billing is available.
        /// </summary>
        public void CheckBillingAvailable(string listOfAllBillableItems)
        {
        	// The list goes to Java as one string in whatever format the caller builds. The log
        	// line follows the call, so a Java exception prevents it.
        	valvaTorManager.CallStatic("checkBillingSupported", listOfAllBillableItems);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseManager.CheckBillingAvailable() = {0}", listOfAllBillableItems)); 
            }
        }
        #endregion

        /// <summary>
        /// VALVATOR purchase delegate.
        /// </summary>
        private class VALVATORPurchaseDelegate : MonoBehaviour
        {
            public event Action<String> PurchaseSucceeded;
            public event Action<String> PurchaseFailed;
            public event Action<String> PurchasesRestored;
            public event Action<String> LoadedValidIAPProducts;
            public event Action ConfigurationSuccess;
			/// <summary>
			/// The manager raises this as OnConfigurationFailed.
			/// </summary>
			public event Action ConfigurationFail;

            /// <summary>
            /// None of these private On methods is called from C# here. They are reached by name
            /// through Unity messaging, so their names must not change.
            /// </summary>
            private void OnPurchaseSucceeded(String jsonObject)
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseDelegate.OnPurchaseSucceeded({0})", jsonObject));
                }
                if(PurchaseSucceeded != null)
                {
                    PurchaseSucceeded(jsonObject);
                }
            }

            private void OnPurchaseFailed(String jsonObject)
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseDelegate.OnPurchaseFailed({0})", jsonObject));
                }
                if(PurchaseFailed != null)
                {
                    PurchaseFailed(jsonObject);
                }
            }

            /// <summary>
            /// The method name is singular, OnPurchaseRestore, while the event it raises is
            /// PurchasesRestored. An incoming message must use this exact method name.
            /// </summary>
            private void OnPurchaseRestore(String jsonObject)
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseDelegate.OnPurchaseRestore({0})", jsonObject));
                }
                if(PurchasesRestored != null)
                {
                    PurchasesRestored(jsonObject);
                }
            }

            private void OnLoadedValidIAPProducts(String jsonArray)
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseDelegate.OnLoadedValidIAPProducts({0})", jsonArray));
                }
                if(LoadedValidIAPProducts != null)
                {
                    LoadedValidIAPProducts(jsonArray);
                }
            }

            /// <summary>
            /// The log text reads OnBillingAvailable, so search for that string when tracing this
            /// handler in logs.
            /// </summary>
            private void OnConfigurationSuccess()
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseDelegate.OnBillingAvailable"));
                }
                if(ConfigurationSuccess != null)
                {
                    ConfigurationSuccess();
                }
            }

            /// <summary>
            /// The log line reads OnConfigurationFailed, although the method is OnConfigurationFail
            /// and the event raised is ConfigurationFail.
            /// </summary>
            private void OnConfigurationFail()
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORPurchaseDelegate.OnConfigurationFailed"));
                }

                if(ConfigurationFail != null)
                {
                    ConfigurationFail();
                }
            }
        }
    }
}
