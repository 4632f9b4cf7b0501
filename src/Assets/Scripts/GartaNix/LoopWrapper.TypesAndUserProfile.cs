/*
 * Declares the shared value types, enums, callback delegates and event classes for this singleton
 * wrapper around the atlas online libraries, along with its social-request helpers and the locally
 * persisted user profile. Social requests go into queues and are drained one per call by
 * SocialHelperUpdate, which also starts a one-time Facebook friend import. The Profile struct is
 * the single in-memory copy of age, gender, name, country, birthday and best score; WriteFile
 * serializes it whole to JSON and ReadFile replaces it from disk. SetAge, SetGender and
 * SendUserProfileToGaia update that copy first, then forward it to the Gaia user-profile API once
 * Gaia is initialised, marking the age as sent only on a zero error code.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;

using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace GartaNix {
    public partial class LoopWrapper : Singleton<LoopWrapper>, atlas.AdsManager.IAdsListener
	{
		// Leaderboards

		public static string LeaderboardID = "YOUR_LEADERBOARD_ID_1";
		/// <summary>
		/// Second leaderboard identifier, a mutable static string like the first, so either can be
		/// reassigned at runtime before use.
		/// </summary>
		public static string LeaderboardID2 = "YOUR_LEADERBOARD_ID_2";

		// Achievements
		public class AchievementID
		{
			public static string GROWTHEPLANT_DUMMY_DEV_TEST_1 = "YOUR_ACHIEVEMENT_ID_1";
            public static string GROWTHEPLANT_DUMMY_DEV_TEST_2 = "YOUR_ACHIEVEMENT_ID_2";
            public static string GROWTHEPLANT_DUMMY_DEV_TEST_3 = "YOUR_ACHIEVEMENT_ID_3";
            public static string GROWTHEPLANT_AC_GAMES_1 = "YOUR_ACHIEVEMENT_ID_4";
		}


		/// <summary>
		/// Converts between the LanguageCode enum and short language strings; several aliases map
		/// to one language, but each enum value has exactly one canonical string.
		/// </summary>
		public class Language
		{
			/// <summary>
			/// Canonical codes are the ones GetLanguageString returns; the other constants are only
			/// accepted as input by GetLanguageCode.
			/// </summary>
			private const string EN = "en";
			private const string FR = "fr";
			private const string DE = "de";
			private const string ES = "es";
			private const string SP = "sp";
			private const string BR = "br";   // bundle language code : Portuguese
			private const string BZ = "bz";   // bundle language code : Portuguese
			private const string RU = "ru";
			private const string IN = "in";   // bundle language code : Indonesian
			private const string ID = "id";   // bundle language code : Indonesian
			private const string VI = "vi";   // bundle language code : Vietnamese
			private const string VN = "vn";   // bundle language code : Vietnamese
			private const string JA = "ja";   // bundle language code : Japanese
			private const string JP = "jp";   // bundle language code : Japanese
			private const string TH = "th";
			private const string KO = "ko";
            private const string KR = "kr";   // bundle language code : Korean
            private const string CN = "cn";   // bundle language code : Chinese
            private const string CS = "cs";   // bundle language code : Chinese
            private const string ZH = "zh";   // bundle language code : Chinese
            private const string ZT = "zt";   // bundle language code : Chinese
            private const string MS = "ms";   // bundle language code : Malaysia

            private static Dictionary<string, int> gg;
            /// <summary>
            /// Underlying values follow declaration order (English = 0 … Malaysia = 10), so
            /// reordering members changes any stored or transmitted integer.
            /// </summary>
            public enum LanguageCode : int
			{
				English,
				French,
				German,
				Spanish,
				Russian,
				Indonesian,
				Vietnamese,
				Thai,
				Korean,
                Chinese,
				Malaysia
			};

			/// <summary>
			/// Returns the canonical code for each member, and "en" for any value outside the enum
			/// (for example a cast integer). For every defined member, GetLanguageCode of the
			/// result returns that member again: Chinese gives "zh", which maps back to Chinese.
			/// </summary>
			public static string GetLanguageString(LanguageCode lang)
			{
				switch (lang)
				{
				case LanguageCode.English:
					return EN;
				case LanguageCode.French:
					return FR;
				case LanguageCode.German:
					return DE;
				case LanguageCode.Spanish:
					return ES;
				case LanguageCode.Russian:
					return RU;
				case LanguageCode.Indonesian:
					return ID;
				case LanguageCode.Vietnamese:
					return VI;
				case LanguageCode.Thai:
					return TH;
				case LanguageCode.Korean:
					return KO;
				case LanguageCode.Chinese:
                    return ZH;
                case LanguageCode.Malaysia:
                    return MS;
                default :
                    return EN;
                }
			}


			/// <summary>
			/// Matches the string exactly and case-sensitively, so "EN" or "en-US" fall to the
			/// default and yield English; a null string also reaches the default.
			/// </summary>
			public static LanguageCode GetLanguageCode(string lang)
			{
				switch (lang)
				{
				case EN:
					return LanguageCode.English;
				case FR:
					return LanguageCode.French;
				case DE:
					return LanguageCode.German;
				case ES:
				// "sp" is an alias for Spanish; GetLanguageString never produces it.
				case SP:
					return LanguageCode.Spanish;
				case RU:
					return LanguageCode.Russian;
				case IN:
				case ID:
					return LanguageCode.Indonesian;
				case VI:
				case VN:
					return LanguageCode.Vietnamese;
				case TH:
					return LanguageCode.Thai;
				case KO:
				case KR:
					return LanguageCode.Korean;
				// "cn", "zh" and "zt" all collapse to Chinese; going back gives "zh".
				case CN:
                case ZH:
				case ZT:
					return LanguageCode.Chinese;
                case MS:
                    return LanguageCode.Malaysia;
                default :
                    return LanguageCode.English;
				}
			}
		}

		// Leaderboard
		public enum LBResultCode
		{
			SUCCESS,
			FAIL_EMPTY_RESULT,
			FAIL_NO_LEADERBOARD,
			FAIL_PARSE_RESPONSE_ERROR,
			FAIL_INTERNAL_ERROR,
			FAIL_UNKNOWN_REASON
		};

		/// <summary>
		/// Condition under which a posted score replaces the stored one: never, when the new one is
		/// lower, or when it is higher.
		/// </summary>
		public enum LBREPLACE_SCORE_IF
		{
			NONE,
			LOWER,
			HIGHER
		};

		public enum LBType
		{
			TOP,
			AROUND_ME,
			FRIENDS,
			LOCATION
		}

		/// <summary>
		/// Serializable so JsonUtility can fill these public fields from JSON keys of the same
		/// names; renaming a field silently drops that key.
		/// </summary>
		[System.Serializable]
		public class LeaderboardEntry
		{
			public int index;
			public int rank;
			public string display_name;
			public double score;
			public string credential;
		}

		[System.Serializable]
		public class Leaderboard
		{
			public string id;
			public string created;
			public int total_entries;
			public LBType type;
			/// <summary>
			/// Entry for the current player, held separately from the ranked entries in data.
			/// </summary>
			public LeaderboardEntry my_entry;
			public LeaderboardEntry[] data;
		}

		/// <summary>
		/// JsonUtility only reads an object at top level, so a JSON array of leaderboards is
		/// wrapped in an object with a Data field.
		/// </summary>
		[System.Serializable]
		public class LeaderboardList	// For JSON input
		{
			public Leaderboard[] Data;
		}

		/// <summary>
		/// Pairs a raw response and its code with the leaderboard type that was requested, so the
		/// reply can be parsed as the right kind of board.
		/// </summary>
		private class LeaderboardResonseItem
		{
			public int responseCode;
			public string response;
			public LBType type;
		}

		// Callback delegate definitions
		public delegate void GetLeaderboardCallback(LBResultCode resultCode, Leaderboard leaderboard);

		/// <summary>
		/// Explicit values keep these states stable when they are exchanged as integers.
		/// </summary>
		public enum MoreFreeGamesStatus
		{
			NOT_AVAILABLE = 0,
			AVAILABLE_WITH_NEW_GAMES = 1,
			AVAILABLE = 2
		};

		public delegate void InternetStatusCallback(INTERNET_STATUS status);

		protected enum SocialRequestType
		{
			NONE,
			GET_USER_ID,
			GET_ACCESS_TOKEN,
			GET_USER_NAME,
			GET_AVATAR,
			POST_ACHIEVEMENT,
			CHANGE_ACHIEVEMENT,
			RESET_ACHIEVEMENT,
			SHOW_ALL_ACHIEVEMENTS,
			POST_LEADERBOARD,
			SHOW_LEADERBOARD_BY_ID,
			SHOW_ALL_LEADERBOARDS
		}

		public enum SocialResultCode
		{
			SUCCESSFUL,
			FAILED,
			NOT_LOGGED_IN
		}

		public enum INTERNET_STATUS
		{
			DISCONNECTED,
			CONNECTING,
			POOR_SIGNAL,
			CONNECTED
		}

		protected enum LOCATION_TYPE
		{
			ADS_AVAILABLE,
			ADS_REWARDABLE
		}

		private enum IV_AD_LOCATION_STATUS
		{
			NOT_AVAILABLE,
			CAPPING_READ,
			AVAILABLE,
			IS_CHECKING
		}

		/// <summary>
		/// Explicit numeric values; callers of SetAge, SetGender and SendUserProfileToGaia branch
		/// on GAIA_NOT_INIT_ERROR and CACHE_FILE_NOT_EXIST.
		/// </summary>
		public enum ACTION_RESULT
		{
			SUCCESSFUL = 0,
			GAIA_NOT_INIT_ERROR = 1,
			NOT_STARTED = 2,
			IS_RUNNING = 3,
			CACHE_FILE_NOT_EXIST = 4,
			SAVE_TO_CACHE_FILE = 5,
			CALLBACK = 6,
			UNKNOWN_ERROR = 7
		}

		// Callback delegate definitions
		public delegate void IVAdsAvailableCallback(string location, bool isAvailable); //Check if specific location does have ad with IV Ads

		public delegate void InitLibsStatusCallback(int status);
		public delegate void FullscreenAdOnScreenCallback();
		public delegate void FullscreenAdFinishCallback(bool is3rdPartyAd = false);
		public delegate void AdsIvReward(bool res, string rewardName, int amount, string location);
		public delegate void PauseUserMusicCallback();
		public delegate void ResumeUserMusicCallback();
		public delegate void ShowAdInterstitialCallback(string location);
		public delegate void OnAdInterstitialErrorCallback(string location);
		public delegate void OnAdInterstitialFinishedCallback(string location);

		/// <summary>
		/// Tags queued ad callbacks; PauseMusic is pinned at 0 and the rest count up from it in
		/// order.
		/// </summary>
		protected enum EAdsEventType
		{
			PauseMusic = 0,
			ResumeMusic,
			AdsLoaded,
			AdsFullScreenShow,
			AdsFullScreenHide,
			AdsClick,
			AdsRequest,
			AdsChangeProvider,
			AdsRedirect,
			AdsMRAIDShow,
			AdsMRAIDHide,
			AdsSendTracking,
			IvAvailable,
			IvRequest,
			IvLoaded,
			IvView,
			IvFinish,
			IvRewardDeliveryCheck,
			IvReward,
			IvError,
			InterstitialError,
			InterstitialFinished,
			OrientationLock
		}

		// Social structures
		protected class FacebookUserInfo
		{
			public string UID;
			public string Avatar;
			public string UserName;
			public string AccessToken;

			/// <summary>
			/// Starts every field as an empty string rather than null, so callers such as
			/// SocialHelperUpdate can test the token with IsNullOrEmpty.
			/// </summary>
			public FacebookUserInfo()
			{
				Clear();
			}

			public void Clear()
			{
				UID = string.Empty;
				Avatar = string.Empty;
				UserName = string.Empty;
				AccessToken = string.Empty;
			}

		}

		public struct FacebookPostContent
		{
			public string Message;
			public string Link;
			public string Title;
			public string Picture;
			public string Description;
			public string ActionLabel;
			public string GameName;
			public string assetURL;
		}

		/// <summary>
		/// Carries a social request or result along with a string-keyed bag of extra values; every
		/// typed value is stored as its string form and parsed back on read.
		/// </summary>
		protected class SocialEvent
		{
			public atlas.SNS SNSType;
			public SocialRequestType RequestType;
			public SocialResultType ResultType;

			/// <summary>
			/// Add methods use Dictionary.Add, so adding the same key twice throws
			/// ArgumentException instead of overwriting.
			/// </summary>
			Dictionary<string ,string> data;
			public SocialEvent()
			{
				data = new Dictionary<string, string>();

				RequestType = SocialRequestType.NONE;
				ResultType = SocialResultType.NONE;
			}

			/// <summary>
			/// Returns false both when the key is missing and when the stored text does not parse
			/// as a bool, so a stored "False" and a missing key look the same.
			/// </summary>
			public bool GetBoolData(string key)
			{
				string strData = string.Empty;
				if (data.TryGetValue(key, out strData)) {
					bool bRet = false;
					bool.TryParse(strData, out bRet);
					return bRet;
				}
				return false;				
			}

			public void AddBoolData(string key, bool bValue)
			{				
				data.Add(key, bValue.ToString());
			}
			
			/// <summary>
			/// A missing key or unparsable text yields 0, the same value a stored 0 gives.
			/// </summary>
			public int GetIntData(string key)
			{
				string strData = string.Empty;
				if (data.TryGetValue(key, out strData)) {
					int iRet = 0;
					int.TryParse(strData, out iRet);
					return iRet;
				}
				return 0;
			}

			public void AddIntData(string key, int iValue)
			{				
				data.Add(key, iValue.ToString());
			}
			
			/// <summary>
			/// TryGetValue resets the out value, so a missing key returns null, not the empty
			/// string it was initialised to.
			/// </summary>
			public string GetStringData(string key)
			{
				string strData = string.Empty;
				data.TryGetValue(key, out strData);
				return strData;
			}

			public void AddStringData(string key, string strValue)
			{				
				data.Add(key, strValue);
			}
		}

		/// <summary>
		/// Shows the platform's achievements UI; when not logged in it only acts for GameAPI, and
		/// any other SNS type is left untouched.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs = "atlas.SNS snsType")]
		private void SocialServiceShowAllAchievements(atlas.SNS snsType)
		{
            Utility.Log("[GartaNix.SocialHelper] SocialServiceShowAllAchievements");
			
			if (IsSocialServiceLoggedIn(snsType)) {
				atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSShowAllAchievementsResult callbackDelegate = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSShowAllAchievementsResult(OnGameSNSShowAllAchievementsResult);
				atlas.SocialLib.GLSocialManager.GLSocialShowAllAchievements(snsType, callbackDelegate);
			}
			else {
				// The request is queued before the login starts so that SocialHelperUpdate can run
				// it once the login completes and no other request is running.
				if (snsType == atlas.SNS.GameAPI) {
					SocialEvent socialEvent = new SocialEvent();
					socialEvent.SNSType = atlas.SNS.GameAPI;
					socialEvent.RequestType = SocialRequestType.SHOW_ALL_ACHIEVEMENTS;			
					_queuedSocialRequests.Enqueue(socialEvent);	
					
					atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSLoginChanged callbackDelegate = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSLoginChanged(OnGameSNSLoginChanged);
					atlas.SocialLib.GLSocialManager.GLSocialLogin(snsType, callbackDelegate);
				}
			}
		}

		/// <summary>
		/// Routes an event by network: Facebook goes to its own handler, GameCenter and GameAPI
		/// share one, and events for any other network are dropped.
		/// </summary>
		private void ProcessSocialEvent(SocialEvent socialEvent)
		{
			switch(socialEvent.SNSType)
			{
			case atlas.SNS.Facebook:
				ProcessFacebookEvent(socialEvent);
				break;
			case atlas.SNS.GameCenter:
			case atlas.SNS.GameAPI:
				ProcessGameServiceEvent(socialEvent);
				break;
			default:
				break;
			}
		}        

		/// <summary>
		/// Each call handles at most one queued event and at most one pending request, so a backlog
		/// is worked off one item per call.
		/// </summary>
		private void SocialHelperUpdate() {

            // consume all of queued socialEvents
            if (_queuedSocialEvents.Count > 0)
            {
                ProcessSocialEvent(_queuedSocialEvents.Dequeue());
            }

            // only one request at a time
            if (_queuedSocialRequests.Count > 0 && !_isRunningSocialRequest)
            {
                //Process only one PendingRequest
                ProcessPendingRequest(_queuedSocialRequests.Dequeue());
            }

            // Facebook token exists
            if ( _shouldImportFriend && m_credential.StartsWith("facebook:")
                && !string.IsNullOrEmpty(_facebookUserInfo.AccessToken)
               )          
            {        
                // The flag is cleared before the import call so the import starts once even though
                // this method runs repeatedly while the token stays present.
                Utility.Log("[GartaNix.SocialHelper] SocialHelperUpdate() Import friends...");
                _shouldImportFriend = false;
               
                atlas.Gaia.OsirisImportFriends(_facebookUserInfo.AccessToken);
            }          
        }

		// Tracking
		public class TrackingEvent
		{
			/// <summary>
			/// Every member of the base class does nothing, so code holding a plain TrackingEvent
			/// can add parameters and send without effect.
			/// </summary>
			internal virtual void AddParameter(string parameterName, int value) { }
			internal virtual void AddParameter(string parameterName, uint value) { }
			internal virtual void AddParameter(string parameterName, string value) { }
			internal virtual void AddParameter(string parameterName, long value) { }
			internal virtual void AddParameter(string parameterName, ulong value) { }
			internal virtual void AddParameter(string parameterName, float value) { }
			internal virtual void AddParameter(string parameterName, double value) { }
			internal virtual void AddParameter(string parameterName, bool value) { }
			internal virtual void Send() { }
		}

		/// <summary>
		/// Builds a GLTrackingEvent wrapping a new atlas.Glot.Event whose type is set to id, and
		/// returns it through the TrackingEvent base.
		/// </summary>
		[LoopDummyMethodInfo(DummyBody = "return new TrackingEvent();")]
		public TrackingEvent CreateTrackingEvent(int id)
		{
			GLTrackingEvent glEvent = new GLTrackingEvent();
			glEvent.trackingEvent = new atlas.Glot.Event();
			glEvent.trackingEvent.SetType(id);
			return glEvent;
		}

		private class BaseCallback
		{
		}

		// Ads
		private class AdsEvent : BaseCallback
		{
			public readonly EAdsEventType eventName;
			public readonly bool is3rdPartyAds;
			public string Location;

			/// <summary>
			/// Location defaults to the empty string so events without a placement never carry
			/// null.
			/// </summary>
			public AdsEvent(EAdsEventType evType ,bool is3rdPartyAds = false, string location = "")
			{
				this.eventName = evType;
				this.is3rdPartyAds = is3rdPartyAds;
				this.Location = location;
			}
		}

		private class AdsIvAvailableEvent : AdsEvent
		{
			public readonly atlas.AdsManager.AvailabilityStatus Status;

			/// <summary>
			/// The base receives an empty location and the real one is assigned afterwards, because
			/// Location is a settable field rather than readonly.
			/// </summary>
			public AdsIvAvailableEvent(atlas.AdsManager.AvailabilityStatus status, string location) : base(EAdsEventType.IvAvailable, false, string.Empty)
			{
				this.Status = status;
				this.Location = location;
			}
		}

		private class AdsIvRewardEvent : AdsEvent
		{
			public string RewardName;
			public int RewardAmount;
			public bool IsSuccess;

			/// <summary>
			/// Only the event type and success flag are required; name and amount default to "" and
			/// 0 for failures that carry no reward.
			/// </summary>
			public AdsIvRewardEvent(EAdsEventType type, bool res, string name = "", int amount = 0) : base(type, false, string.Empty)
			{
				RewardName = name;
				RewardAmount = amount;
				IsSuccess = res;
			}
		}

		private class AdsOrientationEvent : AdsEvent
		{
			public OnlineLibsOrientationHelper.Orientation orientation;
			public AdsOrientationEvent(OnlineLibsOrientationHelper.Orientation orientationValue) : base(EAdsEventType.OrientationLock, false, string.Empty)
			{
				this.orientation = orientationValue;
			}
		}

		/// <summary>
		/// Describes one incentivised-ad request by placement name; every lifecycle hook is
		/// optional and may stay null.
		/// </summary>
		public class AdsIvPointcutRequest
		{
			public readonly string pointcutName;
			public readonly bool waitingForDelivery;
			public System.Action onAdRequest;
			public System.Action onAdLoaded;
			public System.Action onAdView;
			public System.Action<bool> onAdFinished;
			public AdsIvReward onIncentivizedAdReward;
            public System.Action onAdError;

			public AdsIvPointcutRequest(string pointcutName, bool waitingForDelivery = false)
			{
				this.pointcutName = pointcutName;
				this.waitingForDelivery = waitingForDelivery;
			}
		}

		public class AdsIvWaitingDeliveryCheck
		{
			public readonly string pointcutName;
			public AdsIvReward onIncentivizedAdReward;
			/// <summary>
			/// Seconds to wait for a reward delivery check, 3 unless the caller changes it.
			/// </summary>
			public float timeOutSec = 3f;

			public AdsIvWaitingDeliveryCheck(string pointcutName)
			{
				this.pointcutName = pointcutName;
			}
		}

		[System.Serializable]
		public class PointcutParams
		{
			public string ParamName;
			public string ParamValue;
		}

		[System.Serializable]
		public class PointcutData
		{
			public string Name;
			public string Location;
			public PointcutParams[] Params;
		}

		[System.Serializable]
		public class PointcutsList	// For JSON input
		{
			public PointcutData[] Pointcuts;
		}

		/// <summary>
		/// Field names match JSON keys from CRM ad data; JsonUtility fills only those that match
		/// exactly.
		/// </summary>
		[System.Serializable]
		public class CrmJsonAdsData
		{
			public string ads_location;
			public string campaign_id;
			public string fatigue_group;

			public string pointcut_arguments;
			public string pointcut_id;
			public string tags;
			public int cooldown;
			public int crm_action_type;

			public int display_time;
			public int priority;
		}

		private class CRMEvent
		{
			internal atlas.CRMActionType actionType;
			internal bool result;
			internal string jsondata;
		}

		private class BridgeInitializedEvent
		{
			public int status;
			public string message;
		}

		private class UserMusicStatusChangedEvent
		{
			public bool isPlaying;
		}

		private class GaiaInitEvent
		{
			public atlas.Gaia.GaiaOperationCode gaiaOperationCode;
			public atlas.Gaia.GaiaErrorCode gaiaErrorCode;
			public string response;
		}

		private struct AYCE_Data
		{
			public string client_id;
			public string igp_code;
			public string version;
			public string pid;
			public string ggi;
			public string game_operator;
			public string facebook_page;
			public string drm_type;
		}

		/// <summary>
		/// Holds native ad geometry behind read-only properties; UpdateSize is the only way to
		/// change the values, and it sets all six together.
		/// </summary>
		private class NativeAdsSize
		{
			public uint X { get { return x;} }
			public uint Y { get { return y;} }
			public uint Size_X { get { return size_x;} }
			public uint Size_Y { get { return size_y;} }
			public int Width { get { return width;} }
			public int Height { get { return height;} }

			private uint x;
			private uint y;
			private uint size_x;
			private uint size_y;
			private int width;
			private int height;

			public void UpdateSize(uint x, uint y, uint size_x, uint size_y, int width, int height)
			{
				Utility.Log("[AdsHelper] Init Native Size x(" + x + "), y(" + y + "), size_x(" + size_x + "), size_y(" + size_y + "), width(" + width + "), height(" + height + ")");
				this.x = x;
				this.y = y;
				this.size_x = size_x;
				this.size_y = size_y;
				this.width = width;
				this.height = height;
			}
		}

		/// <summary>
		/// Serializable for JsonUtility; the constructor sets both fields together.
		/// </summary>
		[System.Serializable]
		public class RewardInfo
		{
			public string name;
			public int amount;

			public RewardInfo(string rewardName, int rewardAmount)
			{
                name = rewardName;
                amount = rewardAmount;
            }
        }

        [System.Serializable]
        public class OfflineItem
        {
            public string Name;
            public OfflinePrice[] Prices;
            public string ID;
            public int Amount;
            public int ReplacedAmount;
            public OfflineBundleItem[] Bundles;
        }
        [System.Serializable]
        public class OfflinePrice
        {
            public string Currency;
            public int Price;
            public int ReplacedPrice;
        }
        [System.Serializable]
        public class OfflineBundleItem
        {
            public string Item;
            public int ReplacedQuantity;
            public int Quantity;
        }

        /// <summary>
        /// Maps push notification kinds to their wire strings through a fixed dictionary.
        /// </summary>
        public static class PushNotificationType
        {
            public const string S_LAUNCH        = "launch";
            public const string S_INFO          = "info";
            public const string S_IGP           = "igpcode";
            public const string S_URL           = "url";

            public enum E_Type
            {
                LAUNCH,
                INFO,
                IGP,
                URL
            }

            private static Dictionary<E_Type, string> D_Type =
            new Dictionary<E_Type, string>
            {
                { E_Type.LAUNCH,        S_LAUNCH        },
                { E_Type.INFO,          S_INFO          },
                { E_Type.IGP,           S_IGP           },
                { E_Type.URL,           S_URL           }
            };

            /// <summary>
            /// Any value missing from the dictionary, such as an integer cast to E_Type, falls back
            /// to "launch".
            /// </summary>
            public static string GetString(E_Type type)
            {                
                string typeString = string.Empty;
                if (D_Type.TryGetValue(type, out typeString))
                {
                    return typeString;
                }
                return S_LAUNCH;
            }
        }

        /// <summary>
        /// These numbers are sent to Gaia as-is through SetUserGender((uint)gender, …), so they
        /// must keep these values.
        /// </summary>
        public enum Gender
        {
            UNSPECIFIED = 0,
            DECLINED = 1,
            MALE = 2,
            FEMALE = 3
        }

        /// <summary>
        /// Value type saved whole by WriteFile; an age of 0 means no age has been recorded.
        /// </summary>
        public struct Profile
        {
            public uint age;
            public Gender gender;
            public string username;
            public bool isAgeSentToSeshat;
            public string country;
            public string birthday;
            public float bestScore;
        }

        private static readonly string PLAYER_PREF_KEYSPACE = "Loop.";

		/// <summary>
		/// Static and marked for AOT because native code invokes it, so it reaches instance state
		/// through the singleton. Only errorCode 0 marks the age as sent and persists that; any
		/// other code leaves the flag false so a later SendUserProfileToGaia sends again.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(atlas.OnlineFramework.UserProfile.CallbackDelegate_SetAge))]
		public static void SetAgeCallback(int errorCode)
		{
			Utility.Log("[GartaNix.UserProfile] SetAgeCallback errorCode = " + errorCode);

			if (errorCode == 0)
			{
				Singleton<LoopWrapper>.Instance.profile.isAgeSentToSeshat = true;
				Singleton<LoopWrapper>.Instance.WriteFile();
			}
		}

		[AOT.MonoPInvokeCallback(typeof(atlas.OnlineFramework.UserProfile.CallbackDelegate_SetGender))]
		public static void SetGenderCallback(int errorCode)
		{
			Utility.Log("[GartaNix.UserProfile] SetGenderCallback errorCode = " + errorCode);
		}

		/// <summary>
		/// Reply to the privacy-policy request that SetAge and SendUserProfileToGaia use to deliver
		/// the age; its error code is passed on to SetAgeCallback, so a successful reply is what
		/// sets isAgeSentToSeshat.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(atlas.OnlineFramework.UserProfile.CallbackDelegate_GetPrivacyPolicy))]
		public static void GetPrivacyPolicyCallback(int errorCode, atlas.OnlineFramework.PrivacyPolicyData responseData)
		{
			Utility.Log("[GartaNix.UserProfile] GetPrivacyPolicyCallback errorCode = " + errorCode);
			Utility.Log("[GartaNix.UserProfile] GetPrivacyPolicyCallback isBeforeGDPRUser = " + responseData.isBeforeGDPRUser);
			Utility.Log("[GartaNix.UserProfile] GetPrivacyPolicyCallback privacyPolicyRawAnswer = " + responseData.privacyPolicyRawAnswer);
			Utility.Log("[GartaNix.UserProfile] GetPrivacyPolicyCallback age = " + responseData.age);
			SetAgeCallback(errorCode);
		}

		/// <summary>
		/// Accepts only 1–99 and returns UNKNOWN_ERROR otherwise. A valid age is stored and written
		/// to disk before Gaia is checked, so it survives even when this returns
		/// GAIA_NOT_INIT_ERROR.
		/// </summary>
		[LoopDummyMethodInfo(DummyBody = "return ACTION_RESULT.SUCCESSFUL;")]
		public ACTION_RESULT SetAge(uint age)
		{
			Utility.Log("[GartaNix.UserProfile] Set age: " + age);

			if(age > 0 && age < 100)
			{
				profile.age = age;
				// Reset so that the new age counts as unsent until a successful callback confirms
				// it.
				profile.isAgeSentToSeshat = false;
				/// Parse age to birthday. Shouldn't be only year, some country's privacy policy actually need accurate birthday
				/// subtract current year will get birthday, could be old birthday. 
				/// Assume birthday is current timestamp is OK bc age is enough date when we send to Gaia.
				var birthday = DateTime.Now;
				// For age 30 set today, the stored birthday is today's date thirty years back;
				// GetAgeFromBirthday later derives an age from it.
				birthday = birthday.AddYears( -(int)age );
				// ToLongDateString uses the current culture's format, and GetAgeFromBirthday reads
				// it back with DateTime.Parse under the current culture.
				profile.birthday = birthday.ToLongDateString();
				
				// A country is filled in from the device only when none is stored, because the
				// privacy-policy call below needs one.
				if (string.IsNullOrEmpty(profile.country))
				{
					profile.country = atlas.OnlineLibsUtils.DeviceInfo.GetCountryCode();
				}

				WriteFile();
			}
			else
			{
				Utility.LogError("[GartaNix.UserProfile] Invalid age number. It must be between 1-99.");
				return ACTION_RESULT.UNKNOWN_ERROR;
			}

			if (Instance.IsGaiaInit())
			{
				Utility.Log("[GartaNix.UserProfile] ATLAS_SetUserAge " + age);
				atlas.OnlineFramework.UserProfile.CallbackDelegate_GetPrivacyPolicy callbackDelegate = new atlas.OnlineFramework.UserProfile.CallbackDelegate_GetPrivacyPolicy(GetPrivacyPolicyCallback);
				atlas.OnlineFramework.UserProfile.GetPrivacyPolicy(profile.country, (int)profile.age, callbackDelegate);
				return ACTION_RESULT.SUCCESSFUL;
			}

			Utility.Log("[GartaNix.UserProfile] SetAge ACTION_RESULT.GAIA_NOT_INIT_ERROR");
			return ACTION_RESULT.GAIA_NOT_INIT_ERROR; 
		}

		/// <summary>
		/// DECLINED and UNSPECIFIED are never written to the profile; only MALE or FEMALE replace
		/// the stored gender.
		/// </summary>
		[LoopDummyMethodInfo(DummyBody = "return ACTION_RESULT.SUCCESSFUL;")]
		public ACTION_RESULT SetGender(Gender gender)
		{
			Utility.Log("[GartaNix.UserProfile] SetGender: " + gender.ToString() + ":" + ((uint)gender));
			// When the user declines, a gender already stored on disk as MALE or FEMALE is sent
			// instead of DECLINED, and the file is not rewritten.
			if (gender == Gender.DECLINED)
			{
				ReadFile();
				if (profile.gender == Gender.MALE || profile.gender == Gender.FEMALE)
				{
					gender = profile.gender;
				}
			}
			else if (gender != Gender.UNSPECIFIED)
			{
				profile.gender = gender;
				WriteFile();
			}

			// UNSPECIFIED still reaches Gaia here when initialised, although it was not stored
			// locally.
			if (Instance.IsGaiaInit())
			{
				Utility.Log("[GartaNix.UserProfile] ATLAS_SetUserGender " + gender);
				atlas.OnlineFramework.UserProfile.CallbackDelegate_SetGender callbackDelegate = new atlas.OnlineFramework.UserProfile.CallbackDelegate_SetGender(SetGenderCallback);
				atlas.OnlineFramework.UserProfile.SetUserGender((uint)gender, true, callbackDelegate);
				return ACTION_RESULT.SUCCESSFUL;
			}
            
			Utility.Log("[GartaNix.UserProfile] SetGender ACTION_RESULT.GAIA_NOT_INIT_ERROR");
			return ACTION_RESULT.GAIA_NOT_INIT_ERROR; 
		}

		/// <summary>
		/// Both accessors fall back to a random name; only the setter persists it, so a name made
		/// by the getter changes each time until one is set or saved.
		/// </summary>
		public string Username
		{
			get
			{
				if (string.IsNullOrEmpty(profile.username))
				{
					ReadFile();
					// still empty?
					if (string.IsNullOrEmpty(profile.username))
					{
						// generate a random name for this time...
						profile.username = GetRandomUsername();
					}
				}
				Utility.Log("[GartaNix.UserProfile] Get Username: " + profile.username);
				return profile.username;
			}

			set
			{
				if (string.IsNullOrEmpty(value))
				{
					profile.username = GetRandomUsername();
				}
				else
				{
					profile.username = value;
				}
				Utility.Log("[GartaNix.UserProfile] Set Username: " + profile.username);
				WriteFile();
			}
		}


		/// <summary>
		/// Seeded with the current millisecond (0–999), so only 1000 distinct names can come out.
		/// Next(1, 99999) gives 1–99998, and "00000" pads it to five digits: 42 becomes
		/// "Player00042".
		/// </summary>
		private string GetRandomUsername()
		{
			// Simple random function, enhance point : with keywords in list or for localization
			System.Random random = new System.Random(System.DateTime.Now.Millisecond);
			return "Player" + random.Next(1, 99999).ToString("00000");
		}

		/// Record best score
		/// Only update forward
		public float BestScore
		{
			get
			{
				return profile.bestScore;
			}
			set
			{
				if(value > profile.bestScore)
				{
					profile.bestScore = value;
					WriteFile();
				}
			}
		}

		/// Can be used when new campaign setting needed.
		public void ResetBestScore()
		{
			profile.bestScore = 0f;
			WriteFile();
		}

		/// <summary>
		/// Serializes the whole Profile struct, so every field is rewritten even when only one
		/// changed.
		/// </summary>
		private void WriteFile()
		{
			Utility.Log("[GartaNix.UserProfile] Write text to file " + profileFileName);
			var text = JsonUtility.ToJson(profile);
			Utility.Log("[GartaNix.UserProfile] WriteFile data = " + text);
			Singleton<LoopWrapper>.Instance.SaveFileUnSafe(profileFileName, text);
		}

		/// <summary>
		/// Replaces the whole in-memory profile when the file has content, discarding unsaved
		/// changes such as a generated username or a device country. An empty file leaves the
		/// profile as it is. The result only says whether an age is now known.
		/// </summary>
		private bool ReadFile()
		{
			Utility.Log("[GartaNix.UserProfile] Read file from " + profileFileName);
			var fileContent = Singleton<LoopWrapper>.Instance.LoadFileUnSafe(profileFileName);
			/// fileContent must not be null
			if (fileContent.Length > 0)
			{
				profile = JsonUtility.FromJson<Profile>(fileContent);
				Utility.Log("[GartaNix.UserProfile] age = " + profile.age.ToString());
				Utility.Log("[GartaNix.UserProfile] gender = " + profile.gender.ToString());
				Utility.Log("[GartaNix.UserProfile] isAgeSentToSeshat = " + profile.isAgeSentToSeshat.ToString());				
			}
			// Age mean game session read at least once
			return (profile.age > 0);
		}

		/// <summary>
		/// Reads the file again on every call, so the returned age is whatever is on disk, or the
		/// in-memory age if the file is empty.
		/// </summary>
		private uint GetAgeFromSaveFile()
		{
			ReadFile();
			return profile.age;
		}

		/// <summary>
		/// Fills the country from the device on first use but does not write it to disk; it is
		/// saved only with the next WriteFile.
		/// </summary>
		public string GetCountryCode()
		{
			if (profile.country == null || profile.country.Length == 0)
			{
				profile.country = atlas.OnlineLibsUtils.DeviceInfo.GetCountryCode();
			}
			return profile.country;
		}

		[LoopDummyMethodInfo(DummyBody = "return 18;")]
		public uint GetAge()
		{
			if (profile.age == 0)
			{
				GetAgeFromSaveFile();
			}
			return profile.age;
		}

		/// <summary>
		/// Updates the age only when the birthday gives a value from 1 to 99 that differs from the
		/// stored age, and writes only then.
		/// </summary>
		public void UpdateAgeFromBirthday()
		{
			var ageFromBirthday = GetAgeFromBirthday();
			if (ageFromBirthday > 0 && ageFromBirthday < 100 && ageFromBirthday != profile.age)
			{
				profile.age = ageFromBirthday;
				WriteFile();
			}
		}

		[LoopDummyMethodInfo(DummyBody = "return 18;")]
		public uint GetAgeFromBirthday()
		{
			if (profile.birthday != null && profile.birthday.Length > 0)
			{
				try
				{
					var birthday = DateTime.Parse(profile.birthday);
					var age = DateTime.Now - birthday;
					var years = age.TotalDays / 365;
					return (uint)years;
				}
				catch
				{
					return 0;
				}
			}
			return 0; 
		}

		/// <summary>
		/// Public entry point for the retrying send below.
		/// </summary>
		public void TrySendUserProfile()
		{
			SendUserProfile();
		}

		/// <summary>
		/// Retries once, after timeWaitSendAgeToGaia, only when Gaia was not initialised; the
		/// retry's own result is ignored, so it is never retried again.
		/// </summary>
		private void SendUserProfile()
		{
			/// Possible error is ACTION_RESULT.GAIA_NOT_INIT_ERROR, then wait for sometime then retry.
			var actionResult = SendUserProfileToGaia();
			if (actionResult == ACTION_RESULT.GAIA_NOT_INIT_ERROR)
			{
				JobScheduler.AddJobs(() => { SendUserProfileToGaia(); }
										, timeWaitSendAgeToGaia);
			}
			/// In case of other error, i.e. CACHE_FILE_NOT_EXIST, no need to retry
 			/// In case of callback, callback must be successful.
		}

		/// <summary>
		/// Needs Gaia initialised and a saved age; it returns SUCCESSFUL as soon as the requests
		/// are issued, not when their callbacks arrive.
		/// </summary>
		private ACTION_RESULT SendUserProfileToGaia()
		{
			Utility.Log("[GartaNix.UserProfile] SendUserProfileToGaia");

			if (Instance.IsGaiaInit())
			{
				// The flag is read from disk so that a send confirmed earlier, even in a previous
				// session, is not repeated.
				ReadFile();
				if (profile.isAgeSentToSeshat)
				{
					// avoid ANR calling this.
					Utility.Log("[GartaNix.UserProfile] Already sent age to Gaia");
					return ACTION_RESULT.SUCCESSFUL;
				}

				// GetAgeFromSaveFile reads the file again; an age of 0 means the user never
				// entered one, and the method gives up with CACHE_FILE_NOT_EXIST.
				if (GetAgeFromSaveFile() > 0)
				{
					Utility.Log("[GartaNix.UserProfile] ATLAS_SetUserAge: " + profile.age);
					Utility.Log("[GartaNix.UserProfile] ATLAS_SetUserGender: " + profile.gender);

					atlas.OnlineFramework.UserProfile.CallbackDelegate_GetPrivacyPolicy privacyPolicyDelegate = new atlas.OnlineFramework.UserProfile.CallbackDelegate_GetPrivacyPolicy(GetPrivacyPolicyCallback);
					atlas.OnlineFramework.UserProfile.GetPrivacyPolicy(profile.country, (int)profile.age, privacyPolicyDelegate);

					// Gender is sent only when one was stored; otherwise just the age goes through
					// the privacy-policy call.
					if(profile.gender != Gender.UNSPECIFIED)
					{
						atlas.OnlineFramework.UserProfile.CallbackDelegate_SetGender callbackDelegate = new atlas.OnlineFramework.UserProfile.CallbackDelegate_SetGender(SetGenderCallback);
						atlas.OnlineFramework.UserProfile.SetUserGender((uint)profile.gender, true, callbackDelegate);
					}

				}
				else
				{
					Utility.Log("[GartaNix.UserProfile] CACHE_FILE_NOT_EXIST");
					return ACTION_RESULT.CACHE_FILE_NOT_EXIST;
				}

				return ACTION_RESULT.SUCCESSFUL;
			}

			Utility.Log("[GartaNix.UserProfile] GAIA_NOT_INIT_ERROR");
			
			return ACTION_RESULT.GAIA_NOT_INIT_ERROR;
		}
	}
}
