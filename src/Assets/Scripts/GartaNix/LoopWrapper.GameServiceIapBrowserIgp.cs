/*
 * Connects the native atlas services for social game services, in-app purchases, the in-game
 * browser, the more-free-games (IGP) panel and leaderboards to the LoopWrapper singleton. Social
 * requests go through ProcessPendingRequest, which starts one at a time and queues the others in
 * _queuedSocialRequests. Each static native callback shown turns its result into a SocialEvent,
 * enqueues it on _queuedSocialEvents and clears _isRunningSocialRequest. ProcessGameServiceEvent
 * later routes a SocialEvent by its ResultType to the registered handler. IAP items are parsed
 * from JSON and cached in m_items, which BuyItem checks against. IGP status from native code is
 * buffered and only reaches listeners through IGPUpdate.
 */
#define ATLAS_USE_GLSOCIAL
#define USE_LOOP_LEADERBOARD
using UnityEngine;
using System;
using System.Text;
using atlas;
using AOT;

namespace GartaNix
{
    public partial class LoopWrapper : Singleton<LoopWrapper>, atlas.AdsManager.IAdsListener {
		
		#region SocialHelper
		
		/// <summary>
		/// Native code calls this with the avatar lookup result. The MonoPInvokeCallback attribute
		/// lets AOT-compiled builds expose this static method to native code, which is why these
		/// result handlers are static and reach instance state through
		/// Singleton&lt;LoopWrapper&gt;.Instance.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetUserAvatarResult))]
        static void OnGameSNSGetUserAvatarResult(bool success, string avatarUrl, string errorMsg)
        {
            Utility.Log("[GartaNix.SocialHelper] OnGameSNSGetUserAvatarResult success = " + success + " userName = " + avatarUrl + " avatarUrl = " + errorMsg);
            SocialEvent evt = new SocialEvent();
            // The SNS type comes from the wrapper's configured _supportedGameSNS, not from the
            // request that started the call, so results are tagged with whatever service is
            // configured when the callback fires.
            evt.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            evt.ResultType = SocialResultType.GET_AVATAR_RESULT;
            evt.AddBoolData("success", success);
            evt.AddStringData("avatarUrl", avatarUrl);
            evt.AddStringData("errorMsg", errorMsg);
            // The result is only enqueued here, not handed to a game handler. Game handlers are
            // called from ProcessGameServiceEvent, which receives a SocialEvent.
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(evt);
            // Clearing the single-request flag lets the next call to ProcessPendingRequest start a
            // native request instead of queueing it. Every result callback in this region ends the
            // same way.
            _isRunningSocialRequest = false;
        }
		
        /// <summary>
        /// Native result of GLSocialPostAchievement. It carries only a success flag, which
        /// ProcessGameServiceEvent reads back under the key "success".
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSPostAchievementResult))]
        static void OnGameSNSPostAchievementResult(bool success)
        {
            Utility.Log("[GartaNix.SocialHelper] OnGameApiPostAchievementResult success = " + success);
            SocialEvent evt = new SocialEvent();
            evt.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            evt.ResultType = SocialResultType.POST_ACHIEVEMENT_RESULT;
            evt.AddBoolData("success", success);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(evt);
            _isRunningSocialRequest = false;
        }
		
        /// <summary>
        /// Native result of GLSocialChangeAchievement, which is started with an achievement id and
        /// an integer score.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSChangeAchievementResult))]
        static void OnGameSNSChangeAchievementResult(bool success)
        {
            Utility.Log("[GartaNix.SocialHelper] OnGameApiChangeAchievementResult success = " + success);
            SocialEvent evt = new SocialEvent();
            evt.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            evt.ResultType = SocialResultType.CHANGE_ACHIEVEMENT_RESULT;
            evt.AddBoolData("success", success);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(evt);
            _isRunningSocialRequest = false;
        }
		
        /// <summary>
        /// Native result of GLSocialResetAchievements. It is queued as RESET_ACHIEVEMENT_RESULT for
        /// gameServiceResetAchievementsResultHandler.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSResetAchievementsResult))]
        static void OnGameSNSResetAchievementsResult(bool success)
        {
            Utility.Log("[GartaNix.SocialHelper] OnGameApiResetAchievementsResult success = " + success);
            SocialEvent evt = new SocialEvent();
            evt.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            evt.ResultType = SocialResultType.RESET_ACHIEVEMENT_RESULT;
            evt.AddBoolData("success", success);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(evt);
            _isRunningSocialRequest = false;
        }
		
        /// <summary>
        /// Native result of GLSocialShowAllAchievements. It is queued as
        /// GET_ALL_ACHIEVEMENT_RESULT, which ProcessGameServiceEvent sends to
        /// gameServiceShowAllAchievementsResultHandler.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSShowAllAchievementsResult))]
        static void OnGameSNSShowAllAchievementsResult(bool success)
        {
            Utility.Log("[GartaNix.SocialHelper] OnGameApiGetAllAchievementsResult success = " + success);
            SocialEvent evt = new SocialEvent();
            evt.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            evt.ResultType = SocialResultType.GET_ALL_ACHIEVEMENT_RESULT;
            evt.AddBoolData("success", success);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(evt);
            _isRunningSocialRequest = false;
        }

        /// <summary>
        /// Native result of GLSocialShowLeaderboardById. It is queued as SHOW_LEADERBOARD_RESULT.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSShowLeaderboardByIdResult))]
        static void OnGameSNSShowLeaderboardByIdResult(bool success)
        {
            Utility.Log("[GartaNix.SocialHelper] OnGameApiShowLeaderboardResult success = " + success);
            SocialEvent evt = new SocialEvent();
            evt.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            evt.ResultType = SocialResultType.SHOW_LEADERBOARD_RESULT;
            evt.AddBoolData("success", success);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(evt);
            _isRunningSocialRequest = false;
        }

        /// <summary>
        /// Leaderboard list result. Besides the success flag, it stores the native payload under
        /// the key "data".
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetLeaderboardsResult))]
        static void OnGameSNSGetLeaderboardsResult(bool success, string data)
        {
            Utility.Log("[GartaNix.SocialHelper] OnGameSNSGetLeaderboardsResult success = " + success);
            SocialEvent evt = new SocialEvent();
            evt.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            evt.ResultType = SocialResultType.GET_LEADERBOARDS_RESULT;
            evt.AddBoolData("success", success);
            evt.AddStringData("data", data);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(evt);
            _isRunningSocialRequest = false;
        }

        /// <summary>
        /// Native result of GLSocialPostLeaderboardScore, which ProcessPendingRequest starts for
        /// POST_LEADERBOARD requests.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSPostLeaderboardScoreResult))]
        static void OnGameSNSPostLeaderboardScoreResult(bool success)
        {
            Utility.Log("[GartaNix.SocialHelper] OnGameApiPostLeaderboardScoreResult success = " + success);
            SocialEvent evt = new SocialEvent();
            evt.SNSType = Singleton<LoopWrapper>.Instance._supportedGameSNS;
            evt.ResultType = SocialResultType.POST_LEADERBOARD_SCORE_RESULT;
            evt.AddBoolData("success", success);
            Singleton<LoopWrapper>.Instance._queuedSocialEvents.Enqueue(evt);
            _isRunningSocialRequest = false;
        }
        
        /// <summary>
        /// Turns one queued SocialEvent into a call on the matching registered handler. Each case
        /// reads back the keys its producer stored, so the key strings here must match the ones
        /// used with AddBoolData and AddStringData. A handler that was never registered is skipped,
        /// and the event is dropped.
        /// </summary>
        private void ProcessGameServiceEvent(SocialEvent socialEvent)
        {
            Utility.Log("[GartaNix.SocialHelper] Process " + socialEvent.SNSType.ToString() + " event");
            switch (socialEvent.ResultType)
            {
            case SocialResultType.LOGIN_STATUS_CHANGED:
            {
                bool connected = socialEvent.GetBoolData("connected");
                string errorMsg = socialEvent.GetStringData("errorMsg");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() LOG_IN_CHANGED connected:" + connected + " errorMsg:" + errorMsg);
                if (gameServiceLogInStatusHandler != null)
                {
                    // The result code is always SUCCESSFUL for login changes. Whether the user is
                    // connected travels in the separate connected argument, so handlers must check
                    // that value and not the code.
                    gameServiceLogInStatusHandler(SocialResultCode.SUCCESSFUL, connected, errorMsg);
                }
            }
                break;
            case SocialResultType.GET_USER_ID_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                string userId = socialEvent.GetStringData("userId");
                string errorMsg = socialEvent.GetStringData("errorMsg");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() GET_USER_ID_RESULT success:" + success + " userId:" + userId + " errorMsg:" + errorMsg);
                if (gameServiceGetUserIdResultHandler != null)
                {
                    // The bool is mapped to a result code. For example, success true with userId
                    // "123" gives (SUCCESSFUL, "123", errorMsg), and success false gives FAILED
                    // with whatever id string was stored.
                    gameServiceGetUserIdResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED, userId, errorMsg);
                }
            }
                break;
            case SocialResultType.GET_USERNAME_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                string userName = socialEvent.GetStringData("userName");
                string errorMsg = socialEvent.GetStringData("errorMsg");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() GET_USERNAME_RESULT success:" + success + " userName:" + userName + " errorMsg:" + errorMsg);
                if (gameServiceGetUserNameResultHandler != null)
                {
                    gameServiceGetUserNameResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED, userName, errorMsg);
                }
            }
                break;
            case SocialResultType.GET_AVATAR_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                string avatarUrl = socialEvent.GetStringData("avatarUrl");
                string errorMsg = socialEvent.GetStringData("errorMsg");
                Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() GET_AVATAR_RESULT success:" + success + " avatarUrl:" + avatarUrl + " errorMsg:" + errorMsg);
                if (gameServiceGetUserAvatarResultHandler != null)
                {
                    gameServiceGetUserAvatarResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED, avatarUrl, errorMsg);
                }
            }
                break;
            // Access token events carry no success flag, so the handler always receives SUCCESSFUL
            // together with the stored token string.
            case SocialResultType.GET_ACCESS_TOKEN_RESULT:
            {
                string accessToken = socialEvent.GetStringData("accessToken");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() GET_ACCESS_TOKEN_RESULT accessToken:" + accessToken);
                if (gameServiceGetAccessTokenResultHandler != null)
                {
                    gameServiceGetAccessTokenResultHandler(SocialResultCode.SUCCESSFUL, accessToken);
                }
            }
                break;
            case SocialResultType.SHOW_LEADERBOARD_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() SHOW_LEADERBOARD_RESULT success:" + success);
                if (gameServiceShowLeaderboardResultHandler != null)
                {
                    gameServiceShowLeaderboardResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED);
                }
            }
                break;
            case SocialResultType.GET_LEADERBOARDS_RESULT:
            {
                // Only the success flag of a leaderboard list result is passed on. The handler
                // invoked is gameServiceShowAllLeaderboardsResultHandler.
                bool success = socialEvent.GetBoolData("success");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() GET_LEADERBOARDS_RESULT success:" + success);
                if (gameServiceShowAllLeaderboardsResultHandler != null)
                {
                    gameServiceShowAllLeaderboardsResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED);
                }
            }
                break;
            case SocialResultType.POST_LEADERBOARD_SCORE_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() POST_LEADERBOARD_SCORE_RESULT success:" + success);
                if (gameServicePostLeaderboardScoreResultHandler != null)
                {
                    gameServicePostLeaderboardScoreResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED);
                }
            }
                break;
            case SocialResultType.GET_ALL_ACHIEVEMENT_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() GET_ALL_ACHIEVEMENT_RESULT success:" + success);
                if (gameServiceShowAllAchievementsResultHandler != null)
                {
                    gameServiceShowAllAchievementsResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED);
                }
            }
                break;
            case SocialResultType.POST_ACHIEVEMENT_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() POST_ACHIEVEMENT_RESULT success:" + success);
                if (gameServicePostAchievementResultHandler != null)
                {
                    gameServicePostAchievementResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED);
                }
            }
                break;
            case SocialResultType.CHANGE_ACHIEVEMENT_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() CHANGE_ACHIEVEMENT_RESULT success:" + success);
                if (gameServiceChangeAchievementResultHandler != null)
                {
                    gameServiceChangeAchievementResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED);
                }
            }
                break;
            case SocialResultType.RESET_ACHIEVEMENT_RESULT:
            {
                bool success = socialEvent.GetBoolData("success");
                Utility.Log("[GartaNix.SocialHelper] ProcessSocialServiceEvent() RESET_ACHIEVEMENT_RESULT success:" + success);
                if (gameServiceResetAchievementsResultHandler != null)
                {
                    gameServiceResetAchievementsResultHandler(success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED);
                }
            }
                break;
            // Result types without a case, including any new ones, are ignored and produce no
            // callback.
            default:
                break;
            }
        }

        /// <summary>
        /// Starts a native social request, or defers it when one is already in flight.
        /// _isRunningSocialRequest is set before the native call and cleared by the result
        /// callback, so at most one request is outstanding and later requests wait in
        /// _queuedSocialRequests.
        /// </summary>
        private void ProcessPendingRequest(SocialEvent socialEvent)
        {
            if (_isRunningSocialRequest)
            {
                // Deferred requests are only stored here. Nothing in this method takes them back
                // off the queue.
                _queuedSocialRequests.Enqueue(socialEvent);
                return;
            }

            // The flag is set before the switch, so a result callback that fires during the native
            // call still leaves it cleared afterward.
            _isRunningSocialRequest = true;
            Utility.Log("[GartaNix.SocialHelper] ProcessPendingRequest() socialEvent.RequestType:" + socialEvent.RequestType.ToString());
            switch (socialEvent.RequestType)
            {
            case SocialRequestType.GET_USER_ID:
            {
                // A delegate is built around the static callback for each request type. The native
                // layer reports back through it, and that report clears the running flag.
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetUserIdResult(OnGameSNSGetUserIdResult);
                atlas.SocialLib.GLSocialManager.GLSocialGetUserId(socialEvent.SNSType, callback);
            }
                break;
            case SocialRequestType.GET_USER_NAME:
            {
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetUserNameResult(OnGameSNSGetUserNameResult);
                atlas.SocialLib.GLSocialManager.GLSocialGetUserName(socialEvent.SNSType, callback);
            }
                break;
            case SocialRequestType.GET_ACCESS_TOKEN:
            {
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetAccessTokenResult(OnGameSNSGetAccessTokenResult);
                atlas.SocialLib.GLSocialManager.GLSocialGetAccessToken(socialEvent.SNSType, callback);
            }
                break;
            case SocialRequestType.POST_LEADERBOARD:
            {
                string leaderboardId = socialEvent.GetStringData("leaderboardId");
                // The score is read as an int under the key "score". The requester must have
                // stored it with that key and type.
                int score = socialEvent.GetIntData("score");
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSPostLeaderboardScoreResult(OnGameSNSPostLeaderboardScoreResult);
                atlas.SocialLib.GLSocialManager.GLSocialPostLeaderboardScore(socialEvent.SNSType, leaderboardId, score, callback);
            }
                break;
            case SocialRequestType.SHOW_LEADERBOARD_BY_ID:
            {
                string leaderboardId = socialEvent.GetStringData("leaderboardId");
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSShowLeaderboardByIdResult(OnGameSNSShowLeaderboardByIdResult);
                atlas.SocialLib.GLSocialManager.GLSocialShowLeaderboardById(socialEvent.SNSType, leaderboardId, callback);
            }
                break;
            case SocialRequestType.POST_ACHIEVEMENT:
            {
                string achievementId = socialEvent.GetStringData("achievementId");
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSPostAchievementResult(OnGameSNSPostAchievementResult);
                atlas.SocialLib.GLSocialManager.GLSocialPostAchievement(socialEvent.SNSType, achievementId, callback);
            }
                break;
            case SocialRequestType.CHANGE_ACHIEVEMENT:
            {
                string achievementId = socialEvent.GetStringData("achievementId");
                // CHANGE_ACHIEVEMENT carries both an achievement id and an integer score, unlike
                // POST_ACHIEVEMENT, which sends only the id.
                int score = socialEvent.GetIntData("score");
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSChangeAchievementResult(OnGameSNSChangeAchievementResult);
                atlas.SocialLib.GLSocialManager.GLSocialChangeAchievement(socialEvent.SNSType, achievementId, score, callback);
            }
                break;
            case SocialRequestType.RESET_ACHIEVEMENT:
            {
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSResetAchievementsResult(OnGameSNSResetAchievementsResult);
                atlas.SocialLib.GLSocialManager.GLSocialResetAchievements(socialEvent.SNSType, callback);
            }
                break;
            case SocialRequestType.SHOW_ALL_ACHIEVEMENTS:
            {
                var callback = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSShowAllAchievementsResult(OnGameSNSShowAllAchievementsResult);
                atlas.SocialLib.GLSocialManager.GLSocialShowAllAchievements(socialEvent.SNSType, callback);
            }
                break;
            // An unknown request type starts no native call and creates no result callback.
            default:
                break;
            }
        }

        #endregion

        #region IAP
		
        /// <summary>
        /// Hooks the static Callback_TransactionCompleted into the native IAP manager so it is
        /// notified when a purchase transaction finishes.
        /// </summary>
        public void Start_IAP() {
            var internalCallback = new atlas.IAP.IAPManager.CallbackDelegate_TransactionCompleted(Callback_TransactionCompleted);
            Singleton<LoopWrapper>.Instance.RegisterIAPTransactionCompletedCallback(internalCallback);
        }

        /// <summary>
        /// Native transaction-complete callback. It receives the item, an integer result and a
        /// message, and here it only logs them.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(atlas.IAP.IAPManager.CallbackDelegate_TransactionCompleted))]
        static void Callback_TransactionCompleted(string item, int result, string resultMessage)
        {
            Utility.Log("[Game] Callback_TransactionCompleted() deliver: " + item + " result:" + result + " resultMessage:" + resultMessage);
        }

        /// <summary>
        /// Reads the IAP catalogue from the native layer in two calls: first the size, then a copy
        /// into a StringBuilder with that capacity. It parses the JSON into items and returns null
        /// if either call reports 0 bytes or parsing yields no data.
        /// </summary>
        private atlas.IAP.Item[] LoadItemsFromServer()
        {
            StringBuilder localizations = new StringBuilder(1);
            // A size of 0 means the native layer has no catalogue ready, so loading stops before
            // any buffer is prepared.
            int bytesToRead = atlas.IAP.IAPManager.ComputeAndGetIAPDataSize();
            if (bytesToRead == 0)
            {
                Utility.LogError("[GartaNix.IAPHelper] Load failed: ATLAS_ComputeAndGetIAPDataSize return 0");
                return null;
            }
            // The builder is grown to the reported size so GetIAPData can write the whole payload.
            // Its Capacity is passed as the maximum length.
            localizations.Capacity = bytesToRead;
            // The second call returns the number of bytes actually copied. It is checked
            // separately because it can be 0 even when the size query was not.
            bytesToRead = atlas.IAP.IAPManager.GetIAPData(localizations, localizations.Capacity);
            if (bytesToRead == 0)
            {
                Utility.LogError("[GartaNix.IAPHelper] Load failed: ATLAS_GetIAPData return 0");
                return null;
            }

            string itemsAsString = localizations.ToString();
            Utility.Log("[GartaNix.IAPHelper] LoadItemsFromServer: " + itemsAsString);
            atlas.IAP.ItemsData data = atlas.IAP.ItemsData.CreateFromJSON(itemsAsString);

            // A payload that does not parse into ItemsData yields null rather than an empty array.
            if (data == null)
                return null;
            
            return data.items;
        }

        [LoopDummyMethodInfo(IsHidden = true)]
		public atlas.IAP.Item[] GetItems() {
            Utility.Log("[GartaNix.IAPHelper] GetItems()");
            if (m_items == null || m_items.Length <= 0) {
                m_items = LoadItemsFromServer();
            }
            return m_items;
        }

        [LoopDummyMethodInfo(IsHidden = true)]
        public bool BuyItem(string entryId) {
            bool existEntryId = false;
            // BuyItem checks only the cached m_items and does not load it. If GetItems has not
            // produced items yet, the loop sees an empty array and the purchase is refused.
            foreach (var item in m_items ?? new atlas.IAP.Item[0])
            {
                // Entry ids are matched with exact, case-sensitive string equality against
                // item.entry_id.
                if (entryId == item.entry_id)
                {
                    existEntryId = true;
                    break;
                }
            }
            if (existEntryId)
            {
                Utility.Log("[GartaNix.IAPHelper] Buying item " + entryId);
                // The purchase is only started here. Its outcome arrives later through the
                // transaction-completed callback, so true means the request was sent, not that it
                // succeeded.
                atlas.IAP.IAPManager.IAPBuy(entryId);
                return true;
            }
            else
            {
                Utility.Log("[GartaNix.IAPHelper] Item " + entryId + " does not exist!");
                return false;
            }
        }

        [LoopDummyMethodInfo(IsHidden = true)]
        public void RegisterIAPTransactionCompletedCallback(atlas.IAP.IAPManager.CallbackDelegate_TransactionCompleted callback) {
            atlas.IAP.IAPManager.RegisterTransactionCompletedCallback(callback);
        }

        #endregion

		#region InGameBrowser
		
		public void ShowPrivacyPolicy()
        {
            Utility.Log("[GartaNix.IGB] ShowPrivacyPolicy" );
            atlas.InGameBrowser.ShowPrivacyPolicy();
        }
         
        public void ShowEULA()
        {
            Utility.Log("[GartaNix.IGB] ShowEULA" );
            atlas.InGameBrowser.ShowEULA();
        }
         
        public void ShowTermsOfUse()
        {
            Utility.Log("[GartaNix.IGB] ShowTermsOfUse" );
            atlas.InGameBrowser.ShowTermsOfUse();
        }
         
        public void ShowCustomerCare()
        {
            Utility.Log("[GartaNix.IGB] ShowCustomerCare" );
            atlas.InGameBrowser.ShowCustomerCare();
        }
         
        /// <summary>
        /// Opens any URL through the in-game browser. isExternal defaults to false, so the link
        /// stays in-game unless the caller asks otherwise.
        /// </summary>
        public void ShowCustomURL(string url, bool isExternal = false)
        {
            Utility.Log("[GartaNix.IGB] ShowPrivacyPolicy url:" + url);
            atlas.InGameBrowser.IGBOpenURL(url, isExternal);
        }
         
        public void ShowGameReview(bool useExternalBrowser)
        {
            Utility.Log("[GartaNix.IGB] ShowGameReview useExternalBrowser:" + useExternalBrowser);
            // The platform's own rate-game function takes priority. The short-link setting in the
            // loop config is considered only when that function is unavailable, and both other
            // paths use the native review page.
            if (CanUseSystemRateGameFunction())
            {
                atlas.InGameBrowser.ShowGameReview(useExternalBrowser);
            }
            else if (GetLoopConfig().useShortLinkForRateGame)
            {
                // When short links are enabled, the configured rateGameLink is opened, or the
                // native review is used if the link is empty.
                ShowGameReviewCustomURL();
            }
            else
            {
                atlas.InGameBrowser.ShowGameReview(useExternalBrowser);
            }
        }
         
        public void ShowGameReviewCustomURL()
        {
            Utility.Log("[GartaNix.IGB] ShowGameReviewCustomURL rateGameLink:" + GetLoopConfig().rateGameLink);
            // An empty or null rateGameLink falls back to the native review page, and that
            // fallback is forced to the external browser.
            if (String.IsNullOrEmpty(GetLoopConfig().rateGameLink))
            {
                atlas.InGameBrowser.ShowGameReview(true);
            }
            else
            {
                atlas.InGameBrowser.IGBOpenURL(GetLoopConfig().rateGameLink, true);
            }
        }
         
        public void ShowGameUpdateVersion(bool useExternalBrowser)
        {
            Utility.Log("[GartaNix.IGB] ShowGameUpdateVersion useExternalBrowser:" + useExternalBrowser);
            // The config flag chooses between the configured update link and the native update
            // page, passing through the caller's external-browser choice.
            if (GetLoopConfig().useShortLinkForUpdateGame)
            {
                ShowGameUpdateCustomURL();
            }
            else
            {
                atlas.InGameBrowser.ATLAS_ShowGameUpdateVersion(useExternalBrowser);
            }
        }
         
        public void ShowGameUpdateCustomURL()
        {
            Utility.Log("[GartaNix.IGB] ShowGameReviewCustomURL rateGameLink:" + GetLoopConfig().rateGameLink);
            // Here the updateGameLink is checked. An empty value falls back to the native update
            // page in the external browser, while a set value is opened externally.
            if (String.IsNullOrEmpty(GetLoopConfig().updateGameLink))
            {
                atlas.InGameBrowser.ATLAS_ShowGameUpdateVersion(true);
            }
            else
            {
                atlas.InGameBrowser.IGBOpenURL(GetLoopConfig().updateGameLink, true);
            }
        }
		
		public void ShowFacebookPage(bool useExternalBrowser)
        {
            Utility.Log("[GartaNix.IGB] ShowFacebookPage useExternalBrowser:" + useExternalBrowser);
            atlas.InGameBrowser.ATLAS_ShowFacebookPage(useExternalBrowser);
        }

        public void ShowFacebookPageCustomURL()
        {
            Utility.Log("[GartaNix.IGB] ShowFacebookPageCustomURL facebookPageLink:" + GetLoopConfig().facebookPageLink);
            // With no facebookPageLink configured, the native Facebook page is opened in the
            // external browser through ShowFacebookPage.
            if (String.IsNullOrEmpty(GetLoopConfig().facebookPageLink))
            {
                ShowFacebookPage(true);
            }
            else
            {
                atlas.InGameBrowser.IGBOpenURL(GetLoopConfig().facebookPageLink, true);
            }
        }
		
		#endregion
		
		#region InGameProfiling

        /// <summary>
        /// Exposes the last status published by IGPUpdate, not the latest one reported by native
        /// code, which waits in newMoreFreeGamesStatus.
        /// </summary>
        public MoreFreeGamesStatus IGPStatus
        {
            get { return moreFreeGamesStatus; }
        }

        /// <summary>
        /// Both the published and the pending status start as NOT_AVAILABLE, so IGPUpdate raises
        /// nothing until native code reports a different value.
        /// </summary>
        public void Start_IGP()
        {
            moreFreeGamesStatus = MoreFreeGamesStatus.NOT_AVAILABLE;
            newMoreFreeGamesStatus = MoreFreeGamesStatus.NOT_AVAILABLE;
        }

        public void IGPUpdate()
        {
            // Status changes are published only when the pending value differs from the published
            // one. Repeated identical reports produce a single handler call, made on whatever
            // thread calls IGPUpdate.
            if (moreFreeGamesStatus != newMoreFreeGamesStatus)
            {
                moreFreeGamesStatus = newMoreFreeGamesStatus;
                if (moreFreeGamesStatusHandler != null)
                {
                    moreFreeGamesStatusHandler(moreFreeGamesStatus);
                }
            }
        }

        public void ShowIGP()
        {
            Utility.Log("[GartaNix.IGP] ShowIGP");
            // The panel is launched for any status other than NOT_AVAILABLE, based on the
            // published status, so a change reported since the last IGPUpdate is not yet seen
            // here.
            if (moreFreeGamesStatus != MoreFreeGamesStatus.NOT_AVAILABLE) {
                atlas.IGP.LaunchIGP();
            }
        }

        [LoopDummyMethodInfo(DummyArgs = "Action<MoreFreeGamesStatus> callback")]
        public void RegisterMoreFreeGamesStatusCallback(System.Action<LoopWrapper.MoreFreeGamesStatus> callback) {
            // Assignment replaces any earlier listener, so only one status handler is kept. The
            // leaderboard callbacks below are added with += instead.
            moreFreeGamesStatusHandler = callback;
        }

        [AOT.MonoPInvokeCallback(typeof(atlas.IGP.CallbackDelegate_IGPMoreFreeGamesStatusChanged))]
        public static void OnIGPFreeGamesStatusChanged(atlas.IGP.MoreFreeGamesStatus status) {
            Utility.Log("[GartaNix.IGP] OnIGPFreeGamesStatusChanged() status:" + status.ToString());
            // The native enum is cast to the wrapper's enum by underlying value, so both enums
            // must keep matching numeric values. Only the pending field is written, and IGPUpdate
            // publishes it.
            Singleton<LoopWrapper>.Instance.newMoreFreeGamesStatus = (LoopWrapper.MoreFreeGamesStatus)status;
        }
		
		#endregion
		
        #region Leaderboard
		
		[LoopDummyMethodInfo(IsHidden = true)]
        public void RegisterGetLeaderboardCallback(GetLeaderboardCallback callback) {
            Utility.Log("[GartaNix.LeaderboardHelper] RegisterGetLeaderboardCallback");
            // Handlers are combined into a multicast delegate, so registering the same callback
            // twice makes it run twice until it is removed twice.
            m_getLeaderboardCallbackHandler += callback;
        }
        
        [LoopDummyMethodInfo(IsHidden = true)]
        public void UnRegisterGetLeaderboardCallback(GetLeaderboardCallback callback) {
            Utility.Log("[GartaNix.LeaderboardHelper] RegisterGetLeaderboardCallback");
            // Removes one registration of the callback. Removing a callback that is not registered
            // leaves the delegate unchanged.
            m_getLeaderboardCallbackHandler -= callback;
        }

        public string LeaderboardName
        {
            set
            {
                // A null or empty name becomes "DefaultLeaderboard".
                if (String.IsNullOrEmpty(value))
                {
                    mLeaderboardName = "DefaultLeaderboard";
                } else if (value.Length > 63) {
                    // Names longer than 63 characters are cut to their first 63. For example, a
                    // 70-character name keeps characters 0 to 62.
                    mLeaderboardName = value.Substring(0, 63);
                } else {
                    mLeaderboardName = value;
                }
                Utility.Log("[GartaNix.LeaderboardHelper] Leaderboard name: " + mLeaderboardName);
            }
        }

        public string DisplayName
        {
            get
            {
                // Reads Username from the singleton instance rather than from this, so it always
                // reflects the shared wrapper.
                return Singleton<LoopWrapper>.Instance.Username;
            }
        }
		
        public bool IsAscendent
        {
            set { mIsAscendent = value; Utility.Log("[GartaNix.LeaderboardHelper] Sort: " + (mIsAscendent?"Ascendent":"Descendent")); }
        }

        public LBREPLACE_SCORE_IF ReplaceScoreIf
        {
            set
            {
                // The enum is turned into the strings "lower" or "higher". Any other value stores
                // an empty string.
                if (value == LBREPLACE_SCORE_IF.LOWER)
                {
                    mReplaceScoreIf = "lower";
                }
                else if (value == LBREPLACE_SCORE_IF.HIGHER)
                {
                    mReplaceScoreIf = "higher";
                }
                else
                {
                    mReplaceScoreIf = String.Empty;
                }
                Utility.Log("[GartaNix.LeaderboardHelper] Replace score if [" + mReplaceScoreIf + "]");
            }
        }

        public DateTime ExpirationDate
        {
            set
            {
                // Date fields are joined without zero padding, and hour, minute and second are
                // separated by hyphens, followed by "z". For example, month 3 and minute 5 appear
                // as "3" and "5". The DateTime is not converted to UTC, so its fields are used as
                // given.
                mExpirationDate = value.Year + "-" + value.Month + "-" + value.Day + " "
                + value.Hour + "-" + value.Minute + "-" + value.Second + "z";
                Utility.Log("[GartaNix.LeaderboardHelper] Expiration date: " + mExpirationDate);
            }
        }

        public TimeSpan ExpirationDuration
        {
            set
            {
                // The duration is stored as its total seconds in text form. For example, 90
                // minutes gives 5400 seconds, and fractional seconds are kept.
                mExpirationDuration = value.TotalSeconds.ToString();
                Utility.Log("[GartaNix.LeaderboardHelper] Expiration duration " + mExpirationDuration);
            }
        }

        private void SetupLeaderboard()
        {
            // The defaults are a leaderboard named "high_score", sorted descending, where a new
            // score replaces the stored one when it is higher.
            LeaderboardName = "high_score";
            IsAscendent = false;
            ReplaceScoreIf = LBREPLACE_SCORE_IF.HIGHER;
        }

        private void Start_LB()
        {
            Utility.Log("[GartaNix.LeaderboardHelper] Awake");
            SetupLeaderboard();
            // The four native leaderboard callbacks are kept in a static array, which keeps the
            // delegates referenced for the life of the type. Index 0 is top, 1 is around-me, 2 is
            // friends and 3 is location.
            s_leaderboardCallbackPtr = new atlas.Gaia.CallbackDelegate_GetLeaderboard[4];
            s_leaderboardCallbackPtr[0] = OnGetTopLeaderboard;
            s_leaderboardCallbackPtr[1] = OnGetAroundMeLeaderboard;
            s_leaderboardCallbackPtr[2] = OnGetFriendsLeaderboard;
            s_leaderboardCallbackPtr[3] = OnGetLocationLeaderboard;
        }

        [LoopDummyMethodInfo(DummyArgs = "float score")]
        public void PostScoreToLeaderboard(float score)
        {
            Utility.Log("[GartaNix.LeaderboardHelper] PostScoreToLeaderboard() score:" + score);
            // The score is stored in BestScore first, and the value read back from BestScore is
            // what gets posted, so any logic in that property decides the submitted score.
            BestScore = score;
            PostLeaderboardEntry(BestScore);
        }
		#endregion
    }
}
