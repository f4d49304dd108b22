// Stand-in for the native Android SDK's Java classes (com.renrebex.talkingtomcandyrun.*) that
// the managers call by name: only the called methods, each doing the small real work of an ad,
// analytics, billing, consent and user-state service. Answers that a server or the device would
// give come from NativeSdk.Config; what the app sets is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.renrebex.talkingtomcandyrun
{
    public class VALVATORHandler : NativeClass
    {
        public const string Version = "1.0.0-stand-in";
        private const string Manager = "[VALVATORMarshalingManager]";
        private const string Banner = "[VALVATORMarshalingBannerManager]";
        private const string Interstitial = "[VALVATORMarshalingInsterstitialManager]";
        private const string Rewards = "[VALVATORMarshalingRewardsManager]";
        private const string VideoGallery = "[VALVATORMarshalingVideoGalleryManager]";
        private const string CrossPromo = "[VALVATORMarshalingCrossPromoManager]";

        private static bool started;
        private static bool interstitialLoaded;
        private static bool rewardLoaded;
        private static int autoNews;
        private static int manualNews;

        /// <summary>
        /// The SDK starts at the first binding: it has its grid, the game may load, and the video
        /// gallery loads when it is ready.
        /// </summary>
        public VALVATORHandler()
        {
            if (started)
            {
                return;
            }
            started = true;
            NativeSdk.Send(Manager, "GridIsDownloaded", NativeSdk.Text(NativeSdk.Config["grid"] != null));
            NativeSdk.Send(Manager, "ReadyToLoadGame");
            if (NativeSdk.Config.Value<bool>("videoGalleryReady"))
            {
                NativeSdk.Send(VideoGallery, "AdLoadSuccess");
            }
        }

        internal static void Reset()
        {
            started = false;
            interstitialLoaded = false;
            rewardLoaded = false;
            autoNews = NativeSdk.Config.Value<int>("autoNews");
            manualNews = NativeSdk.Config.Value<int>("manualNews");
        }

        public static string getVersion()
        {
            return Version;
        }

        #region Ads

        public static void showBanner()
        {
            showBanner(null);
        }

        public static void showBanner(string screenId)
        {
            NativeSdk.Send(Banner, "AdLoadSuccess");
            NativeSdk.Send(Banner, "AdShowSuccess");
        }

        public static void hideBanner()
        {
            NativeSdk.Send(Banner, "AdClosed", "false");
        }

        public static void fetchInterstitials()
        {
            interstitialLoaded = Fetch(Interstitial, "interstitial");
        }

        public static void showIntertitials()
        {
            Show(Interstitial, interstitialLoaded, "false");
            interstitialLoaded = false;
        }

        public static void showInterstitials(string fromTransition, string toTransition)
        {
            showIntertitials();
        }

        public static void fetchRewards()
        {
            rewardLoaded = Fetch(Rewards, "rewarded");
        }

        public static string isRewardVideoLoaded()
        {
            return NativeSdk.Text(rewardLoaded);
        }

        public static void showRewards()
        {
            Show(Rewards, rewardLoaded, "true");
            rewardLoaded = false;
        }

        /// <summary>
        /// Loads one ad of that kind when the configuration gives it fill.
        /// </summary>
        private static bool Fetch(string target, string kind)
        {
            var filled = NativeSdk.Config["fill"].Value<bool>(kind);
            NativeSdk.Send(target, filled ? "AdLoadSuccess" : "AdLoadFail");
            return filled;
        }

        /// <summary>
        /// Shows the loaded ad, which the user then closes; with none loaded the show fails.
        /// </summary>
        private static void Show(string target, bool loaded, string isRewarded)
        {
            if (!loaded)
            {
                NativeSdk.Send(target, "AdShowFail");
                return;
            }
            NativeSdk.Send(target, "AdShowSuccess");
            NativeSdk.Send(target, "AdClosed", isRewarded);
        }

        public static string isVideoGalleryReady()
        {
            return NativeSdk.Text(NativeSdk.Config.Value<bool>("videoGalleryReady"));
        }

        public static void openVideoGallery()
        {
            NativeSdk.Record(nameof(openVideoGallery));
            NativeSdk.Send(VideoGallery, "AdClosed", "false");
        }

        #endregion

        #region Cross promotion

        public static string isAutoNewsReady()
        {
            return NativeSdk.Text(autoNews > 0);
        }

        public static string isManualNewsReady()
        {
            return NativeSdk.Text(manualNews > 0);
        }

        public static void showAutoNews()
        {
            autoNews = ShowNews("AutoNews", autoNews);
        }

        public static void showManualNews()
        {
            manualNews = ShowNews("ManualNews", manualNews);
        }

        public static string getManualNewsButtonPath()
        {
            return (string)NativeSdk.Config["manualNewsButtonPath"];
        }

        /// <summary>
        /// The user closes the news, which is used up; returns how many remain.
        /// </summary>
        private static int ShowNews(string kind, int remaining)
        {
            remaining = Math.Max(remaining - 1, 0);
            NativeSdk.Send(CrossPromo, kind + "Closed");
            NativeSdk.Send(CrossPromo, kind + "Ready", NativeSdk.Text(remaining > 0));
            return remaining;
        }

        #endregion

        #region Analytics

        public static void addInAppPurchaseEvent(string productId, string productName, string currency, int quantity, int value)
        {
            NativeSdk.Record(nameof(addInAppPurchaseEvent), productId, productName, currency, quantity, value);
        }

        public static void addAchievementCompleteEvent(string achievementId)
        {
            NativeSdk.Record(nameof(addAchievementCompleteEvent), achievementId);
        }

        public static void addSelectContentEvent(string contentId)
        {
            NativeSdk.Record(nameof(addSelectContentEvent), contentId);
        }

        public static void addTutorialBeginEvent(string stepId)
        {
            NativeSdk.Record(nameof(addTutorialBeginEvent), stepId);
        }

        public static void addTutorialCompleteEvent(string stepId)
        {
            NativeSdk.Record(nameof(addTutorialCompleteEvent), stepId);
        }

        public static void addLevelUpEvent(string levelId)
        {
            NativeSdk.Record(nameof(addLevelUpEvent), levelId);
        }

        public static void addLevelCompleteEvent(string levelId)
        {
            NativeSdk.Record(nameof(addLevelCompleteEvent), levelId);
        }

        public static void addEarnCurrencyEvent(string currencyId, string gameplayId, int currencyChange, int currencyBalance)
        {
            NativeSdk.Record(nameof(addEarnCurrencyEvent), currencyId, gameplayId, currencyChange, currencyBalance);
        }

        public static void addSpendCurrencyEvent(string currencyId, string gameplayId, int currencyChange, int currencyBalance)
        {
            NativeSdk.Record(nameof(addSpendCurrencyEvent), currencyId, gameplayId, currencyChange, currencyBalance);
        }

        public static void addEvent(string eid, string gid, string p1, string p2, string p3, string p4, string p5, string res, string jsonData, bool isOnDemand)
        {
            NativeSdk.Record(nameof(addEvent), eid, gid, p1, p2, p3, p4, p5, res, jsonData, isOnDemand);
        }

        public static void addEventAndSend(string eid, string gid, string p1, string p2, string p3, string p4, string p5, string res, string jsonData, bool isOnDemand)
        {
            NativeSdk.Record(nameof(addEventAndSend), eid, gid, p1, p2, p3, p4, p5, res, jsonData, isOnDemand);
        }

        #endregion
    }

    public class VALVATORDataManager : NativeClass
    {
        public const string DefaultPrivacyUrl = "https://company.example/privacy/en";

        public static string getOnDemandEventsList()
        {
            return Grid("onDemandEventsList");
        }

        public static string getAdConfiguration()
        {
            return Grid("adConfiguration");
        }

        public static string getAppConfiguration()
        {
            return Grid("appConfiguration");
        }

        public static string getUpdateBanner()
        {
            return Grid("updateBanner");
        }

        public static string getCDNItemsConfiguration()
        {
            return Grid("cdnItemsConfiguration");
        }

        public static string getIapuPacks()
        {
            return Grid("iapuPacks");
        }

        /// <summary>
        /// SHA-256 of the device's id, in lower-case hex.
        /// </summary>
        public static string getUDIDHash()
        {
            var udid = (string)NativeSdk.Config["device"]["udid"];
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(udid))).ToLowerInvariant();
        }

        public static string mustShowEPrivacy()
        {
            return NativeSdk.Text(NativeSdk.Config.Value<bool>("ePrivacy"));
        }

        public static string mustShowPrivo()
        {
            return NativeSdk.Text(NativeSdk.Config.Value<bool>("privo"));
        }

        public static string getPrivacyURL(bool forceDefault)
        {
            var url = (string)NativeSdk.Config["privacyUrl"];
            return forceDefault || string.IsNullOrEmpty(url) ? DefaultPrivacyUrl : url;
        }

        private static string Grid(string name)
        {
            return NativeSdk.Json(NativeSdk.Config["grid"]?[name]);
        }
    }

    public class VALVATORCountryCodeManager : NativeClass
    {
        private static string savedCountryCode;

        internal static void Reset()
        {
            savedCountryCode = null;
        }

        public static string getValidCountryCodes()
        {
            return NativeSdk.Json(NativeSdk.Config["validCountryCodes"]);
        }

        public static string getCountryCode()
        {
            return savedCountryCode ?? (string)NativeSdk.Config["device"]["countryCode"];
        }

        public static void saveCountryCodeAndSendEvent(string countryCode)
        {
            savedCountryCode = countryCode;
            NativeSdk.Record(nameof(saveCountryCodeAndSendEvent), countryCode);
        }

        public static string isCountryCodeOverrideEnabled()
        {
            return NativeSdk.Text(NativeSdk.Config.Value<bool>("countryCodeOverrideEnabled"));
        }
    }

    public class VALVATORAgeGateManager : NativeClass
    {
        private const string Gate = "[VALVATORMarshalingGateManager]";

        private static string gender;
        private static int? birthYear;

        internal static void Reset()
        {
            gender = null;
            birthYear = null;
        }

        public static void setUserGender(string userGender)
        {
            gender = userGender;
        }

        /// <summary>
        /// A change of the passed state is sent to the gate manager.
        /// </summary>
        public static void setUserBirthYear(string usersBirthYear)
        {
            var wasPassed = Passed();
            birthYear = int.Parse(usersBirthYear);
            if (Passed() != wasPassed)
            {
                NativeSdk.Send(Gate, "VALVATORGateManager_valvaTorAgeGateStatusChanged", NativeSdk.Text(!wasPassed));
            }
        }

        public static string mustShowAgeGate()
        {
            return NativeSdk.Text(birthYear == null);
        }

        public static string mustShowGenderGate()
        {
            return NativeSdk.Text(gender == null);
        }

        public static string isAgeGatePassed()
        {
            return NativeSdk.Text(Passed());
        }

        private static bool Passed()
        {
            return birthYear != null && DateTime.Now.Year - birthYear >= NativeSdk.Config.Value<int>("ageLimit");
        }
    }

    public class VALVATORGdprConsentManager : NativeClass
    {
        private static JArray providers;
        private static bool consentGiven;

        internal static void Reset()
        {
            providers = (JArray)NativeSdk.Config["gdpr"]["providers"].DeepClone();
            consentGiven = false;
        }

        private static bool Required
        {
            get { return NativeSdk.Config["gdpr"].Value<bool>("required"); }
        }

        public static string isGdprConsentRequired()
        {
            return NativeSdk.Text(Required);
        }

        /// <summary>
        /// 1 while consent is required and none was given, else 0.
        /// </summary>
        public static string mustShowGdprConsent()
        {
            return Required && !consentGiven ? "1" : "0";
        }

        /// <summary>
        /// The providers with their consent, as a JSON array of {"name", "consent"}.
        /// </summary>
        public static string getGdprConsentProviders(string mode)
        {
            return NativeSdk.Json(providers);
        }

        public static void setGdprConsentProviders(string consentProviders)
        {
            providers = JArray.Parse(consentProviders);
            consentGiven = true;
        }

        public static string haveConsentForProvider(string providerName)
        {
            return NativeSdk.Text(providers.Any(p => (string)p["name"] == providerName && (bool)p["consent"]));
        }
    }

    public class VALVATORPurchaseManager : NativeClass
    {
        private const string Purchase = "[VALVATORMarshalingPurchaseManager]";

        private static readonly HashSet<string> paid = new HashSet<string>();
        private static List<string> productIds;
        private static List<string> owned;

        internal static void Reset()
        {
            paid.Clear();
            productIds = new List<string>();
            owned = NativeSdk.Config["billing"]["owned"].ToObject<List<string>>();
        }

        /// <summary>
        /// Only a test calls this: the user pays for the next purchase of productId. Otherwise
        /// every purchase answers unpaid.
        /// </summary>
        public static void PayForNextPurchase(string productId)
        {
            paid.Add(productId);
        }

        private static bool Available
        {
            get { return NativeSdk.Config["billing"].Value<bool>("available"); }
        }

        public static string isBillingAvailable()
        {
            return NativeSdk.Text(Available);
        }

        /// <summary>
        /// Keeps the comma-separated ids, then sends the configuration result, the kept ids that
        /// the store prices, and the products owned.
        /// </summary>
        public static void checkBillingSupported(string productIdList)
        {
            if (!Available)
            {
                NativeSdk.Send(Purchase, "OnConfigurationFail");
                return;
            }
            productIds = productIdList.Split(',').ToList();
            NativeSdk.Send(Purchase, "OnConfigurationSuccess");
            NativeSdk.Send(Purchase, "OnLoadedValidIAPProducts", JsonConvert.SerializeObject(productIds.Where(id => getItemPrice(id) != null)));
            NativeSdk.Send(Purchase, "OnPurchaseRestore", JsonConvert.SerializeObject(owned));
        }

        public static string getItemPrice(string productId)
        {
            return productIds.Contains(productId) ? (string)NativeSdk.Config["billing"]["prices"][productId] : null;
        }

        /// <summary>
        /// Succeeds only when paid for; an owned product must be consumed before it is bought
        /// again.
        /// </summary>
        public static void buyIAPProduct(string productId)
        {
            NativeSdk.Record(nameof(buyIAPProduct), productId);
            var receipt = new JObject { ["productId"] = productId };
            if (owned.Contains(productId))
            {
                receipt["error"] = "already owned";
            }
            else if (!paid.Remove(productId))
            {
                receipt["error"] = "unpaid";
            }
            else
            {
                owned.Add(productId);
                NativeSdk.Send(Purchase, "OnPurchaseSucceeded", NativeSdk.Json(receipt));
                return;
            }
            NativeSdk.Send(Purchase, "OnPurchaseFailed", NativeSdk.Json(receipt));
        }

        public static void consumeIAPProduct(string productId)
        {
            NativeSdk.Record(nameof(consumeIAPProduct), productId);
            owned.Remove(productId);
        }
    }

    public class VALVATORPushNotificationManager : NativeClass
    {
        private const string Push = "[VALVATORMarshalingPushNotificationManager]";

        public static void subscribeToPushNotifications()
        {
            NativeSdk.Record(nameof(subscribeToPushNotifications));
            NativeSdk.Send(Push, "OnSubscribedToPushNotification");
        }

        public static void unSubscribeToPushNotification()
        {
            NativeSdk.Record(nameof(unSubscribeToPushNotification));
            NativeSdk.Send(Push, "OnUnSubscribedToPushNotification");
        }
    }

    public class VALVATORUserStateManager : NativeClass
    {
        private const string Restore = "[VALVATORMarshalingRestoreManager]";

        /// <summary>
        /// The one state that the user-state server keeps.
        /// </summary>
        private static JObject savedState;

        internal static void Reset()
        {
            savedState = null;
        }

        /// <summary>
        /// NONE answers with the saved state, saving the sent one when none is saved; the other
        /// modes save the sent state. A state that is not a JSON object is refused.
        /// </summary>
        public static void restoreStateForApp(string forceOverwriteMode, string currentState)
        {
            NativeSdk.Record(nameof(restoreStateForApp), forceOverwriteMode, currentState);
            JObject sentState = null;
            try
            {
                sentState = JObject.Parse(currentState ?? string.Empty);
            }
            catch (JsonReaderException)
            {
            }
            if (sentState == null)
            {
                var refusal = new JObject { ["httpCode"] = 400, ["error"] = "state is not a JSON object" };
                NativeSdk.Send(Restore, "OnRestoreRequestFailed", NativeSdk.Json(refusal));
                return;
            }
            if (forceOverwriteMode != "NONE" || savedState == null)
            {
                savedState = sentState;
            }
            var data = new JObject
            {
                ["responseCode"] = 200,
                ["lastResponseTs"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["u"] = savedState.DeepClone()
            };
            var response = new JObject { ["httpCode"] = 200, ["responseJson"] = NativeSdk.Json(data) };
            NativeSdk.Send(Restore, "OnGotRestoreRequestResponse", NativeSdk.Json(response));
        }
    }

    public class VALVATORUtilityManager : NativeClass
    {
        private static string adTrackingStatus;

        internal static void Reset()
        {
            adTrackingStatus = null;
        }

        public static void rateThisApp()
        {
            NativeSdk.Record(nameof(rateThisApp));
        }

        public static void setAdTrackingEnableStatus(string status)
        {
            adTrackingStatus = status;
        }

        public static string getAdTrackingEnabledStatus()
        {
            return adTrackingStatus ?? "false";
        }

        public static void saveAndSendStackTrace(string message, string stacktrace)
        {
            NativeSdk.Record(nameof(saveAndSendStackTrace), message, stacktrace);
        }

        public static void sendLogs(string recipientEmail, string subject, string body, string[] attachmentPaths, int requestCode)
        {
            NativeSdk.Record(nameof(sendLogs), recipientEmail, subject, body, attachmentPaths, requestCode);
        }

        public static void showAdsDebugMenu()
        {
            NativeSdk.Record(nameof(showAdsDebugMenu));
        }
    }
}
