/*
 * Bridges interstitial ads between Unity and static Java methods: fetch and show requests go out
 * through CallStatic. Load, show and close outcomes come back through an O7ADHandler component
 * found under the interstitial marshaling object name. The constructor subscribes five private
 * relays to that handler; each relay logs when VALVATOR_LOG is on and then raises the matching
 * public event. The finalizer removes those subscriptions.
 */
using System;
using UnityEngine;

namespace VALVATOR.DORTADEX
{

    public class O7ADInterstitialAdManager : VALVATORBase
    {
        /// <summary>
        /// Declared as events, so outside code can only add or remove listeners; only the relays in
        /// this class raise them.
        /// </summary>
        public event Action OnInterstitialLoadSuccess;
        public event Action<String> OnInterstitialLoadFail;
        public event Action OnInterstitialShowSuccess;
        public event Action OnInterstitialShowFail;
        public event Action OnInterstitialClosed;

        /// <summary>
        /// This handle serves only as the target of CallStatic, so it addresses static methods of
        /// its Java class.
        /// </summary>
        readonly AndroidJavaObject valvaTorManagerAndroid;

        readonly O7ADHandler interstitialHandler;
        /// <summary>
        /// This is the name this manager's handler is looked up by; it differs from the names used
        /// by the other managers in this code.
        /// </summary>
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingInsterstitialManager]";

        public O7ADInterstitialAdManager()
        {
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORHandler");
            interstitialHandler = VALVATORTypesMarshaling.GetMarshalingComponent<O7ADHandler>(MARSHALING_GAME_OBJECT);
            interstitialHandler.OnAdLoadSuccess += OnAdLoadSuccess;
            interstitialHandler.OnAdLoadFail += OnAdLoadFail;
            interstitialHandler.OnAdShowSuccess += OnAdShowSuccess;
            interstitialHandler.OnAdShowFail += OnAdShowFail;
            interstitialHandler.OnAdClosed += OnAdClosed;
        }

        /// <summary>
        /// The null guard covers a constructor that threw before the handler field was set; the
        /// finalizer otherwise mirrors the five subscriptions made above.
        /// </summary>
        ~O7ADInterstitialAdManager()
        {
            if (interstitialHandler == null) return;
            interstitialHandler.OnAdLoadSuccess -= OnAdLoadSuccess;
            interstitialHandler.OnAdLoadFail -= OnAdLoadFail;
            interstitialHandler.OnAdShowSuccess -= OnAdShowSuccess;
            interstitialHandler.OnAdShowFail -= OnAdShowFail;
            interstitialHandler.OnAdClosed -= OnAdClosed;
        }

        public void ShowInterstitialAd()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADInterstitialAdManager.ShowInterstitialAd()");
            }
            valvaTorManagerAndroid.CallStatic("showIntertitials");
        }

        public void FetchInterstitialAd()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADInterstitialAdManager.FetchInterstitialAd()");
            }
            // Returns nothing. Load outcomes reach Unity only through the handler callbacks
            // relayed below, never as a return value.
            valvaTorManagerAndroid.CallStatic("fetchInterstitials");
        }

        /// <summary>
        /// Forwards both names as two string arguments; for example ShowInterstitialAd("menu",
        /// "game") logs "(menu, game)" and passes "menu" then "game".
        /// </summary>
        public void ShowInterstitialAd(string fromTransition, string toTransition)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] O7ADInterstitialAdManager.ShowInterstitialAd({0}, {1})", fromTransition, toTransition));
            }
            valvaTorManagerAndroid.CallStatic("showInterstitials", fromTransition, toTransition);
        }

        /// <summary>
        /// Every relay here logs before the null check, so the log shows a callback arrived even
        /// when no listener is attached.
        /// </summary>
        void OnAdShowSuccess()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7AdInterstitialAdManager.OnAdShowSuccess()");
            }

            if (OnInterstitialShowSuccess != null)
            {
                OnInterstitialShowSuccess.Invoke();
            }
        }

        void OnAdShowFail()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7AdInterstitialAdManager.OnAdShowFail()");
            }
            if (OnInterstitialShowFail != null)
            {
                OnInterstitialShowFail.Invoke();
            }
        }

        void OnAdLoadSuccess()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7AdInterstitialAdManager.OnAdLoadSuccess()");
            }

            if (OnInterstitialLoadSuccess != null)
            {
                OnInterstitialLoadSuccess.Invoke();
            }
        }

        void OnAdLoadFail()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7AdInterstitialAdManager.OnAdLoadFail()");
            }

            if (OnInterstitialLoadFail != null)
            {
                // The handler's load-fail callback carries no text, so listeners always receive
                // String.Empty here.
                OnInterstitialLoadFail.Invoke(String.Empty);
            }
        }

        /// <summary>
        /// The rewarded flag is ignored; an interstitial close is reported without it.
        /// </summary>
        void OnAdClosed(bool isRewarded)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7AdInterstitialAdManager.OnAdClosed()");
            }
            if (OnInterstitialClosed != null)
            {
                OnInterstitialClosed.Invoke();
            }
        }
    }
}
