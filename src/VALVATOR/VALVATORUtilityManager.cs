using VALVATOR.DORTADEX;
using UnityEngine;

namespace VALVATOR
{
    public class VALVATORUtilityManager : VALVATORBase
    {
        private readonly AndroidJavaObject valvaTorManagerAndroid;

        public VALVATORUtilityManager()
        {
#if UNITY_ANDROID
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORUtilityManager");
#endif
        }

        public void RequestRateThisAppPopup()
        {
            if (VALVATOR_LOG) { Debug.Log("[VALVATOR] VALVATORUtilityManager.RequestRateThisAppPopup()"); }

#if UNITY_ANDROID && !UNITY_EDITOR
            valvaTorManagerAndroid.CallStatic("rateThisApp");
#endif
        }

        public void DisableAdTracking(bool disable)
        {
            if (VALVATOR_LOG) { Debug.Log(string.Format("[VALVATOR] VALVATORUtilityManager.DisableAdTracking({0})", disable)); }
        
#if UNITY_ANDROID && !UNITY_EDITOR
            valvaTorManagerAndroid.CallStatic("setAdTrackingEnableStatus", disable.ToString());
#endif
        }

        public bool IsAdTrackingDisabled()
        {
            bool ret = false;
#if UNITY_ANDROID && !UNITY_EDITOR
            var status = valvaTorManagerAndroid.CallStatic<string>("getAdTrackingEnabledStatus");
            ret = VALVATORTypesMarshaling.ToBoolean(status);
#endif

            if (VALVATOR_LOG) { Debug.Log(string.Format("[VALVATOR] VALVATORUtilityManager.IsAdTrackingDisabled() = {0}", ret)); }
            return ret;
        }

        public void SaveAndSendStackTrace(string message, string stacktrace)
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            valvaTorManagerAndroid.CallStatic("saveAndSendStackTrace", message, stacktrace );
#endif
            if (VALVATOR_LOG) { Debug.Log(string.Format("[VALVATOR] VALVATORUtilityManager.SaveAndSendStackTrace() = {0} , {1}", message, stacktrace)); }
        }

        public void SendLogs(string recipientEmail, string subject, string body, string[] attachmentPaths, int requestCode)
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            valvaTorManagerAndroid.CallStatic("sendLogs", recipientEmail, subject, body, attachmentPaths, requestCode);
#endif
            if (VALVATOR_LOG) { Debug.Log(string.Format("[VALVATOR] VALVATORUtilityManager.SendLogs() = {0} , {1} , {2} , {3} , {4} ", recipientEmail, subject, body, attachmentPaths, requestCode)); }
        }

        public void ShowDebugConsole()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            valvaTorManagerAndroid.CallStatic("showAdsDebugMenu");
#endif
            if (VALVATOR_LOG) { Debug.Log(string.Format("[VALVATOR] VALVATORUtilityManager.ShowDebugConsole()")); }
        }
    }
}
