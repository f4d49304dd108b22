using System;
using UnityEngine;

namespace VALVATOR
{
    /// <summary>
    /// Wraps the video gallery on the Android handler; its events are raised only by the private
    /// methods below.
    /// </summary>
    public class O7ADVideoGalleryAdManager : VALVATORBase
    {
        public event Action OnVideoGalleryLoaded;
        public event Action OnVideoGalleryClosed;

        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingVideoGalleryManager]";
        private readonly AndroidJavaObject valvaTorManagerAndroid;

        ~O7ADVideoGalleryAdManager()
        {
        }

        public O7ADVideoGalleryAdManager()
        {
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORHandler");
        }

        /// <summary>
        /// These private methods are not subscribed to any handler in this class.
        /// </summary>
        private void VideoGalleryLoaded()
        {
            if (OnVideoGalleryLoaded != null)
            {
                OnVideoGalleryLoaded.Invoke();
            }
        }

        private void VideoGalleryClosed()
        {
            if (OnVideoGalleryClosed != null)
            {
                OnVideoGalleryClosed.Invoke();
            }
        }

        public bool IsVideoGalleryAvailable()
        {
            var isVisible = false;
            // The readiness flag comes back as a string and goes through ToBoolean.
            var result = valvaTorManagerAndroid.CallStatic<String>("isVideoGalleryReady");
            isVisible = VALVATORTypesMarshaling.ToBoolean(result);

            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] O7ADVideoGalleryManager.IsVideoGalleryAvailable() = {0}", isVisible));
            }
            return isVisible;
        }

        public void ShowVideoGallery(string sourceScreenName)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] O7ADVideoGalleryManager.ShowVideoGallery({0})", sourceScreenName));
            }
            // The source screen name is only logged, not passed to Java.
            valvaTorManagerAndroid.CallStatic("openVideoGallery");
        }
    }
}
