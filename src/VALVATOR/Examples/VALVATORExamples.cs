/*
 * Wires a Unity test screen to a set of SDK manager objects. Start creates every manager, loads
 * the locally stored AppState and starts the billing check. It then subscribes logging handlers to
 * manager events and attaches click and toggle listeners to the UI structs assigned in the
 * Inspector. Every action and callback reports through ToLog, which appends a timestamped line to
 * one Text element. Purchases run in stages: InitializeIAP sends the supported product ids, and
 * when the purchase manager raises OnConfigurationSuccess, InitializeIapProducts builds buy
 * buttons from the data manager's pack JSON. Three static queues rotate sample gender, age and
 * country values on each press.
 */
using System;
using System.Collections.Generic;
using VALVATOR.DORTADEX;
using UnityEngine;
using UnityEngine.UI;
using Environment = System.Environment;
using Random = UnityEngine.Random;

namespace VALVATOR.Examples
{
    /// <summary>
    /// Ukazuje kako implementirati sve sto JALNERIA SDK podrzava.
    /// </summary>
    public class VALVATORExamples : MonoBehaviour
    {
        /// <summary>
        /// Product ids the screen offers for purchase. The list is joined into one string for
        /// CheckBillingAvailable, and InitializeIapProducts walks it again to decide which packs
        /// get a button. The list order sets the order in which buttons are added to the layout
        /// group.
        /// </summary>
        private readonly List<string> listOfIapsGameSupports = new List<string>()
        {
            "com.renrebex.talkingtomcandyrun.diamonds.fistful",
            "com.renrebex.talkingtomcandyrun.diamonds.pouch",
            "com.renrebex.talkingtomcandyrun.diamonds.bucket"
        };

        /// <summary>
        /// Created in Start; its two version strings are logged once, and its readiness event
        /// triggers the store product request.
        /// </summary>
        private VALVATORManager sdkManager;
        /// <summary>
        /// Receives the analytics-style events built by the event buttons; nothing is read back
        /// from it here.
        /// </summary>
        private VALVATOREventManager eventManager;
        /// <summary>
        /// Source of the JSON strings shown by the data buttons, including the pack data for
        /// InitializeIapProducts and the country list for the country override loop.
        /// </summary>
        private VALVATORDataManager dataManager;
        /// <summary>
        /// Banner, interstitial, reward and video gallery ad managers are each created in Start and
        /// used only through the handlers attached there.
        /// </summary>
        private O7ADBannerAdManager adBannerAdManager;
        private O7ADInterstitialAdManager adInterstitialAdManager;
        private O7ADRewardAdManager adRewardAdManager;
        private O7ADVideoGalleryAdManager adVideoGalleryAdManager;
        /// <summary>
        /// Its two readiness flags set the cross promotion toggles at startup, and its readiness
        /// events keep those toggles in step later.
        /// </summary>
        private VALVATORCrossPromoManager crossPromoManager;
        /// <summary>
        /// Shared by startup, by the purchase buttons and by the per-product buy buttons built in
        /// InitializeIapProducts.
        /// </summary>
        private VALVATORPurchaseManager purchaseManager;
        private VALVATORUtilityManager utilityManager;
        /// <summary>
        /// Its age and gender gate state is mirrored into gateManagerUI toggles after each change
        /// made from this screen.
        /// </summary>
        private VALVATORGateManager gateManager;
        private VALVATORRestoreManager restoreManager;
        /// <summary>
        /// Current sample state. Load replaces its values from PlayerPrefs, and a successful
        /// restore replaces the whole object, so handlers must read this field at click time rather
        /// than keep their own copy.
        /// </summary>
        private AppState appState;

        /// <summary>
        /// Target of ToLog; every log line is appended to its text, so it must be assigned in the
        /// Inspector before Start runs.
        /// </summary>
        [SerializeField]
        private Text logText;
        [SerializeField]
        private VALVATORDataManagerUI dataManagerUI;
        [SerializeField]
        private VALVATOREventManagerUI eventManagerUI;
        [SerializeField]
        private O7ADBannerAdManagerUI adBannerAdManagerUI;
        [SerializeField]
        private O7ADInterstitialAdManagerUI adInterstitialAdManagerUI;
        [SerializeField]
        private O7ADRewardAdManagerUI adRewardAdManagerUI;
        [SerializeField]
        private O7ADVideoGalleryAdManagerUI adVideoGalleryAdManagerUi;
        [SerializeField]
        private VALVATORCrossPromoManagerUI crossPromoManagerUI;
        [SerializeField]
        private VALVATORPurchaseManagerUI purchaseManagerUI;
        [SerializeField]
        private VALVATORUtilityManagerUI utilityManagerUI;
        [SerializeField]
        private VALVATORGateManagerUI gateManagerUI;
        [SerializeField]
        private VALVATORRestoreManagerUI restoreManagerUI;

        /// <summary>
        /// Appends a line made of a newline, the current time in the "u" sortable pattern and the
        /// message. Nothing is ever removed, so the text keeps every line since startup.
        /// </summary>
        private void ToLog(string msg)
        {
            logText.text += string.Format("{0}{1}: {2}", Environment.NewLine, DateTime.Now.ToString("u"), msg);
        }

        /// <summary>
        /// All managers and appState are created first, because the handlers registered below
        /// capture these fields. The billing check starts before the purchase events are
        /// subscribed. The rest of the method only registers handlers and sets initial toggle
        /// states.
        /// </summary>
        private void Start()
        {
            sdkManager = new VALVATORManager();
            eventManager = new VALVATOREventManager();
            dataManager = new VALVATORDataManager();
            adBannerAdManager = new O7ADBannerAdManager();
            adInterstitialAdManager = new O7ADInterstitialAdManager();
            adRewardAdManager = new O7ADRewardAdManager();
            adVideoGalleryAdManager = new O7ADVideoGalleryAdManager();
            crossPromoManager = new VALVATORCrossPromoManager();
            purchaseManager = new VALVATORPurchaseManager();
            utilityManager = new VALVATORUtilityManager();
            gateManager = new VALVATORGateManager();
            restoreManager = new VALVATORRestoreManager();
            appState = new AppState();
            // Loads coins and xp from PlayerPrefs so the restore buttons send the locally stored
            // values until a button changes them.
            appState.Load();

            // Passes the product ids to the purchase manager. The button set is built later, when
            // OnConfigurationSuccess fires.
            InitializeIAP();

            // VALVATORManager: get sdk version
            ToLog(string.Format("VALVATORManager.ValvaTorVersion = {0}", sdkManager.ValvaTorVersion));
            ToLog(string.Format("VALVATORManager.DortaDexVersion = {0}", sdkManager.DortaDexVersion));
            // VALVATORManager: event subscription
            sdkManager.OnGridIsDownloaded += isDownloaded =>
            {
                // Only logs the flag; nothing else here depends on whether the grid was
                // downloaded.
                ToLog(string.Format("VALVATORManager.OnGridIsDownloaded({0})", isDownloaded));
            };
            // VALVATORManager: event subscription
            sdkManager.OnReadyToLoadGame += () =>
            {
                ToLog("VALVATORManager.OnReadyToLoadGame()");
                // Requests the store product list once the SDK signals readiness after Start.
                purchaseManager.RequestStoreProductsList();
            };
            // VALVATORManager: is ready to load game or is first app run
            ToLog(string.Format("VALVATORManager.isReadyToLoadGame = {0}", sdkManager.IsReadyToLoadGame));
            // Covers the case where the SDK was already ready before the handler above was
            // attached; without this check the product list would not be requested until the event
            // fired again.
            if (sdkManager.IsReadyToLoadGame)
            {
                purchaseManager.RequestStoreProductsList();
            }

            // VALVATORDataManager: get udid hash
            ToLog(string.Format("VALVATORDataManager.GetUDIDHash() = {0}", dataManager.GetUDIDHash()));
            // ValvaTorExample: get all the on demand events supported by app
            dataManagerUI.GetOnDemandEventsListButton.onClick.AddListener(() =>
            {
                // Each data button logs the raw string returned by the matching data manager
                // method, without parsing it.
                ToLog(string.Format("VALVATORDataManager.GetOnDemandEventsList() = {0}", dataManager.GetOnDemandEventsList()));
            });
            // ValvaTorExample: get all the ad posisions and placements for banners and interstitials
            dataManagerUI.GetAdConfigurationParametersButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORDataManager.GetAdConfigurationParameters() = {0}", dataManager.GetAdConfigurationParameters()));
            });
            dataManagerUI.GetAppConfigurationButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORDataManager.GetAppConfiguration() = {0}", dataManager.GetAppConfiguration()));
            });
            // ValvaTorExample: get all the parameters for update banners
            dataManagerUI.GetUpdateBannerButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORDataManager.GetUpdateBanner() = {0}", dataManager.GetUpdateBanner()));
            });
            dataManagerUI.GetCDNItemsConfigurationButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORDataManager.GetCDNItemsConfiguration() = {0}", dataManager.GetCDNItemsConfiguration()));
            });
            dataManagerUI.GetUDIDHashButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORDataManager.GetUDIDHash() = {0}", dataManager.GetUDIDHash()));
            });
            dataManagerUI.GetIAPuPacksButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORDataManager.GetIAPuPacks() = {0}", dataManager.GetIAPuPacks()));
            });
            // ValvaTorExample: get all valid country codes
            dataManagerUI.GetValidCountryCodesButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORDataManager.GetValidCountryCodes() = {0}", dataManager.GetValidCountryCodes()));
            });

            // VALVATOREventManager: add event inappurchase
            eventManagerUI.AddEventInAppPurchaseButton.onClick.AddListener(() =>
            {
                // Sends a fixed test purchase: a product id built from the app identifier, a
                // label, a currency code and two numeric arguments of 1.
                eventManager.AddEventInAppPurchase($"{Application.identifier}.iap.coins", "Test coins IAP", "eur", 1, 1);
            });
            // VALVATOREventManager: add event achievementcomplete
            eventManagerUI.AddEventAchievementCompleteButton.onClick.AddListener(() =>
            {
                // Unity's integer Random.Range excludes its upper bound, so the suffix here and in
                // the handlers below ranges from 1 to 99, giving ids such as "<app
                // id>.achievement.level.42".
                eventManager.AddEventAchievementComplete($"{Application.identifier}.achievement.level.{Random.Range(1, 100)}");
            });
            // VALVATOREventManager: add event selectcontent
            eventManagerUI.AddEventSelectContentButton.onClick.AddListener(() =>
            {
                eventManager.AddEventSelectContent($"{Application.identifier}.content.id.{Random.Range(1, 100)}");
            });
            // VALVATOREventManager: add event tutorialbegin
            eventManagerUI.AddEventTutorialBeginButton.onClick.AddListener(() =>
            {
                eventManager.AddEventTutorialBegin($"{Application.identifier}.tutorial.id.{Random.Range(1, 100)}");
            });
            // VALVATOREventManager: add event tutorialcomplete
            eventManagerUI.AddEventTutorialCompleteButton.onClick.AddListener(() =>
            {
                eventManager.AddEventTutorialComplete($"{Application.identifier}.tutorial.id.{Random.Range(1, 100)}");
            });
            // VALVATOREventManager: add event levelup
            eventManagerUI.AddEventLevelUpButton.onClick.AddListener(() =>
            {
                eventManager.AddEventLevelUp($"{Application.identifier}.level.id.{Random.Range(1, 100)}");
            });
            // VALVATOREventManager: add event levelcomplete
            eventManagerUI.AddEventLevelCompleteButton.onClick.AddListener(() =>
            {
                eventManager.AddEventLevelComplete($"{Application.identifier}.level.id.{Random.Range(1, 100)}");
            });
            // VALVATOREventManager: add event earnvirtualcurrency
            eventManagerUI.AddEventEarnVirtualCurrencyButton.onClick.AddListener(() =>
            {
                // Both currency events use the same currency id but differ in the second id
                // ("boost" versus "loot"); the two amounts are random values from 1 to 99.
                eventManager.AddEventEarnVirtualCurrency($"{Application.identifier}.gold",
                    $"{Application.identifier}.boost", Random.Range(1, 100), Random.Range(1, 100));
            });
            // VALVATOREventManager: add event spendvirtualcurrency
            eventManagerUI.AddEventSpendVirtualCurrencyButton.onClick.AddListener(() =>
            {
                eventManager.AddEventSpendVirtualCurrency($"{Application.identifier}.gold",
                    $"{Application.identifier}.loot", Random.Range(1, 100), Random.Range(1, 100));
            });
            // VALVATOREventManager: add event test 1
            eventManagerUI.AddEventTest1Button.onClick.AddListener(() =>
            {
                // Minimal call of the generic event: an event id and a group id, five nulls for
                // the optional parameters, and a random number in the eighth position.
                eventManager.AddEvent(
                    $"{Application.identifier}.event.eid1",
                    $"{Application.identifier}.event.gid1",
                    null, null, null, null, null, Random.Range(1, 100));
            });
            // VALVATOREventManager: add event test 2
            eventManagerUI.AddEventTest2Button.onClick.AddListener(() =>
            {
                // Full call of the generic event with string and numeric parameters and a trailing
                // JSON string. The doubled braces in the interpolated string emit literal braces,
                // producing text such as {"chapter":12,"level":7}.
                eventManager.AddEvent(
                    $"{Application.identifier}.event.eid2",
                    $"{Application.identifier}.event.gid2",
                    "p1", "p2", Random.Range(1, 100), Random.Range(1, 100), "p5", Random.Range(1, 100),
                    $"{{\"chapter\":{Random.Range(1, 100)},\"level\":{Random.Range(1, 100)}}}");
            });

            // O7ADBannerAdManager: subscribe for events
            adBannerAdManager.OnBannerLoadSuccess += () =>
            {
                // Banner callbacks only write to the log; the screen does not change on load,
                // failure, show or close.
                ToLog("O7ADBannerAdManager.BannerDidLoad");
            };
            adBannerAdManager.OnBannerLoadFail += (error) =>
            {
                ToLog(string.Format("O7ADBannerAdManager.BannerFailedToLoadWithError({0})", error));
            };
            adBannerAdManager.OnBannerShowSuccess += () =>
            {
                ToLog("O7ADBannerAdManager.BannerWillAppear");
            };
            adBannerAdManager.OnBannerClosed += () =>
            {
                ToLog("O7ADBannerAdManager.BannerDidDismissModalView");
            };
            // O7ADBannerAdManager: loads the banner ad with sdk settings
            adBannerAdManagerUI.LoadBannerAdButton.onClick.AddListener(() =>
            {
                // Loading and showing are separate buttons, so a banner must be loaded before the
                // show button can display one.
                adBannerAdManager.LoadBannerAd();
            });
            // O7ADBannerAdManager: add banner to its superview and do all necessary actions to show it onscreen
            adBannerAdManagerUI.AddBannerAdToViewButton.onClick.AddListener(() =>
            {
                adBannerAdManager.ShowBanner();
            });
            // O7ADBannerAdManager: true set bannerView to bottom, false to top
            adBannerAdManagerUI.SetBannerBottomPositionToggle.onValueChanged.AddListener(value =>
            {
                // The toggle's new value is passed straight through; the toggle is not set from
                // the manager at startup, so its first state comes from the scene.
                adBannerAdManager.SetBannerBottomPosition(value);
            });
            // O7ADBannerAdManager: hide banner (without releasing) and notify service that banner is hidden and will not be reloaded
            adBannerAdManagerUI.HideBannerButton.onClick.AddListener(() =>
            {
                adBannerAdManager.HideBanner();
            });
            // O7ADBannerAdManager: hide banner (without releasing) and notify service that it should not be reloaded for now
            adBannerAdManagerUI.PauseBannerButton.onClick.AddListener(() =>
            {
                adBannerAdManager.PauseBanner();
            });
            // O7ADBannerAdManager: unhide banner and notify service that banner is reloadable
            adBannerAdManagerUI.ResumeBannerButton.onClick.AddListener(() =>
            {
                adBannerAdManager.ResumeBanner();
            });

            // O7ADInterstitialAdManager: subscribe for events
            adInterstitialAdManager.OnInterstitialLoadSuccess += () =>
            {
                // Interstitial callbacks only log; failures are reported by the manager through
                // these events, not by exceptions in the button handlers.
                ToLog("O7ADInterstitialAdManager.OnInterstitialLoadSuccess");
            };
            adInterstitialAdManager.OnInterstitialLoadFail += (error) =>
            {
                ToLog(string.Format("O7ADInterstitialAdManager.OnInterstitialLoadFail({0})", error));
            };
            adInterstitialAdManager.OnInterstitialShowSuccess += () =>
            {
                ToLog("O7ADInterstitialAdManager.InterstitialShowSuccess");
            };
            adInterstitialAdManager.OnInterstitialShowFail += () =>
            {
                ToLog("O7ADInterstitialAdManager.OnInterstitialShowFail");
            };
            adInterstitialAdManager.OnInterstitialClosed += () =>
            {
                ToLog("O7ADInterstitialAdManager.InterstitialClosed");
            };
            // O7ADInterstitialAdManager: loads the interstitial ad with sdk settings without cooldown refresh
            adInterstitialAdManagerUI.LoadInterstitialAdButton.onClick.AddListener(() =>
            {
                adInterstitialAdManager.FetchInterstitialAd();
            });
            // O7ADInterstitialAdManager: presents sdk default interstitial ad with default screen rotationfx
            adInterstitialAdManagerUI.ShowInterstitialAdButton.onClick.AddListener(() =>
            {
                adInterstitialAdManager.ShowInterstitialAd();
            });
            // O7ADInterstitialAdManager: presents interstitial ad transition on specified events
            adInterstitialAdManagerUI.ShowTransitionInterstitialAdButton.onClick.AddListener(() =>
            {
                // Uses the two-string overload with "*" and "HomeState", unlike the parameterless
                // call on the plain show button above.
                adInterstitialAdManager.ShowInterstitialAd("*", "HomeState");
            });

            // O7ADRewardAdManager: subscribe for events
            adRewardAdManager.OnRewardAdLoadSuccess += () =>
            {
                ToLog("O7ADRewardAdManager.OnRewardAdLoadSuccess");
            };
            adRewardAdManager.OnRewardAdLoadFail += (error) =>
            {
                ToLog(string.Format("O7ADRewardAdManager.OnRewardAdLoadFail({0})", error));
            };
            adRewardAdManager.OnRewardAdShowSuccess += () =>
            {
                ToLog("O7ADRewardAdManager.OnRewardAdShowSuccess");
            };
            adRewardAdManager.OnRewardAdShowFail += () =>
            {
                ToLog("O7ADRewardAdManager.OnRewardAdShowFail");
            };
            adRewardAdManager.OnRewardAdClosed += () =>
            {
                ToLog("O7ADRewardAdManager.OnRewardAdClosed");
            };
            // Logs the provider id passed with the reward; no coins or xp are granted to appState
            // here.
            adRewardAdManager.OnRewardRecieved += (providerId) =>
            {
                ToLog(string.Format("O7ADRewardAdManager.OnRewardRecieved({0})", providerId));
            };
            // O7ADRewardAdManager: loads the reward ad with sdk settings without cooldown refresh
            adRewardAdManagerUI.LoadRewardAdButton.onClick.AddListener(() =>
            {
                // As with interstitials, the reward ad is fetched and shown from two separate
                // buttons.
                adRewardAdManager.FetchRewardsAd();
            });
            // O7ADRewardAdManager: presents sdk default reward ad with default screen rotationfx
            adRewardAdManagerUI.ShowRewardAdButton.onClick.AddListener(() =>
            {
                adRewardAdManager.ShowRewardsAd();
            });

            // O7ADVideoGalleryAdManager: shows video gallery if a videogallery ad is available
            adVideoGalleryAdManagerUi.ShowVideoGalleryButton.onClick.AddListener(() =>
            {
                // Availability is queried once for the log and again for the decision, so the
                // logged value and the branch come from two separate calls.
                ToLog(String.Format("O7ADVideoGalleryAdManager.IsVideoGalleryAvailable() = {0}", adVideoGalleryAdManager.IsVideoGalleryAvailable()));
                if (adVideoGalleryAdManager.IsVideoGalleryAvailable())
                {
                    // Passes the literal "MainScene" as the gallery argument.
                    adVideoGalleryAdManager.ShowVideoGallery("MainScene");
                }
            });

            // VALVATORCrossPromoManager: show auto news
            crossPromoManagerUI.IsAutoNewsReadyToggle.isOn = crossPromoManager.IsAutoNewsReady();
            // VALVATORCrossPromoManager: show manual news
            crossPromoManagerUI.IsManualNewsReadyToggle.isOn = crossPromoManager.IsManualNewsReady();
            // Close events only log; the readiness toggles are changed by the readiness events
            // below, not by closing.
            crossPromoManager.OnAutoNewsClosed += () =>
            {
                ToLog("VALVATORCrossPromoManager.OnAutoNewsClosed");
            };
            crossPromoManager.OnManualNewsClosed += () =>
            {
                ToLog("VALVATORCrossPromoManager.OnManualNewsClosed");
            };
            crossPromoManager.OnAutoNewsReady += ready =>
            {
                ToLog(string.Format("VALVATORCrossPromoManager.OnAutoNewsReady({0})", ready));
                // Keeps the toggle in step with readiness changes reported after startup.
                crossPromoManagerUI.IsAutoNewsReadyToggle.isOn = ready; //update toggle
            };
            crossPromoManager.OnManualNewsReady += (ready) =>
            {
                ToLog(string.Format("VALVATORCrossPromoManager.OnManualNewsReady({0})", ready));
                // The button path is logged only when manual news readiness changes.
                ToLog(string.Format("VALVATORCrossPromoManager.GetManaulNewsButtonPath() = {0}", crossPromoManager.GetManaulNewsButtonPath()));
                crossPromoManagerUI.IsManualNewsReadyToggle.isOn = ready; //update toggle
            };
            // Each show button checks readiness before showing, so a press while news is not ready
            // only logs false.
            crossPromoManagerUI.ShowAutoNewsButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORCrossPromoManager.IsAutoNewsReady() = {0}", crossPromoManager.IsAutoNewsReady()));
                if (crossPromoManager.IsAutoNewsReady())
                {
                    crossPromoManager.ShowAutoNews();
                }
            });
            crossPromoManagerUI.ShowManualNewsButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORCrossPromoManager.IsManualNewsReady() = {0}", crossPromoManager.IsManualNewsReady()));
                if (crossPromoManager.IsManualNewsReady())
                {
                    crossPromoManager.ShowManualNews();
                }
            });

            // VALVATORPurchaseManager: subscribe for events
            purchaseManager.OnPurchaseSucceeded += (jsonObject) =>
            {
                // Purchase callbacks log the JSON they receive without parsing it; a succeeded
                // purchase does not change appState.
                ToLog(string.Format("VALVATORPurchaseManager.OnPurchaseSucceeded({0})", jsonObject));
            };
            purchaseManager.OnPurchaseFailed += (jsonObject) =>
            {
                ToLog(string.Format("VALVATORPurchaseManager.OnPurchaseFailed({0})", jsonObject));
            };
            purchaseManager.OnPurchasesRestored += jsonObject =>
            {
                ToLog(string.Format("VALVATORPurchaseManager.OnPurchasesRestored({0})", jsonObject));
            };
            purchaseManager.OnLoadedValidIAPProducts += (jsonArray) =>
            {
                ToLog(string.Format("VALVATORPurchaseManager.OnLoadedValidIAPProducts({0})", jsonArray));
            };
            purchaseManager.OnConfigurationSuccess += () =>
            {
                ToLog("VALVATORPurchaseManager.OnPurchaseAvailable()");
                // Builds the buy buttons from the data manager's current pack JSON once the
                // purchase manager reports its configuration succeeded.
                InitializeIapProducts(dataManager.GetIAPuPacks());
            };

            purchaseManagerUI.GetValidIAPProductsButton.onClick.AddListener(() =>
            {
                // Logs availability and the product list together, even when purchasing is
                // unavailable.
                ToLog(string.Format("VALVATORPurchaseManager.IsPurchasingAvailable() = {0}", purchaseManager.IsPurchasingAvailable()));
                ToLog(string.Format("VALVATORPurchaseManager.GetValidIAPProducts() = {0}", purchaseManager.GetValidIAPProducts()));
            });
            purchaseManagerUI.RestorePurchasesButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORPurchaseManager.IsPurchasingAvailable() = {0}", purchaseManager.IsPurchasingAvailable()));
                // Restore and product list requests are sent only when purchasing is available;
                // otherwise the press only logs false.
                if (purchaseManager.IsPurchasingAvailable())
                {
                    purchaseManager.RestorePurchases();
                }
            });
            purchaseManagerUI.RequestStoreProductsListButton.onClick.AddListener(() =>
            {
                ToLog(string.Format("VALVATORPurchaseManager.IsPurchasingAvailable() = {0}", purchaseManager.IsPurchasingAvailable()));
                if (purchaseManager.IsPurchasingAvailable())
                {
                    purchaseManager.RequestStoreProductsList();
                }
            });

            // VALVATORUtilityManager: request to disable ad tracking for ad networks that support it
            utilityManagerUI.AdTrackingDisabledToggle.isOn = utilityManager.IsAdTrackingDisabled();
            // The initial isOn value is set above before this listener is added. A Toggle raises
            // onValueChanged when isOn changes, so this order keeps the startup sync from calling
            // DisableAdTracking.
            utilityManagerUI.AdTrackingDisabledToggle.onValueChanged.AddListener(value =>
            {
                utilityManager.DisableAdTracking(value);
            });

            // VALVATORUtilityManager: user review request pop-up
            utilityManagerUI.RequestRateThisAppPopupButton.onClick.AddListener(() =>
            {
                // Fires the manager's rate request with no check or log; any result is not
                // reported on this screen.
                utilityManager.RequestRateThisAppPopup();
            });

            // VALVATORGateManager: subscribe for events
            gateManager.OnAgeGateStatusChanged += isPassed =>
            {
                ToLog(string.Format("VALVATORGateManager.OnAgeGateStatusChanged({0})", isPassed));
                // The same toggle is also refreshed after a birth year is set, so it follows both
                // event-driven and button-driven changes.
                gateManagerUI.DidUserPassAgeGateToggle.isOn = isPassed; //update toggle
            };

            // VALVATORGateManager: age gate needs to be shown
            gateManagerUI.MustShowAgeGateToggle.isOn = gateManager.MustShowAgeGate();
            // VALVATORGateManager: gender gate needs to be shown
            gateManagerUI.MustShowGenderGateToggle.isOn = gateManager.MustShowGenderGate();
            // VALVATORGateManager: set user gender
            gateManagerUI.SetUserGenderButton.onClick.AddListener(() =>
            {
                // Taking from the front and putting back at the end rotates the two genders, so
                // presses alternate Male, Female, Male and so on.
                var gender = userGenderLoop.Dequeue();
                userGenderLoop.Enqueue(gender);

                ToLog(String.Format("VALVATORGateManager.SetUserGender({0})", gender));
                gateManager.SetUserGender(gender);
                // Refreshed right after setting the gender, since this value can change once a
                // gender is set.
                gateManagerUI.MustShowGenderGateToggle.isOn = gateManager.MustShowGenderGate(); //update toggle
            });
            // VALVATORGateManager: set user age
            gateManagerUI.SetUserBirthYearButton.onClick.AddListener(() =>
            {
                // Rotates through 3, 5, 7, 13, 18, 25 and 35 and then starts again at 3.
                var age = userAgeLoop.Dequeue();
                userAgeLoop.Enqueue(age);

                // Converts the sample age to a birth year from the current year: if the year is Y,
                // age 13 gives Y - 13.
                var birthYear = DateTime.Now.Year - age;
                ToLog(String.Format("VALVATORGateManager.SetUserBirthYear({0})", birthYear));
                gateManager.SetUserBirthYear(birthYear);
                gateManagerUI.MustShowAgeGateToggle.isOn = gateManager.MustShowAgeGate(); //update toggle
                // Both age toggles are reread after the birth year is set, because the gate
                // manager's answers can depend on it.
                gateManagerUI.DidUserPassAgeGateToggle.isOn = gateManager.DidUserPassAgeGate(); //update toggle
            });
            // VALVATORGateManager: age gate pass status
            gateManagerUI.DidUserPassAgeGateToggle.isOn = gateManager.DidUserPassAgeGate();
            // VALVATORGateManager: set valid country code
            gateManagerUI.SetCountryCodeOverrideButton.onClick.AddListener(() =>
            {
                // The country queue is filled lazily on the first press, from the data manager's
                // country list.
                if (countryCodeLoop.Count == 0)
                {
                    var validCountryCodesJson = dataManager.GetValidCountryCodes();
                    // An empty or null list leaves the queue empty, so this press does nothing and
                    // the next press tries to fill it again.
                    if (!String.IsNullOrEmpty(validCountryCodesJson))
                    {
                        foreach (var validCountryCode in VALVATORTypesMarshaling.ToList<string>(validCountryCodesJson))
                        {
                            countryCodeLoop.Enqueue(validCountryCode);
                        }
                    }
                }

                // Once filled, the queue is never refilled. Later presses rotate the same codes,
                // e.g. a list of A, B, C gives A, B, C, A.
                if (countryCodeLoop.Count != 0)
                {
                    var countryCode = countryCodeLoop.Dequeue();
                    countryCodeLoop.Enqueue(countryCode);

                    ToLog(String.Format("VALVATORGateManager.SetCountryCodeOverride({0})", countryCode));
                    gateManager.SetCountryCodeOverride(countryCode);
                }
            });
            // VALVATORGateManager: override code has been applied
            gateManagerUI.MustShowCountryCodeOverrideEnabledToggle.isOn = gateManager.MustShowCountryCodeOverrideEnabled();

            // VALVATORRestoreManager: callbacks
            restoreManager.OnRestoreRequestSuccessed += responce =>
            {
                ToLog(string.Format("VALVATORRestoreManager.OnRestoreRequestSuccessed({0}, {1})", responce.httpCode, responce.responseJson));
                // A null remote state falls back to a new AppState with both fields at 0. The
                // restored object replaces appState but is not written to PlayerPrefs until Save
                // is pressed.
                appState = responce.GetRemoteState<AppState>() ?? new AppState();
                ToLog(string.Format("AppState = {0}", JsonUtility.ToJson(appState)));
            };
            restoreManager.OnRestoreRequestFailed += responce =>
            {
                // A failure only logs the HTTP code and error, and appState is left as it was.
                ToLog(string.Format("VALVATORRestoreManager.OnRestoreRequestFailed({0}, {1})", responce.httpCode, responce.error));
            };
            // VALVATORRestoreManager
            restoreManagerUI.AppStateLoadButton.onClick.AddListener(() =>
            {
                // Overwrites coins and xp from PlayerPrefs, discarding randomized or restored
                // values that were not saved.
                appState.Load();
                ToLog(string.Format("AppState = {0}", JsonUtility.ToJson(appState)));
            });
            // VALVATORRestoreManager
            restoreManagerUI.AppStateSaveButton.onClick.AddListener(() =>
            {
                // Writes both values and then calls PlayerPrefs.Save so they are flushed to
                // storage.
                appState.Save();
                ToLog(string.Format("AppState = {0}", JsonUtility.ToJson(appState)));
            });
            // VALVATORRestoreManager
            restoreManagerUI.AppStateRandomizeButton.onClick.AddListener(() =>
            {
                // Changes only the in-memory state; Save must be pressed to persist it.
                appState.Randomize();
                ToLog(string.Format("AppState = {0}", JsonUtility.ToJson(appState)));
            });
            // VALVATORRestoreManager
            restoreManagerUI.RestoreStateForAppNoneButton.onClick.AddListener(() =>
            {
                // The four restore buttons differ only in ForceOverwriteMode. Each serializes
                // appState at click time into JSON such as {"coins":5,"xp":12} and passes it as
                // overwriteOnError.
                var forceOverwriteMode = VALVATORRestoreManager.ForceOverwriteMode.None;
                var overwriteOnError = JsonUtility.ToJson(appState);
                ToLog(string.Format("VALVATORRestoreManager.RestoreStateForApp({0}, {1})",
                    forceOverwriteMode, overwriteOnError));
                restoreManager.RestoreStateForApp(forceOverwriteMode, overwriteOnError);
            });
            restoreManagerUI.RestoreStateForAppNewButton.onClick.AddListener(() =>
            {
                var forceOverwriteMode = VALVATORRestoreManager.ForceOverwriteMode.New;
                var overwriteOnError = JsonUtility.ToJson(appState);
                ToLog(string.Format("VALVATORRestoreManager.RestoreStateForApp({0}, {1})",
                    forceOverwriteMode, overwriteOnError));
                restoreManager.RestoreStateForApp(forceOverwriteMode, overwriteOnError);
            });
            restoreManagerUI.RestoreStateForAppMasterButton.onClick.AddListener(() =>
            {
                var forceOverwriteMode = VALVATORRestoreManager.ForceOverwriteMode.Master;
                var overwriteOnError = JsonUtility.ToJson(appState);
                ToLog(string.Format("VALVATORRestoreManager.RestoreStateForApp({0}, {1})",
                    forceOverwriteMode, overwriteOnError));
                restoreManager.RestoreStateForApp(forceOverwriteMode, overwriteOnError);
            });
            restoreManagerUI.RestoreStateForAppRestoredButton.onClick.AddListener(() =>
            {
                var forceOverwriteMode = VALVATORRestoreManager.ForceOverwriteMode.Restored;
                var overwriteOnError = JsonUtility.ToJson(appState);
                ToLog(string.Format("VALVATORRestoreManager.RestoreStateForApp({0}, {1})",
                    forceOverwriteMode, overwriteOnError));
                restoreManager.RestoreStateForApp(forceOverwriteMode, overwriteOnError);
            });
        }

        /// <summary>
        /// Check is purchasing available.
        /// </summary>
        /// <remarks>Called automatically from Start().</remarks>
        private void InitializeIAP()
        {
            var a_productIds = string.Join(",", listOfIapsGameSupports.ToArray());
            purchaseManager.CheckBillingAvailable(a_productIds);
        }

        /// <summary>
        /// Builds one buy button per supported id, in listOfIapsGameSupports order. An id is
        /// skipped when it has no matching pack in packData or when the purchase manager returns a
        /// null price for it.
        /// </summary>
        private void InitializeIapProducts(string packData)
        {
            foreach (string iapId in listOfIapsGameSupports)
            {
                // Parses packData into IapPacks objects and looks up the pack whose id matches the
                // current supported id.
                var iapPacks = VALVATORTypesMarshaling.ToList<IapPacks>(packData);
                var iapPack = iapPacks.Find(x => x.id == iapId);
                if (iapPack == null) continue;

                string price = purchaseManager.GetPrice(iapPack.id);
                if (price == null) continue;

                // Instantiates the prefab under the layout group's transform, so the layout group
                // positions the new button.
                GameObject button = Instantiate(purchaseManagerUI.StartPurchasingButtonPrefab,
                    purchaseManagerUI.StartPurchasingButtonsLayoutGroup.transform);
                button.gameObject.SetActive(true);
                var layoutElement = button.GetComponent<LayoutElement>();
                // Clearing ignoreLayout lets the layout group include the copy when arranging its
                // children.
                layoutElement.ignoreLayout = false;

                // GetComponentInChildren also checks the root object, so the Button may sit on the
                // instance itself or on a child.
                var iapButton = button.GetComponentInChildren<Button>();
                // In a C# 5 or later foreach, each iteration gets its own iapId, so each button
                // starts the purchase for its own product.
                iapButton.onClick.AddListener(() =>
                {
                    ToLog(String.Format("purchaseManager.IsPurchasingAvailable({0})", iapId));
                    purchaseManager.StartPurchasing(iapId);
                });

                var iapLabel = button.GetComponentInChildren<Text>();
                // The label uses the last dot-separated part of the id, e.g. "x.y.pouch" with
                // price "0.99" gives "pouch-0.99".
                var split = iapId.Split('.');
                var item = split[split.Length - 1];
                iapLabel.text = String.Format("{0}-{1}", item, price);
            }
        }

        /// <summary>
        /// Simple AppState sample class
        /// </summary>
        [Serializable]
        class AppState
        {
            /// <summary>
            /// Serialized by JsonUtility into the restore request and stored in PlayerPrefs under
            /// the keys "coins" and "xp".
            /// </summary>
            public int coins;
            public int xp;

            public AppState() { }

            /// <summary>
            /// PlayerPrefs.GetInt returns 0 for a missing key, so a first run loads zeros for both
            /// fields.
            /// </summary>
            public void Load()
            {
                coins = PlayerPrefs.GetInt("coins");
                xp = PlayerPrefs.GetInt("xp");
            }

            public void Randomize()
            {
                // Unity's integer Random.Range excludes the upper bound, so each value ranges from
                // 0 to 99.
                coins = Random.Range(0, 100);
                xp = Random.Range(0, 100);
            }

            /// <summary>
            /// Uses the same keys as Load, so a Save followed by a Load returns the same values.
            /// </summary>
            public void Save()
            {
                PlayerPrefs.SetInt("coins", coins);
                PlayerPrefs.SetInt("xp", xp);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Class representing the json response from server for in-app-purchase
        /// </summary>
        [Serializable]
        public class IapPacks
        {
            /// <summary>
            /// Compared with each supported id in InitializeIapProducts; only packs whose id
            /// matches get a button.
            /// </summary>
            public string id;
            /// <summary>
            /// Int64 fields match the numbers in the server's pack JSON as read through
            /// VALVATORTypesMarshaling.
            /// </summary>
            public Int64 price;
            /// <summary>
            /// The items granted by the pack; InitializeIapProducts does not read them.
            /// </summary>
            public List<Item> items;
        }

        /// <summary>
        /// Class representing the item in their in-game currency
        /// </summary>
        [Serializable]
        public class Item
        {
            /// <summary>
            /// Name and amount of an in-game currency item inside a pack, filled by
            /// VALVATORTypesMarshaling from the pack JSON.
            /// </summary>
            public string name;
            public Int64 amount;
        }

        /// <summary>
        /// Logic to infinitely loop country codes
        /// </summary>
        static readonly Queue<string> countryCodeLoop = new Queue<string>();

        /// <summary>
        /// Logic to infinitely loop gender values
        /// </summary>
        static readonly Queue<VALVATORGateManager.Gender> userGenderLoop = new Queue<VALVATORGateManager.Gender>(new[]
        {
            VALVATORGateManager.Gender.Male,
            VALVATORGateManager.Gender.Female
        });

        /// <summary>
        /// Logic to infinitely loop age values
        /// </summary>
        static readonly Queue<int> userAgeLoop = new Queue<int>(new[]
        {
            3,
            5,
            7,
            13,
            18,
            25,
            35
        });

        /// <summary>
        /// The UI structs below only group Inspector references, so each button and toggle used in
        /// Start can be assigned in the scene.
        /// </summary>
        [Serializable]
        struct O7ADBannerAdManagerUI
        {
            public Button LoadBannerAdButton;
            public Button AddBannerAdToViewButton;
            public Toggle SetBannerBottomPositionToggle;
            public Button HideBannerButton;
            public Button PauseBannerButton;
            public Button ResumeBannerButton;
        }
        [Serializable]
        struct O7ADInterstitialAdManagerUI
        {
            public Button LoadInterstitialAdButton;
            public Button ShowInterstitialAdButton;
            public Button ShowTransitionInterstitialAdButton;
        }
        [Serializable]
        struct O7ADRewardAdManagerUI
        {
            public Button LoadRewardAdButton;
            public Button ShowRewardAdButton;
        }
        [Serializable]
        struct O7ADVideoGalleryAdManagerUI
        {
            public Button ShowVideoGalleryButton;
        }
        [Serializable]
        struct VALVATORCrossPromoManagerUI
        {
            public Toggle IsAutoNewsReadyToggle;
            public Toggle IsManualNewsReadyToggle;
            public Button ShowAutoNewsButton;
            public Button ShowManualNewsButton;
        }
        [Serializable]
        struct VALVATORDataManagerUI
        {
            public Button GetOnDemandEventsListButton;
            public Button GetAdConfigurationParametersButton;
            public Button GetAppConfigurationButton;
            public Button GetUpdateBannerButton;
            public Button GetCDNItemsConfigurationButton;
            public Button GetUDIDHashButton;
            public Button GetIAPuPacksButton;
            public Button GetValidCountryCodesButton;
        }
        [Serializable]
        struct VALVATOREventManagerUI
        {
            public Button AddEventInAppPurchaseButton;
            public Button AddEventAchievementCompleteButton;
            public Button AddEventSelectContentButton;
            public Button AddEventTutorialBeginButton;
            public Button AddEventTutorialCompleteButton;
            public Button AddEventLevelUpButton;
            public Button AddEventLevelCompleteButton;
            public Button AddEventEarnVirtualCurrencyButton;
            public Button AddEventSpendVirtualCurrencyButton;
            public Button AddEventTest1Button;
            public Button AddEventTest2Button;
        }
        [Serializable]
        struct VALVATORGateManagerUI
        {
            public Toggle MustShowAgeGateToggle;
            public Toggle MustShowGenderGateToggle;
            public Button SetUserGenderButton;
            public Button SetUserBirthYearButton;
            public Toggle DidUserPassAgeGateToggle;
            public Button SetCountryCodeOverrideButton;
            public Toggle MustShowCountryCodeOverrideEnabledToggle;
        }
        [Serializable]
        struct VALVATORPurchaseManagerUI
        {
            public Button GetValidIAPProductsButton;
            public Button RequestStoreProductsListButton;
            public Button RestorePurchasesButton;
            /// <summary>
            /// The prefab is copied once for each product that gets a button and is never clicked
            /// itself; the copies are placed under StartPurchasingButtonsLayoutGroup.
            /// </summary>
            public GameObject StartPurchasingButtonPrefab;
            public LayoutGroup StartPurchasingButtonsLayoutGroup;
        }
        [Serializable]
        struct VALVATORRestoreManagerUI
        {
            /// <summary>
            /// The first three buttons act only on local state, and the last four each send a
            /// restore request with a different ForceOverwriteMode.
            /// </summary>
            public Button AppStateLoadButton;
            public Button AppStateSaveButton;
            public Button AppStateRandomizeButton;
            public Button RestoreStateForAppNoneButton;
            public Button RestoreStateForAppNewButton;
            public Button RestoreStateForAppMasterButton;
            public Button RestoreStateForAppRestoredButton;
        }
        [Serializable]
        struct VALVATORUtilityManagerUI
        {
            /// <summary>
            /// Its initial value is read from the utility manager in Start, and each later change
            /// is sent back through DisableAdTracking.
            /// </summary>
            public Toggle AdTrackingDisabledToggle;
            public Button RequestRateThisAppPopupButton;
        }
    }
}
