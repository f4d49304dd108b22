/*
 * Unity component that relays private notification methods into public C# events for ad show, ad
 * load and ad close outcomes. Each event is raised only when it has subscribers.
 */
using System;
using UnityEngine;

namespace VALVATOR.DORTADEX
{
    public class O7ADHandler : MonoBehaviour
    {
        public event Action OnAdShowSuccess;

        public event Action OnAdShowFail;

        public event Action OnAdLoadSuccess;

        public event Action OnAdLoadFail;

        public event Action<bool> OnAdClosed;

        private void AdShowSuccess()
        {
            // The null check avoids a NullReferenceException when nobody has subscribed.
            if (OnAdShowSuccess != null)
            {
                OnAdShowSuccess();
            }
        }

        private void AdShowFail()
        {
            if (OnAdShowFail != null)
            {
                OnAdShowFail();
            }
        }

        private void AdLoadSuccess()
        {
            if (OnAdLoadSuccess != null)
            {
                OnAdLoadSuccess();
            }
        }

        private void AdLoadFail()
        {
            if (OnAdLoadFail != null)
            {
                OnAdLoadFail();
            }
        }

        /// <summary>
        /// The flag arrives as text. Only the exact lowercase "true" yields true; "True", "1", null
        /// or any other value reports false.
        /// </summary>
        private void AdClosed(string isRewarded)
        {
            if (OnAdClosed != null)
            {
                if (isRewarded == "true")
                {
                    OnAdClosed(true);
                }
                else
                {
                    OnAdClosed(false);
                }
            }
        }
    }
}
