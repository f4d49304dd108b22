/*
 * Bridges cross-promotion news screens, which come in manual and auto variants. Show calls and
 * readiness queries go to static Java methods, and readiness is returned as a string converted by
 * ToBoolean. Ready and closed notices arrive on the nested O7CrossPromoHandler component. It
 * converts string flags to bools and forwards them through its action fields to this manager's
 * relays, which raise the public events. The constructor looks the handler up by the marshaling
 * object name and subscribes the relays; the finalizer unsubscribes them.
 */
using System;
using UnityEngine;

namespace VALVATOR
{
    public class VALVATORCrossPromoManager : VALVATORBase
    {
        /// <summary>
        /// The ready events carry a flag that has already been converted, so listeners receive a
        /// bool, not the raw string.
        /// </summary>
        public event Action<bool> OnManualNewsReady;
        public event Action<bool> OnAutoNewsReady;
        public event Action OnAutoNewsClosed;
        public event Action OnManualNewsClosed;

        readonly AndroidJavaObject valvaTorManagerAndroid;
        /// <summary>
        /// The nested handler type is private, so only this manager can subscribe to its action
        /// fields.
        /// </summary>
        readonly O7CrossPromoHandler crossPromoHandler;

        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingCrossPromoManager]";

        public VALVATORCrossPromoManager()
        {
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORHandler");
            // The private nested type is passed as the component type to look up under this
            // manager's marshaling object name.
            crossPromoHandler = VALVATORTypesMarshaling.GetMarshalingComponent<O7CrossPromoHandler>(MARSHALING_GAME_OBJECT);
            crossPromoHandler.onAutoNewsClosedAction += AutoNewsClosed;
            crossPromoHandler.onManualNewsClosedAction += ManualNewsClosed;
            crossPromoHandler.onAutoNewsReadyAction += AutoNewsReady;
            crossPromoHandler.onManualNewsReadyAction += ManualNewsReady;
        }

        /// <summary>
        /// Removes all four subscriptions; the null guard covers a constructor that failed before
        /// the handler was assigned.
        /// </summary>
        ~VALVATORCrossPromoManager()
        {
            if (crossPromoHandler == null) return;
            crossPromoHandler.onAutoNewsClosedAction -= AutoNewsClosed;
            crossPromoHandler.onManualNewsClosedAction -= ManualNewsClosed;
            crossPromoHandler.onAutoNewsReadyAction -= AutoNewsReady;
            crossPromoHandler.onManualNewsReadyAction -= ManualNewsReady;
        }

        /// <summary>
        /// The relays pass the bool through unchanged, so a false readiness notice still reaches
        /// listeners as false.
        /// </summary>
        void ManualNewsReady(bool isReady)
        {
            if (OnManualNewsReady != null)
            {
                OnManualNewsReady.Invoke(isReady);
            }
        }

        void AutoNewsReady(bool isReady)
        {
            if (OnAutoNewsReady != null)
            {
                OnAutoNewsReady.Invoke(isReady);
            }
        }

        void ManualNewsClosed()
        {
            if (OnManualNewsClosed != null)
            {
                OnManualNewsClosed.Invoke();
            }
        }

        void AutoNewsClosed()
        {
            if (OnAutoNewsClosed != null)
            {
                OnAutoNewsClosed.Invoke();
            }
        }

        /// <summary>
        /// Returns the path string exactly as Java supplies it, with no conversion; the log shows
        /// the same value.
        /// </summary>
        public string GetManaulNewsButtonPath()
        {
            string path = valvaTorManagerAndroid.CallStatic<string>("getManualNewsButtonPath");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORCrossPromoManager.GetManaulNewsButtonPath() = {0}", path));
            }
            return path;
        }

        public void ShowAutoNews()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] VALVATORCrossPromoManager.ShowAutoNews()");
            }
            valvaTorManagerAndroid.CallStatic("showAutoNews");
        }

        public void ShowManualNews()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] VALVATORCrossPromoManager.ShowManualNews()");
            }
            valvaTorManagerAndroid.CallStatic("showManualNews");
        }

        /// <summary>
        /// This is the polling counterpart of OnManualNewsReady: it asks Java now instead of
        /// waiting for a notice.
        /// </summary>
        public bool IsManualNewsReady()
        {
            String result = valvaTorManagerAndroid.CallStatic<String>("isManualNewsReady"); 
            bool isReady = VALVATORTypesMarshaling.ToBoolean(result);
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORCrossPromoManager.IsManualNewsReady() = {0}", isReady));
            }
            return isReady;
        }

        public bool IsAutoNewsReady()
        {
            String result = valvaTorManagerAndroid.CallStatic<String>("isAutoNewsReady");
            bool isReady = VALVATORTypesMarshaling.ToBoolean(result);
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORCrossPromoManager.IsAutoNewsReady() = {0}", isReady));
            }
            return isReady;
        }

        /// <summary>
        /// This Unity component receives the news notices. Its ready methods take the flag as a
        /// string, and each method forwards through an action field that the outer manager fills in
        /// its constructor.
        /// </summary>
        class O7CrossPromoHandler : MonoBehaviour
        {
            /// <summary>
            /// These are plain delegate fields that stay null until the outer constructor
            /// subscribes, which is why each invoke is guarded.
            /// </summary>
            public System.Action<bool> onManualNewsReadyAction;
            public System.Action<bool> onAutoNewsReadyAction;
            public System.Action onAutoNewsClosedAction;
            public System.Action onManualNewsClosedAction;

            /// <summary>
            /// The log shows the raw string before conversion. ToBoolean then turns that text into
            /// the bool given to onManualNewsReadyAction.
            /// </summary>
            void ManualNewsReady(String isReady)
            {
                // VALVATOR_LOG is reached from this nested class, so it must be static in the
                // base.
                if (VALVATOR_LOG)
                {
                    Debug.Log(String.Format("[VALVATOR] VALVATORCrossPromoDelegate.RenrebexManualNewsReady({0})", isReady));
                }
                if (onManualNewsReadyAction != null)
                {
                    onManualNewsReadyAction.Invoke(VALVATORTypesMarshaling.ToBoolean(isReady));
                }
            }

            void AutoNewsReady(String isReady)
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(String.Format("[VALVATOR] VALVATORCrossPromoDelegate.RenrebexAutoNewsReady({0})", isReady));
                }
                if (onAutoNewsReadyAction != null)
                {
                    onAutoNewsReadyAction.Invoke(VALVATORTypesMarshaling.ToBoolean(isReady));
                }
            }

            /// <summary>
            /// Closed notices take no argument, so nothing is converted and the action is invoked
            /// bare.
            /// </summary>
            void AutoNewsClosed()
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log("[VALVATOR] VALVATORCrossPromoDelegate.RenrebexAutoNewsClosed()");
                }
                if (onAutoNewsClosedAction != null)
                {
                    onAutoNewsClosedAction.Invoke();
                }
            }

            void ManualNewsClosed()
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log("[VALVATOR] VALVATORCrossPromoDelegate.RenrebexManualNewsClosed()");
                }
                if (onManualNewsClosedAction != null)
                {
                    onManualNewsClosedAction.Invoke();
                }
            }
        }
    }
}
