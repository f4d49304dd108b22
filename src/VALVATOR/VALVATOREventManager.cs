/*
 * Sends gameplay and purchase analytics events from Unity code to an Android Java class through
 * static JNI calls. Each method logs its arguments when VALVATOR_LOG is set and then calls one
 * static Java method, passing the arguments in the order received. The Java method names and
 * parameter lists therefore form the contract. The typed methods send fixed event kinds. AddEvent
 * and AddEventAndSend take a pair of identifiers plus optional text and numeric fields. No state
 * is kept beyond the Java object created in the constructor, and no method returns a result.
 */
using System;
using UnityEngine;

namespace VALVATOR
{
    public class VALVATOREventManager : VALVATORBase
    {
        /// <summary>
        /// Set once in the constructor. Every method uses it only for CallStatic, so calls go to
        /// the Java class's static methods and not to this instance's state.
        /// </summary>
        private readonly AndroidJavaObject valvaTorManagerAndroid;

        public VALVATOREventManager()
        {
            // The Java class is resolved here, so a missing or renamed class fails when the
            // manager is constructed rather than at the first event.
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORHandler");
        }

        #region Custom native events

        /// <summary>
        /// productId, productName and currency go to Java as strings, and quantity and value as
        /// ints, in exactly this order.
        /// </summary>
        public void AddEventInAppPurchase(string productId, string productName, string currency, int quantity, int value)
        {
            // Logging happens before the native call, so the arguments still appear in the log if
            // the Java call then throws.
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventInAppPurchase({0}, {1}, {2}, {3}, {4})", productId, productName, currency, quantity, value));
            }
            // JNI finds the method by name and argument types. Swapping two string arguments would
            // still resolve, but it would send mislabelled fields.
            valvaTorManagerAndroid.CallStatic("addInAppPurchaseEvent",    productId,
                                                                    productName,
                                                                    currency,
                                                                    quantity,
                                                                    value);
        }

        /// <summary>
        /// Each single-identifier event below has the same shape: an optional log line, then one
        /// static call whose Java name picks the event kind.
        /// </summary>
        public void AddEventAchievementComplete(String achievementId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventAchievementComplete({0})", achievementId));
            }
            // The identifier is passed unchanged, and nothing here checks it for null or empty.
            valvaTorManagerAndroid.CallStatic("addAchievementCompleteEvent", achievementId);
        }

        public void AddEventSelectContent(string contentId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventSelectContent({0})", contentId));
            }
            valvaTorManagerAndroid.CallStatic("addSelectContentEvent", contentId);
        }

        /// <summary>
        /// This class does not check that a begin event precedes the matching complete event, or
        /// that both use the same stepId.
        /// </summary>
        public void AddEventTutorialBegin(string stepId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventTutorialBegin({0})", stepId));
            }
            valvaTorManagerAndroid.CallStatic("addTutorialBeginEvent", stepId);
        }

        public void AddEventTutorialComplete(string stepId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventTutorialComplete({0})", stepId));
            }
            valvaTorManagerAndroid.CallStatic("addTutorialCompleteEvent", stepId);
        }

        /// <summary>
        /// AddEventLevelUp and AddEventLevelComplete take the same single argument but call
        /// different Java methods. Choosing the right method is the only thing that tells the two
        /// events apart.
        /// </summary>
        public void AddEventLevelUp(string levelId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventLevelUp({0})", levelId));
            }
            valvaTorManagerAndroid.CallStatic("addLevelUpEvent", levelId);
        }

        public void AddEventLevelComplete(string levelId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventLevelComplete({0})", levelId));
            }
            valvaTorManagerAndroid.CallStatic("addLevelCompleteEvent", levelId);
        }

        /// <summary>
        /// Both integers are passed through unchanged. Nothing here checks that currencyBalance
        /// agrees with currencyChange, or that either value is non-negative.
        /// </summary>
        public void AddEventEarnVirtualCurrency(string currencyId, string gameplayId, int currencyChange, int currencyBalance)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventEarnVirtualCurrency({0}, {1}, {2}, {3})", currencyId, gameplayId, currencyChange, currencyBalance));
            }
            valvaTorManagerAndroid.CallStatic("addEarnCurrencyEvent", currencyId, gameplayId, currencyChange, currencyBalance);
        }

        /// <summary>
        /// This has the same four-argument shape as AddEventEarnVirtualCurrency. Earning and
        /// spending are told apart only by which Java method is called, and no sign is applied to
        /// currencyChange here.
        /// </summary>
        public void AddEventSpendVirtualCurrency(string currencyId, string gameplayId, int currencyChange, int currencyBalance)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventSpendVirtualCurrency({0}, {1}, {2}, {3})", currencyId, gameplayId, currencyChange, currencyBalance));
            }
            valvaTorManagerAndroid.CallStatic("addSpendCurrencyEvent", currencyId, gameplayId, currencyChange, currencyBalance);
        }

        #endregion

        #region Custom external events

        /// <summary>
        /// eid and gid are required. Every other parameter defaults to null or false, so callers
        /// can name only the fields they need, for example AddEvent(eid, gid, p3: 2.5).
        /// </summary>
        public void AddEvent(string eid, string gid, 
                            string p1 = null, string p2 = null, double? p3 = null, double? p4 = null, string p5 = null,
                            double? res = null, string jsonData = null, bool isOnDemand = false)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEvent({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})", eid, gid, p1, p2, p3, p4, p5, res, jsonData, isOnDemand));
            }
            // p3, p4 and res are converted with ToStringOrNull before the call, so the nullable
            // doubles are never handed to Java directly. isOnDemand is passed as a bool.
            valvaTorManagerAndroid.CallStatic("addEvent", eid, 
                                                        gid, 
                                                        p1, 
                                                        p2, 
                                                        p3.ToStringOrNull(), 
                                                        p4.ToStringOrNull(), 
                                                        p5, 
                                                        res.ToStringOrNull(), 
                                                        jsonData, 
                                                        isOnDemand);
        }

        /// <summary>
        /// Takes the same parameters as AddEvent and passes them in the same order; only the Java
        /// method differs. Any change to one parameter list must be made to the other and to the
        /// Java side.
        /// </summary>
        public void AddEventAndSend(string eid, string gid, 
                            string p1 = null, string p2 = null, double? p3 = null, double? p4 = null, string p5 = null,
                            double? res = null, string jsonData = null, bool isOnDemand = false)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATOREventManager.AddEventAndSend({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})", eid, gid, p1, p2, p3, p4, p5, res, jsonData, isOnDemand));
            }
            // The argument order here must stay identical to the order in AddEvent.
            valvaTorManagerAndroid.CallStatic("addEventAndSend", eid, 
                                                                gid,
                                                                p1,
                                                                p2,
                                                                p3.ToStringOrNull(), 
                                                                p4.ToStringOrNull(),
                                                                p5,
                                                                res.ToStringOrNull(),
                                                                jsonData,
                                                                isOnDemand);
        }

        #endregion
    }
}
