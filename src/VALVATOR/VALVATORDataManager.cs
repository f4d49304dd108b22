/*
 * Reads configuration and privacy data from two Java classes through synchronous static calls. One
 * class serves events, ad and app configuration, the update banner, CDN items, a device hash, IAP
 * packs and the privacy queries; the other serves only country codes. String results are returned
 * as received, after a log line when VALVATOR_LOG is on, and the two privacy flags arrive as
 * strings converted by ToBoolean. No marshaling objects or callbacks are used, so every value is
 * read on demand.
 */
using System;
using UnityEngine;

namespace VALVATOR
{
    public class VALVATORDataManager : VALVATORBase
    {
        readonly AndroidJavaObject valvaTorManagerAndroid;
        /// <summary>
        /// This is a second handle, used only by GetValidCountryCodes, which calls a different Java
        /// class than the other getters.
        /// </summary>
        readonly AndroidJavaObject countryCodeManager;

        public VALVATORDataManager()
        {
            // Both Java classes differ from the handler class the ad managers use; each handle is
            // only the target of CallStatic.
            valvaTorManagerAndroid = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORDataManager");
            countryCodeManager = new AndroidJavaObject("com.renrebex.talkingtomcandyrun.VALVATORCountryCodeManager");
        }

        public string GetOnDemandEventsList()
        {
            // Nothing is parsed here, so callers receive the raw text and must interpret its
            // format themselves.
            string eventList = valvaTorManagerAndroid.CallStatic<string>("getOnDemandEventsList");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetOnDemandEventsList() = {0}", eventList));
            }

            return eventList;
        }

        public string GetAdConfigurationParameters()
        {
            string paramString = valvaTorManagerAndroid.CallStatic<string>("getAdConfiguration");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetAdConfigurationParameters() = {0}", paramString));
            }

            return paramString;
        }

        public string GetAppConfiguration()
        {
            string configData = valvaTorManagerAndroid.CallStatic<string>("getAppConfiguration");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetAppConfiguration() = {0}", configData));
            }

            return configData;
        }

        public string GetUpdateBanner()
        {
            string updateBannerInfo = valvaTorManagerAndroid.CallStatic<string>("getUpdateBanner");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetUpdateBanner() = {0}", updateBannerInfo));
            }

            return updateBannerInfo;
        }

        public string GetCDNItemsConfiguration()
        {
            string ConfigData = valvaTorManagerAndroid.CallStatic<string>("getCDNItemsConfiguration");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetCDNItemsConfiguration() = {0}", ConfigData));
            }

            return ConfigData;
        }

        public string GetUDIDHash()
        {
            // With logging on, the returned hash itself is written to the log, as every string
            // getter here does.
            String udid = valvaTorManagerAndroid.CallStatic<string>("getUDIDHash");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetUDIDHash() = {0}", udid));
            }

            return udid;
        }

        public string GetIAPuPacks()
        {
            String iapuPacks = valvaTorManagerAndroid.CallStatic<String>("getIapuPacks");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetIAPuPacks() = {0}", iapuPacks));
            }

            return iapuPacks;
        }

        public string GetValidCountryCodes()
        {
            // Goes through countryCodeManager rather than the main handle; the string is returned
            // unparsed.
            String validCountryCodes = countryCodeManager.CallStatic<String>("getValidCountryCodes");
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetValidCountryCodes() = {0}", validCountryCodes));
            }

            return validCountryCodes;
        }

        public bool MustShowEPrivacy()
        {
            // Java answers with a string, and ToBoolean turns it into the returned bool. Unlike
            // the string getters, the log line does not include the result.
            String mustShowStr = valvaTorManagerAndroid.CallStatic<String>("mustShowEPrivacy");
            bool mustShow = VALVATORTypesMarshaling.ToBoolean(mustShowStr);
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.MustShowEPrivacy()"));
            }
            return mustShow;
        }
        
        public bool MustShowPrivo()
        {
            // Works the same way as MustShowEPrivacy, against a different Java method; the log
            // line again omits the value.
            String mustShowStr = valvaTorManagerAndroid.CallStatic<String>("mustShowPrivo");
            bool mustShow = VALVATORTypesMarshaling.ToBoolean(mustShowStr);
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.MustShowPrivo()"));
            }
            return mustShow;
        }
        
        public string GetPrivacyURL(bool forceDefault)
        {
            // forceDefault is passed to Java as a boolean argument. The log shows the returned
            // URL, not the flag.
            string privacyUrl = valvaTorManagerAndroid.CallStatic<string>("getPrivacyURL", forceDefault);
            if (VALVATOR_LOG)
            {
                Debug.Log(String.Format("[VALVATOR] VALVATORDataManager.GetPrivacyURL({0})", privacyUrl));
            }
            return privacyUrl;
        }
    }
}
