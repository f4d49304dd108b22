/*
 * Bridges banner ads between Unity and a Java class whose static methods are called through
 * CallStatic. Show, switch and hide requests go out to Java. Load, show and close results come
 * back through an O7ADHandler component that is looked up by the banner marshaling object name,
 * and are passed on to the public delegate fields. The constructor attaches the private relays to
 * the handler and the finalizer detaches them, so listeners only hear results after construction.
 */
using System;
using UnityEngine;

namespace VALVATOR.DORTADEX
{

    public class O7ADBannerAdManager : VALVATORBase
    {
        /// <summary>
        /// These are public delegate fields, not events, so outside code may assign, replace or
        /// invoke them directly; each stays null until someone assigns it.
        /// </summary>
        public System.Action OnBannerLoadSuccess;

        public System.Action<string> OnBannerLoadFail;

        public System.Action OnBannerShowSuccess;

        public System.Action OnBannerShowFail;

        public System.Action OnBannerClosed;

        /// <summary>
        /// Only CallStatic is used on this handle, so every call reaches a static method of the
        /// Java class it was built from.
        /// </summary>
        AndroidJavaObject valvaTorManagerAndroid;

        readonly O7ADHandler bannerHandler;

        /// <summary>
        /// This name is passed to GetMarshalingComponent to find the banner's handler; each manager
        /// in this code uses its own name.
        /// </summary>
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingBannerManager]";

        public O7ADBannerAdManager()
        {
            // Lookup and subscription happen once here; if GetMarshalingComponent returned null,
            // the first += would throw and construction would fail.
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORHandler");
            bannerHandler = VALVATORTypesMarshaling.GetMarshalingComponent<O7ADHandler>(MARSHALING_GAME_OBJECT);
            bannerHandler.OnAdLoadSuccess += OnAdLoadSuccess;
            bannerHandler.OnAdLoadFail += OnAdLoadFail;
            bannerHandler.OnAdShowSuccess += OnAdShowSuccess;
            bannerHandler.OnAdShowFail += OnAdShowFail;
            bannerHandler.OnAdClosed += OnAdClosed;
        }

        /// <summary>
        /// Removes the five relays added in the constructor. The null check covers an object whose
        /// constructor threw before the handler was assigned, since a finalizer still runs for it.
        /// </summary>
        ~O7ADBannerAdManager()
        {
            if (bannerHandler == null) return;
            bannerHandler.OnAdLoadSuccess -= OnAdLoadSuccess;
            bannerHandler.OnAdLoadFail -= OnAdLoadFail;
            bannerHandler.OnAdShowSuccess -= OnAdShowSuccess;
            bannerHandler.OnAdShowFail -= OnAdShowFail;
            bannerHandler.OnAdClosed -= OnAdClosed;
        }

        public void LoadBannerAd()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADBannerAdManager.LoadBannerAd()");
            }
        }

        public void ShowBanner()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADBannerAdManager.ShowBanner()");
            }
            // Calls showBanner with no arguments; SwitchBanner calls the same Java name with one
            // string, and the Java overload is picked by argument types.
            valvaTorManagerAndroid.CallStatic("showBanner");
        }

        public void SwitchBanner(string screenId)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADBannerAdManager.SwitchBanner(" + screenId + ")");
            }
            // For example, SwitchBanner("menu") logs "SwitchBanner(menu)" and calls the one-string
            // showBanner with "menu".
            valvaTorManagerAndroid.CallStatic("showBanner", screenId);
        }

        public void SetAutohideBannersOnPause(bool autoHide)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] O7ADBannerAdManager.SetAutohideBannersOnPause({0})", autoHide));
            }
        }

        public void SetBannerBottomPosition(bool isBottomPositioned)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] O7ADBannerAdManager.SetBannerBottomPosition({0})", isBottomPositioned));
            }
        }

        public void HideBanner()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADBannerAdManager.HideBanner()");
            }
            valvaTorManagerAndroid.CallStatic("hideBanner");
        }

        public void PauseBanner()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADBannerAdManager.PauseBanner()");
            }
        }

        public void ResumeBanner()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADBannerAdManager.ResumeBanner()");
            }
        }

        /// <summary>
        /// Each relay checks for null before invoking, because the public fields start unassigned.
        /// </summary>
        void OnAdShowSuccess()
        {
            if (OnBannerShowSuccess != null)
            {
                OnBannerShowSuccess.Invoke();
            }
        }

        void OnAdShowFail()
        {
            if (OnBannerShowFail != null)
            {
                OnBannerShowFail.Invoke();
            }
        }

        void OnAdLoadSuccess()
        {
            if (OnBannerLoadSuccess != null)
            {
                OnBannerLoadSuccess.Invoke();
            }
        }

        void OnAdLoadFail()
        {
            if (OnBannerLoadFail != null)
            {
                // Passes null as the reason, whereas the interstitial and reward managers pass
                // String.Empty, so banner listeners must accept a null string.
                OnBannerLoadFail.Invoke(null);
            }
        }

        /// <summary>
        /// The rewarded flag from the shared handler type is dropped; banner listeners only learn
        /// that a close happened.
        /// </summary>
        void OnAdClosed(bool isRewarded)
        {
            if (OnBannerClosed != null)
            {
                OnBannerClosed.Invoke();
            }
        }
    }
}
