/*
 * Exposes version and start-up information and passes two start-up notifications from native code
 * to C# subscribers. ValvaTorVersion asks the Android Java class each time it is read, and
 * AppVersion comes from Unity's Application.version. A nested MonoBehaviour delegate, obtained by
 * a fixed name, feeds this manager's private handlers, which raise OnGridIsDownloaded and
 * OnReadyToLoadGame. The finalizer unsubscribes those handlers.
 */
using UnityEngine;
using System;

namespace VALVATOR
{
    public class VALVATORManager : VALVATORBase
    {
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingManager]";

        /// <summary>
        /// Only ValvaTorVersion uses this object.
        /// </summary>
        private readonly AndroidJavaObject valvaTorManagerAndroid;
        private readonly VALVATORManagerDelegate managerDelegate;

        public event Action<bool> OnGridIsDownloaded;
        public event Action OnReadyToLoadGame;

        public VALVATORManager()
        {
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORHandler");
            // The native start-up messages arrive on the delegate and are forwarded to the events.
            managerDelegate = VALVATORTypesMarshaling.GetMarshalingComponent<VALVATORManagerDelegate>(MARSHALING_GAME_OBJECT);
            // Each native notification maps to one private handler, which raises the public event
            // of the same name.
            managerDelegate.OnGridIsDownloaded += GridIsDownloaded;
            managerDelegate.OnReadyToLoadGame += ReadyToLoadGame;
        }

        /// <summary>
        /// De-subscribing of events
        /// </summary>
        ~VALVATORManager()
        {
            // managerDelegate is readonly and is assigned only in the constructor. It is null here
            // only if construction failed before that assignment.
            if (managerDelegate == null)
            {
                return;
            }

            managerDelegate.OnGridIsDownloaded -= GridIsDownloaded;
            managerDelegate.OnReadyToLoadGame -= ReadyToLoadGame;
        }

        /// <summary>
        /// Gets the VALVATOR version.
        /// </summary>
        /// <value>VALVATOR version.</value>
        public string ValvaTorVersion
        {
            get 
            {
                // The value is not cached. Every read crosses into Java, so reading it inside a
                // loop repeats the call.
                string valvaTorVersion = valvaTorManagerAndroid.CallStatic<string>("getVersion");
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORManager.VALVATORVersion = {0}", valvaTorVersion));
                }
                return valvaTorVersion;
            }
        }

        /// <summary>
        /// Determines whether the grid is downloaded.
        /// </summary>
        /// <value><c>true</c> if grid is downloaded; otherwise, <c>false</c>.</value>
        public bool IsGridDownloaded
        {
            get 
            {
                bool isGridDownloaded = true;
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORManager.isGridDownloaded = {0}", isGridDownloaded));
                }
                return isGridDownloaded;
            }
        }

        /// <summary>
        /// Determines whether this instance is ready to load game.
        /// </summary>
        /// <returns><c>true</c> if this instance is ready to load game; otherwise, <c>false</c>.</returns>
        public bool IsReadyToLoadGame
        {
            get 
            {
                bool isReadyToLoadGame = true;
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORManager.isReadyToLoadGame = {0}", isReadyToLoadGame));
                }
                return isReadyToLoadGame;
            }
        }

        /// <summary>
        /// Gets the DortaDex version.
        /// </summary>
        /// <value>DortaDex version.</value>
        public string DortaDexVersion
        {
            get 
            {
                string versionDortaDex = null;
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORManager.DortaDexVersion = {0}", versionDortaDex));
                }
                return versionDortaDex;
            }
        }

        public string AppVersion
        {
            get 
            {
                // Taken from Unity's Application.version rather than from Java.
                string appVersion =  Application.version;
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORManager.AppVersion = {0}", appVersion));
                }
                return appVersion;
            }
        }

        /// <summary>
        /// Forwards the bool as received. The conversion from the native string happens in the
        /// delegate.
        /// </summary>
        private void GridIsDownloaded(bool isGridDownloaded)
        {
            if(OnGridIsDownloaded != null)
            {
                OnGridIsDownloaded(isGridDownloaded);
            }
        }

        /// <summary>
        /// Takes no arguments because the delegate's event carries none.
        /// </summary>
        private void ReadyToLoadGame()
        {
            if(OnReadyToLoadGame != null)
            {
                OnReadyToLoadGame();
            }
        }

        /// <summary>
        /// Receives native messages by method name, so these names must match the native side.
        /// </summary>
        private class VALVATORManagerDelegate : MonoBehaviour
        {
            public event Action<bool> OnGridIsDownloaded;
            public event Action OnReadyToLoadGame;

            /// <summary>
            /// Converts the native string with ToBoolean before raising, so OnGridIsDownloaded
            /// subscribers receive a bool.
            /// </summary>
            private void GridIsDownloaded(string isGridDownloaded)
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORManagerDelegate.GridIsDownloaded({0})", isGridDownloaded));
                }
                if (OnGridIsDownloaded != null)
                {
                    OnGridIsDownloaded(VALVATORTypesMarshaling.ToBoolean(isGridDownloaded));
                }
            }

            /// <summary>
            /// Raises the notification with no value after the optional log line.
            /// </summary>
            private void ReadyToLoadGame()
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log("[VALVATOR] VALVATORManagerDelegate.ReadyToLoadGame()");
                }
                if (OnReadyToLoadGame != null)
                {
                    OnReadyToLoadGame();
                }
            }
        }
    }
}
