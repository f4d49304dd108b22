using System;
using UnityEngine;

namespace VALVATOR
{
    public class VALVATORRestoreManager : VALVATORBase
    {
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingRestoreManager]";

        public event Action<RestoreRequestSuccessedResponse> OnRestoreRequestSuccessed;

        public event Action<RestoreRequestFailedResponse> OnRestoreRequestFailed;

        private readonly AndroidJavaObject valvaTorManagerAndroid;

        private readonly VALVATORRestoreHandler restoreHandler;

        public VALVATORRestoreManager()
        {
#if UNITY_ANDROID
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORUserStateManager");
#endif
            restoreHandler = VALVATORTypesMarshaling.GetMarshalingComponent<VALVATORRestoreHandler>(MARSHALING_GAME_OBJECT);
            restoreHandler.GotRestoreRequestResponse += RestoreRequestSuccessed;
            restoreHandler.RestoreRequestFailed += RestoreRequestFailed;
        }

        ~VALVATORRestoreManager()
        {
            if (restoreHandler == null)
            {
                return;
            }
            restoreHandler.GotRestoreRequestResponse -= RestoreRequestSuccessed;
            restoreHandler.RestoreRequestFailed -= RestoreRequestFailed;
        }

        private void RestoreRequestSuccessed(string jsonObject)
        {
            if (OnRestoreRequestSuccessed != null)
            {
                var response = JsonUtility.FromJson<RestoreRequestSuccessedResponse>(jsonObject);
                OnRestoreRequestSuccessed(response);
            }
        }

        private void RestoreRequestFailed(string jsonObject)
        {
            if (OnRestoreRequestFailed != null)
            {
                var response = JsonUtility.FromJson<RestoreRequestFailedResponse>(jsonObject);
                OnRestoreRequestFailed(response);
            }
        }

        public enum ForceOverwriteMode
        {
            None,
            New,
            Master,
            Restored
        }

        public void RestoreStateForApp(ForceOverwriteMode forceOverwriteMode, string currentState)
        {
            if (VALVATOR_LOG) { Debug.Log(string.Format("[VALVATOR] VALVATORRestoreManager.RestoreStateForApp({0}, {1})", forceOverwriteMode, currentState)); }

#if UNITY_IPHONE && !UNITY_EDITOR
            OutfitAPIBridge._RestoreStateForApp(ForceOverwriteModeToString(forceOverwriteMode), currentState);

#elif UNITY_ANDROID && !UNITY_EDITOR
            valvaTorManagerAndroid.CallStatic("restoreStateForApp", ForceOverwriteModeToString(forceOverwriteMode), currentState);
#endif
        }

        public string ForceOverwriteModeToString(ForceOverwriteMode forceOverwriteMode)
        {
            switch (forceOverwriteMode)
            {
                case ForceOverwriteMode.New:
                    return "NEW";
                case ForceOverwriteMode.Master:
                    return "MASTER";
                case ForceOverwriteMode.Restored:
                    return "RESTORED";
                case ForceOverwriteMode.None:
                default:
                    return "NONE";
            }
        }

        private class VALVATORRestoreHandler : MonoBehaviour
        {
            public event Action<string> GotRestoreRequestResponse;

            public event Action<string> RestoreRequestFailed;

            private void OnGotRestoreRequestResponse(string jsonObject)
            {
                if (VALVATOR_LOG) { Debug.Log(string.Format("[VALVATOR] VALVATORRestoreDelegate.GotRestoreRequestResponse({0})", jsonObject)); }

                if (GotRestoreRequestResponse != null)
                {
                    GotRestoreRequestResponse(jsonObject);
                }
            }

            private void OnRestoreRequestFailed(string jsonObject)
            {
                if (VALVATOR_LOG) { Debug.Log(string.Format("[VALVATOR] VALVATORRestoreDelegate.RestoreRequestFailed({0})", jsonObject)); }

                if (RestoreRequestFailed != null)
                {
                    RestoreRequestFailed(jsonObject);
                }
            }
        }

        [Serializable]
        public struct RestoreRequestSuccessedResponse
        {
            public int httpCode;
            public string responseJson;

            public RestoreRequestSuccessedResponseData<T> GetResponseData<T>()
            {
                return string.IsNullOrEmpty(responseJson) ?
                    default(RestoreRequestSuccessedResponseData<T>) :
                    JsonUtility.FromJson<RestoreRequestSuccessedResponseData<T>>(responseJson);
            }

            public T GetRemoteState<T>()
            {
                return string.IsNullOrEmpty(responseJson) ?
                    default(T) :
                    JsonUtility.FromJson<RestoreRequestSuccessedResponseData<T>>(responseJson).u;
            }
        }

        [Serializable]
        public struct RestoreRequestSuccessedResponseData<T>
        {
            public int responseCode;
            public long lastResponseTs;
            public T u;
        }

        [Serializable]
        public struct RestoreRequestFailedResponse
        {
            public int httpCode;
            public string error;
        }
    }
}
