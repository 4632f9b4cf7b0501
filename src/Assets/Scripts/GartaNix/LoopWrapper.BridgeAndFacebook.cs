/*
 * Connects game code to the native Bridge, Gaia and GLSocialManager libraries: it tracks which
 * native libraries are ready, forwards device, permission, language and share calls, and runs the
 * Facebook login, profile and share flows. Native code calls the static methods marked
 * MonoPInvokeCallback. They do little more than wrap their arguments into event objects and
 * enqueue them on queues held by the LoopWrapper singleton instance. Per-event methods such as
 * BridgeInitializedUpdate then act on those events and notify the C# delegates registered through
 * the Register/Unregister pairs. Strings coming from native code use a two-step pattern: first ask
 * for the buffer size, then have native code fill a StringBuilder of that capacity.
 */
using System;
using System.Text;
using AOT;

using UnityEngine;

using atlas;
using static atlas.Gaia;
using static atlas.OnlineLibsUtils;
using atlas.SocialLib;

namespace GartaNix
{
    public partial class LoopWrapper : Singleton<LoopWrapper>, AdsManager.IAdsListener
    {
        /// <summary>
        /// Polls the bridge status bitmask and raises the per-library ready flags. A set
        /// *_NOT_INITIALIZED bit means that library is not ready yet, so a masked value of zero
        /// means ready. The flags only move from false to true here and are never cleared, and each
        /// one is logged only on its first transition.
        /// </summary>
        void UpdateLibStatus()
        {
            // Until the bridge has reported in, Bridge.GetStatus is not queried and every flag
            // keeps its current value.
            if (!s_bridgeInitialized)
                return;

            // Caches the status so that the init callbacks and the checks below all read the same
            // snapshot.
            s_bridgeStatus = Bridge.GetStatus();

            // Example: if the status has only the IAP_NOT_INITIALIZED bit set, gaiaStat is 0 and
            // Gaia is marked ready, while iapStat is nonzero and the IAP flag stays unchanged.
            int gaiaStat = (int)(s_bridgeStatus & BridgeStatus.GAIA_NOT_INITIALIZED);
            if (gaiaStat == 0 && !s_isGaiaInit)
            {
                s_isGaiaInit = true;
                Utility.Log("[GartaNix.LoopWrapper] s_isGaiaInit = true");
            }

            int iapStat = (int)(s_bridgeStatus & BridgeStatus.IAP_NOT_INITIALIZED);
            if (iapStat == 0)
            {
                if (!s_isIapInit)
                    Utility.Log("[GartaNix.LoopWrapper] s_isIapInit = true");
                s_isIapInit = true;
            }

            int socialStat = (int)(s_bridgeStatus & BridgeStatus.SOCIAL_NOT_INITIALIZED);
            if (socialStat == 0)
            {
                if (!s_isSocialInit)
                    Utility.Log("[GartaNix.LoopWrapper] s_isSocialInit = true");
                s_isSocialInit = true;
            }

            int hestiaStat = (int)(s_bridgeStatus & BridgeStatus.HESTIA_NOT_INITIALIZED);
            if (hestiaStat == 0)
            {
                if (!s_isHestiaInit)
                    Utility.Log("[GartaNix.LoopWrapper] s_isHestiaInit = true");
                s_isHestiaInit = true;
            }

            int anubisStat = (int)(s_bridgeStatus & BridgeStatus.ANUBIS_NOT_INITIALIZED);
            if (anubisStat == 0)
            {
                if (!s_isAnubisInit)
                    Utility.Log("[GartaNix.LoopWrapper] s_isAnubisInit = true");
                s_isAnubisInit = true;
            }

            // The save-game bit drives s_isSaveGameCloudInit (read by IsCloudSaveGameInit), not
            // s_isSaveGameInit.
            int saveGameCloudStat = (int)(s_bridgeStatus & BridgeStatus.SAVEGAME_NOT_INITIALIZED);
            if (saveGameCloudStat == 0)
            {
                if (!s_isSaveGameCloudInit)
                    Utility.Log("[GartaNix.LoopWrapper] s_isSaveGameInit = true");
                s_isSaveGameCloudInit = true;
            }

            int onlineFrameworkStat = (int)(s_bridgeStatus & BridgeStatus.OF_NOT_INITIALIZED);
            if (onlineFrameworkStat == 0)
            {
                if (!s_isOnlineFrameworkInit)
                    Utility.Log("[GartaNix.LoopWrapper] s_isOnlineFrameworkInit = true");
                s_isOnlineFrameworkInit = true;
            }
        }

        public bool IsGaiaInit()
        {
            return s_isGaiaInit;
        }

        public bool IsIapInit()
        {
            return s_isIapInit;
        }

        /// <summary>
        /// Facebook readiness is the generic social-library flag, which UpdateLibStatus sets from
        /// SOCIAL_NOT_INITIALIZED.
        /// </summary>
        public bool IsFacebookInit()
        {
            return s_isSocialInit;
        }

        public bool IsHestiaInit()
        {
            return s_isHestiaInit;
        }

        public bool IsAnubisInit()
        {
            return s_isAnubisInit;
        }

        /// <summary>
        /// Reads s_isSaveGameInit, which among the code here is set only in the success branch of
        /// BridgeInitializedUpdate; the bitmask poll maintains the separate cloud flag instead.
        /// </summary>
        public bool IsSaveGameInit()
        {
            return s_isSaveGameInit;
        }

        public bool IsCloudSaveGameInit()
        {
            return s_isSaveGameCloudInit;
        }

        public bool IsOnlineFrameworkInit()
        {
            return s_isOnlineFrameworkInit;
        }

        /// <summary>
        /// Subtracts offsetServerTime from the local clock to give a server-aligned time; for an
        /// offset of five minutes, the result is five minutes earlier than DateTime.Now.
        /// </summary>
        public DateTime GetDateTimeNowSync()
        {
            return DateTime.Now - offsetServerTime;
        }

        public bool IsAllLibsInitialized
        {
            get { return true; }
        }

        /// <summary>
        /// Multicast add, so several listeners can be registered at once; removal needs the same
        /// delegate instance.
        /// </summary>
        public void RegisterInternetStatusCallback(InternetStatusCallback callback)
        {
            internetStatusHandler += callback;
        }

        public void UnregisterInternetStatusCallback(InternetStatusCallback callback)
        {
            internetStatusHandler -= callback;
        }

        /// <summary>
        /// Listeners receive an int status code from BridgeInitializedUpdate: the raw bridge status
        /// on the success path, and 0 on the Gaia-only path.
        /// </summary>
        public void RegisterInitLibsStatusCallback(InitLibsStatusCallback callback)
        {
            initLibsStatusHandler += callback;
        }

        public void UnregisterInitLibsStatusCallback(InitLibsStatusCallback callback)
        {
            initLibsStatusHandler -= callback;
        }

        /// <summary>
        /// Plain assignment, so each call replaces the previously registered callback instead of
        /// adding to it.
        /// </summary>
        public void RegisterConnectToFedCallback(Action<int> callback)
        {
            m_connectToFedHandler = callback;
        }

        #region UTILS
        [MonoPInvokeCallback(typeof(Bridge.CallbackDelegate_Log))]
        public static void Log(string msg)
        {
        }

        /*==================================================================
         *	GAIA BRIDGE INIT CALLBACK
         *
         *	Called after the Bridge has initialized.
         *	The event is queued and handled by BridgeInitializedUpdate.
         *
         *	PARAM:	string message	- Log
         *	RETURN:	none
         ================================================================*/
        [MonoPInvokeCallback(typeof(Bridge.CallbackDelegate_BridgeInit))]
        public static void OnBridgeInitialized(string message)
        {
            // Runs when native code invokes it, so it reaches instance state through the singleton
            // rather than through this.
            Singleton<LoopWrapper>.Instance.s_bridgeStatus = Bridge.GetStatus();
            // The Gaia flag is set right here in the callback, before the queued event is
            // processed, so IsGaiaInit can turn true before BridgeInitializedUpdate runs.
            Singleton<LoopWrapper>.Instance.s_isGaiaInit = (Singleton<LoopWrapper>.Instance.s_bridgeStatus & BridgeStatus.GAIA_NOT_INITIALIZED) == 0;

            // The status is stored as a plain int on the event along with the native message; the
            // follow-up work happens when the queued event is handled.
            BridgeInitializedEvent ev = new BridgeInitializedEvent();
            ev.status = (int)Singleton<LoopWrapper>.Instance.s_bridgeStatus;
            ev.message = message;
            Singleton<LoopWrapper>.Instance.m_bridgeInitializedEventQueue.Enqueue(ev);
        }

        /// <summary>
        /// Handles one dequeued bridge-init event. It reads the cached s_bridgeStatus field rather
        /// than ev.status, and it sends the user profile, schedules the config refresh and notifies
        /// the init-status listeners.
        /// </summary>
        void BridgeInitializedUpdate(BridgeInitializedEvent ev)
        {
            if ((s_bridgeStatus | BridgeStatus.INITIALIZED) == 0)
            {
                Utility.Log("[GartaNix.LoopWrapper] OnBridgeInitialized() SUCCESSFUL");
                s_isIapInit = true;
                s_isSocialInit = true;
                s_isHestiaInit = true;
                s_isAnubisInit = true;
                s_isSaveGameInit = true;
                s_isOnlineFrameworkInit = true;

                TrySendUserProfile();
                // The outer job sets gender to DECLINED and age to 18. Because RefreshConfig is
                // scheduled from inside that job, it cannot start before the outer job has run.
                JobScheduler.AddJobs(() =>
                {

                    JobScheduler.AddJobs(() =>
                    {
                        RefreshConfig();
                    }, 1);
                    SetGender(Gender.DECLINED);
                    SetAge(18);
                    
                }, 5);
                // Null check needed because invoking an event delegate with no subscribers would
                // throw.
                if (initLibsStatusHandler != null)
                {
                    initLibsStatusHandler((int)s_bridgeStatus);
                }
            }
            else
            {
                Utility.Log("[GartaNix.LoopWrapper] OnBridgeInitialized() Something is FAIL");
                Utility.Log("[GartaNix.LoopWrapper] OnBridgeInitialized() s_bridgeStatus = " + s_bridgeStatus);
                // Even though the full check failed, a ready Gaia is enough to run the same
                // profile, job and listener steps; listeners get 0 here instead of the raw status.
                if ((s_bridgeStatus & BridgeStatus.GAIA_NOT_INITIALIZED) == 0)
                {
                    TrySendUserProfile();
                    JobScheduler.AddJobs(() =>
                    {

                        JobScheduler.AddJobs(() =>
                        {
                            RefreshConfig();
                        }, 1);
                        SetGender(Gender.DECLINED);
                        SetAge(18);
                    }, 5);
                    if (initLibsStatusHandler != null)
                    {
                        initLibsStatusHandler(0);
                    }
                }
            }
        }

        /*==================================================================
         *	SET LANGUAGE
         *
         *	Call to set game language for everything related to LOOP such as Gaia, SaveGame Cloud, 
         *	IAP missing object, etc...
         *
         *	PARAM:	Language.LanguageCode languageCode
         *	RETURN:	none 
         ================================================================*/
        public void SetLanguage(Language.LanguageCode languageCode)
        {
            // Language.GetLanguageString turns the enum into the string form that the native
            // bridge takes.
            Utility.Log("[GartaNix.LoopWrapper] SetLanguage: " + languageCode.ToString());
            Bridge.SetGameLanguage(Language.GetLanguageString(languageCode));
        }

        /*==================================================================
         *	IS USER MUSIC IS PLAYING
         *	
         *	RETURN:	Bool				- IsUserMusicIsPlaying
         ================================================================*/
        public void RegisterUserMusicStatusCallback(Action<bool> action)
        {
            // After adding the listener, the whole multicast delegate is invoked at once with the
            // current playing state. Every listener already registered is called again, not just
            // the new one.
            m_userMusicStatusHandler += action;
            // Only null when action was null and no listeners were registered before.
            if (m_userMusicStatusHandler != null)
            {
                m_userMusicStatusHandler(Bridge.ATLAS_IsUserMusicIsPlaying());
            }
        }

        public void UnregisterUserMusicStatusCallback(Action<bool> action)
        {
            m_userMusicStatusHandler -= action;
        }

        /// <summary>
        /// Queries native code on each call; nothing is cached, so repeated calls may return
        /// different values as playback changes.
        /// </summary>
        public bool IsUserMusicIsPlaying()
        {
            bool isPlaying = Bridge.ATLAS_IsUserMusicIsPlaying();
            Utility.Log("[GartaNix.LoopWrapper] IsUserMusicIsPlaying:" + isPlaying);
            return isPlaying;
        }

        public bool IsStoragePermissionEnabled()
        {
            return Bridge.ATLAS_IsStoragePermissionEnabled();
        }

        /// <summary>
        /// The flag latches once the native request returns true, and after that further calls do
        /// nothing. A false return leaves it false, so the next call asks again.
        /// </summary>
        public void RequestStoragePermission()
        {
            if (m_isRequestStoragePermission == false)
                m_isRequestStoragePermission = Bridge.ATLAS_RequestStoragePermission();
        }

        public bool IsMicrophonePermissionEnabled()
        {
            return Bridge.ATLAS_IsMicrophonePermissionEnabled();
        }

        /// <summary>
        /// Same latch as the storage request: the native request is repeated only until it first
        /// returns true.
        /// </summary>
        public void RequestMicrophonePermission()
        {
            if (m_isRequestMicrophonePermission == false)
                m_isRequestMicrophonePermission = Bridge.ATLAS_RequestMicrophonePermission();
        }

        /*==================================================================
         *	GET DEVICE LANGUAGE
         *	
         *	RETURN:	String				- Language code
         ================================================================*/
        public Language.LanguageCode GetDeviceLanguage()
        {
            // A size of 0 from native code means there is no language to read, and English is used
            // as the fallback.
            int bufferSize = DeviceInfo.ATLAS_GetDeviceLanguageBufferSize();
            if (bufferSize == 0)
                return Language.LanguageCode.English;

            // The capacity equals the native size, and the same capacity is passed to native code
            // as the writable limit.
            StringBuilder languageCode = new StringBuilder(bufferSize);
            DeviceInfo.ATLAS_GetDeviceLanguage(languageCode, languageCode.Capacity);
            return Language.GetLanguageCode(languageCode.ToString());
        }

        /*==================================================================
         *	CAN USE SYSTEM RATE DIALOG
         ================================================================*/
        public bool CanUseSystemRateGameFunction()
        {
            return Bridge.ATLAS_CanUseSystemRateGameFunction();
        }
        #endregion
        #region MUSIC
        [MonoPInvokeCallback(typeof(Bridge.CallbackDelegate_UserMusicStatusChanged))]
        public static void OnUserMusicStatusChanged(bool isPlaying)
        {
            Utility.Log("[GartaNix.LoopWrapper] OnUserMusicStatusChanged isPlaying = " + isPlaying);
            UserMusicStatusChangedEvent ev = new UserMusicStatusChangedEvent();
            ev.isPlaying = isPlaying;
            Singleton<LoopWrapper>.Instance.m_userMusicStatusChangedEventQueue.Enqueue(ev);
        }

        void UserMusicStatusChangedUpdate(UserMusicStatusChangedEvent ev)
        {
        }
        #endregion

        #region NATIVE SHARE
        public string GetIxtarexShopDownloadLink(bool isBeta)
        {
            // isBeta goes to both native calls so that the size and the contents refer to the same
            // link; a size of 0 yields an empty string.
            int bufferSize = Bridge.ATLAS_GetIxtarexShopDownloadLinkBufferSize(isBeta);
            if (bufferSize == 0)
                return string.Empty;

            StringBuilder link = new StringBuilder(bufferSize);
            Bridge.ATLAS_GetIxtarexShopDownloadLink(link, bufferSize, isBeta);
            return link.ToString();
        }

        /// <summary>
        /// Forwards every argument unchanged to the native share sheet; any result is not reported
        /// back through this method.
        /// </summary>
        public void NativeShare(string body, string subject, string url, string filePath, string mimeType, bool chooser, string chooserText)
        {
            Bridge.ATLAS_NativeShare(body, subject, url, filePath, mimeType, chooser, chooserText);
        }
        #endregion

        [MonoPInvokeCallback(typeof(Gaia.CallbackDelegate_ListDatacenters))]
        public static void GaiaListDatacentersCallback(string response)
        {
        }
        
        #region FACEBOOK
        /// <summary>
        /// Resets the cached Facebook user info and the login flag, then registers
        /// OnFacebookLoginGaiaResult with the social manager so that Gaia login results come back
        /// as queued SocialEvents.
        /// </summary>
        void Start_Facebook()
		{
			_facebookUserInfo = new FacebookUserInfo();
            isFacebookLoggedIn = false;

            GLSocialManager.CallbackDelegate_FacebookLogInGaiaResult onFacebookLoginGaiaResult = new GLSocialManager.CallbackDelegate_FacebookLogInGaiaResult(OnFacebookLoginGaiaResult);
            GLSocialManager.RegisterFbLoginGaiaResultCallback(onFacebookLoginGaiaResult);
        }

        /// <summary>
        /// The Register methods below add with += and the matching Unregister methods remove with
        /// -=, so a delegate must be removed with the same instance it was added with.
        /// </summary>
        public void RegisterFacebookLoginStatusChangedCallback(Action<SocialResultCode, bool, string> callback)
        {
            facebookLogInStatusHandler += callback;
        }

        public void RegisterFacebookLoginGaiaCallback(Action<SocialResultCode> callback)
        {
            facebookLoginGaiaHandler += callback;
        }

        public void RegisterFacebookPostToWallResultCallback(Action<SocialResultCode> callback)
        {
            facebookPostToWallResultHandler += callback;
        }

        public void RegisterFacebookUserIdResultCallback(Action<SocialResultCode, string, string> callback)
        {
            facebookGetUserIdResultHandler += callback;
        }

        public void RegisterFacebookAccessTokenResultCallback(Action<SocialResultCode, string> callback)
        {
            facebookGetAccessTokenResultHandler += callback;
        }

        public void RegisterFacebookUserNameResultCallback(Action<SocialResultCode, string, string> callback)
        {
            facebookGetUserNameResultHandler += callback;
        }

        public void RegisterFacebookUserAvatarResultCallback(Action<SocialResultCode, string, string> callback)
        {
            facebookGetUserAvatarResultHandler += callback;
        }

        public void UnregisterFacebookLoginStatusChangedCallback(Action<SocialResultCode, bool, string> callback)
        {
            facebookLogInStatusHandler -= callback;
        }

        public void UnregisterFacebookLoginGaiaCallback(Action<SocialResultCode> callback)
        {
            facebookLoginGaiaHandler -= callback;
        }

        public void UnregisterFacebookPostToWallResultCallback(Action<SocialResultCode> callback)
        {
            facebookPostToWallResultHandler -= callback;
        }

        public void UnregisterFacebookUserIdResultCallback(Action<SocialResultCode, string, string> callback)
        {
            facebookGetUserIdResultHandler -= callback;
        }

        public void UnregisterFacebookAccessTokenResultCallback(Action<SocialResultCode, string> callback)
        {
            facebookGetAccessTokenResultHandler -= callback;
        }

        public void UnregisterFacebookUserNameResultCallback(Action<SocialResultCode, string, string> callback)
        {
            facebookGetUserNameResultHandler -= callback;
        }

        public void UnregisterFacebookUserAvatarResultCallback(Action<SocialResultCode, string, string> callback)
        {
            facebookGetUserAvatarResultHandler -= callback;
        }

        /// <summary>
        /// Besides returning the native login state, this call refreshes the cached
        /// isFacebookLoggedIn field that RefreshFacebookUserName and RefreshFacebookUserAvatar
        /// read.
        /// </summary>
        public bool IsFacebookLoggedIn()
		{
            isFacebookLoggedIn = GLSocialManager.GLSocialIsLoggedIn(SNS.Facebook);
			return isFacebookLoggedIn;
		}	
		
        /// <summary>
        /// Assigns rather than adds, so any listeners added through
        /// RegisterFacebookLoginStatusChangedCallback are replaced by this one callback.
        /// </summary>
        public void LogInFacebook(Action<SocialResultCode, bool, string> callback)
        {
            facebookLogInStatusHandler = callback;
            SocialServiceLogIn(SNS.Facebook);
        }

        /// <summary>
        /// Also replaces the login-status handler, so the same delegate field reports both login
        /// and logout outcomes.
        /// </summary>
        public void LogOutFacebook(Action<SocialResultCode, bool, string> callback)
        {
            facebookLogInStatusHandler = callback;
            SocialServiceLogOut(SNS.Facebook);
        }

        /// <summary>
        /// Builds a post from plain strings and hands it to the overload below; Description and
        /// Link are left for that overload to fill.
        /// </summary>
        public void FacebookShare(string message, string title, string picture, string gameName, System.Action<SocialResultCode> postAction, string lang = "en")
        {
            Utility.Log("[GartaNix.SocialHelper] FacebookShare()");
            FacebookPostContent postContent = new FacebookPostContent();
            postContent.Message = message;
            postContent.Title = title;
            postContent.Picture = picture;
            postContent.GameName = gameName;
            // Appends postAction before the overload runs, so a synchronous validation failure
            // below already reaches it along with any earlier listeners.
            facebookPostToWallResultHandler += postAction;
            FacebookShare(postContent, lang);
        }

        /// <summary>
        /// Validates and normalises the post, stores it in m_postContent, then asks Gaia to resolve
        /// the picture into an asset URL. The share continues in OnGetFacebookSharePicture, which
        /// writes that URL into m_postContent, so the field must be set before GetAssetURL is
        /// called.
        /// </summary>
        public void FacebookShare(FacebookPostContent postContent, string lang = "en")
        {
            Utility.Log("[GartaNix.SocialHelper] _PostToFacebookWall()");
            // Message, Title and Picture are required: if any is null or empty, FAILED is reported
            // right away and Gaia is never called.
            if (String.IsNullOrEmpty(postContent.Message)
                || String.IsNullOrEmpty(postContent.Title)
                || String.IsNullOrEmpty(postContent.Picture))
            {
                if (facebookPostToWallResultHandler != null)
                {
                    facebookPostToWallResultHandler(SocialResultCode.FAILED);
                }
                else
                {
                    Utility.Log("[GartaNix.SocialHelper] facebookPostToWallResultHandler == NULL");
                }
                return;
            }

            // Optional fields are turned from null into empty strings, so later code gets a
            // non-null value for them.
            if (String.IsNullOrEmpty(postContent.Description))
            {
                postContent.Description = String.Empty;
            }

            if (String.IsNullOrEmpty(postContent.GameName))
            {
                postContent.GameName = String.Empty;
            }

            m_postContent = postContent;
            // A Link given by the caller wins; otherwise the configured share link is used, and
            // failing that a fixed default.
            if (String.IsNullOrEmpty(m_postContent.Link))
            {
                if (!String.IsNullOrEmpty(Bridge.s_config.shareLink))
                {
                    m_postContent.Link = Bridge.s_config.shareLink;
                }
                else
                {
                    m_postContent.Link = "http://game.example/facebookshare";
                }
                Utility.Log("[GartaNix.SocialHelper] m_postContent.Link:" + m_postContent.Link);
            }
            // The response arrives through the static OnGetFacebookSharePicture callback, which
            // enqueues a share-picture SocialEvent.
            Gaia.CallbackDelegate_GetAssetURL onGetAssetURL = new Gaia.CallbackDelegate_GetAssetURL(OnGetFacebookSharePicture);
            Gaia.GetAssetURL(postContent.Picture, onGetAssetURL);
        }

        /// <summary>
        /// Synchronous read of the cached native user ID; a buffer size of 0 yields an empty string
        /// without a second native call.
        /// </summary>
        public string GetFacebookUserID()
        {
            int bufferSize = GLSocialManager.ATLAS_GetFacebookUserIDBufferSize();
            if (bufferSize == 0)
                return String.Empty;

            StringBuilder userId = new StringBuilder(bufferSize);
            GLSocialManager.ATLAS_GetFacebookUserID(userId, bufferSize);
            return userId.ToString();
        }

        /// <summary>
        /// The asynchronous variants below share one pattern. When logged in, the callback replaces
        /// the stored handler and the native request starts. When not logged in, the callback runs
        /// at once, synchronously, with NOT_LOGGED_IN.
        /// </summary>
        public void GetFacebookUserID(Action<SocialResultCode, string, string> callback)
        {
            Utility.Log("[GartaNix.SocialHelper] GetFacebookUserID");
            // IsFacebookLoggedIn queries native code, so this check also refreshes the cached
            // login flag.
            if (IsFacebookLoggedIn())
            {
                facebookGetUserIdResultHandler = callback;
                SocialServiceGetUserID(SNS.Facebook);
            }
            else
            {
                callback(SocialResultCode.NOT_LOGGED_IN, string.Empty, "Not logged in!");
            }
        }

        public void GetFacebookUserName(Action<SocialResultCode, string, string> callback)
        {
            Utility.Log("[GartaNix.SocialHelper] GetFacebookUserName");
            if (IsFacebookLoggedIn())
            {
                facebookGetUserNameResultHandler = callback;
                SocialServiceGetUserName(SNS.Facebook);
            }
            else
            {
                callback(SocialResultCode.NOT_LOGGED_IN, string.Empty, "Not logged in!");
            }
        }

        public void GetFacebookUserAvatar(Action<SocialResultCode, string, string> callback)
        {
            Utility.Log("[GartaNix.SocialHelper] GetFacebookUserAvatar");
            if (IsFacebookLoggedIn())
            {
                facebookGetUserAvatarResultHandler = callback;                
                SocialServiceGetUserAvatar(SNS.Facebook);
            }
            else
            {
                callback(SocialResultCode.NOT_LOGGED_IN, string.Empty, "Not logged in!");
            }
        }

        public void GetFacebookAccessToken(Action<SocialResultCode, string> callback)
        {
            Utility.Log("[GartaNix.SocialHelper] GetFacebookAccessToken");
            if (IsFacebookLoggedIn())
            {
                facebookGetAccessTokenResultHandler = callback;
                SocialServiceGetAccessToken(SNS.Facebook);
            }
            else
            {
                // The access-token callback carries no message argument, so only the code and an
                // empty token are passed.
                callback(SocialResultCode.NOT_LOGGED_IN, String.Empty);
            }
        }

        /// <summary>
        /// Uses the cached isFacebookLoggedIn without asking native code, so it does nothing unless
        /// the flag was updated earlier, for example by IsFacebookLoggedIn.
        /// </summary>
        void RefreshFacebookUserName()
        {
            //Refresh username
            if (isFacebookLoggedIn)
            {
                // The result comes back through OnFacebookGetUserNameResult as a
                // GET_USERNAME_RESULT event, as if the name had been requested through
                // GetFacebookUserName.
                GLSocialManager.CallbackDelegate_SNSGetUserNameResult getUserNameCallback = new GLSocialManager.CallbackDelegate_SNSGetUserNameResult(OnFacebookGetUserNameResult);
                GLSocialManager.GLSocialGetUserName(SNS.Facebook, getUserNameCallback);
            }
        }

        void RefreshFacebookUserAvatar()
        {
            // Refresh user avatar
            if (isFacebookLoggedIn)
            {
                GLSocialManager.CallbackDelegate_SNSGetUserAvatarResult getUserAvatarCallback = new GLSocialManager.CallbackDelegate_SNSGetUserAvatarResult(OnFacebookGetUserAvatarResult);
                GLSocialManager.GLSocialGetUserAvatar(SNS.Facebook, getUserAvatarCallback);
            }
        }

        /// <summary>
        /// Native callbacks have to be static methods marked MonoPInvokeCallback so that AOT builds
        /// can invoke them. Each one packs its arguments into a SocialEvent keyed by name and
        /// enqueues it on the singleton.
        /// </summary>
        [MonoPInvokeCallback(typeof(GLSocialManager.CallbackDelegate_SNSLoginChanged))]
        static void OnFacebookLoginChanged(bool connected, String errorMsg)
        {
            // Data is stored under the keys "connected" and "errorMsg", and whatever handles the
            // event has to read exactly those keys.
            SocialEvent ev = new SocialEvent();
            ev.SNSType = SNS.Facebook;
            ev.ResultType = SocialResultType.LOGIN_STATUS_CHANGED;
            ev.AddBoolData("connected", connected);
            ev.AddStringData("errorMsg", errorMsg);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }

        [MonoPInvokeCallback(typeof(GLSocialManager.CallbackDelegate_SNSGetUserIdResult))]
        static void OnFacebookGetUserIdResult(bool success, string userId, string errorMsg)
        {
            Utility.Log("[GartaNix.SocialHelper] OnFacebookGetUserIdResult success = " + success + " userId = " + userId + " errorMsg = " + errorMsg);
            SocialEvent ev = new SocialEvent();
            ev.SNSType = SNS.Facebook;
            ev.ResultType = SocialResultType.GET_USER_ID_RESULT;
            ev.AddBoolData("success", success);
            ev.AddStringData("userId", userId);
            ev.AddStringData("errorMsg", errorMsg);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }

        [MonoPInvokeCallback(typeof(GLSocialManager.CallbackDelegate_SNSGetAccessTokenResult))]
        static void OnFacebookGetAccessTokenResult(string accessToken)
        {
            // Logs only whether a token arrived, not the token text itself.
            Utility.Log("[GartaNix.SocialHelper] OnGameApiAccessTokenResult received = " + !String.IsNullOrEmpty(accessToken));
            SocialEvent ev = new SocialEvent();
            ev.SNSType = SNS.Facebook;
            ev.ResultType = SocialResultType.GET_ACCESS_TOKEN_RESULT;
            ev.AddStringData("accessToken", accessToken);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }

        [MonoPInvokeCallback(typeof(GLSocialManager.CallbackDelegate_SNSGetUserNameResult))]
        static void OnFacebookGetUserNameResult(bool success, string userName, string errorMsg)
        {
            Utility.Log("[GartaNix.SocialHelper] OnFacebookGetUserNameResult success = " + success + " userName = " + userName + " errorMsg = " + errorMsg);
            SocialEvent ev = new SocialEvent();
            ev.SNSType = SNS.Facebook;
            ev.ResultType = SocialResultType.GET_USERNAME_RESULT;
            ev.AddBoolData("success", success);
            ev.AddStringData("userName", userName);
            ev.AddStringData("errorMsg", errorMsg);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }

        [MonoPInvokeCallback(typeof(GLSocialManager.CallbackDelegate_SNSGetUserAvatarResult))]
        static void OnFacebookGetUserAvatarResult(bool success, string avatarUrl, string errorMsg)
        {
            Utility.Log("[GartaNix.SocialHelper] OnFacebookGetUserAvatarResult success = " + success + " avatarUrl = " + avatarUrl + " errorMsg = " + errorMsg);
            SocialEvent ev = new SocialEvent();
            // Unlike the other callbacks, this event is tagged with the instance's
            // _supportedGameSNS value instead of SNS.Facebook.
            ev.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            ev.ResultType = SocialResultType.GET_AVATAR_RESULT;
            ev.AddBoolData("success", success);
            ev.AddStringData("avatarUrl", avatarUrl);
            ev.AddStringData("errorMsg", errorMsg);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }

        /// <summary>
        /// Registered by Start_Facebook; it carries only the success flag, under the key "success".
        /// </summary>
        [MonoPInvokeCallback(typeof(GLSocialManager.CallbackDelegate_SNSLoginChanged))]
        static void OnFacebookLoginGaiaResult(bool success)
        {
            SocialEvent ev = new SocialEvent();
            ev.SNSType = SNS.Facebook;
            ev.ResultType = SocialResultType.LOGIN_GAIA_RESULT;
            ev.AddBoolData("success", success);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }

        /// <summary>
        /// Runs after Gaia resolves the picture requested by FacebookShare. The returned URL is
        /// stored in m_postContent even on failure, and a Gaia response of 0 is recorded as isShare
        /// true; any nonzero response gives false.
        /// </summary>
        [MonoPInvokeCallback(typeof(Gaia.CallbackDelegate_GetAssetURL))]
        public static void OnGetFacebookSharePicture(int gaiaResponse, string response)
        {
            Singleton<LoopWrapper>.Instance.m_postContent.assetURL = response;
            SocialEvent ev = new SocialEvent();
            ev.SNSType = SNS.Facebook;
            ev.ResultType = SocialResultType.GET_FACEBOOK_SHARE_PICTURE_RESULT;
            ev.AddBoolData("isShare", gaiaResponse == 0);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }

        /// <summary>
        /// Carries the post result under "success" and "errorMsg" as a SHARE_FACEBOOK_RESULT event.
        /// </summary>
        [MonoPInvokeCallback(typeof(GLSocialManager.CallbackDelegate_FbPostToWallResult))]
        static void OnFacebookPostToWallResult(bool isSuccess, string errorMessage)
        {
            SocialEvent ev = new SocialEvent();
            ev.SNSType = SNS.Facebook;
            ev.ResultType = SocialResultType.SHARE_FACEBOOK_RESULT;
            ev.AddBoolData("success", isSuccess);
            ev.AddStringData("errorMsg", errorMessage);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }

        /// <summary>
        /// Friend-import results are also tagged as Facebook events, with only a success flag.
        /// </summary>
        [MonoPInvokeCallback(typeof(Gaia.CallbackDelegate_ImportFriends))]
        static void OsirisImportFriendsResult(bool success)
        {
            SocialEvent ev = new SocialEvent();
            ev.SNSType = SNS.Facebook;
            ev.ResultType = SocialResultType.IMPORT_FACEBOOK_FRIENDS_RESULT;
            ev.AddBoolData("success", success);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(ev);
        }
        #endregion
    }

}
