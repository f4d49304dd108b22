/*
 * Reads and updates consent state held by an Android Java class. Each public method makes one
 * static Java call and converts the returned string with VALVATORTypesMarshaling when a number or
 * flag is needed. It logs the result when VALVATOR_LOG is set. Nothing is cached, so every call
 * asks Java again.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace VALVATOR
{
	public class VALVATORGdprManager : VALVATORBase
	{
		/// <summary>
		/// Set once in the constructor and used only for static calls.
		/// </summary>
		private readonly AndroidJavaObject gdprManagerObject;

		#region native prototypes

		[DllImport ("__Internal")]
        private static extern int VALVATORGateManager_mustShowGdprConsent();

        [DllImport ("__Internal")]
        private static extern bool VALVATORGateManager_isGdprConsentRequired();

        [DllImport ("__Internal")]
        private static extern string VALVATORGateManager_getGdprConsentProviders(int fromScreen);

        [DllImport ("__Internal")]
        private static extern void VALVATORGateManager_setGdprConsentProviders(string providers);

		#endregion

		public VALVATORGdprManager()
		{
			gdprManagerObject = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORGdprConsentManager");
		}

		/// <summary>
		/// The Java string is parsed with ToInt. Callers must therefore compare the result against
		/// numeric values rather than treat it as a yes-or-no flag.
		/// </summary>
		public int MustShowGdprConsent() {
            string res = gdprManagerObject.CallStatic<string>("mustShowGdprConsent");
            int returnValue = VALVATORTypesMarshaling.ToInt(res);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGdprManager.MustShowGdprConsent() = {0}", returnValue));
            }
			return returnValue;
		}

		public bool IsGdprConsentRequired() {
            string res = gdprManagerObject.CallStatic<string>("isGdprConsentRequired");
            bool returnValue = VALVATORTypesMarshaling.ToBoolean(res);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGdprManager.IsGdprConsentRequired() = {0}", returnValue));
            }
            return returnValue;
		}

		/// <summary>
		/// mode is sent as decimal text, for example 1 as "1". The provider string comes back
		/// unparsed.
		/// </summary>
		public string GetGdprConsentProviders(int mode) {
            string returnValue = gdprManagerObject.CallStatic<string>("getGdprConsentProviders", mode.ToString());
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGdprManager.GetGdprConsentProviders({0}) = {1}", mode, returnValue));
            }
            return returnValue;
		}

        /// <summary>
        /// The log line comes after the Java call, so nothing is logged if the call throws.
        /// </summary>
        public void SetGdprConsentProviders(string providers) {
            gdprManagerObject.CallStatic("setGdprConsentProviders", providers);
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGdprManager.SetGdprConsentProviders() = {0}", providers));
            }
        }
	
		/// <summary>
		/// Checks one provider by name. The Java string is converted to bool the same way as the
		/// other flags in this class.
		/// </summary>
		public bool HaveConsentForProvider(string providerName) {
            bool returnValue = VALVATORTypesMarshaling.ToBoolean(gdprManagerObject.CallStatic<string>("haveConsentForProvider", providerName));
            if (VALVATOR_LOG)
            {
                Debug.Log(string.Format("[VALVATOR] VALVATORGdprManager.HaveConsentForProvider({0}) = {1}", providerName, returnValue));
            }
			return returnValue;
		}
	}
}
