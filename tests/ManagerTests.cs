/*
 * Tests each manager one behaviour at a time against a native side that records its calls in
 * NativeSdk.Records and takes its answers from NativeSdk.Config. Most tests make all their calls,
 * run one frame with Frame() and then compare the events they collected, in order. Handlers append
 * to seen. A test that changes NativeSdk.Config does so before it creates the manager it checks.
 */
using System;
using System.Collections.Generic;
using com.renrebex.talkingtomcandyrun;
using Native = com.renrebex.talkingtomcandyrun;
using UnityEngine;
using VALVATOR.DORTADEX;
using Xunit;

namespace VALVATOR.Tests
{
    /// <summary>
    /// One test a job, through the managers as the program creates them.
    /// </summary>
    public class ManagerTests : NativeTests
    {
        private const string Fistful = "com.renrebex.talkingtomcandyrun.diamonds.fistful";
        private const string Pouch = "com.renrebex.talkingtomcandyrun.diamonds.pouch";

        /// <summary>
        /// xUnit creates a new instance of the class for each test, so this list starts empty in
        /// every test. It holds only that test's events, in the order they were raised.
        /// </summary>
        private readonly List<string> seen = new List<string>();

        /// <summary>
        /// The shape of the app state that the restore tests send as JSON. Its public fields are
        /// what GetRemoteState&lt;State&gt; and GetResponseData&lt;State&gt; fill when they read
        /// the state back.
        /// </summary>
        [Serializable]
        public class State
        {
            public int coins;
            public int xp;
        }

        [Fact]
        public void SdkStateAndStartUpEvents()
        {
            // The version is set before the manager is created, so AppVersion returns it whether
            // the manager reads it at construction or later.
            Application.version = "2.3.4";
            var manager = new VALVATORManager();
            // These handlers are attached after the constructor has run and still receive the grid
            // and ready events, so those events arrive only with the Frame below.
            manager.OnGridIsDownloaded += isDownloaded => seen.Add("grid " + isDownloaded);
            manager.OnReadyToLoadGame += () => seen.Add("ready");
            Frame();

            Assert.Equal(new[] { "grid True", "ready" }, seen);
            Assert.Equal(VALVATORHandler.Version, manager.ValvaTorVersion);
            Assert.True(manager.IsGridDownloaded);
            Assert.True(manager.IsReadyToLoadGame);
            Assert.Null(manager.DortaDexVersion);
            Assert.Equal("2.3.4", manager.AppVersion);
            Assert.True(VALVATORBase.VALVATOR_LOG);
        }

        [Fact]
        public void AnalyticsEventsReachTheNativeSideWithTheirValues()
        {
            var events = new VALVATOREventManager();
            events.AddEventInAppPurchase("coins", "Coins", "eur", 2, 199);
            events.AddEventAchievementComplete("ach");
            events.AddEventSelectContent("content");
            events.AddEventTutorialBegin("step1");
            events.AddEventTutorialComplete("step2");
            events.AddEventLevelUp("level2");
            events.AddEventLevelComplete("level1");
            events.AddEventEarnVirtualCurrency("gold", "boost", 5, 105);
            events.AddEventSpendVirtualCurrency("gold", "loot", 3, 102);
            // Named arguments skip the optional ones. The record shows all ten slots in order: p3
            // = 1.5 lands fifth and res = 7 lands eighth. Unset strings and numbers appear as
            // null, and the unset bool appears as false.
            events.AddEvent("eid1", "gid1", p3: 1.5, res: 7);
            events.AddEventAndSend("eid2", "gid2", "p1", "p2", 1, 2, "p5", 3, "{\"level\":4}", true);

            // No Frame is run here, so each AddEvent call reaches the native side at once, as one
            // record per call in call order.
            Assert.Equal(new[]
            {
                "addInAppPurchaseEvent(coins, Coins, eur, 2, 199)",
                "addAchievementCompleteEvent(ach)",
                "addSelectContentEvent(content)",
                "addTutorialBeginEvent(step1)",
                "addTutorialCompleteEvent(step2)",
                "addLevelUpEvent(level2)",
                "addLevelCompleteEvent(level1)",
                "addEarnCurrencyEvent(gold, boost, 5, 105)",
                "addSpendCurrencyEvent(gold, loot, 3, 102)",
                "addEvent(eid1, gid1, null, null, 1.5, null, null, 7, null, false)",
                "addEventAndSend(eid2, gid2, p1, p2, 1, 2, p5, 3, {\"level\":4}, true)"
            }, NativeSdk.Records);
        }

        [Fact]
        public void ConfigurationAndPrivacy()
        {
            var data = new VALVATORDataManager();

            Assert.Equal("[\"level-start\"]", data.GetOnDemandEventsList());
            Assert.Equal("{\"banner\":\"bottom\"}", data.GetAdConfigurationParameters());
            Assert.Equal("{\"lives\":3}", data.GetAppConfiguration());
            Assert.Equal("{\"show\":true}", data.GetUpdateBanner());
            Assert.Equal("{\"items\":[]}", data.GetCDNItemsConfiguration());
            // The IAP packs come back as one JSON string, which ToList parses into three packs.
            Assert.Equal(3, VALVATORTypesMarshaling.ToList<Examples.VALVATORExamples.IapPacks>(data.GetIAPuPacks()).Count);
            // Only the form of the hash is checked: 64 lower-case hex digits.
            Assert.Matches("^[0-9a-f]{64}$", data.GetUDIDHash());
            Assert.Equal("[\"SI\",\"US\"]", data.GetValidCountryCodes());
            Assert.True(data.MustShowEPrivacy());
            Assert.False(data.MustShowPrivo());
            Assert.Equal("https://privacy.test/en", data.GetPrivacyURL(false));
            // Passing true gives the fixed default URL, and passing false gives the one the native
            // side is configured with.
            Assert.Equal(Native.VALVATORDataManager.DefaultPrivacyUrl, data.GetPrivacyURL(true));
        }

        [Fact]
        public void BannerShowsSwitchesAndHides()
        {
            var banner = new O7ADBannerAdManager();
            banner.OnBannerLoadSuccess += () => seen.Add("loaded");
            banner.OnBannerShowSuccess += () => seen.Add("shown");
            banner.OnBannerClosed += () => seen.Add("closed");

            banner.ShowBanner();
            banner.SwitchBanner("Shop");
            banner.HideBanner();
            Frame();

            // ShowBanner and SwitchBanner each give a load and a show, and HideBanner gives a
            // close. All of them arrive in call order within one frame.
            Assert.Equal(new[] { "loaded", "shown", "loaded", "shown", "closed" }, seen);
        }

        [Fact]
        public void InterstitialFetchedThenShown()
        {
            var interstitial = new O7ADInterstitialAdManager();
            interstitial.OnInterstitialLoadSuccess += () => seen.Add("loaded");
            interstitial.OnInterstitialShowSuccess += () => seen.Add("shown");
            interstitial.OnInterstitialClosed += () => seen.Add("closed");

            interstitial.FetchInterstitialAd();
            interstitial.ShowInterstitialAd();
            interstitial.FetchInterstitialAd();
            // The placement and state names do not change the events: each fetch-and-show pair
            // gives a load, a show and a close.
            interstitial.ShowInterstitialAd("*", "HomeState");
            Frame();

            Assert.Equal(new[] { "loaded", "shown", "closed", "loaded", "shown", "closed" }, seen);
        }

        [Fact]
        public void AdsThatDidNotLoadFail()
        {
            // This is set before the manager exists, so the interstitial fetch finds no fill.
            NativeSdk.Config["fill"]["interstitial"] = false;
            var interstitial = new O7ADInterstitialAdManager();
            var rewarded = new O7ADRewardAdManager();
            interstitial.OnInterstitialLoadFail += reason => seen.Add("interstitial not loaded '" + reason + "'");
            interstitial.OnInterstitialShowFail += () => seen.Add("interstitial not shown");
            rewarded.OnRewardAdShowFail += () => seen.Add("reward not shown");
            rewarded.OnRewardRecieved += reward => seen.Add("reward");

            interstitial.FetchInterstitialAd();
            interstitial.ShowInterstitialAd();
            rewarded.ShowRewardsAd();
            Frame();

            // The load failure comes with an empty reason, and the show after it fails. The
            // rewarded ad was never fetched, so it fails to show and raises no reward.
            Assert.Equal(new[] { "interstitial not loaded ''", "interstitial not shown", "reward not shown" }, seen);
        }

        [Fact]
        public void RewardedGivesTheRewardBeforeItCloses()
        {
            var rewarded = new O7ADRewardAdManager();
            rewarded.OnRewardAdLoadSuccess += () => seen.Add("loaded");
            rewarded.OnRewardAdShowSuccess += () => seen.Add("shown");
            rewarded.OnRewardRecieved += reward => seen.Add("reward '" + reward + "'");
            rewarded.OnRewardAdClosed += () => seen.Add("closed");

            // IsVideoLoaded changes at the call itself, with no Frame in between: it is false
            // before FetchRewardsAd and true right after. After the shown ad's frame, it is false
            // again.
            Assert.False(rewarded.IsVideoLoaded());
            rewarded.FetchRewardsAd();
            Assert.True(rewarded.IsVideoLoaded());
            rewarded.ShowRewardsAd();
            Frame();

            Assert.False(rewarded.IsVideoLoaded());
            // The reward, an empty string here, is raised before the close.
            Assert.Equal(new[] { "loaded", "shown", "reward ''", "closed" }, seen);
        }

        [Fact]
        public void VideoGalleryLoadsShowsAndCloses()
        {
            var gallery = new O7ADVideoGalleryAdManager();
            gallery.OnVideoGalleryLoaded += () => seen.Add("loaded");
            gallery.OnVideoGalleryClosed += () => seen.Add("closed");
            // Nothing but the constructor runs before this frame, so the gallery's load is
            // delivered here, before any show is asked for.
            Frame();

            Assert.True(gallery.IsVideoGalleryAvailable());
            gallery.ShowVideoGallery("MainScene");
            Frame();

            Assert.Equal(new[] { "loaded", "closed" }, seen);
            // Only the open call is recorded; the scene name passed to ShowVideoGallery is not
            // part of it.
            Assert.Equal(new[] { "openVideoGallery()" }, NativeSdk.Records);
        }

        [Fact]
        public void CrossPromotionNewsAreUsedUp()
        {
            var crossPromo = new VALVATORCrossPromoManager();
            crossPromo.OnAutoNewsClosed += () => seen.Add("auto closed");
            crossPromo.OnAutoNewsReady += ready => seen.Add("auto ready " + ready);
            crossPromo.OnManualNewsClosed += () => seen.Add("manual closed");
            crossPromo.OnManualNewsReady += ready => seen.Add("manual ready " + ready);

            Assert.True(crossPromo.IsAutoNewsReady());
            Assert.True(crossPromo.IsManualNewsReady());
            crossPromo.ShowAutoNews();
            crossPromo.ShowManualNews();
            Frame();

            // After one show each, auto news is ready again while manual news is not. Each close
            // is raised before its ready event.
            Assert.Equal(new[] { "auto closed", "auto ready True", "manual closed", "manual ready False" }, seen);
            Assert.True(crossPromo.IsAutoNewsReady());
            Assert.False(crossPromo.IsManualNewsReady());
            Assert.Equal("news/button.png", crossPromo.GetManaulNewsButtonPath());
        }

        [Fact]
        public void AgeGenderAndCountryGates()
        {
            var gate = new VALVATORGateManager();
            var changes = new List<bool>();
            gate.OnAgeGateStatusChanged += changes.Add;

            Assert.True(gate.MustShowAgeGate());
            Assert.True(gate.MustShowGenderGate());
            Assert.False(gate.DidUserPassAgeGate());

            gate.SetUserGender(VALVATORGateManager.Gender.Female);
            // A birth year seven years back removes the age gate without passing it and raises no
            // status change.
            gate.SetUserBirthYear(DateTime.Now.Year - 7);
            Frame();
            Assert.False(gate.MustShowGenderGate());
            Assert.False(gate.MustShowAgeGate());
            Assert.False(gate.DidUserPassAgeGate());
            Assert.Empty(changes);

            gate.SetUserBirthYear(DateTime.Now.Year - 13);
            Frame();
            gate.SetUserBirthYear(DateTime.Now.Year - 25);
            Frame();
            Assert.True(gate.DidUserPassAgeGate());
            // The two later birth years give only one true, so a call that leaves the status as it
            // was raises no event.
            Assert.Equal(new[] { true }, changes);

            Assert.Equal("SI", gate.GetCurrentCountryCode());
            Assert.True(gate.MustShowCountryCodeOverrideEnabled());
            gate.SetCountryCodeOverride("US");
            Assert.Equal("US", gate.GetCurrentCountryCode());
            // The override takes effect at once and is recorded as a single native call.
            Assert.Equal(new[] { "saveCountryCodeAndSendEvent(US)" }, NativeSdk.Records);
        }

        [Fact]
        public void ConsentPerProvider()
        {
            var gdpr = new VALVATORGdprManager();

            Assert.True(gdpr.IsGdprConsentRequired());
            // MustShowGdprConsent returns a number: 1 before any providers are set and 0 after.
            Assert.Equal(1, gdpr.MustShowGdprConsent());
            Assert.True(gdpr.HaveConsentForProvider("AdNetworkA"));
            Assert.False(gdpr.HaveConsentForProvider("AnalyticsB"));

            var providers = "[{\"name\":\"AdNetworkA\",\"consent\":false},{\"name\":\"AnalyticsB\",\"consent\":true}]";
            gdpr.SetGdprConsentProviders(providers);

            Assert.Equal(0, gdpr.MustShowGdprConsent());
            // The providers come back exactly as they were set. Each provider's consent then
            // follows its entry in that JSON, replacing the values it started with.
            Assert.Equal(providers, gdpr.GetGdprConsentProviders(0));
            Assert.False(gdpr.HaveConsentForProvider("AdNetworkA"));
            Assert.True(gdpr.HaveConsentForProvider("AnalyticsB"));
        }

        [Fact]
        public void BillingCheckLoadsPricedProducts()
        {
            var purchases = new VALVATORPurchaseManager();
            purchases.OnConfigurationSuccess += () => seen.Add("configured");
            purchases.OnLoadedValidIAPProducts += products => seen.Add("products " + products);
            purchases.OnPurchasesRestored += owned => seen.Add("restored " + owned);

            Assert.True(purchases.IsPurchasingAvailable());
            // The product list is one comma-separated string. The unknown id is dropped from the
            // loaded products and gets no price.
            purchases.CheckBillingAvailable(Fistful + "," + Pouch + ",unknown");
            Frame();

            // Configuration is reported first, then the valid products as a JSON array, then the
            // restored purchases, of which there are none here.
            Assert.Equal(new[] { "configured", "products [\"" + Fistful + "\",\"" + Pouch + "\"]", "restored []" }, seen);
            Assert.Equal("0.99 EUR", purchases.GetPrice(Fistful));
            Assert.Null(purchases.GetPrice("unknown"));
        }

        [Fact]
        public void BillingCheckFailsWithoutBilling()
        {
            // Billing is switched off before construction, so the check raises only the failure
            // and no price is loaded.
            NativeSdk.Config["billing"]["available"] = false;
            var purchases = new VALVATORPurchaseManager();
            purchases.OnConfigurationSuccess += () => seen.Add("configured");
            purchases.OnConfigurationFailed += () => seen.Add("failed");

            Assert.False(purchases.IsPurchasingAvailable());
            purchases.CheckBillingAvailable(Pouch);
            Frame();

            Assert.Equal(new[] { "failed" }, seen);
            Assert.Null(purchases.GetPrice(Pouch));
        }

        [Fact]
        public void PurchaseIsUnpaidUntilPaidAndOwnedUntilConsumed()
        {
            var purchases = new VALVATORPurchaseManager();
            purchases.OnPurchaseSucceeded += receipt => seen.Add("bought " + receipt);
            purchases.OnPurchaseFailed += receipt => seen.Add("failed " + receipt);
            purchases.CheckBillingAvailable(Pouch);

            // In order: the first purchase fails as unpaid, and after a payment the second
            // succeeds. The third fails as already owned despite a second payment. After
            // ConsumePurchase, the fourth succeeds with no payment after the third. The consume
            // comes before the Frame, yet the third still failed. So each outcome is fixed when
            // StartPurchasing is called and only reported in the frame.
            purchases.StartPurchasing(Pouch);
            Native.VALVATORPurchaseManager.PayForNextPurchase(Pouch);
            purchases.StartPurchasing(Pouch);
            Native.VALVATORPurchaseManager.PayForNextPurchase(Pouch);
            purchases.StartPurchasing(Pouch);
            purchases.ConsumePurchase(Pouch);
            purchases.StartPurchasing(Pouch);
            Frame();

            // A success receipt holds only the product id; a failure receipt adds an error field.
            var pouch = "{\"productId\":\"" + Pouch + "\"";
            Assert.Equal(new[]
            {
                "failed " + pouch + ",\"error\":\"unpaid\"}",
                "bought " + pouch + "}",
                "failed " + pouch + ",\"error\":\"already owned\"}",
                "bought " + pouch + "}"
            }, seen);
        }

        [Fact]
        public void PushSubscriptionIsConfirmed()
        {
            var push = new VALVATORPushNotificationManager();
            push.OnSubscribedToPushNotification += () => seen.Add("subscribed");
            push.OnUnSubscribedToPushNotification += () => seen.Add("unsubscribed");

            push.SubscribeToPushNotification();
            push.UnSubscribeToPushNotificaion();
            Frame();

            // Both confirmations arrive within one frame, in call order.
            Assert.Equal(new[] { "subscribed", "unsubscribed" }, seen);
        }

        [Fact]
        public void RestoreKeepsOrOverwritesTheRemoteState()
        {
            var restore = new VALVATORRestoreManager();
            var states = new List<int>();
            // These assertions run inside the handler during Frame, once for each restore request
            // that succeeds.
            restore.OnRestoreRequestSuccessed += response =>
            {
                Assert.Equal(200, response.httpCode);
                Assert.Equal(200, response.GetResponseData<State>().responseCode);
                states.Add(response.GetRemoteState<State>().coins);
            };

            restore.RestoreStateForApp(VALVATORRestoreManager.ForceOverwriteMode.None, "{\"coins\":1,\"xp\":1}");
            restore.RestoreStateForApp(VALVATORRestoreManager.ForceOverwriteMode.None, "{\"coins\":2,\"xp\":2}");
            restore.RestoreStateForApp(VALVATORRestoreManager.ForceOverwriteMode.New, "{\"coins\":3,\"xp\":3}");
            restore.RestoreStateForApp(VALVATORRestoreManager.ForceOverwriteMode.Master, "{\"coins\":4,\"xp\":4}");
            restore.RestoreStateForApp(VALVATORRestoreManager.ForceOverwriteMode.Restored, "{\"coins\":5,\"xp\":5}");
            restore.RestoreStateForApp(VALVATORRestoreManager.ForceOverwriteMode.None, "{\"coins\":6,\"xp\":6}");
            Frame();

            // In order: the first NONE stores 1, and the second NONE keeps 1 and ignores 2. NEW,
            // MASTER and RESTORED each replace the state with their own, and the last NONE keeps
            // 5.
            Assert.Equal(new[] { 1, 1, 3, 4, 5, 5 }, states);
            // Splitting each record at the first parenthesis and comma leaves its first argument:
            // the mode as the native side received it, in upper case.
            Assert.Equal(new[] { "NONE", "NONE", "NEW", "MASTER", "RESTORED", "NONE" },
                NativeSdk.Records.ConvertAll(record => record.Split('(', ',')[1]));
        }

        [Fact]
        public void RefusedRestoreReachesTheFailureEvent()
        {
            var restore = new VALVATORRestoreManager();
            var failures = new List<VALVATORRestoreManager.RestoreRequestFailedResponse>();
            restore.OnRestoreRequestSuccessed += response => seen.Add("restored");
            restore.OnRestoreRequestFailed += failures.Add;

            // A JSON array instead of an object is refused with code 400 and a non-empty error,
            // and the success event is not raised.
            restore.RestoreStateForApp(VALVATORRestoreManager.ForceOverwriteMode.New, "[1,2]");
            Frame();

            var failure = Assert.Single(failures);
            Assert.Equal(400, failure.httpCode);
            Assert.False(string.IsNullOrEmpty(failure.error));
            Assert.Empty(seen);
        }

        [Fact]
        public void UtilitiesReachTheNativeSide()
        {
            var utility = new VALVATORUtilityManager();

            Assert.False(utility.IsAdTrackingDisabled());
            utility.DisableAdTracking(true);
            // The ad-tracking switch takes effect at once. It is not among the records checked
            // below.
            Assert.True(utility.IsAdTrackingDisabled());

            utility.RequestRateThisAppPopup();
            utility.SaveAndSendStackTrace("boom", "at Game.Update()");
            utility.SendLogs("dev@example.test", "logs", "body", new[] { "a.log", "b.log" }, 7);
            utility.ShowDebugConsole();

            // String arrays are recorded as a bracketed, comma-separated list. ShowDebugConsole
            // reaches the native side as the ads debug menu.
            Assert.Equal(new[]
            {
                "rateThisApp()",
                "saveAndSendStackTrace(boom, at Game.Update())",
                "sendLogs(dev@example.test, logs, body, [a.log, b.log], 7)",
                "showAdsDebugMenu()"
            }, NativeSdk.Records);
        }
    }
}
