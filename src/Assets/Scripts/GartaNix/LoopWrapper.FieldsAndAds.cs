/*
 * Holds the shared state of the LoopWrapper singleton and its ad layer, which turns game requests
 * into atlas.AdsManager and atlas.GLAds calls and collects the SDK's answers. Most ad requests
 * arrive as JSON strings; GetAdsLocation pulls the location out of them, and an empty or
 * unparsable location makes the request do nothing. Through AdsManager.IAdsListener, the SDK calls
 * back into the On* methods, which queue event objects in responseData instead of invoking the
 * registered delegates directly. Availability of incentivised ads is tracked per location in
 * ivAdsLocationsAvailable. Start_Ads must run before the other ad methods, because it registers
 * the listener and creates the dictionary and queues they use.
 */
using System;
using System.Collections.Generic;
using GartaNix;
using atlas;
using UnityEngine;
using Object = System.Object;

namespace GartaNix
{
    public partial class LoopWrapper : Singleton<LoopWrapper>, AdsManager.IAdsListener
    {
        /// <summary>
        /// Stays null until SetLoopSetting stores a config; GetLoopConfig and GetJSONLoopConfig
        /// read this same reference.
        /// </summary>
        private atlas.GameConfig currentSetting = null;

        /// <summary>
        /// Multicast delegates filled by the Register and UnRegister methods below; each stays null
        /// while nothing is subscribed.
        /// </summary>
        private FullscreenAdOnScreenCallback fullscreenAdOnScreenHandlers;
        private FullscreenAdFinishCallback fullscreenAdFinishHandlers;
        private PauseUserMusicCallback pauseUserMusicHandlers;
        private ResumeUserMusicCallback resumeUserMusicHandlers;
        private IVAdsAvailableCallback ivAdsAvailableHandlers;
        private ShowAdInterstitialCallback showAdInterstitialHandlers;
        private OnAdInterstitialErrorCallback onAdInterstitialErrorHandlers;
        private OnAdInterstitialFinishedCallback onAdInterstitialFinishedHandlers;
        /// <summary>
        /// Holds the native ad rectangle in percent of the screen; Start_Ads creates it and
        /// SetNativeAdsSize rewrites it.
        /// </summary>
        private NativeAdsSize nativeAdsSize;
        /// <summary>
        /// IV status keyed by ad location; it is created in Start_Ads, so reading it before then
        /// throws.
        /// </summary>
        private Dictionary<String, IV_AD_LOCATION_STATUS> ivAdsLocationsAvailable;
        private Queue<RewardInfo> mPendingRewardQueue;
        private bool isAdsOnScreen;
        /// <summary>
        /// FIFO of events built by the SDK callbacks and by CheckIncentivesedAdsAvailable; events
        /// keep the order in which they were enqueued.
        /// </summary>
        private Queue<BaseCallback> responseData;
        /// <summary>
        /// The one incentivised request in flight; TriggerIVPointcut refuses new requests while
        /// this is non-null.
        /// </summary>
        protected AdsIvPointcutRequest mCurrentRequest;
        private AdsIvWaitingDeliveryCheck mWaitingDeliveryCheck;
        /// <summary>
        /// Set to 0.5 by OnAdFinished for fullscreen ads and reset to zero by Start_Ads.
        /// </summary>
        private float adsFinishedCountdownTime;
        private static OnlineLibsOrientationHelper m_orientationHelper;
        /// <summary>
        /// Key names only; the values are the text that gets looked up, not the data itself.
        /// </summary>
        private const String AYCE_KEY = "AYCE_KEY_PLACEHOLDER";
        private const String AYCE_SUB_CLIENT_ID = "SUB-CLIENT-ID";
        private const String AYCE_IGP_CODE = "GAME-IGP-CODE";
        private const String AYCE_VERSION = "MIDlet-Version";
        private const String AYCE_PID = "GAME-PRODUCT-ID";
        private const String AYCE_GGI = "GAME-GGI";
        private const String AYCE_GAME_CLIENT_ID = "GAME-CLIENT-ID";
        private const String AYCE_GAME_OPERATOR = "GAME-OPERATOR";
        private const String FACEBOOK_PAGE = "FACEBOOK-PAGE";
        private const String DRM_TYPE = "DRM-TYPE";
        private AYCE_Data ayceData;
        private bool isUseAYCE;
        private const float CHECK_INTERNET_INTERVAL_SEC = 30f;
        private Timer s_checkInternetStatusTimer;
        private bool s_isNeedCallConnectToFedCallback;
        private int s_connectToFedStatus;
        private bool m_isCRMInitialized;
        private bool s_isConfigRefreshed;
        private bool m_isLoadedPointcuts;
        private PointcutsList m_pointcutsData;
        private List<String> m_pointcutStringList;
        private Queue<CRMEvent> m_CRMEventQueue;
        private const String DC_CACHE_KEY = "Datacenter";
        private bool s_bridgeInitialized;
        private Timer s_bridgeInitRetryTimer;
        private bool s_isGaiaInit;
        private bool s_isIapInit;
        private bool s_isSocialInit;
        private bool s_isHestiaInit;
        private bool s_isAnubisInit;
        private bool s_isSaveGameInit;
        private bool s_isSaveGameCloudInit;
        private bool s_isOnlineFrameworkInit;
        private String m_credential;
        private String m_accessToken;
        private INTERNET_STATUS internetStatus;
        private InternetStatusCallback internetStatusHandler;
        private InitLibsStatusCallback initLibsStatusHandler;
        private Action<int> m_connectToFedHandler;
        private bool m_isRequestStoragePermission;
        private bool m_isRequestMicrophonePermission;
        private Action<bool> m_userMusicStatusHandler;
        private FacebookUserInfo _facebookUserInfo;
        private bool isFacebookLoggedIn;
        private FacebookPostContent m_postContent;
        private Action<SocialResultCode, bool, String> facebookLogInStatusHandler;
        private Action<SocialResultCode, String, String> facebookGetUserIdResultHandler;
        private Action<SocialResultCode, String, String> facebookGetUserNameResultHandler;
        private Action<SocialResultCode, String, String> facebookGetUserAvatarResultHandler;
        private Action<SocialResultCode, String> facebookGetAccessTokenResultHandler;
        private Action<SocialResultCode> facebookLoginGaiaHandler;
        private Action<SocialResultCode> facebookPostToWallResultHandler;
        private Action<String> gameConfigCallback;
        private Action<int, String> gameGetAssetURLCallback;
        private int gaiaResponseGetAssetURL;
        private bool hasResponseGetAssetURL;
        private Action<bool, DateTime> m_serverTimeCallback;
        private atlas.SNS _supportedGameSNS;
        private Action<SocialResultCode, bool, String> gameServiceLogInStatusHandler;
        private Action<SocialResultCode, String, String> gameServiceGetUserIdResultHandler;
        private Action<SocialResultCode, String, String> gameServiceGetUserNameResultHandler;
        private Action<SocialResultCode, String, String> gameServiceGetUserAvatarResultHandler;
        private Action<SocialResultCode, String> gameServiceGetAccessTokenResultHandler;
        private Action<SocialResultCode> gameServicePostLeaderboardScoreResultHandler;
        private Action<SocialResultCode> gameServiceShowLeaderboardResultHandler;
        private Action<SocialResultCode> gameServiceShowAllLeaderboardsResultHandler;
        private Action<SocialResultCode> gameServicePostAchievementResultHandler;
        private Action<SocialResultCode> gameServiceChangeAchievementResultHandler;
        private Action<SocialResultCode> gameServiceResetAchievementsResultHandler;
        private Action<SocialResultCode> gameServiceShowAllAchievementsResultHandler;
        private atlas.IAP.Item[] m_items;
        private MoreFreeGamesStatus moreFreeGamesStatus;
        private MoreFreeGamesStatus newMoreFreeGamesStatus;
        private Action<MoreFreeGamesStatus> moreFreeGamesStatusHandler;
        private const int MAX_ENTRY_AMOUNT = 100;
        private const int OFFSET = 0;
        private const bool CENTER_AROUND_USER = true;
        private static LeaderboardList s_leaderboards;
        private static atlas.Gaia.CallbackDelegate_GetLeaderboard[] s_leaderboardCallbackPtr;
        private GetLeaderboardCallback m_getLeaderboardCallbackHandler;
        private String mLeaderboardName;
        private bool mIsAscendent;
        private OfflineItem[] m_offlineItemData;
        private const String DID_ONLINE_PN_REGISTER_KEY = "didOnlinePNRegister";
        private const int REGISTERRED = 1;
        private const int UNREGISTERRED = 0;
        private const String DID_PN_ASK_PERMISSION = "didPNAskPermission";
        private const int PN_PERMISSION_ASKED = 1;
        private const int PN_PERMISSION_NOT_ASKED = 0;
        private bool _shouldImportFriend;
        private Queue<SocialEvent> _queuedSocialEvents;
        private bool _isLoggingOut;
        private Queue<SocialEvent> _queuedSocialRequests;
        private static bool _isRunningSocialRequest;
        private atlas.BridgeStatus s_bridgeStatus = atlas.BridgeStatus.INITIAL;
        private TimeSpan offsetServerTime = TimeSpan.Zero;
        private Queue<BridgeInitializedEvent> m_bridgeInitializedEventQueue = new Queue<BridgeInitializedEvent>();
        private Queue<UserMusicStatusChangedEvent> m_userMusicStatusChangedEventQueue = new Queue<UserMusicStatusChangedEvent>();
        private ACTION_RESULT gameCampaignStatus = ACTION_RESULT.NOT_STARTED;
        private String gameCampaign = String.Empty;
        private String responseGetAssetURL = String.Empty;
        private Queue<GaiaInitEvent> mGaiaEventQueue = new Queue<GaiaInitEvent>();
        private Queue<LeaderboardResonseItem> mLeaderboardResonseQueue = new Queue<LeaderboardResonseItem>();
        private String mReplaceScoreIf = String.Empty;
        private String mExpirationDate = String.Empty;
        private String mExpirationDuration = String.Empty;
        private String soundPath = "wgamepn";
        private Profile profile = default(Profile);
        private String profileFileName = "UserProfile.dat";
        private float timeWaitSendAgeToGaia = 30f;

        public static String GetGartaNixVersion()
        {
            // Returns a fixed version string; nothing is read at runtime.
            return "Atlas.3.0.0.9813";
        }

        public static String GetLibrariesRevision()
        {
            // Fixed text of name:revision pairs, one per line, with a newline after every pair
            // including the last, so splitting on newline leaves a trailing empty entry.
            return "Atlas:75de\nAdsManager:64759\nAndroidFramework:20159\nAnubisLib:65289\nCELib:65290\nChatLibv2:65291\nCRM:65026\nCurl:65367\nGaia:66350\nGLAdsV2:65219\nGLOTv3:66589\nglwebtools:64351\nIAP:65735\nIGPLib:66542\nIGBLib:64031\niOSCorePackage:65724\nJsoncpp:63654\nLiveLogger:65667\nOfflineItemsV2:63415\nOnlineFramework:65679\nOnlineLibsUtils:65698\nOpenssl:65468\nPopupsLib:65292\nRapidJSON:65388\nSaveGameLib:65293\nGLSocialLib:59681\ntvOSCorePackage:49290\nWindows8CorePackage:3014\nasio:38979\nZlib:65401\nPugixml:58234\n";
        }

        #region Loop Config

        [LoopDummyMethodInfo(IsHidden = true)]
        public void SetLoopSetting(atlas.GameConfig currentSetting)
        {
            // Stores the reference as given, so later changes the caller makes to that object show
            // through GetLoopConfig.
            this.currentSetting = currentSetting;
        }

        [LoopDummyMethodInfo(IsHidden = true)]
        public atlas.GameConfig GetLoopConfig()
        {
            return currentSetting;
        }

        [LoopDummyMethodInfo(IsHidden = true)]
        public String GetJSONLoopConfig()
        {
            // Serialized with Unity's JsonUtility, so only the fields that JsonUtility serializes
            // appear in the output.
            return UnityEngine.JsonUtility.ToJson(currentSetting);
        }

        [LoopDummyMethodInfo(IsHidden = true)]
        public bool ShouldShowAgeGate()
        {
            // True for either the SHOW_AGEGATE flow or the BLOCKED flow; GetCoppaFlow is called
            // once for each comparison.
            return Coppa.GetCoppaFlow().Equals(Coppa.COPPA_FLOW.SHOW_AGEGATE) || Coppa.GetCoppaFlow().Equals(Coppa.COPPA_FLOW.BLOCKED);
        }

        #endregion

        #region atlas.AdsManager.AdsHelper.cs

        #region Fields
        /// <summary>
        /// Must run before any other ad method here: it subscribes this object to SDK callbacks and
        /// creates the dictionary and queues that those methods use without null checks.
        /// </summary>
        private void Start_Ads()
        {
            Utility.Log("[GartaNix.AdsHelper] Start, register listener");
            atlas.AdsManager.RegisterAdListener(this);

            ivAdsLocationsAvailable = new Dictionary<String, IV_AD_LOCATION_STATUS>();
            nativeAdsSize = new NativeAdsSize();
            // Starts from a default rectangle in percent units on a 100 by 100 scale, which holds
            // until SetNativeAdsSize is called.
            nativeAdsSize.UpdateSize(0, 0, 50, 10, 100, 100);
            responseData = new Queue<BaseCallback>();
            mPendingRewardQueue = new Queue<RewardInfo>();
            adsFinishedCountdownTime = 0.0f;
        }

        /// <summary>
        /// Converts pixel coordinates into whole percentages of the current screen, rounding up.
        /// For example, x = 540 on a 1080-wide screen gives ceil(540 / 1080 * 100) = 50, and height
        /// = 101 on a 1920-high screen gives ceil(5.26) = 6. Does nothing if Start_Ads has not
        /// created nativeAdsSize yet.
        /// </summary>
        public void SetNativeAdsSize(float x, float y, float width, float height)
        {
            if (nativeAdsSize != null)
            {
                uint x1 = (uint)Mathf.CeilToInt(x / Screen.width * 100);
                uint y1 = (uint)Mathf.CeilToInt(y / Screen.height * 100);
                uint width1 = (uint)Mathf.CeilToInt(width / Screen.width * 100);
                uint height1 = (uint)Mathf.CeilToInt(height / Screen.height * 100);
                // The last two arguments fix the reference scale at 100 by 100, which matches the
                // percent values computed above.
                nativeAdsSize.UpdateSize(x1, y1, width1, height1, 100, 100);
            }
        }
        #endregion

        #region IsAdsOnScreen
        /// <summary>
        /// Returns the isAdsOnScreen flag as it stands; nothing in this part of the class sets it.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "return false;")]
        public bool IsAdsOnScreen()
        {
            return isAdsOnScreen;
        }
        #endregion

        #region GetBannerSize

        [LoopDummyMethodInfo(DummyArgs = ("ref int size_x, ref int size_y"))]
        public void GetBannerSize(ref int size_x, ref int size_y)
        {
            // The SDK writes the size into the ref arguments, so callers should set them
            // beforehand if they need a defined value when nothing is written.
            atlas.AdsManager.GetBannerSize(ref size_x, ref size_y);
        }

        [LoopDummyMethodInfo(DummyArgs = ("ref int size_x, ref int size_y, int renderWidth, int renderHeight"))]
        public void GetGLAdsBannerSize(ref int size_x, ref int size_y, int renderWidth, int renderHeight)
        {
            // Same as GetBannerSize, but goes to GLAds and passes the render size so the result
            // can depend on it.
            atlas.GLAds.GetBannerSize(ref size_x, ref size_y, renderWidth, renderHeight);
        }
        #endregion

        #region ShowBanner

        /// <summary>
        /// The banner always goes at the bottom centre with zero offsets; only the location comes
        /// from jsondata.
        /// </summary>
        public void ShowBanner(String jsondata)
        {
            Utility.Log("[GartaNix.AdsHelper] ShowBanner");
            string adsLocation = GetAdsLocation(jsondata);
            if (adsLocation != null)
            {
                atlas.AdsManager.ShowBanner(adsLocation, 0, 0, AdsManager.AdsAlign.BOTTOM_CENTER);
            }
        }
        #endregion

        #region ShowInterstitial

        /// <summary>
        /// Subscribers hear of the interstitial before the SDK call, with the parsed location, even
        /// if the SDK then fails to show it.
        /// </summary>
        public void ShowInterstitial(String jsondata)
        {
            Utility.Log("[GartaNix.AdsHelper] ShowInterstitial");
            string adsLocation = GetAdsLocation(jsondata);
            if (adsLocation != null)
            {
                if (showAdInterstitialHandlers != null)
                {
                    showAdInterstitialHandlers(adsLocation);
                }
                atlas.AdsManager.ShowInterstitial(adsLocation);
            }
        }
        #endregion

        #region CheckIncentivesedAdsAvailable

        /// <summary>
        /// Asks the SDK whether an incentivised ad exists for the location in jsondata. A location
        /// already marked IS_CHECKING is skipped, so repeated calls while waiting start no second
        /// check. The answer normally arrives later through OnAdCheckAdAvailable.
        /// </summary>
        public void CheckIncentivesedAdsAvailable(String jsondata)
        {
            Utility.Log("[GartaNix.AdsHelper] CheckIncentivesedAdsAvailable");
            string adsLocation = GetAdsLocation(jsondata);
            if (adsLocation != null)
            {
                if (GetIVPointcutStatus(adsLocation) != IV_AD_LOCATION_STATUS.IS_CHECKING)
                {
                    // Change the local status because the SDK's callback might be too slow
                    UpdateIVPointcutStatus(adsLocation, IV_AD_LOCATION_STATUS.IS_CHECKING);

                    // Invoke SDK's check
                    atlas.AdsManager.AdsResult result = atlas.AdsManager.CheckAdAvailable(atlas.AdsManager.AdType.INCENTIVISED, adsLocation);
                    if (result != atlas.AdsManager.AdsResult.SUCCESS)
                    {
                        // Restore the local status if we cannot get the SDK's callback
                        UpdateIVPointcutStatus(adsLocation, IV_AD_LOCATION_STATUS.NOT_AVAILABLE);
                        // Queues a NOT_AVAILABLE event so listeners still get an answer when the
                        // SDK will not call back.
                        responseData.Enqueue(new AdsIvAvailableEvent(atlas.AdsManager.AvailabilityStatus.NOT_AVAILABLE, adsLocation));
                    }
                }
            }
        }
        /// <summary>
        /// Reading an unknown location also registers it as NOT_AVAILABLE, so the check in
        /// CheckIncentivesedAdsAvailable treats a first-seen location as free to check.
        /// </summary>
        private IV_AD_LOCATION_STATUS GetIVPointcutStatus(String location)
        {
            // Make sure we create an element for given location
            if (!ivAdsLocationsAvailable.ContainsKey(location))
            {
                ivAdsLocationsAvailable.Add(location, IV_AD_LOCATION_STATUS.NOT_AVAILABLE);
            }
            return ivAdsLocationsAvailable[location];
        }

        /// <summary>
        /// Inserts or overwrites the status of a location; every status change in this class goes
        /// through here.
        /// </summary>
        private void UpdateIVPointcutStatus(String location, IV_AD_LOCATION_STATUS status)
        {
            Utility.Log("[GartaNix.AdsHelper] Update location : " + location + " with status : " + status);
            if (ivAdsLocationsAvailable.ContainsKey(location))
            {
                ivAdsLocationsAvailable[location] = status;
            }
            else
            {
                ivAdsLocationsAvailable.Add(location, status);
            }
        }
        #endregion

        #region IsIVAdsAvailable
        /// <summary>
        /// Reports AVAILABLE only. Unlike GetIVPointcutStatus, an unknown location gets false and
        /// is not added to the dictionary.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "return false;")]
        public bool IsIVAdsAvailable(String location)
        {
            bool result = false;
            if (ivAdsLocationsAvailable.ContainsKey(location))
            {
                result = (ivAdsLocationsAvailable[location] == IV_AD_LOCATION_STATUS.AVAILABLE);
            }
            return result;
        }
        #endregion

        #region TriggerIVPointcut

        /// <summary>
        /// Shows one incentivised ad at a time. If a request is already stored in mCurrentRequest,
        /// the new request gets only its onAdError callback and the stored one is left as is. When
        /// the SDK rejects the show call, the stored request's onAdError runs first and
        /// OnIvAdsRequestDone is called after it.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "if (req.onAdError != null) req.onAdError();", DummyArgs = ("AdsIvPointcutRequest req"))]
        public void TriggerIVPointcut(AdsIvPointcutRequest request)
        {
            String location = request.pointcutName;
            bool waitForDelivery = request.waitingForDelivery;
            Utility.Log("[GartaNix.AdsHelper] ShowIncentivized location=" + location);

            if (mCurrentRequest == null)
            {
                // Stored before the SDK call, so callbacks that fire during the call already see a
                // request in flight.
                mCurrentRequest = request;
                atlas.AdsManager.AdsResult result = atlas.AdsManager.ShowIncentivized(location, waitForDelivery);

                if (result != atlas.AdsManager.AdsResult.SUCCESS)
                {
                    Utility.Log("[GartaNix.AdsHelper] ShowIncentivized Invoked Error=" + result);
                    if (mCurrentRequest.onAdError != null)
                    {
                        mCurrentRequest.onAdError();
                    }
                    OnIvAdsRequestDone();
                }
            }
            else
            {
                if (request.onAdError != null)
                {
                    request.onAdError();
                }
            }
        }
        #endregion

        #region ShowNativeAds

        public void ShowNativeAds(String jsondata)
        {
            Utility.Log("[GartaNix.AdsHelper] ShowNativeAds");
            string adsLocation = GetAdsLocation(jsondata);
            if (adsLocation != null)
            {
                // Passes the percent rectangle held in nativeAdsSize; the last argument is a fixed
                // string.
                atlas.AdsManager.ShowNativeAds(adsLocation, nativeAdsSize.X, nativeAdsSize.Y, nativeAdsSize.Size_X, nativeAdsSize.Size_Y, nativeAdsSize.Width, nativeAdsSize.Height, "ignored");
            }
        }
        #endregion

        #region HandleBackPressed

        public void HandleBackPressed()
        {
            atlas.GLAds.OnBackPressed();
        }

        #endregion

        #region Helper

        /// <summary>
        /// Returns the ads_location field of the JSON, or null when parsing throws or the field is
        /// null or empty. Callers treat null as a signal to do nothing. For example,
        /// {"ads_location":"menu"} yields "menu", and {} yields null.
        /// </summary>
        private string GetAdsLocation(String jsondata)
        {
            CrmJsonAdsData adsData = null;
            try
            {
                adsData = UnityEngine.JsonUtility.FromJson<CrmJsonAdsData>(jsondata);
            }
            catch (Exception e)
            {
                Utility.Log("[GartaNix.AdsHelper] GetAdsLocation can't parse jsondata");
                Utility.Log("[GartaNix.AdsHelper] GetAdsLocation Exception = " + e);
                return null;
            }
            string result = adsData.ads_location;
            if (!System.String.IsNullOrEmpty(result))
            {
                Utility.Log("[GartaNix.AdsHelper] GetAdsLocation " + result);
                return result;
            }
            else
            {
                Utility.Log("[GartaNix.AdsHelper] GetAdsLocation parse ads location failed");
                return null;
            }
        }

        #endregion

        #region HideAds

        public void HideBanner()
        {
            Utility.Log("[GartaNix.AdsHelper] HideBanner");
            atlas.AdsManager.HideAd(atlas.AdsManager.AdType.BANNER);
        }

        public void HideNative()
        {
            atlas.AdsManager.HideAd(atlas.AdsManager.AdType.NATIVE);
        }

        public void HideInterstitial()
        {
            atlas.AdsManager.HideAd(atlas.AdsManager.AdType.INTERSTITIAL);
        }

        /// <summary>
        /// Hides the four ad types one after another with separate SDK calls, one call per type.
        /// </summary>
        public void HideAllAds()
        {
            Utility.Log("[GartaNix.AdsHelper] HideAllAds");
            atlas.AdsManager.HideAd(atlas.AdsManager.AdType.BANNER);
            atlas.AdsManager.HideAd(atlas.AdsManager.AdType.NATIVE);
            atlas.AdsManager.HideAd(atlas.AdsManager.AdType.INCENTIVISED);
            atlas.AdsManager.HideAd(atlas.AdsManager.AdType.INTERSTITIAL);
        }
        #endregion

        #region Callback Register

        /// <summary>
        /// Delegate += adds the callback again if it is already present, so registering twice makes
        /// it fire twice.
        /// </summary>
        public void RegisterFullScreenAdOnScreenCallback(FullscreenAdOnScreenCallback callback)
        {
            fullscreenAdOnScreenHandlers += callback;
        }

        public void UnRegisterFullScreenAdOnScreenCallback(FullscreenAdOnScreenCallback callback)
        {
            // Delegate -= removes the last matching entry and does nothing if the callback was
            // never added.
            fullscreenAdOnScreenHandlers -= callback;
        }

        public void RegisterFullScreenAdFinishCallback(FullscreenAdFinishCallback callback)
        {
            fullscreenAdFinishHandlers += callback;
        }

        public void UnRegisterFullScreenAdFinishCallback(FullscreenAdFinishCallback callback)
        {
            fullscreenAdFinishHandlers -= callback;
        }

        public void RegisterPauseUserMusicCallback(PauseUserMusicCallback callback)
        {
            pauseUserMusicHandlers += callback;
        }

        public void UnRegisterPauseUserMusicCallback(PauseUserMusicCallback callback)
        {
            pauseUserMusicHandlers -= callback;
        }

        public void RegisterResumeUserMusicCallback(ResumeUserMusicCallback callback)
        {
            resumeUserMusicHandlers += callback;
        }

        public void UnRegisterResumeUserMusicCallback(ResumeUserMusicCallback callback)
        {
            resumeUserMusicHandlers -= callback;
        }

        public void RegisterIVAdsAvailableCallback(IVAdsAvailableCallback callback)
        {
            ivAdsAvailableHandlers += callback;
        }

        public void UnRegisterIVAdsAvailableCallback(IVAdsAvailableCallback callback)
        {
            ivAdsAvailableHandlers -= callback;
        }

        public void RegisterShowAdInterstitialCallback(ShowAdInterstitialCallback callback)
        {
            showAdInterstitialHandlers += callback;
        }

        public void UnRegisterShowAdInterstitialCallback(ShowAdInterstitialCallback callback)
        {
            showAdInterstitialHandlers -= callback;
        }

        public void RegisterOnAdInterstitialErrorCallback(OnAdInterstitialErrorCallback callback)
        {
            onAdInterstitialErrorHandlers += callback;
        }

        public void UnRegisterOnAdInterstitialErrorCallback(OnAdInterstitialErrorCallback callback)
        {
            onAdInterstitialErrorHandlers -= callback;
        }

        public void RegisterOnAdInterstitialFinishedCallback(OnAdInterstitialFinishedCallback callback)
        {
            onAdInterstitialFinishedHandlers += callback;
        }

        public void UnRegisterOnAdInterstitialFinishedCallback(OnAdInterstitialFinishedCallback callback)
        {
            onAdInterstitialFinishedHandlers -= callback;
        }
        #endregion

        #region Ads Callback from Atlas

        /// <summary>
        /// Queues AdsLoaded for every ad type, and also IvLoaded after it for incentivised ads.
        /// </summary>
        public void OnAdLoaded(AdsManager.AdType adType, AdsManager.AdProvider adProvider, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdLoaded " + "adType:" + adType.ToString() + " adProvider:" + adProvider.ToString() + "  location:" + location);
            responseData.Enqueue(new AdsEvent(EAdsEventType.AdsLoaded, false, String.Empty));
            if (adType.Equals(atlas.AdsManager.AdType.INCENTIVISED))
            {
                responseData.Enqueue(new AdsEvent(EAdsEventType.IvLoaded, false, String.Empty));
            }
        }

        public void OnAdView(AdsManager.AdType adType, AdsManager.AdProvider adProvider, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdView " + "adType:" + adType.ToString() + " adProvider:" + adProvider.ToString() + "  location:" + location);
            // Any type other than banner or native counts as fullscreen, so incentivised views
            // queue both AdsFullScreenShow and then IvView.
            if (adType != atlas.AdsManager.AdType.BANNER && adType != atlas.AdsManager.AdType.NATIVE)
            {
                responseData.Enqueue(new AdsEvent(EAdsEventType.AdsFullScreenShow, false, String.Empty));
            }
            if (adType.Equals(atlas.AdsManager.AdType.INCENTIVISED))
            {
                responseData.Enqueue(new AdsEvent(EAdsEventType.IvView, false, String.Empty));
            }
        }

        public void OnAdError(AdsManager.AdType adType, AdsManager.AdProvider adProvider, AdsManager.SdkResult errorCode, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdError " + "adType:" + adType.ToString() + " adProvider:" + adProvider.ToString() + " errorCode:" + errorCode.ToString() + "  location:" + location);
            // After an error, the location goes back to NOT_AVAILABLE, so a later
            // CheckIncentivesedAdsAvailable is not blocked by IS_CHECKING.
            if (adType.Equals(atlas.AdsManager.AdType.INCENTIVISED))
            {
                // let the pointcut able to be triggered again
                UpdateIVPointcutStatus(location, IV_AD_LOCATION_STATUS.NOT_AVAILABLE);

                responseData.Enqueue(new AdsEvent(EAdsEventType.IvError, false, String.Empty));
            }
            if (adType == atlas.AdsManager.AdType.INTERSTITIAL)
            {
                // The flag is true when the provider is anything other than GLADS; it is queued
                // along with the location.
                bool gladsProvider = !(adProvider == atlas.AdsManager.AdProvider.GLADS);
                responseData.Enqueue(new AdsEvent(EAdsEventType.InterstitialError, gladsProvider, location));
            }
        }

        public void OnAdClicked(AdsManager.AdType adType, AdsManager.AdProvider adProvider, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdClicked " + "adType:" + adType.ToString() + " adProvider:" + adProvider.ToString() + "  location:" + location);
            responseData.Enqueue(new AdsEvent(EAdsEventType.AdsClick, false, String.Empty));
        }

        /// <summary>
        /// Only incentivised and interstitial ads do anything here. AdsFullScreenHide is always
        /// queued first, followed by the type-specific finish event, and then the countdown is set.
        /// </summary>
        public void OnAdFinished(AdsManager.AdType adType, AdsManager.AdProvider adProvider, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdFinished " + "adType:" + adType.ToString() + " adProvider:" + adProvider.ToString() + "  location:" + location);
            bool gladsProvider = !(adProvider == atlas.AdsManager.AdProvider.GLADS);
            if (adType.Equals(atlas.AdsManager.AdType.INCENTIVISED) || adType == atlas.AdsManager.AdType.INTERSTITIAL)
            {
                responseData.Enqueue(new AdsEvent(EAdsEventType.AdsFullScreenHide, gladsProvider, String.Empty));
                if (adType.Equals(atlas.AdsManager.AdType.INCENTIVISED))
                {
                    // let the pointcut able to be triggered again
                    UpdateIVPointcutStatus(location, IV_AD_LOCATION_STATUS.NOT_AVAILABLE);

                    responseData.Enqueue(new AdsEvent(EAdsEventType.IvFinish, false, String.Empty));
                }
                if (adType == atlas.AdsManager.AdType.INTERSTITIAL)
                {
                    responseData.Enqueue(new AdsEvent(EAdsEventType.InterstitialFinished, gladsProvider, location));
                }

                // Restarts the countdown at 0.5 on each finish, discarding whatever value was
                // left.
                adsFinishedCountdownTime = 0.5f;
            }
        }

        public void OnAdRequest(AdsManager.AdType adType, AdsManager.AdProvider adProvider, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdRequest " + "adType:" + adType.ToString() + " adProvider:" + adProvider.ToString() + "  location:" + location);
            responseData.Enqueue(new AdsEvent(EAdsEventType.AdsRequest, false, String.Empty));
        }

        public void OnAdChangeProvider(AdsManager.AdType adType, AdsManager.AdProvider adProvider, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdChangeProvider " + "adType:" + adType.ToString() + " adProvider:" + adProvider.ToString() + "  location:" + location);
            responseData.Enqueue(new AdsEvent(EAdsEventType.AdsChangeProvider, false, String.Empty));
        }

        /// <summary>
        /// Ignores every type except incentivised ads.
        /// </summary>
        public void OnAdCheckAdAvailable(AdsManager.AdType adType, AdsManager.AvailabilityStatus status, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdCheckAdAvailable " + "adType:" + adType.ToString() + " status:" + status.ToString() + "  location:" + location);
            if (adType.Equals(atlas.AdsManager.AdType.INCENTIVISED))
            {
                // The cast maps by numeric value, so the two enums must keep matching values for
                // this status to mean the same thing.
                UpdateIVPointcutStatus(location, (IV_AD_LOCATION_STATUS)status);
                responseData.Enqueue(new AdsIvAvailableEvent(status, location));
            }
        }

        /// <summary>
        /// The event type depends only on whether mWaitingDeliveryCheck is set when the callback
        /// arrives. The unsigned amount is cast to int, so values above int.MaxValue come out
        /// negative.
        /// </summary>
        public void OnIncentivizedAdReward(AdsManager.AdType adType, AdsManager.AdProvider adProvider, bool rewardDelivered, uint rewardAmount, String rewardName, string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnIncentivizedAdReward " + "adType:" + adType.ToString() + " adProvider:" + adProvider.ToString() + " rewardDelivered:" + rewardDelivered.ToString() + " rewardAmount:" + rewardAmount.ToString() + " rewardName:" + rewardName.ToString() + " location:" + location);
            if (mWaitingDeliveryCheck != null)
            {
                responseData.Enqueue(new AdsIvRewardEvent(EAdsEventType.IvRewardDeliveryCheck, rewardDelivered, rewardName, (int)rewardAmount));
            }
            else
            {
                responseData.Enqueue(new AdsIvRewardEvent(EAdsEventType.IvReward, rewardDelivered, rewardName, (int)rewardAmount));
            }
        }

        public void OnAdInGameRedirectTo(AdsManager.AdType adType, string destination)
        {
            // Calls ToString on destination, so a null destination throws here before anything is
            // queued.
            Utility.Log("[GartaNix.AdsHelper] OnAdInGameRedirectTo " + "adType:" + adType.ToString() + " destination:" + destination.ToString());
            responseData.Enqueue(new AdsEvent(EAdsEventType.AdsRedirect, false, String.Empty));
        }

        public void OnAdHasResumedUserMusic()
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdHasResumedUserMusic");
            // Queued like the other events instead of invoking resumeUserMusicHandlers directly.
            responseData.Enqueue(new AdsEvent(EAdsEventType.ResumeMusic, false, String.Empty));
        }

        public void OnMRAIDBannerWillExpand(string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnMRAIDBannerWillExpand " + "location:" + location);
            responseData.Enqueue(new AdsEvent(EAdsEventType.AdsMRAIDShow, false, String.Empty));
        }

        public void OnAdWillPauseUserMusic()
        {
            Utility.Log("[GartaNix.AdsHelper] OnAdWillPauseUserMusic");
            responseData.Enqueue(new AdsEvent(EAdsEventType.PauseMusic, false, String.Empty));
        }

        public void OnMRAIDBannerWasClosed(string location)
        {
            Utility.Log("[GartaNix.AdsHelper] OnMRAIDBannerWasClosed " + "location:" + location);
            responseData.Enqueue(new AdsEvent(EAdsEventType.AdsMRAIDHide, false, String.Empty));
        }
        #endregion
        #endregion
    }
}
