/*
 * Wraps two Android Java classes, one for the age and gender gates and one for country codes, and
 * passes age-gate status changes from native code to C# subscribers. Queries call a static Java
 * method that returns a string, which VALVATORTypesMarshaling converts. Setters turn their
 * arguments into strings before the call. The constructor gets a nested MonoBehaviour delegate
 * from VALVATORTypesMarshaling and subscribes to its event. A status change then flows from the
 * delegate through AgeGateStatusChanged to OnAgeGateStatusChanged, and the finalizer removes that
 * subscription.
 */
using System;
using UnityEngine;

namespace VALVATOR
{
    public class VALVATORGateManager : VALVATORBase
    {
        /// <summary>
        /// This key is passed to GetMarshalingComponent for this manager's delegate. Each manager
        /// in these files that has a delegate uses its own bracketed name.
        /// </summary>
        private const string MARSHALING_GAME_OBJECT = "[VALVATORMarshalingGateManager]";

        /// <summary>
        /// Age-gate and gender calls go through this object.
        /// </summary>
        private readonly AndroidJavaObject ageGateManagerObject;
        /// <summary>
        /// Country-code calls go through this object.
        /// </summary>
        private readonly AndroidJavaObject countryCodeManagerObject;
        private readonly VALVATORGateManagerDelegate gateManagerDelegate;

        /// <summary>
        /// Raised with a value the delegate has already converted to bool.
        /// </summary>
        public event Action<bool> OnAgeGateStatusChanged;

        public VALVATORGateManager()
        {
            ageGateManagerObject = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORAgeGateManager");
            countryCodeManagerObject = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORCountryCodeManager");

            gateManagerDelegate = VALVATORTypesMarshaling.GetMarshalingComponent<VALVATORGateManagerDelegate>(MARSHALING_GAME_OBJECT);
            // This subscription links the delegate's event to this instance, and the finalizer
            // undoes it.
            gateManagerDelegate.VALVATORAgeGateStatusChanged += AgeGateStatusChanged;
        }

        /// <summary>
        /// De-subscribing of events
        /// </summary>
        ~VALVATORGateManager()
        {
            // A finalizer still runs on an object whose constructor threw. This guard covers a
            // failure before gateManagerDelegate was assigned.
            if(gateManagerDelegate == null)
            {
                return;
            }

            gateManagerDelegate.VALVATORAgeGateStatusChanged -= AgeGateStatusChanged;
        }

        private void AgeGateStatusChanged(bool isPassed)
        {
            // The null check avoids a NullReferenceException when no one has subscribed.
            if(OnAgeGateStatusChanged != null)
            {
                OnAgeGateStatusChanged(isPassed);
            }
        }
    
        /// <summary>
        /// Determines whether or not the <see cref="VALVATOR.VALVATORGateManager"/> should show an age gate when it's displayed.
        /// </summary>
        /// <returns><c>true</c> if <see cref="VALVATOR.VALVATORGateManager"/> must show age gate; otherwise, <c>false</c>.</returns>
        public bool MustShowAgeGate()
        {
            // Java replies with a string and ToBoolean interprets it. If the reply's text format
            // changes, this result changes without any compile error.
            string res = ageGateManagerObject.CallStatic<string>("mustShowAgeGate");
            bool mustShowAgeGate = VALVATORTypesMarshaling.ToBoolean(res);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGateManager.MustShowAgeGate() = {0}", mustShowAgeGate));
            }
            return mustShowAgeGate;
        }

        /// <summary>
        /// Determines whether the <see cref="VALVATOR.VALVATORGateManager"/> must show the gender gate.
        /// </summary>
        /// <returns><c>true</c> if <see cref="VALVATOR.VALVATORGateManager"/> must show gender gate; otherwise, <c>false</c>.</returns>
        public bool MustShowGenderGate()
        {
            string res = ageGateManagerObject.CallStatic<string>("mustShowGenderGate");
            bool mustShowGenderGate = VALVATORTypesMarshaling.ToBoolean(res);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGateManager.MustShowGenderGate() = {0}", mustShowGenderGate));
            }
            return mustShowGenderGate;
        }

        /// <summary>
        /// Sets a user gender that was entered in the parent's device in game age-gate.
        /// </summary>
        /// <param name="userGender">User gender.</param>
        public void SetUserGender(Gender userGender)
        {
            // The enum's numeric value is sent as text. For example, Female becomes 2 and then
            // "2".
            int gender = (int) userGender;

            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGateManager.SetUserGender({0})", userGender));
            }
            ageGateManagerObject.CallStatic("setUserGender", gender.ToString());
        }


        /// <summary>
        /// Sets the user birth year that was entered in the parent's device in game age-gate.
        /// </summary>
        /// <param name="usersBirthYear">Users birth year.</param>
        public void SetUserBirthYear(int usersBirthYear)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGateManager.SetUserBirthYear({0})", usersBirthYear));
            }
            // The year goes to Java as decimal text, for example 2012 as "2012". No range check is
            // made here.
            ageGateManagerObject.CallStatic("setUserBirthYear", usersBirthYear.ToString());
        }
    
        /// <summary>
        /// Determines whether the user passed age gate.
        /// </summary>
        /// <returns><c>true</c> if user passed the age-gate; otherwise, <c>false</c>.</returns>
        public bool DidUserPassAgeGate()
        {
            // Polls the age-gate Java class on demand, as an alternative to waiting for
            // OnAgeGateStatusChanged.
            string res = ageGateManagerObject.CallStatic<string>("isAgeGatePassed");
            bool passed = VALVATORTypesMarshaling.ToBoolean(res);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGateManager.DidUserPassAgeGate() = {0}", passed));
            }
            return passed;
        }

        public void SetCountryCodeOverride(string countryCode)
        {
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGateManager.SetCountryCodeOverride({0})", countryCode));
            }
            // countryCode is passed unchanged. Nothing here validates its format or case.
            countryCodeManagerObject.CallStatic("saveCountryCodeAndSendEvent", countryCode);
        }

        public string GetCurrentCountryCode()
        {
            // The string is returned exactly as Java gives it, so it is null if the Java method
            // returns null.
            string countryCode = countryCodeManagerObject.CallStatic<string>("getCountryCode");
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGateManager.GetCurrentCountryCode() = {0}", countryCode));
            }
            return countryCode;
        }

        public bool MustShowCountryCodeOverrideEnabled()
        {
            // This asks the country-code Java class, not the age-gate one.
            string res = countryCodeManagerObject.CallStatic<string>("isCountryCodeOverrideEnabled");
            bool countryCodeOverrideEnabled = VALVATORTypesMarshaling.ToBoolean(res);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGateManager.MustShowCountryCodeOverrideEnabled() = {0}", countryCodeOverrideEnabled));
            }
            return countryCodeOverrideEnabled;
        }

        /// <summary>
        /// A nested MonoBehaviour that turns the incoming status string into a bool and raises it
        /// again. It holds no other state.
        /// </summary>
        private class VALVATORGateManagerDelegate : MonoBehaviour
        {
            public event Action<bool> VALVATORAgeGateStatusChanged;

            /// <summary>
            /// No C# code here calls this private method. Unity message dispatch reaches
            /// MonoBehaviour methods by name, so renaming it would stop status updates.
            /// </summary>
            private void VALVATORGateManager_valvaTorAgeGateStatusChanged(string passedStr)
            {
                if (VALVATOR_LOG)
                {
                    Debug.Log(string.Format("[VALVATOR] VALVATORGateManagerDelegate.VALVATORAgeGateStatusChanged({0})", passedStr));
                }

                if (VALVATORAgeGateStatusChanged != null)
                {
                    // The string is converted once here, so OnAgeGateStatusChanged subscribers
                    // only ever receive a bool.
                    VALVATORAgeGateStatusChanged(VALVATORTypesMarshaling.ToBoolean(passedStr));
                }
            }
        }

        /// <summary>
        /// These explicit numbers are what SetUserGender sends. Reordering the members without
        /// keeping the values would change what is stored.
        /// </summary>
        public enum Gender
        {
            Unknown = 0,
            Male = 1,
            Female = 2
        }

    }
}
