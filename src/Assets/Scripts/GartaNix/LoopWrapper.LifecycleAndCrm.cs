/*
 * Routes platform callbacks for ads, connectivity and CRM into queues and flags, and drains them
 * from a single Update pass; it also runs startup and application lifecycle for the LoopWrapper
 * singleton. Start loads per-device GameConfig assets and overlays values decrypted from a
 * streaming-assets file onto the Android config. It then registers native callbacks and calls each
 * subsystem's Start_* helper. Most callbacks only enqueue events or set flags, so handlers and
 * reward callbacks later run from Update. Bridge initialisation and the connectivity poll both use
 * the same federation HTTP check on timers, and both record the offset between local time and the
 * response time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AOT;
using atlas;

namespace GartaNix
{
    public partial class LoopWrapper : Singleton<LoopWrapper>, AdsManager.IAdsListener
    {
        /// <summary>
        /// Read once when the type initialises. If the environment variable is unset, the built-in
        /// default is used, and every federation check in this class targets this value.
        /// </summary>
        private static readonly string FEDERATION_CHECK_URL = Environment.GetEnvironmentVariable("FEDERATION_CHECK_URL") ?? "https://federation.example";

        #region AdsListener

        /// <summary>
        /// Logs the call and queues an AdsSendTracking event so it is drained with the other ad
        /// events in AdsUpdate. eventId and jsonString are only logged, not stored in the event.
        /// </summary>
        public void OnAdSendTraking(uint eventId, String jsonString)
        {
            Utility.Log ("[GartaNix.AdsHelper] OnAdSendTraking eventId:" + eventId.ToString() + " jsonString:" + jsonString);
            responseData.Enqueue (new AdsEvent(EAdsEventType.AdsSendTracking, false, String.Empty));
        }

        /// <summary>
        /// Queues the requested orientation instead of applying it. The OrientationLock case of
        /// _AdsEventCallbackUpdate applies it later, from AdsUpdate.
        /// </summary>
        [LoopDummyMethodInfo(DummyArgs = "OnlineLibsOrientationHelper.Orientation orientationValue")]
        public void OnAdOrientationLock (OnlineLibsOrientationHelper.Orientation orientationValue)
        {
            Utility.Log ("[GartaNix.AdsHelper] OnAdOrientaionLock orientationValue:" + orientationValue.ToString ());
            responseData.Enqueue (new AdsOrientationEvent(orientationValue));
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Hands out rewards in arrival order, one per call, and returns null once the queue is
        /// empty. Rewards land here when an incentivized reward event arrives with no reward
        /// callback to receive it, or through AddPendingReward.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "return null;")]
        public RewardInfo GetPendingReward()
        {
            if (mPendingRewardQueue.Count > 0)
                return mPendingRewardQueue.Dequeue ();
            return null;
        }

        /// <summary>
        /// Queues a reward for a later GetPendingReward call. Name and amount are not checked, so
        /// repeated calls queue separate entries even for the same reward.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "Debug.Log(\"[LoopWrapper.AdsHelper] Add pending reward : \" + rewardName + \"x\" + amount);")]
        public void AddPendingReward(string rewardName, int amount)
        {
            mPendingRewardQueue.Enqueue (new RewardInfo (rewardName, amount));
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Drains every queued ad event in one frame, in arrival order. Entries that are not an
        /// AdsEvent become null through the cast and are then ignored by _AdsEventCallbackUpdate.
        /// The finish countdown uses Time.deltaTime, not the dtSec passed to Update.
        /// </summary>
        private void AdsUpdate ()
        {
            while (responseData.Count > 0) {
                BaseCallback data = responseData.Dequeue ();
                _AdsEventCallbackUpdate(data as AdsEvent);
            }

            //Countdown for Ads Finish
            if (adsFinishedCountdownTime > 0.0f) {
                // The countdown can overshoot below zero. For example, 0.01 with a 0.016 frame
                // ends at -0.006, which IsAdsFinishCountDownTimeDone still treats as done.
                adsFinishedCountdownTime -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Dispatches one ad event to the matching handler delegate or request callback, and
        /// ignores null events. Incentivized (Iv) events act on mCurrentRequest, which IvError and
        /// IvFinish clear through OnIvAdsRequestDone. Loaded, View or Request events that arrive
        /// after that find no request and do nothing.
        /// </summary>
        void _AdsEventCallbackUpdate (AdsEvent eventData)
        {
            if (eventData == null) {
                return;
            }

            switch (eventData.eventName) {

                case EAdsEventType.PauseMusic:
                    if (pauseUserMusicHandlers != null) {
                        pauseUserMusicHandlers ();
                    }
                    break;

                case EAdsEventType.ResumeMusic:
                if (resumeUserMusicHandlers != null) {
                        resumeUserMusicHandlers ();
                    }
                    break;

                // Both show events set isAdsOnScreen before the handlers run, so a handler that
                // reads it sees true.
                case EAdsEventType.AdsFullScreenShow:
                case EAdsEventType.AdsMRAIDShow:
                isAdsOnScreen = true;
                if (fullscreenAdOnScreenHandlers != null) {
                        fullscreenAdOnScreenHandlers ();
                    }
                    break;

                // Both hide events clear isAdsOnScreen first and pass is3rdPartyAds through to the
                // finish handlers.
                case EAdsEventType.AdsFullScreenHide:
                case EAdsEventType.AdsMRAIDHide:
                isAdsOnScreen = false;
                if (fullscreenAdFinishHandlers != null) {
                        fullscreenAdFinishHandlers (eventData.is3rdPartyAds);
                    }
                    break;

                // Availability is reduced to a bool: only AvailabilityStatus.AVAILABLE maps to
                // true, and any other status maps to false. An event of this type that is not an
                // AdsIvAvailableEvent is ignored.
                case EAdsEventType.IvAvailable:
                var ivAvailableData = eventData as AdsIvAvailableEvent;
                if (ivAvailableData != null) {
                        if (ivAdsAvailableHandlers != null) {
                            ivAdsAvailableHandlers (ivAvailableData.Location, 
                                                   (ivAvailableData.Status == AdsManager.AvailabilityStatus.AVAILABLE) ? true : false);
                        }
                    }
                    break;

                // The error callback runs before the request is cleared, so it can still read the
                // request's state. Afterwards mCurrentRequest is null.
                case EAdsEventType.IvError:
                if (mCurrentRequest != null && mCurrentRequest.onAdError != null) {
                        mCurrentRequest.onAdError ();
                    }
                    OnIvAdsRequestDone ();
                    break;

                // onAdFinished receives waitingForDelivery, which tells the caller whether a
                // delivery result is still to come.
                case EAdsEventType.IvFinish:
                if (mCurrentRequest != null && mCurrentRequest.onAdFinished != null) {
                        // Waits until is reward success or not
                        mCurrentRequest.onAdFinished (mCurrentRequest.waitingForDelivery);
                    }
                    // The pointcut name and reward callback are copied into mWaitingDeliveryCheck
                    // because OnIvAdsRequestDone clears mCurrentRequest at the end of this case,
                    // and the later IvRewardDeliveryCheck event needs them. A newer IvFinish
                    // replaces any earlier check still waiting.
                    if (mCurrentRequest != null && mCurrentRequest.waitingForDelivery) {
                        mWaitingDeliveryCheck = new AdsIvWaitingDeliveryCheck (mCurrentRequest.pointcutName); // Waits until is reward success or not
                        mWaitingDeliveryCheck.onIncentivizedAdReward = mCurrentRequest.onIncentivizedAdReward;
                    }
                    OnIvAdsRequestDone ();
                    break;

                case EAdsEventType.IvLoaded:
                if (mCurrentRequest != null && mCurrentRequest.onAdLoaded != null) {
                        mCurrentRequest.onAdLoaded ();
                    }
                    break;

                case EAdsEventType.IvView:
                if (mCurrentRequest != null && mCurrentRequest.onAdView != null) {
                        mCurrentRequest.onAdView ();
                    }
                    break;

                case EAdsEventType.IvRequest:
                if (mCurrentRequest != null && mCurrentRequest.onAdRequest != null) {
                        mCurrentRequest.onAdRequest ();
                    }
                    break;

                // The saved callback gets the success flag, the reward and the finished request's
                // pointcut name. With no check or no callback, the reward goes to
                // mPendingRewardQueue whatever IsSuccess says. The check is cleared either way, so
                // each check handles at most one event.
                case EAdsEventType.IvRewardDeliveryCheck:
                var ivRewardDeliveryCheckData = eventData as AdsIvRewardEvent;
                if (mWaitingDeliveryCheck != null && mWaitingDeliveryCheck.onIncentivizedAdReward != null) {
                        mWaitingDeliveryCheck.onIncentivizedAdReward (ivRewardDeliveryCheckData.IsSuccess, 
                                                                     ivRewardDeliveryCheckData.RewardName, 
                                                                     ivRewardDeliveryCheckData.RewardAmount, 
                                                                     mWaitingDeliveryCheck.pointcutName);
                    } else {
                        mPendingRewardQueue.Enqueue (new RewardInfo (ivRewardDeliveryCheckData.RewardName, ivRewardDeliveryCheckData.RewardAmount));
                    }
                    mWaitingDeliveryCheck = null;
                    break;

                // Same routing as the delivery check, but against the request still in progress.
                // With no request or no callback, the reward is queued for GetPendingReward.
                case EAdsEventType.IvReward:
                var ivRewardData = eventData as AdsIvRewardEvent;
                if (mCurrentRequest != null && mCurrentRequest.onIncentivizedAdReward != null) {
                        mCurrentRequest.onIncentivizedAdReward (ivRewardData.IsSuccess, ivRewardData.RewardName, ivRewardData.RewardAmount, mCurrentRequest.pointcutName);
                    } else {
                        mPendingRewardQueue.Enqueue (new RewardInfo (ivRewardData.RewardName, ivRewardData.RewardAmount));
                    }
                    break;

                // Interstitial error and finish events pass only the ad location to their
                // handlers.
                case EAdsEventType.InterstitialError:
                if (onAdInterstitialErrorHandlers != null) {
                        onAdInterstitialErrorHandlers (eventData.Location);
                    }
                    break;

                case EAdsEventType.InterstitialFinished:
                if (onAdInterstitialFinishedHandlers != null) {
                        onAdInterstitialFinishedHandlers (eventData.Location);
                    }
                    break;

                // The orientation helper is created on first use and reused after that.
                case EAdsEventType.OrientationLock:
                var orientationData = eventData as AdsOrientationEvent;
                if (m_orientationHelper == null) {
                        m_orientationHelper = new OnlineLibsOrientationHelper ();
                    }
                    m_orientationHelper.LockOrientation (orientationData.orientation);
                    break;
            
            }
        }

        /// <summary>
        /// Ends the current incentivized request. After this, later Iv events either fall back to
        /// pending-reward queuing or do nothing.
        /// </summary>
        void OnIvAdsRequestDone ()
        {
            Utility.Log ("[GartaNix.AdsHelper] OnIvAdsRequestDone!");
            mCurrentRequest = null;
        }

        /// <summary>
        /// True when the countdown is zero or below. For example, at 0.5 it returns false, and once
        /// frames bring it to -0.01 it returns true.
        /// </summary>
        public bool IsAdsFinishCountDownTimeDone()
        {
            return !(adsFinishedCountdownTime > 0.0f);
        }


        #region AYCE Data
        /// <summary>
        /// Loads fileName from StreamingAssets through WWW and spins in the empty loop until the
        /// request completes, so the caller gets the result synchronously. On success,
        /// DecryptAYCEText decrypts the text and parses it into ayceData. On a request error
        /// nothing is parsed and string.Empty is returned.
        /// </summary>
        private string ReadAYCEFileAndDecrypt(string fileName)
        {
            Utility.Log("[LoopWrapper.AYCE] fileName = " + fileName);
            string url = Application.streamingAssetsPath + "/" + fileName;
            string uri = url;
            WWW www = new WWW(uri);
            while (!www.isDone)
            {
            }

            if (string.IsNullOrEmpty(www.error))
            {
                Utility.Log("[LoopWrapper.AYCE] DecodeAYCEText www.text = " + www.text);
                return DecryptAYCEText(www.text);
            }
            else
            {
                Utility.Log("[LoopWrapper.AYCE] Decode www.error = " + www.error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Decrypts base64 text with AES in ECB mode with PKCS7 padding, then parses the plaintext
        /// into ayceData. The key is derived from AYCE_KEY rather than used directly. A decryption
        /// failure logs and returns string.Empty without touching ayceData. FromBase64String runs
        /// outside the try, so text that is not valid base64 throws to the caller.
        /// </summary>
        private string DecryptAYCEText(string value)
        {
            string aesText = value;

            byte[] aesTextAfterDecode = System.Convert.FromBase64String(aesText);
            
            System.Security.Cryptography.HashAlgorithm sha = new System.Security.Cryptography.SHA256CryptoServiceProvider();          
            
            // SHA-256 of the UTF-8 key gives 32 bytes, which BitConverter renders as
            // dash-separated uppercase hex pairs such as 3F-A0-.... Removing the dashes and
            // lowercasing gives 64 hex characters such as 3fa0.... The first 16 characters are
            // taken and their UTF-8 bytes used, so the key is 16 bytes of hex text (AES-128), not
            // the raw hash bytes.
            byte[] shaResultData = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(AYCE_KEY));

            string h256 = BitConverter.ToString(shaResultData);
            string AesKey = h256.Replace("-", string.Empty);
            AesKey = AesKey.ToLower();

            AesKey = AesKey.Substring(0, 16);

            byte[] AesKeyByte = System.Text.Encoding.UTF8.GetBytes(AesKey);
            string AesString = null;

            // RijndaelManaged with its default 128-bit block size behaves as AES. ECB takes no IV,
            // which is why CreateDecryptor is given null for it.
            System.Security.Cryptography.RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
            rDel.Key = AesKeyByte;
            rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateDecryptor(rDel.Key, null);
            try            
            {
                byte[] resultAesByte = cTransform.TransformFinalBlock(aesTextAfterDecode, 0, aesTextAfterDecode.Length);
                AesString = System.Text.Encoding.UTF8.GetString(resultAesByte);
            }
            catch
            {
                Utility.Log("[LoopWrapper.AYCE] AES Decrypt error!");
                return string.Empty;
            }

            // Parsing runs only after a successful decryption, so a failed one leaves earlier
            // ayceData in place.
            ConvertTextToAYCEData(AesString);
            Utility.Log("[LoopWrapper.AYCE] AES result = " + AesString);
            
            return AesString;
        }

        /// <summary>
        /// Parses key: value lines into a fresh AYCE_Data, replacing any earlier one. Lines are
        /// split on newline and carriage returns are removed, so CRLF text works. Each line is
        /// split on colon-space and used only when that gives exactly two parts. For example, name:
        /// value gives two parts, while a line with no separator, or a value that itself contains
        /// colon-space, is skipped. Known keys set isUseAYCE, unknown keys are ignored, and a
        /// repeated key keeps its last value.
        /// </summary>
        private void ConvertTextToAYCEData(string input)
        {
            ayceData = new AYCE_Data();
            string[] oneLineDatas = input.Split('\n');
            for (int i = 0; i < oneLineDatas.Length; i++)
            {
                oneLineDatas[i] = oneLineDatas[i].Replace("\r", string.Empty);
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(": ");
                string[] values = regex.Split(oneLineDatas[i]);

                if (values.Length == 2)
                {                    
                    switch (values[0])
                    {
                        case AYCE_IGP_CODE:
                            ayceData.igp_code = values[1];
                            isUseAYCE = true;
                            break;
                        case AYCE_VERSION:
                            ayceData.version = values[1];
                            isUseAYCE = true;
                            break;
                        case AYCE_PID:
                            ayceData.pid = values[1];
                            isUseAYCE = true;
                            break;
                        case AYCE_GGI:
                            ayceData.ggi = values[1];
                            isUseAYCE = true;
                            break;
                        case AYCE_GAME_CLIENT_ID:
                            ayceData.client_id = values[1];
                            isUseAYCE = true;
                            break;
                        case AYCE_GAME_OPERATOR:
                            ayceData.game_operator = values[1];
                            isUseAYCE = true;
                            break;
                        case FACEBOOK_PAGE:
                            ayceData.facebook_page = values[1];
                            isUseAYCE = true;
                            break;
                        case DRM_TYPE:
                            ayceData.drm_type = values[1];
                            isUseAYCE = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each non-empty parsed value onto Bridge.androidConfig and leaves fields with
        /// empty parsed values unchanged. Nothing happens unless isUseAYCE is set, which parsing
        /// does on any known key. drm_type is not copied here; only IsIxtarexShop reads it.
        /// Bridge.androidConfig must already be loaded, which Start does before calling this.
        /// </summary>
        private void UpdateAYCEDataToLoopSettings()
        {
            if (isUseAYCE)
            {
                Utility.Log("[LoopWrapper.AYCE] UpdateAYCEDataToLoopSettings");
                if (!string.IsNullOrEmpty(ayceData.igp_code))
                {
                    Bridge.androidConfig.igp_code = ayceData.igp_code;
                    Utility.Log("[LoopWrapper.AYCE] new igp_code = " + ayceData.igp_code);
                }

                if (!string.IsNullOrEmpty(ayceData.version))
                {
                    Bridge.androidConfig.version = ayceData.version;
                    Utility.Log("[LoopWrapper.AYCE] new version = " + ayceData.version);
                }

                if (!string.IsNullOrEmpty(ayceData.pid))
                {
                    Bridge.androidConfig.pid = ayceData.pid;
                    Utility.Log("[LoopWrapper.AYCE] new pid = " + ayceData.pid);
                }

                if (!string.IsNullOrEmpty(ayceData.ggi))
                {
                    Bridge.androidConfig.ggi = ayceData.ggi;
                    Utility.Log("[LoopWrapper.AYCE] new ggi = " + ayceData.ggi);
                }

                if (!string.IsNullOrEmpty(ayceData.client_id))
                {
                    Bridge.androidConfig.client_id = ayceData.client_id;
                    Utility.Log("[LoopWrapper.AYCE] new client_id = " + ayceData.client_id);
                }

                if (!string.IsNullOrEmpty(ayceData.game_operator))
                {
                    Bridge.androidConfig.game_operator = ayceData.game_operator;
                    Utility.Log("[LoopWrapper.AYCE] new game_operator = " + ayceData.game_operator);
                }
                if (!string.IsNullOrEmpty(ayceData.facebook_page))
                {
                    Bridge.androidConfig.facebookPageLink = ayceData.facebook_page;
                    Utility.Log("[LoopWrapper.AYCE] new facebook_page = " + ayceData.facebook_page);
                }
            }
        }

        /// <summary>
        /// True only when the parsed drm_type is exactly the string 1. An empty value, or any other
        /// string such as one with surrounding spaces, gives false.
        /// </summary>
        public bool IsIxtarexShop()
        {
            return !string.IsNullOrEmpty(ayceData.drm_type) && ayceData.drm_type.Equals("1");
        }

        #endregion

        #endregion

        #region Connectivity

        /// <summary>
        /// Set false at connectivity start and by ForceUpdateInternetStatus, and updated by
        /// OnInternetStatusChanged. The setter is private, so only these paths change it.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "return true;")]
        public bool IsOnline
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs one federation check with a 10-second timeout and reports the result to action.
        /// Unlike the timed check, it changes neither IsOnline, internetStatus nor
        /// offsetServerTime. With a null action the response is ignored.
        /// </summary>
        [LoopDummyMethodInfo(DummyArgs = "System.Action<bool, DateTime> action")]
        public void CheckInternetStatus (Action<bool, DateTime> action = null)
        {
            CheckForFederationResponse (action, 10);
        }

        /// <summary>
        /// Starts offline, registers the internet and library-init callbacks, then creates the
        /// repeating check timer. A non-null timer is what enables the timed checks and the
        /// re-check on resume.
        /// </summary>
        private void Start_Connectivity ()
        {
            IsOnline = false;
            InternetStatusCallback internetHandler = new InternetStatusCallback (OnInternetStatusChanged);
            RegisterInternetStatusCallback (internetHandler);
            
            InitLibsStatusCallback initLibsHandler = new InitLibsStatusCallback (LibsStatusCallback);
            RegisterInitLibsStatusCallback (initLibsHandler);

            s_checkInternetStatusTimer = new Timer (CHECK_INTERNET_INTERVAL_SEC, true);
        }

        /// <summary>
        /// IsOnline is true only for CONNECTED. Any other status, including CONNECTING, reads as
        /// offline.
        /// </summary>
        private void OnInternetStatusChanged (INTERNET_STATUS status)
        {
            Utility.Log ("[GartaNix.ConnectivityHelper] " + (status == INTERNET_STATUS.CONNECTED ? "Internet Connected" : "Internet Disconnected"));
            IsOnline = (status == INTERNET_STATUS.CONNECTED);
        }

        /// <summary>
        /// Only records the status and raises a flag; ConnectivityUpdate invokes
        /// m_connectToFedHandler later, inside the update loop. A status of 0 also registers online
        /// push notifications right away.
        /// </summary>
        private void LibsStatusCallback (int status)
        {
            Utility.Log ("[GartaNix.ConnectivityHelper] InitLibsStatusCallback status = " + status);
            s_connectToFedStatus = status;
            s_isNeedCallConnectToFedCallback = true;
            //0 success
            if (status == 0) {
                RegisterOnlinePN ();
            }
        }

        /// <summary>
        /// The flag is cleared after use, so if the handler is null the status is dropped rather
        /// than kept. If two callbacks arrive between frames, only the last status is delivered,
        /// because the field is overwritten.
        /// </summary>
        private void ConnectivityUpdate (float dtSec)
        {
            UpdateCheckInternetStatus (dtSec);

            if (s_isNeedCallConnectToFedCallback) {
                if (m_connectToFedHandler != null) {
                    m_connectToFedHandler (s_connectToFedStatus);
                }
                s_isNeedCallConnectToFedCallback = false;
            }
        }

        /// <summary>
        /// Re-checks connectivity only on resume (pauseStatus false), and only once
        /// Start_Connectivity has created the timer.
        /// </summary>
        private void OnApplicationPause_Connectivity (bool pauseStatus)
        {
            if (s_checkInternetStatusTimer == null)
                return;
            
            if (!pauseStatus) {
                ForceUpdateInternetStatus ();
            }
        }

        /// <summary>
        /// Marks the app offline and connecting, then forces the timer done so the next
        /// UpdateCheckInternetStatus sends a check at once. Because CONNECTING differs from both
        /// possible results, that check always notifies internetStatusHandler. Requires
        /// Start_Connectivity to have created the timer.
        /// </summary>
        public void ForceUpdateInternetStatus ()
        {
            Utility.Log ("[LoopWrapper.Connectivity] ForceUpdateInternetStatus");
            IsOnline = false;
            internetStatus = INTERNET_STATUS.CONNECTING;
            s_checkInternetStatusTimer.ForceDone ();
        }

        /// <summary>
        /// Each time the repeating timer completes, it is reset and one federation check is sent
        /// with a 10-second timeout. The reset happens when the request is sent, not when the reply
        /// arrives, so the interval runs from send to send.
        /// </summary>
        private void UpdateCheckInternetStatus (float dtSec)
        {
            if (s_checkInternetStatusTimer == null)
                return;
            
            s_checkInternetStatusTimer.Update (dtSec);
            if (s_checkInternetStatusTimer.JustDone ()) {
                s_checkInternetStatusTimer.Reset ();
                // offsetServerTime is local now minus the response's receiveTime; a local 12:00:05
                // against a receive time of 12:00:00 gives +5 seconds. internetStatusHandler fires
                // only on a change, so CONNECTED followed by CONNECTED leaves it silent.
                CheckForFederationResponse (delegate (bool isConnected, DateTime time) {
                    if (isConnected) {
                        //Just Set time offset at connected
                        offsetServerTime = DateTime.Now - time;
                        if (internetStatus != INTERNET_STATUS.CONNECTED) {
                            internetStatus = INTERNET_STATUS.CONNECTED;
                            if (internetStatusHandler != null) {
                                internetStatusHandler (internetStatus);
                            } else {
                                Utility.Log ("[GartaNix.LoopWrapper] internetStatusHandler == NULL");
                            }
                        }
                    } else {
                        if (internetStatus != INTERNET_STATUS.DISCONNECTED) {
                            internetStatus = INTERNET_STATUS.DISCONNECTED; 	
                            if (internetStatusHandler != null) {
                                internetStatusHandler (internetStatus);
                            } else {
                                Utility.Log ("[GartaNix.LoopWrapper] internetStatusHandler == NULL");
                            }
                        }
                    }
                }, 10);
            }
        }

        #endregion

        #region CRM
        
        /// <summary>
        /// Becomes true only through OnConfigRefreshed; nothing here sets it back to false.
        /// </summary>
        public bool IsCRMInitialized {
            get {
                return m_isCRMInitialized;
            }
        }

        /// <summary>
        /// Built from the loaded pointcut names on first read and cached after that. It needs
        /// LoadPointcutsFile to have run, and later changes to m_pointcutsData are not reflected.
        /// Each read logs the count.
        /// </summary>
        [LoopDummyMethodInfo(DummyReturnType = "List<string>")]
        public List<string> PointcutStringList
        {
            get
            {            
                if (m_pointcutStringList == null)
                {
                    m_pointcutStringList = new List<string>();
                    foreach (PointcutData pointcut in m_pointcutsData.Pointcuts)
                    {
                        m_pointcutStringList.Add(pointcut.Name.ToString());
                    }
                }
                Utility.Log("[GartaNix.CRMHelper] PointcutStringList Count:" + m_pointcutStringList.Count);
                return m_pointcutStringList;
            }
        }

        /// <summary>
        /// OnTriggerAction and CRMUpdate both use this queue, so Start_CRM has to run before either
        /// of them. The pointcut file is loaded synchronously here, and the refresh flag stays
        /// false until OnConfigRefreshed.
        /// </summary>
        private void Start_CRM ()
        {
            m_CRMEventQueue = new Queue<CRMEvent>();
            LoadPointcutsFile();
            s_isConfigRefreshed = false;
        }

        /// <summary>
        /// Looks the name up among the loaded pointcuts with an exact, case-sensitive match and
        /// triggers only the first match, using its configured location and params. Unknown names,
        /// and calls made before the file is loaded, only log.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "Debug.Log(\" [LoopWrapperDummy] TriggerPointcut: \" + PointcutName);")]
        public void TriggerPointcut (string PointcutName)
        {
            if (m_isLoadedPointcuts)
            {
                for (int i = 0; i < m_pointcutsData.Pointcuts.Length; i++)
                {
                    if (PointcutName == m_pointcutsData.Pointcuts[i].Name)
                    {
                        PointcutParams[] pointcutParams = m_pointcutsData.Pointcuts[i].Params;
                        TriggerPointcut(m_pointcutsData.Pointcuts[i].Location, pointcutParams);
                        return;
                    }
                }
                Utility.Log("[GartaNix.CRMHelper] Location " + PointcutName + " is not found");
            }
            else
            {
                Utility.Log("[GartaNix.CRMHelper] The config file is not loaded yet");
            }
        }

        /// <summary>
        /// Packs up to three params into fixed name and value slots. Entries past the third are
        /// ignored, and missing or empty entries become string.Empty. For example, two params fill
        /// slots 0 and 1 and leave slot 2 empty, while five params use only the first three.
        /// </summary>
        [LoopDummyMethodInfo(DummyArgs = "string location, PointcutParams[] pointcutsParams")]
        public void TriggerPointcut (string location, PointcutParams[] pointcutsParams)
        {
            string[] paramNames = new string[3] { string.Empty, string.Empty, string.Empty };
            string[] paramValues = new string[3] { string.Empty, string.Empty, string.Empty };

            int pointcutParamsNum = 0;
            if (pointcutsParams != null)
            {
                pointcutParamsNum = pointcutsParams.Length;
                for (int i = 0; i < Math.Min(pointcutParamsNum, 3); i++)
                {
                    if (!string.IsNullOrEmpty(pointcutsParams[i].ParamName))
                    {
                        paramNames[i] = pointcutsParams[i].ParamName;
                    }

                    if (!string.IsNullOrEmpty(pointcutsParams[i].ParamValue))
                    {
                        paramValues[i] = pointcutsParams[i].ParamValue;
                    }

                    Utility.Log("[GartaNix.CRMHelper] Param [" + paramNames[i] + "," + paramValues[i] + "]");
                }
            }
            else
            {
                Utility.Log("[GartaNix.CRMHelper] pointcutsParams is null");
            }

            TriggerPointcut(location, paramNames[0], paramValues[0], paramNames[1], paramValues[1], paramNames[2], paramValues[2]);
        }

        /// <summary>
        /// Passes the three name/value pairs straight to the native CRM call, with no lookup or
        /// validation here.
        /// </summary>
        public void TriggerPointcut (string location, string param1Name, string param1Value, 
                                                      string param2Name, string param2Value, string param3Name, string param3Value)
        {
            Utility.Log("[GartaNix.CRMHelper] TriggerPointcut() " + location);
            CRM.CrmTriggerPointcut(location, param1Name, param1Value, param2Name, param2Value, param3Name, param3Value);
        }

        /// <summary>
        /// Static and marked MonoPInvokeCallback so native code can call it under AOT compilation.
        /// It only queues the action for CRMUpdate and returns 0 to the native caller;
        /// _ProcessingTriggerAction handles jsondata later.
        /// </summary>
        [MonoPInvokeCallback(typeof(CRM.CallbackDelegate_TriggerPointcut))]
        public static int OnTriggerAction (CRMActionType actionType, bool result, string jsondata)
        {
            CRMEvent ev = new CRMEvent();
            ev.actionType = actionType;
            ev.result = result;
            ev.jsondata = jsondata;
            Singleton<LoopWrapper>.Instance.m_CRMEventQueue.Enqueue(ev);

            return 0;
        }

        /// <summary>
        /// False from Start_CRM, and after each accepted RefreshConfig request, until
        /// OnConfigRefreshed arrives.
        /// </summary>
        public bool IsConfigRefreshed ()
        {
            return s_isConfigRefreshed; 
        }

        /// <summary>
        /// Requests a refresh only once Gaia is initialised. Otherwise the call does nothing and
        /// the flag keeps its value.
        /// </summary>
        public void RefreshConfig ()
        {
            if (Singleton<LoopWrapper>.Instance.IsGaiaInit())
            {
                s_isConfigRefreshed = false;
                CRM.CrmRefreshConfigs();
            }
        }


        /// <summary>
        /// Native callback for a finished refresh. It sets the refreshed and CRM-initialised flags,
        /// then updates offline items and the game campaign config directly rather than through a
        /// queue.
        /// </summary>
        [MonoPInvokeCallback(typeof(CRM.CallbackDelegate_ConfigRefreshed))]
        public static void OnConfigRefreshed ()
        {
            Utility.Log("[GartaNix.CRMHelper] OnConfigRefreshed");
            Singleton<LoopWrapper>.Instance.s_isConfigRefreshed = true;
            Singleton<LoopWrapper>.Instance.m_isCRMInitialized = true;

            Singleton<LoopWrapper>.Instance.UpdateOfflineItems();
            Singleton<LoopWrapper>.Instance.GetGameCampaignConfig();
        }

        /// <summary>
        /// Reads the Pointcuts TextAsset from Resources and deserialises it with JsonUtility into a
        /// PointcutsList. TriggerPointcut by name relies on the m_isLoadedPointcuts flag set here.
        /// </summary>
        private void LoadPointcutsFile()
        {
            Utility.Log("[GartaNix.CRMHelper] LoadPointcutsFile...");
            TextAsset jsonFile = Resources.Load("GartaNix/Pointcuts") as TextAsset;
            Utility.Log("[GartaNix.CRMHelper] JsonString: " + jsonFile.ToString());
            m_pointcutsData = JsonUtility.FromJson<PointcutsList>(jsonFile.ToString());
            m_isLoadedPointcuts = true;
        }

        /// <summary>
        /// Handles at most one queued CRM action per frame, so three actions queued together take
        /// three Update calls.
        /// </summary>
        private void CRMUpdate()
        {
            if (m_CRMEventQueue.Count <= 0)
            {
                return;
            }
            var ev = m_CRMEventQueue.Dequeue();
            _ProcessingTriggerAction(ev);
        }

        /// <summary>
        /// The ad-related cases each forward the raw jsondata to the matching banner, interstitial,
        /// incentivized-availability or native-ad call on the singleton.
        /// </summary>
        private void _ProcessingTriggerAction(CRMEvent ev)
        {
            CRMActionType actionType = ev.actionType;
            string jsondata = ev.jsondata;

            Utility.Log("[GartaNix.CRMHelper] OnTriggerAction() actionType=" + actionType.ToString() + " jsondata=" + jsondata.ToString());

            switch (actionType)
            {
                case CRMActionType.CRM_ACTION_POPUP:
                    break;

                case CRMActionType.CRM_ACTION_GIFT:
                    break;

                case CRMActionType.CRM_ACTION_GIFT_SECURED:
                    //Not handled yet
                    break;

                case CRMActionType.CRM_ACTION_LAUNCH_URL:
                    break;

                case CRMActionType.CRM_ACTION_LAUNCH_STORE_ITEM:
                    //Not handled yet
                    break;

                case CRMActionType.CRM_ACTION_LOG:
                    //Not handled yet
                    break;

                case CRMActionType.CRM_ACTION_LOG_NAME:
                    //Not handled yet
                    break;

                case CRMActionType.CRM_ACTION_LOG_STATS:
                    //Not handled yet
                    break;

                case CRMActionType.CRM_ACTION_NOTIFICATION_ICON:
                    //Not handled yet
                    break;

                case CRMActionType.CRM_ACTION_GLADS_BANNER:
                    Singleton<LoopWrapper>.Instance.ShowBanner(jsondata);
                    break;

                case CRMActionType.CRM_ACTION_GLADS_INTERSTITIAL:
                    Singleton<LoopWrapper>.Instance.ShowInterstitial(jsondata);
                    break;

                case CRMActionType.CRM_ACTION_GLADS_INCENTIVIZED_VIDEO:
                    Singleton<LoopWrapper>.Instance.CheckIncentivesedAdsAvailable(jsondata);
                    break;

                case CRMActionType.CRM_ACTION_NATIVE_AD:
                    Singleton<LoopWrapper>.Instance.ShowNativeAds(jsondata);
                    break;

                case CRMActionType.CRM_LISTNER_INITIALIZE_CRM:
                    Utility.Log("[GartaNix.CRMHelper] crm callback initialize");
                    break;
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Matches the device model against two model identifiers, and logs the model on every
        /// read.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "return false;")]
        public bool IsIPhoneX
        {
            get
            {
                Utility.Log("[GartaNix.LoopWrapper] DeviceModel: " + SystemInfo.deviceModel);
                return SystemInfo.deviceModel.Contains("iPhone10,3") || SystemInfo.deviceModel.Contains("iPhone10,6");
            }
        }

        /// <summary>
        /// Registers native callbacks, loads the per-device GameConfig assets, overlays decrypted
        /// settings onto the Android config, starts the bridge and then each subsystem, and ends
        /// with one Update(0f) pass. The encrypted file is read after androidConfig is loaded
        /// because UpdateAYCEDataToLoopSettings writes into it.
        /// </summary>
        public void Start()
        {
            Utility.Log("[GartaNix.LoopWrapper] Start");
            Bridge.RegisterLogCallback(new Bridge.CallbackDelegate_Log(Log));

            CRM.CallbackDelegate_TriggerPointcut triggerPointcutCallback = new CRM.CallbackDelegate_TriggerPointcut(OnTriggerAction);
            CRM.RegisterTriggerPointcutCallback(triggerPointcutCallback);

            CRM.CallbackDelegate_ConfigRefreshed configRefreshedCallback = new CRM.CallbackDelegate_ConfigRefreshed(OnConfigRefreshed);
            CRM.RegisterCrmConfigRefreshedCallback(configRefreshedCallback);

            Gaia.CallbackDelegate_GaiaInit gaiaInitCallback = new Gaia.CallbackDelegate_GaiaInit(OnGaiaInit);
            Gaia.RegisterGaiaInitCallback(gaiaInitCallback);

            Bridge.CallbackDelegate_UserMusicStatusChanged userMusicCallback = new Bridge.CallbackDelegate_UserMusicStatusChanged(OnUserMusicStatusChanged);
            Bridge.RegisterUserMusicStatusChangedCallback(userMusicCallback);

            Gaia.CallbackDelegate_ListDatacenters listDatacentersCallback = new Gaia.CallbackDelegate_ListDatacenters(GaiaListDatacentersCallback);
            Gaia.RegisterGaiaListDatacentersCallback(listDatacentersCallback);

            Utility.Log("[GartaNix.LoopWrapper] Instantiate Bridge...");
            // Any device model containing iPhone gets the iPhone config. Every other device,
            // including non-iOS ones, gets the iPad config assigned to iOSConfig.
            if (SystemInfo.deviceModel.Contains("iPhone"))
            {
                Bridge.iOSConfig = Resources.Load<GameConfig>("GartaNix/iPhoneConfig");
            }
            else
            {
                Bridge.iOSConfig = Resources.Load<GameConfig>("GartaNix/iPadConfig");
            }
            Bridge.androidConfig = Resources.Load<GameConfig>("GartaNix/AndroidConfig");
            Bridge.win32Config = Resources.Load<GameConfig>("GartaNix/Win32Config");

            ReadAYCEFileAndDecrypt("content.bin");
            UpdateAYCEDataToLoopSettings();

            // Bridge initialisation is deferred: UpdateInitializeBridge retries every 5 seconds
            // until a federation check succeeds.
            s_bridgeInitialized = false;
            s_bridgeInitRetryTimer = new Timer(5f, true);
            Bridge.Start();

            // Start_CRM creates the queue used by OnTriggerAction, and Start_Connectivity creates
            // the timer that ForceUpdateInternetStatus needs.
            Start_LB();
            Start_CRM();
            Start_Ads();
            Start_Social();
            Start_Connectivity();
            Start_IAP();
            Start_PushNofication();
            Start_IGP();

            IGP.CallbackDelegate_IGPMoreFreeGamesStatusChanged freeGamesCallback = new IGP.CallbackDelegate_IGPMoreFreeGamesStatusChanged(OnIGPFreeGamesStatusChanged);
            IGP.RegisterIGPFreeGamesStatusChanged(freeGamesCallback);

            // Loop settings come from Bridge.s_config, and the push-notification switches are read
            // back from GetLoopConfig after they are applied.
            s_isSaveGameInit = true;
            SetLoopSetting(Bridge.s_config);
            EnableLocalPushNotification = GetLoopConfig().enableLocalPN;
            EnableOnlinePushNotification = GetLoopConfig().enableOnlinePN;

            // Runs one update with zero elapsed time, so queued work is processed at once while
            // every timer advances by nothing on this pass.
            Update(0f);
        }

        public void OnApplicationQuit()
        {
            Bridge.OnApplicationQuit();
        }

        /// <summary>
        /// On resume, connectivity is re-checked before the bridge is told, and the music handler
        /// is given the current user-music playing state.
        /// </summary>
        public void OnApplicationPause(bool pauseStatus)
        {
            Utility.Log("[GartaNix.LoopWrapper] OnApplicationPause pauseStatus = " + pauseStatus);
            OnApplicationPause_Connectivity(pauseStatus);
            Bridge.OnApplicationPause(pauseStatus);
            if (!pauseStatus && m_userMusicStatusHandler != null)
            {
                m_userMusicStatusHandler(Bridge.ATLAS_IsUserMusicIsPlaying());
            }
        }

        /// <summary>
        /// The bridge-init retry and the bridge tick run first, then each subsystem update. At most
        /// one user-music event and one bridge-initialised event are handled per call, so a backlog
        /// of either drains one per frame. Log flushing, HTTP and job scheduling advance last.
        /// </summary>
        [LoopDummyMethodInfo(DummyBody = "Utility.FlushLog();HTTPUtils.Update(dtSec);JobScheduler.Update(dtSec);")]
        public void Update(float dtSec)
        {
            UpdateInitializeBridge(dtSec);
            Bridge.Update(dtSec);
            UpdateLibStatus();
            ConnectivityUpdate(dtSec);
            AdsUpdate();
            LBUpdate();
            GaiaUpdate();
            SocialHelperUpdate();
            CRMUpdate();
            IGPUpdate();

            if (m_userMusicStatusChangedEventQueue.Count != 0)
            {
                UserMusicStatusChangedEvent musicEvent = m_userMusicStatusChangedEventQueue.Dequeue();
                UserMusicStatusChangedUpdate(musicEvent);
            }

            if (m_bridgeInitializedEventQueue.Count != 0)
            {
                BridgeInitializedEvent bridgeEvent = m_bridgeInitializedEventQueue.Dequeue();
                BridgeInitializedUpdate(bridgeEvent);
            }

            Utility.FlushLog();
            HTTPUtils.Update(dtSec);
            JobScheduler.Update(dtSec);
        }

        /// <summary>
        /// Does nothing before Start creates the timer, or after initialisation has succeeded. On
        /// each 5-second completion it sends a federation check. On success it records the time
        /// offset, starts Bridge.Initialize and sets the flag that stops further retries. The timer
        /// resets when the check is sent, so a failed check is retried on the next completion.
        /// </summary>
        private void UpdateInitializeBridge(float dt)
        {
            if (s_bridgeInitRetryTimer == null)
                return;

            if (!s_bridgeInitialized)
            {
                s_bridgeInitRetryTimer.Update(dt);
                if (s_bridgeInitRetryTimer.JustDone())
                {
                    CheckForFederationResponse(delegate (bool isConnected, DateTime time) {
                        if (isConnected)
                        {
                            offsetServerTime = DateTime.Now - time;
                            Utility.Log("[GartaNix.LoopWrapper] Internet connected. Initializing Bridge...");
                            Bridge.Initialize(new Bridge.CallbackDelegate_BridgeInit(OnBridgeInitialized));
                            s_bridgeInitialized = true;
                        }
                        else
                        {
                            Utility.Log("[GartaNix.LoopWrapper] No intenet connection.");
                        }
                    }, 10);
                    s_bridgeInitRetryTimer.Reset();
                }
            }
        }

        /// <summary>
        /// Sends an HTTP GET to FEDERATION_CHECK_URL with the given timeout. It reports success as
        /// a bool plus the response's receiveTime, and passes receiveTime for failures too. With a
        /// null action the response is ignored.
        /// </summary>
        private static void CheckForFederationResponse(Action<bool, DateTime> action, int timeOutSec = 10)
        {
            HTTPUtils.SendHttpGet(FEDERATION_CHECK_URL, delegate (HTTPUtils.HTTPResponse response) {
                if (action == null)
                    return;

                if (response.isSuccess)
                {
                    action(true, response.receiveTime);
                }
                else
                {
                    action(false, response.receiveTime);
                }
            }, timeOutSec);
        }

        #endregion
    }
}
