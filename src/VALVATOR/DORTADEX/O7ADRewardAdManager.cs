/*
 * Bridges rewarded video ads. Fetch and show go to static Java methods, and IsVideoLoaded asks
 * Java synchronously and converts the string reply with ToBoolean. Load, show and close results
 * return through an O7ADHandler found under the rewards marshaling object name. The close callback
 * is the only source of reward notices: when its flag is true, OnRewardRecieved fires before
 * OnRewardAdClosed.
 */
using System;
using UnityEngine;

/// <summary>
/// This script is responsible for sending messages to the marshaling class and for handling the calls that the SDK does to UNITY.
/// </summary>
namespace VALVATOR.DORTADEX
{

    public class O7ADRewardAdManager : VALVATORBase
    {
        public event System.Action OnRewardAdLoadSuccess;
        public event System.Action<string> OnRewardAdLoadFail;
        public event System.Action OnRewardAdShowSuccess;
        public event System.Action OnRewardAdShowFail;
        public event System.Action OnRewardAdClosed;
        /// <summary>
        /// This is raised only from OnAdClosed when the handler reports a rewarded close, and its
        /// string argument is always String.Empty here.
        /// </summary>
        public event System.Action<string> OnRewardRecieved;

        readonly AndroidJavaObject valvaTorManagerAndroid;
        readonly O7ADHandler rewardHandler;
        /// <summary>
        /// This name is passed to GetMarshalingComponent so the reward callbacks come from their
        /// own handler instance name.
        /// </summary>
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingRewardsManager]";

        public O7ADRewardAdManager()
        {
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORHandler");
            rewardHandler = VALVATORTypesMarshaling.GetMarshalingComponent<O7ADHandler>(MARSHALING_GAME_OBJECT);
            rewardHandler.OnAdLoadSuccess += OnAdLoadSuccess;
            rewardHandler.OnAdLoadFail += OnAdLoadFail;
            rewardHandler.OnAdShowSuccess += OnAdShowSuccess;
            rewardHandler.OnAdShowFail += OnAdShowFail;
            rewardHandler.OnAdClosed += OnAdClosed;
        }

        /// <summary>
        /// Detaches the five relays; the null guard covers a constructor that failed before the
        /// handler was assigned.
        /// </summary>
        ~O7ADRewardAdManager()
        {
            if (rewardHandler == null) return;
            rewardHandler.OnAdLoadSuccess -= OnAdLoadSuccess;
            rewardHandler.OnAdLoadFail -= OnAdLoadFail;
            rewardHandler.OnAdShowSuccess -= OnAdShowSuccess;
            rewardHandler.OnAdShowFail -= OnAdShowFail;
            rewardHandler.OnAdClosed -= OnAdClosed;
        }

        public void ShowRewardsAd()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADRewardAdManager.ShowRewardsAd()");
            }
            valvaTorManagerAndroid.CallStatic("showRewards");
        }

        public void FetchRewardsAd()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log("[VALVATOR] O7ADRewardAdManager.FetchRewardsAd()");
            }
            valvaTorManagerAndroid.CallStatic("fetchRewards");
        }

        /// <summary>
        /// This is a synchronous query. Java answers with a string, not a Java boolean, and
        /// ToBoolean turns it into the bool that is logged and returned.
        /// </summary>
        public bool IsVideoLoaded()
        {
            String result = valvaTorManagerAndroid.CallStatic<String>("isRewardVideoLoaded");
            bool isLoaded = VALVATORTypesMarshaling.ToBoolean(result);

            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] O7ADRewardAdManager.isVideoLoaded() = {0}", isLoaded));
            }

            return isLoaded;
        }

        /// <summary>
        /// The relays here do not log, unlike the interstitial ones; only the close relay writes a
        /// log line.
        /// </summary>
        void OnAdShowSuccess()
        {
            if (OnRewardAdShowSuccess != null)
            {
                OnRewardAdShowSuccess.Invoke();
            }
        }

        void OnAdShowFail()
        {
            if (OnRewardAdShowFail != null)
            {
                OnRewardAdShowFail.Invoke();
            }
        }

        void OnAdLoadSuccess()
        {
            if (OnRewardAdLoadSuccess != null)
            {
                OnRewardAdLoadSuccess.Invoke();
            }
        }

        void OnAdLoadFail()
        {
            if (OnRewardAdLoadFail != null)
            {
                // The handler passes no reason text, so load-fail listeners always get
                // String.Empty.
                OnRewardAdLoadFail.Invoke(String.Empty);
            }
        }

        /// <summary>
        /// Trace: with isRewarded true, OnRewardRecieved("") is raised and then OnRewardAdClosed;
        /// with false, only OnRewardAdClosed is raised. A listener that grants on reward and
        /// resumes on close therefore always sees the grant first.
        /// </summary>
        void OnAdClosed(bool isRewarded)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] OnAdClosed = {0}", isRewarded));
            }
            if (isRewarded)
            {
                if (OnRewardRecieved != null)
                {
                    OnRewardRecieved.Invoke(String.Empty);
                }
            }
            if (OnRewardAdClosed != null)
            {
                OnRewardAdClosed.Invoke();
            }
        }
    }
}
