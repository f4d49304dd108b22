/*
 * Exposes a readiness query and an open call on the static Java handler. Of the shared O7ADHandler
 * callbacks, only load success and close are subscribed, and they become the two gallery events.
 * Subscriptions are made in the constructor and removed in the finalizer.
 */
using System;
using UnityEngine;
using VALVATOR.DORTADEX;

namespace VALVATOR
{
    /// <summary>
    /// Wraps the video gallery on the Android handler; its events are raised from the marshaling
    /// object's ad callbacks.
    /// </summary>
    public class O7ADVideoGalleryAdManager : VALVATORBase
    {
        public event Action OnVideoGalleryLoaded;
        public event Action OnVideoGalleryClosed;

        /// <summary>
        /// The gallery handler is found under this name, which is separate from the ad managers'
        /// marshaling names.
        /// </summary>
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingVideoGalleryManager]";
        private readonly AndroidJavaObject valvaTorManagerAndroid;
        private readonly O7ADHandler videoGalleryHandler;

        /// <summary>
        /// Removes only the two relays the constructor added; the null guard covers a constructor
        /// that threw before the handler was set.
        /// </summary>
        ~O7ADVideoGalleryAdManager()
        {
            if (videoGalleryHandler == null) return;
            videoGalleryHandler.OnAdLoadSuccess -= VideoGalleryLoaded;
            videoGalleryHandler.OnAdClosed -= VideoGalleryClosed;
        }

        public O7ADVideoGalleryAdManager()
        {
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORHandler");
            videoGalleryHandler = VALVATORTypesMarshaling.GetMarshalingComponent<O7ADHandler>(MARSHALING_GAME_OBJECT);
            // Load success is the only load signal used; the handler's load-fail and show events
            // have no listener from this class.
            videoGalleryHandler.OnAdLoadSuccess += VideoGalleryLoaded;
            videoGalleryHandler.OnAdClosed += VideoGalleryClosed;
        }

        /// <summary>
        /// This relay invokes the event only when someone has subscribed.
        /// </summary>
        private void VideoGalleryLoaded()
        {
            if (OnVideoGalleryLoaded != null)
            {
                OnVideoGalleryLoaded.Invoke();
            }
        }

        /// <summary>
        /// The rewarded flag is ignored for the gallery.
        /// </summary>
        private void VideoGalleryClosed(bool isRewarded)
        {
            if (OnVideoGalleryClosed != null)
            {
                OnVideoGalleryClosed.Invoke();
            }
        }

        /// <summary>
        /// Java returns readiness as a string, and ToBoolean converts it before it is logged and
        /// returned.
        /// </summary>
        public bool IsVideoGalleryAvailable()
        {
            var result = valvaTorManagerAndroid.CallStatic<String>("isVideoGalleryReady");
            var isAvailable = VALVATORTypesMarshaling.ToBoolean(result);

            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] O7ADVideoGalleryManager.IsVideoGalleryAvailable() = {0}", isAvailable));
            }
            return isAvailable;
        }

        public void ShowVideoGallery(string sourceScreenName)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] O7ADVideoGalleryManager.ShowVideoGallery({0})", sourceScreenName));
            }
            valvaTorManagerAndroid.CallStatic("openVideoGallery");
        }
    }
}
