/*
 * Connects game code to a native advertising library loaded as "Atlas": static methods pass show,
 * hide, position and availability requests straight to exported C functions and return their
 * result codes, and a set of listeners receives the events the library reports back.
 * RegisterCallbacks hands the native side one long-lived delegate per event; when the library
 * fires an event, the matching private static method casts the raw integers to this class's enums
 * and calls every registered IAdsListener. Listener registration and event dispatch share one lock
 * and one listener set, which is replaced rather than changed in place. Events reach listeners
 * only after RegisterCallbacks has run.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using UnityEngine;
namespace atlas
{
    /// <summary>
    /// Every member is static, so all callers in the process share one listener set and one native
    /// library state.
    /// </summary>
    public class AdsManager
	{
		// Define AdsResult enum

		public enum AdsResult
		{
			// Success
			SUCCESS                               = 0,

			// Failure
			LIB_NOT_INITIALIZED                   = 1,
			/// <summary>
			/// The native functions return these numbers as their declared return type, so a code
			/// the library sends that is not listed here arrives as a bare numeric AdsResult rather
			/// than failing.
			/// </summary>
			LIB_ALREADY_INITIALIZED               = 2,
			TYPE_NOT_SUPPORTED                    = 3,
			JSON_PARSE_FAIL                       = 4,
			FAIL_TO_GET_INSTANCE                  = 5,
			LIBRARY_IS_BUSY                       = 6,
            MISSED_CONFIGURATION                  = 7,
            EMPTY_LOCATION                        = 8,
            EMPTY_PLACEMENT_ID                    = 9,
            AD_IS_NOT_READY                       = 10,
            AD_PROVIDER_PRIORITY_MAP_IS_EMPTY     = 11
		}

		/// <summary>
		/// Members are numbered implicitly from ADMOB = 0 to MOPUB = 5, and the callbacks cast the
		/// library's provider integer straight to this enum, so reordering members changes which
		/// provider a number means.
		/// </summary>
		public enum AdProvider
		{
			[Description("ADMOB")]
			ADMOB,
            [Description("FAN")]
			FAN,
            [Description("GLADS")]
			GLADS,
            [Description("UNITYADS")]
			UNITYADS,
            [Description("VUNGLE")]
			VUNGLE,
            [Description("MOPUB")]
			MOPUB
		}

		/// <summary>
		/// Numbered implicitly, BANNER = 0 to INCENTIVISED = 3, and these numbers cross the native
		/// boundary in both directions: HideAd and CheckAdAvailable send them, and every callback
		/// casts them back.
		/// </summary>
		public enum AdType
		{
			[Description("BANNER")]
			BANNER,
			[Description("INTERSTITIAL")]
			INTERSTITIAL,
			[Description("NATIVE")]
			NATIVE,
			[Description("INCENTIVISED")]
			INCENTIVISED
		}

        /// <summary>
        /// Members take 0 to 4 in declaration order.
        /// </summary>
        public enum AdsState
		{
			IDLE,
			PRELOADING,
			LOADING,
			AD_LOADED,
			ON_SCREEN
		}

		/// <summary>
		/// OnAdCheckAdAvailable casts the library's status integer to this enum, so 0 means
		/// NOT_AVAILABLE, 1 CAPPING_REACHED and 2 AVAILABLE.
		/// </summary>
		public enum AvailabilityStatus
		{
			NOT_AVAILABLE,
			CAPPING_REACHED,
			AVAILABLE
		}

		/// <summary>
		/// Passed to the library as its implicit number; for example BOTTOM_CENTER is sent as 3, so
		/// the order of members must stay as it is.
		/// </summary>
		public enum AdsAlign
		{
			TOP_LEFT,
			TOP_RIGHT,
			TOP_CENTER,
			BOTTOM_CENTER,
			BOTTOM_LEFT,
			BOTTOM_RIGHT
		}

		/// <summary>
		/// Members take 0 to 4 in declaration order.
		/// </summary>
		public enum AdsCheckResult
		{
			AD_IS_READY,
			INVALID_AD,
			WAITING_FOR_CACHE,
			NO_FILL_RESPONSE,
			NETWORK_ERROR
		}

        /// <summary>
        /// OnAdError casts the library's error integer to this enum with no check, so an undefined
        /// code such as -3 still reaches listeners as a number. No error is -1 and 0 is an unknown
        /// error, so success must be tested against ADS_NO_ERROR, not zero.
        /// </summary>
        public enum SdkResult
        {
            ADS_UNKNOWN_ERROR          = 0,
            ADS_NO_ERROR               = -1,
            ADS_UNKNOWN_EVENT_TYPE     = -2,

            ADS_UNSUPORTED_MODULE      = -4,
            ADS_MODULE_NOT_CONFIGURED  = -5,

            ADS_HIDE_BEFORE_LOAD       = 100,  
            ADS_NATIVE_LAYOUT_FAIL     = 101,  

            // FAN SDK
            ADS_FAN_NETWORK_ERROR      = 1000,
            ADS_FAN_NO_FILL            = 1001,
            ADS_FAN_AD_LOAD_TOO_FREQ   = 1002,
            ADS_FAN_SERVER_ERROR       = 2000,
            ADS_FAN_INTERNAL_ERROR     = 2001,
            /// <summary>
            /// These two expired-placement codes, 606 and 1203, lie outside the 1000 and 2000
            /// blocks the other FAN codes use, so grouping errors by thousands would miss them.
            /// </summary>
            ADS_FAN_PLACEMENT_EXPIRED  = 606,
            ADS_FAN_PLACEMENT_EXPIRED2 = 1203,

            // ADMOB SDK
            ADS_ADMOB_INTERNAL_ERROR   = 5001,
            ADS_ADMOB_INVALID_REQUEST  = 5002,
            ADS_ADMOB_NETWORK_ERROR    = 5003,
            ADS_ADMOB_NO_FILL          = 5004,
            
            // GLADS SDK
            ADS_GLADS_FAIL_TO_GET_INSTANCE = 6001,
            ADS_GLADS_REASON_NONE          = 6002,
            ADS_GLADS_REASON_INVALID_FORMAT= 6003,
            ADS_GLADS_REASON_TIMEOUT       = 6004,
            ADS_GLADS_REASON_NETWORK_ERROR = 6005,
            ADS_GLADS_REASON_NO_AD_AVAILABLE=6006,
            ADS_GLADS_REASON_ALREADY_SHOWING=6007,
            ADS_GLADS_REASON_CANCELLED      =6008,

            // UNITY SDK
            UNITY_ADS_NOT_INITIALIZED      = 7001,
            UNITY_ADS_INITIALIZED_FAILED   = 7002,
            UNITY_ADS_INVALID_ARG          = 7003,
            UNITY_ADS_VIDEO_PLAYER_ERROR   = 7004,
            UNITY_ADS_INIT_SANITY_CHECK_FAIL=7005,
            UNITY_ADS_AD_BLOCKER_DETECTED  = 7006,
            UNITY_ADS_FILE_IO_ERROR        = 7007,
            UNITY_ADS_DEVICE_ID_ERROR      = 7008,
            UNITY_ADS_SHOW_ERROR           = 7009,
            UNITY_ADS_INTERNAL_ERROR       = 7010,

            // VUNGLE SDK
            VUNGLE_NOT_INITIALIZED         = 8001,
            VUNGLE_SHOW_ERROR              = 8002,

            // MOPUB SDK
            ADS_MOPUB_NO_FILL              = 9000,
            ADS_MOPUB_WARMUP               = 9001,
            ADS_MOPUB_SERVER_ERROR         = 9002,
            ADS_MOPUB_INTERNAL_ERROR       = 9003,
            ADS_MOPUB_CANCELLED            = 9004,
            ADS_MOPUB_NO_CONNECTION        = 9005,
            ADS_MOPUB_ADAPTER_NOT_FOUND    = 9006,
            ADS_MOPUB_ADAPTER_CONFIGURATION_ERROR = 9007,
            ADS_MOPUB_NETWORK_TIMEOUT      = 9008,
            ADS_MOPUB_NETWORK_NO_FILL      = 9009,
            ADS_MOPUB_NETWORK_INVALID_STATE= 9010,
            ADS_MOPUB_MRAID_LOAD_ERROR     = 9011,
            ADS_MOPUB_VIDEO_CACHE_ERROR    = 9012,
            ADS_MOPUB_VIDEO_DOWNLOAD_ERROR = 9013,
            ADS_MOPUB_VIDEO_NOT_AVAILABLE  = 9014,
            ADS_MOPUB_VIDEO_PLAYBACK_ERROR = 9015,
            ADS_MOPUB_UNSPECIFIED = 9016
        }

        /// <summary>
        /// Each signature must match the function pointer type the native side calls, argument for
        /// argument; the names record the parameter types in order. The int, int, string shape also
        /// serves the availability event, where the second int is a status rather than a provider.
        /// </summary>
        private delegate void CB_AdsManager_int_int_int_int_string_string(int adType, int adProvider, int rewardDelivered, int rewardAmount, string rewardName, string location);
        private delegate void CB_AdsManager_int_int_int_string(int adType, int adProvider, int errorCode, string location);
        private delegate void CB_AdsManager_int_int_string(int adType, int value, string location);
        private delegate void CB_AdsManager_int_string(int adType, string text);
        private delegate void CB_AdsManager_string(string text);
        private delegate void CB_AdsManager_void();

		/// <summary>
		/// Every import uses the cdecl convention, and C# strings are marshalled by the runtime's
		/// default string rules; the anchor travels as the AdsAlign number.
		/// </summary>
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
		private static extern AdsResult ATLAS_AdsManager_ShowBanner(
			string		location,
			int			pos_x,
			int			pos_y,
			int			anchor
		);

		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern AdsResult ATLAS_AdsManager_ChangeBannerPosition(
			int			pos_x,
			int			pos_y,
			int			anchor
		);

		/// <summary>
		/// Position and size are unsigned here while the render dimensions are signed, and the
		/// public wrapper keeps the same types, so a caller cannot pass a negative position.
		/// </summary>
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
		private static extern AdsResult ATLAS_AdsManager_ShowNativeAds(
			string		location,
			uint		pos_x,
			uint		pos_y,
			uint		size_x,
			uint		size_y,
            int 		renderWidth,
            int 		renderHeight,
			string      layoutName
		);

		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern AdsResult ATLAS_AdsManager_ChangeNativePosition(
			uint		pos_x,
			uint		pos_y,
			uint		size_x,
			uint		size_y,
            int 		renderWidth,
            int 		renderHeight
		);

		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
		private static extern AdsResult ATLAS_AdsManager_ShowInterstitial(
			string location
		);

		/// <summary>
		/// A C# bool parameter is marshalled by default as a four-byte value, which the native
		/// signature has to accept.
		/// </summary>
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
		private static extern AdsResult ATLAS_AdsManager_ShowIncentivized(
			string  location,
			bool    waitForDelivery
		);

		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern AdsResult ATLAS_AdsManager_HideAd(
			int adType
		);


		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
		private static extern AdsResult ATLAS_AdsManager_CheckAdAvailable(
			int              adType,
            string location
		);

		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
		private static extern int ATLAS_AdsManager_DipToPx(int dp);

        /// <summary>
        /// This import returns ResponseValue rather than AdsResult and writes the banner width and
        /// height into the two ref arguments.
        /// </summary>
        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern ResponseValue ATLAS_AdsManager_GetBannerSize(ref int size_x, ref int size_y);

        /// <summary>
        /// Each registration function stores a single delegate in the library; the delegates passed
        /// are the static fields below.
        /// </summary>
        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdLoaded(CB_AdsManager_int_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdView(CB_AdsManager_int_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdError(CB_AdsManager_int_int_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdClicked(CB_AdsManager_int_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdFinished(CB_AdsManager_int_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdRequest(CB_AdsManager_int_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdChangeProvider(CB_AdsManager_int_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdCheckAdAvailable(CB_AdsManager_int_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnIncentivizedAdReward(CB_AdsManager_int_int_int_int_string_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdInGameRedirectTo(CB_AdsManager_int_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdHasResumedUserMusic(CB_AdsManager_void callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnMRAIDBannerWillExpand(CB_AdsManager_string callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnAdWillPauseUserMusic(CB_AdsManager_void callback);
		[DllImport("Atlas", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ATLAS_AdsManager_Register_OnMRAIDBannerWasClosed(CB_AdsManager_string callback);

        /// <summary>
        /// The anchor becomes its enum number; for example AdsAlign.TOP_CENTER is sent as 2, with
        /// the given pixel position and location string.
        /// </summary>
        public static AdsResult ShowBanner(string location, int pos_x, int pos_y, AdsAlign anchor)
        {
            return ATLAS_AdsManager_ShowBanner(location, pos_x, pos_y, (int) anchor);
        }

        /// <summary>
        /// Moves a banner with the same anchor encoding as ShowBanner; the library's result code is
        /// returned unchanged.
        /// </summary>
        public static AdsResult ChangeBannerPosition(int pos_x, int pos_y, AdsAlign anchor)
        {
            return ATLAS_AdsManager_ChangeBannerPosition(pos_x, pos_y, (int) anchor);
        }

        /// <summary>
        /// All eight arguments pass through unchanged, including the layout name string, and the
        /// library's result code is returned as is.
        /// </summary>
        public static AdsResult ShowNativeAds(string location, uint pos_x, uint pos_y, uint size_x, uint size_y, int renderWidth, int renderHeight, string layoutName)
        {
            return ATLAS_AdsManager_ShowNativeAds(location, pos_x, pos_y, size_x, size_y, renderWidth, renderHeight, layoutName);
        }

        public static AdsResult ChangeNativePosition(uint pos_x, uint pos_y, uint size_x, uint size_y, int renderWidth, int renderHeight)
        {
            return ATLAS_AdsManager_ChangeNativePosition(pos_x, pos_y, size_x, size_y, renderWidth, renderHeight);
        }

        public static AdsResult ShowInterstitial(string location)
        {
            return ATLAS_AdsManager_ShowInterstitial(location);
        }

        /// <summary>
        /// The waitForDelivery flag goes to the library as it is; any reward arrives later through
        /// OnIncentivizedAdReward, not in this return value.
        /// </summary>
        public static AdsResult ShowIncentivized(string location, bool waitForDelivery)
        {
            return ATLAS_AdsManager_ShowIncentivized(location, waitForDelivery);
        }

        /// <summary>
        /// The type is sent as its number, so hiding AdType.NATIVE passes 2.
        /// </summary>
        public static AdsResult HideAd(AdType adType)
        {
            return ATLAS_AdsManager_HideAd((int) adType);
        }

        /// <summary>
        /// Sends the ad type number and location; the returned code reports only how the request
        /// went.
        /// </summary>
        public static AdsResult CheckAdAvailable(AdType adType, string location)
        {
            return ATLAS_AdsManager_CheckAdAvailable((int) adType,location);
        }

        /// <summary>
        /// The conversion is done entirely by the native library, and its integer is returned as
        /// is.
        /// </summary>
        public static int DipToPx(int dp)
        {
            return ATLAS_AdsManager_DipToPx(dp);
        }

        /// <summary>
        /// The native ResponseValue is converted to AdsResult by its numeric value, so both must
        /// use the same numbers for the same outcome; size_x and size_y receive whatever the
        /// library writes.
        /// </summary>
        public static AdsResult GetBannerSize(ref int size_x, ref int size_y)
        {
            return (AdsResult)ATLAS_AdsManager_GetBannerSize(ref size_x, ref size_y);
        }


        /// <summary>
        /// Because the set is a HashSet, registering the same listener twice keeps one entry, so it
        /// still receives each event once. If another thread is dispatching an event, this call
        /// waits for the lock until that dispatch ends. Inside a callback on the same thread, the
        /// lock is re-entered because C# locks are reentrant.
        /// </summary>
        public static void RegisterAdListener(IAdsListener listener)
        {
            lock(s_lock)
            {
                // a new set, so that a listener may (un)register from inside a callback while the old set is enumerated
                s_listeners = new HashSet<IAdsListener>(s_listeners) { listener };
            }    
        }
        
        /// <summary>
        /// Copies the current set, removes the listener from the copy and then publishes the copy,
        /// so a dispatch already enumerating the old set still reaches this listener for that one
        /// event. Removing a listener that was never added leaves an equal set.
        /// </summary>
        public static void UnregisterAdListener(IAdsListener listener)
        {
            lock(s_lock)
            {
                HashSet<IAdsListener> listeners = new HashSet<IAdsListener>(s_listeners);
                listeners.Remove(listener);
                s_listeners = listeners;
            }
        }

        /// <summary>
        /// Explicit values fix UNKNOWN at 0, MALE at 1 and FEMALE at 2.
        /// </summary>
        public enum Gender 
        {
            UNKNOWN = 0,
            MALE    = 1,
            FEMALE  = 2
        };

        /// <summary>
        /// Implementers must provide all fifteen members. The dispatch methods call them while
        /// holding s_lock, on whatever thread the native library used for the callback, so a slow
        /// handler delays every other event and every registration.
        /// </summary>
        public interface IAdsListener 
        {
            void OnAdLoaded          (AdType adType, AdProvider adProvider, string location);
            void OnAdView            (AdType adType, AdProvider adProvider, string location);
            void OnAdError           (AdType adType, AdProvider adProvider, SdkResult errorCode, string location);
            void OnAdClicked         (AdType adType, AdProvider adProvider, string location);
            void OnAdFinished        (AdType adType, AdProvider adProvider, string location);
            void OnAdRequest         (AdType adType, AdProvider adProvider, string location);
            void OnAdChangeProvider  (AdType adType, AdProvider adProvider, string location);
            void OnAdCheckAdAvailable(AdType adType, AvailabilityStatus status, string location);
            void OnIncentivizedAdReward(AdType adType, AdProvider adProvider, bool rewardDelivered, uint rewardAmount, string rewardName, string location);
            void OnAdInGameRedirectTo(AdType adType, string destination);
            void OnAdHasResumedUserMusic();
            void OnMRAIDBannerWillExpand(string location);
            void OnAdWillPauseUserMusic();
            void OnMRAIDBannerWasClosed(string location);
            void OnAdSendTraking(uint eventId, string jsonString);
        }

        /// <summary>
        /// Never changed in place: Register and Unregister swap in a fresh set under s_lock, so an
        /// enumeration already in progress is not changed underneath. Listeners are called in
        /// HashSet enumeration order, which is not guaranteed to match registration order.
        /// </summary>
        private static HashSet<IAdsListener> s_listeners = new HashSet<IAdsListener>();
        /// <summary>
        /// Guards the swap of s_listeners and every dispatch loop.
        /// </summary>
        private static object s_lock = new object();

        /// <summary>
        /// The attribute lets Unity's ahead-of-time builds expose this static method as a native
        /// function pointer. Like every dispatcher below, it holds s_lock while it calls each
        /// listener in turn, and an exception thrown by one listener stops the loop, so later
        /// listeners do not receive that event.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_string))]
        private static void OnAdLoaded(int adType, int adProvider, string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdLoaded((AdType) adType,(AdProvider) adProvider,location);
                }
            }
        }

        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_string))]
        private static void OnAdView(int adType, int adProvider, string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdView((AdType) adType,(AdProvider) adProvider,location);
                }
            }
        }

        /// <summary>
        /// The error integer is cast to SdkResult without validation; for example 1001 becomes
        /// ADS_FAN_NO_FILL.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_int_string))]
        private static void OnAdError(int adType, int adProvider, int errorCode, string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdError((AdType) adType,(AdProvider) adProvider,(SdkResult) errorCode,location);
                }
            }
        }

        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_string))]
        private static void OnAdClicked(int adType, int adProvider, string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdClicked((AdType) adType,(AdProvider) adProvider,location);
                }
            }
        }


        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_string))]
        private static void OnAdFinished(int adType, int adProvider, string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdFinished((AdType) adType,(AdProvider) adProvider, location);
                }
            }
        }

        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_string))]
        private static void OnAdRequest(int adType, int adProvider, string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdRequest((AdType) adType,(AdProvider) adProvider,location);
                }
            }
        }

        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_string))]
        private static void OnAdChangeProvider(int adType, int adProvider, string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdChangeProvider((AdType) adType,(AdProvider) adProvider,location);
                }
            }
        }

        /// <summary>
        /// The second integer is an availability status, not a provider, and is cast to
        /// AvailabilityStatus; for example 1 becomes CAPPING_REACHED.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_string))]
        private static void OnAdCheckAdAvailable(int adType, int status, string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdCheckAdAvailable((AdType) adType,(AvailabilityStatus) status,location);
                }
            }
        }
        
        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_int_int_int_string_string))]
        private static void OnIncentivizedAdReward(int adType, int adProvider, int rewardDelivered, int rewardAmount, string rewardName, string location)
        {
            // Any nonzero value counts as delivered; for example 1 gives true and 0 gives false.
            bool isRewardDelivered = (rewardDelivered != 0);
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    // The amount is cast from int to uint in the default unchecked context, so 50
                    // stays 50 while a negative value wraps, for example -1 to 4294967295.
                    listener.OnIncentivizedAdReward((AdType) adType,(AdProvider) adProvider,isRewardDelivered,(uint) rewardAmount,rewardName,location);
                }
            }
        }

        /// <summary>
        /// Forwards only the ad type and destination string; no provider is sent for this event.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_int_string))]
        private static void OnAdInGameRedirectTo(int adType, string destination)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdInGameRedirectTo((AdType) adType,destination);
                }
            }
        }

        /// <summary>
        /// Takes no arguments; the dispatch carries no ad type, provider or location.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_void))]
        private static void OnAdHasResumedUserMusic()
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdHasResumedUserMusic();
                }
            }
        }

        /// <summary>
        /// Forwards only the location string to each listener.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_string))]
        private static void OnMRAIDBannerWillExpand(string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnMRAIDBannerWillExpand(location);
                }
            }
        }

        /// <summary>
        /// Like the resume event, it carries no data and is a notice only.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_void))]
        private static void OnAdWillPauseUserMusic()
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnAdWillPauseUserMusic();
                }
            }
        }

        [AOT.MonoPInvokeCallback(typeof(CB_AdsManager_string))]
        private static void OnMRAIDBannerWasClosed(string location)
        {
            lock(s_lock)
            {
                foreach (var listener in s_listeners)
                {
                    listener.OnMRAIDBannerWasClosed(location);
                }
            }
        }

        // the delegates the native library calls back, kept referenced so that a garbage collection does not free them
        private static CB_AdsManager_int_int_string s_onAdLoaded = OnAdLoaded;
        private static CB_AdsManager_int_int_string s_onAdView = OnAdView;
        private static CB_AdsManager_int_int_int_string s_onAdError = OnAdError;
        private static CB_AdsManager_int_int_string s_onAdClicked = OnAdClicked;
        private static CB_AdsManager_int_int_string s_onAdFinished = OnAdFinished;
        private static CB_AdsManager_int_int_string s_onAdRequest = OnAdRequest;
        private static CB_AdsManager_int_int_string s_onAdChangeProvider = OnAdChangeProvider;
        private static CB_AdsManager_int_int_string s_onAdCheckAdAvailable = OnAdCheckAdAvailable;
        private static CB_AdsManager_int_int_int_int_string_string s_onIncentivizedAdReward = OnIncentivizedAdReward;
        private static CB_AdsManager_int_string s_onAdInGameRedirectTo = OnAdInGameRedirectTo;
        private static CB_AdsManager_void s_onAdHasResumedUserMusic = OnAdHasResumedUserMusic;
        private static CB_AdsManager_string s_onMRAIDBannerWillExpand = OnMRAIDBannerWillExpand;
        private static CB_AdsManager_void s_onAdWillPauseUserMusic = OnAdWillPauseUserMusic;
        private static CB_AdsManager_string s_onMRAIDBannerWasClosed = OnMRAIDBannerWasClosed;

        /// <summary>
        /// Must run before any event can reach listeners; listeners registered earlier stay in the
        /// set and start receiving events from here on. Each call passes the same static delegate
        /// instances, so calling it again hands the library the same callbacks once more.
        /// </summary>
        internal static void RegisterCallbacks()
        {
            ATLAS_AdsManager_Register_OnAdLoaded(s_onAdLoaded);
            ATLAS_AdsManager_Register_OnAdView(s_onAdView);
            ATLAS_AdsManager_Register_OnAdError(s_onAdError);
            ATLAS_AdsManager_Register_OnAdClicked(s_onAdClicked);
            ATLAS_AdsManager_Register_OnAdFinished(s_onAdFinished);
            ATLAS_AdsManager_Register_OnAdRequest(s_onAdRequest);
            ATLAS_AdsManager_Register_OnAdChangeProvider(s_onAdChangeProvider);
            ATLAS_AdsManager_Register_OnAdCheckAdAvailable(s_onAdCheckAdAvailable);
			ATLAS_AdsManager_Register_OnIncentivizedAdReward(s_onIncentivizedAdReward);
			ATLAS_AdsManager_Register_OnAdInGameRedirectTo(s_onAdInGameRedirectTo);
            ATLAS_AdsManager_Register_OnAdHasResumedUserMusic(s_onAdHasResumedUserMusic);
            ATLAS_AdsManager_Register_OnMRAIDBannerWillExpand(s_onMRAIDBannerWillExpand);
            ATLAS_AdsManager_Register_OnAdWillPauseUserMusic(s_onAdWillPauseUserMusic);
            ATLAS_AdsManager_Register_OnMRAIDBannerWasClosed(s_onMRAIDBannerWasClosed);
        }
    }
}
