/*
 * Lets C# ask an Android Java class to subscribe to or unsubscribe from push notifications, and
 * passes the resulting notifications back. The two request methods make static Java calls. A
 * nested MonoBehaviour delegate raises parameterless events, which the manager's handlers raise
 * again as OnSubscribedToPushNotification and OnUnSubscribedToPushNotification. The constructor
 * wires those handlers and the finalizer unwires them.
 */
using System;
using UnityEngine;

namespace VALVATOR
{
    public class VALVATORPushNotificationManager : VALVATORBase
    {
        /// <summary>
        /// This key is passed to GetMarshalingComponent for this manager's delegate.
        /// </summary>
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingPushNotificationManager]";

        private readonly AndroidJavaObject valvaTorManager;
        private readonly VALVATORPushNotificationDelegate pushNotificationDelegate;

        public event Action OnSubscribedToPushNotification;
        public event Action OnUnSubscribedToPushNotification;

        public VALVATORPushNotificationManager()
        {
            // This manager uses its own push-notification Java class, not the handler class used
            // by the event manager.
            valvaTorManager = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORPushNotificationManager");
            pushNotificationDelegate = VALVATORTypesMarshaling.GetMarshalingComponent<VALVATORPushNotificationDelegate>(MARSHALING_GAME_OBJECT);

            // Handlers are wired only in this constructor, so this instance forwards nothing the
            // delegate raises before it exists.
            pushNotificationDelegate.SubscribedToPushNotification += SubscribedToPushNotification;
            pushNotificationDelegate.UnSubscribedToPushNotification += UnSubscribedToPushNotification;
        }

        /// <summary>
        /// De-subscribing of events
        /// </summary>
        ~VALVATORPushNotificationManager()
        {
            // Skips unwiring when the constructor failed before assigning the delegate.
            if(pushNotificationDelegate == null)
            {
                return;
            }

            pushNotificationDelegate.SubscribedToPushNotification -= SubscribedToPushNotification;
            pushNotificationDelegate.UnSubscribedToPushNotification -= UnSubscribedToPushNotification;
        }

        #region PushNotification Delegate

        /// <summary>
        /// This handler is public, so outside code can raise OnSubscribedToPushNotification
        /// directly without any native notification.
        /// </summary>
        public void SubscribedToPushNotification()
        {
            if(OnSubscribedToPushNotification != null)
            {
                OnSubscribedToPushNotification();
            }
        }

        /// <summary>
        /// Also public, with the same effect for OnUnSubscribedToPushNotification.
        /// </summary>
        public void UnSubscribedToPushNotification()
        {
            if(OnUnSubscribedToPushNotification != null)
            {
                OnUnSubscribedToPushNotification();
            }
        }

        #endregion
        public void SubscribeToPushNotification()
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPushNotificationManager.SubscribeToPushNotification()"));
            }
            // Only requests the subscription. OnSubscribedToPushNotification is raised separately,
            // when the delegate reports it.
            valvaTorManager.CallStatic("subscribeToPushNotifications");

        }

        public void UnSubscribeToPushNotificaion()
        {
            // Java is called before logging, so a call that throws leaves no log line. The Java
            // names differ in plural form between subscribe and unsubscribe, so each must be
            // copied exactly.
            valvaTorManager.CallStatic("unSubscribeToPushNotification");
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORPushNotificationManager.UnSubscribeToPushNotificaion()"));
            }
        }

        /// <summary>
        /// VALVATOR PushNotification delegate.
        /// </summary>
        private class VALVATORPushNotificationDelegate : MonoBehaviour
        {
            public event Action SubscribedToPushNotification;
            public event Action UnSubscribedToPushNotification;

            /// <summary>
            /// Reached by name through Unity messaging rather than from C#, so renaming it stops
            /// the notification from being forwarded.
            /// </summary>
            private void OnSubscribedToPushNotification()
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORPushNotificationDelegate.OnSubscribedToPushNotificaion"));
                }
                if(SubscribedToPushNotification != null)
                {
                    SubscribedToPushNotification();
                }
            }

            /// <summary>
            /// Follows the same pattern for unsubscription, passing on only the fact that the event
            /// happened.
            /// </summary>
            private void OnUnSubscribedToPushNotification()
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORPushNotificationDelegate.OnUnSubscribedToPushNotificaion"));
                }
                if(UnSubscribedToPushNotification != null)
                {
                    UnSubscribedToPushNotification();
                }
            }
        }
    }
}
