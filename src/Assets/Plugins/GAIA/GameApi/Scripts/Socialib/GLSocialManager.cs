/*
 * Wraps the native Atlas bridge's social-network calls for Facebook, GameCenter and GameAPI behind
 * static methods. Each request method first stores the caller's delegate in a static field chosen
 * by the SNS value. It then turns the same delegate into a function pointer with
 * Marshal.GetFunctionPointerForDelegate and passes it to the matching native entry point,
 * returning the bridge's ResponseValue. The static fields keep the managed delegate reachable
 * while native code may still call back through the pointer. A later call of the same kind
 * replaces the earlier reference. Results are delivered through the delegate types declared at the
 * end of the class.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace atlas.SocialLib
{
    public class GLSocialManager
    {
	    // external native orphan methods for the associated native atlas bridge methods
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialLogin")]
	    private static extern ResponseValue ATLAS_GLSocialLogin( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialLogout")]
	    private static extern ResponseValue ATLAS_GLSocialLogout( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialGetAccessToken")]
	    private static extern ResponseValue ATLAS_GLSocialGetAccessToken( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialGetUserId")]
	    private static extern ResponseValue ATLAS_GLSocialGetUserId( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialGetUserName")]
	    private static extern ResponseValue ATLAS_GLSocialGetUserName( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialGetUserAvatar")]
	    private static extern ResponseValue ATLAS_GLSocialGetUserAvatar( SNS sns, IntPtr cb );
	    /// <summary>
	    /// This entry and the like-button entry declare Cdecl explicitly; the other imports use the
	    /// DllImport default calling convention, and each must match how the native function is
	    /// built.
	    /// </summary>
	    [DllImport( "Atlas", EntryPoint = "ATLAS_RegisterAutoLoginCompletedCallback", CallingConvention = CallingConvention.Cdecl )]
	    private static extern ResponseValue ATLAS_RegisterAutoLoginCompletedCallback( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialFbShowLikeButton", CallingConvention = CallingConvention.Cdecl )]
	    private static extern ResponseValue ATLAS_GLSocialFbShowLikeButton( string objectID, int hPos, int vPos, int style, int auxPosition );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialFbHideLikeButton")]
	    private static extern ResponseValue ATLAS_GLSocialFbHideLikeButton();
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialFbIsLikeButtonVisible")]
	    private static extern bool ATLAS_GLSocialFbIsLikeButtonVisible();
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialIsLoggedIn")]
	    private static extern bool ATLAS_GLSocialIsLoggedIn( SNS sns );
	    /// <summary>
	    /// Seven content strings go in order before the callback pointer, and P/Invoke binds
	    /// arguments by position, so this order must match the native signature exactly.
	    /// </summary>
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialFbPostToWall")]
	    private static extern ResponseValue ATLAS_GLSocialFbPostToWall( string msg, string link, string title, string picture, string description, string actionLabel, string gameName, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialPostAchievement")]
	    private static extern ResponseValue ATLAS_GLSocialPostAchievement( SNS sns, string achievementId, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialChangeAchievement")]
	    private static extern ResponseValue ATLAS_GLSocialChangeAchievement( SNS sns, string achievementId, int score, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialResetAchievements")]
	    private static extern ResponseValue ATLAS_GLSocialResetAchievements( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialShowAllAchievements")]
	    private static extern ResponseValue ATLAS_GLSocialShowAllAchievements( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialShowLeaderboardById")]
	    private static extern ResponseValue ATLAS_GLSocialShowLeaderboardById( SNS sns, string leaderboardId, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialGetLeaderboards")]
	    private static extern ResponseValue ATLAS_GLSocialGetLeaderboards( SNS sns, IntPtr cb );
	    [DllImport( "Atlas", EntryPoint = "ATLAS_GLSocialPostLeaderboardScore")]
	    private static extern ResponseValue ATLAS_GLSocialPostLeaderboardScore( SNS sns, string leaderboardId, int score, IntPtr cb );
	    
	    /// <summary>
	    /// GameCenter and GameAPI auto-login delegates, held statically so the pointers given to
	    /// the bridge stay backed by live delegates.
	    /// </summary>
	    internal static CallbackDelegate_SNSLoginChanged s_gcLoginChangedCompletedCallback;
	    internal static CallbackDelegate_SNSLoginChanged s_gapiLoginChangedCompletedCallback;

	    private CallbackDelegate_SNSLoginChanged s_loginChangedCallback;
	    private CallbackDelegate_SNSGetUserNameResult s_getUserNameCallback;
	    private CallbackDelegate_SNSGetUserAvatarResult s_getUserAvatarCallback;

	    /// <summary>
	    /// One slot per network and operation kind, each written by exactly one Register helper.
	    /// Nothing in this class reads them; they keep each delegate reachable by the garbage
	    /// collector after its pointer has gone to native code.
	    /// </summary>
	    private static CallbackDelegate_SNSLoginChanged s_fbLoginChangedCallback;
	    private static CallbackDelegate_SNSLoginChanged s_gameApiLoginChangedCallback;
	    private static CallbackDelegate_SNSLoginChanged s_gcLoginChangedCallback;
	    private static CallbackDelegate_FbPostToWallResult s_fbPostResultCallback;
	    private static CallbackDelegate_SNSGetUserIdResult s_fbGetUserIdCallback;
	    private static CallbackDelegate_SNSGetUserIdResult s_gameApiGetUserIdCallback;
	    private static CallbackDelegate_SNSGetUserIdResult s_gcGetUserIdCallback;
	    private static CallbackDelegate_SNSGetAccessTokenResult s_fbGetAccessTokenCallback;
	    private static CallbackDelegate_SNSGetAccessTokenResult s_gameApiGetAccessTokenCallback;
	    private static CallbackDelegate_SNSGetAccessTokenResult s_gcGetAccessTokenCallback;
	    private static CallbackDelegate_SNSGetUserNameResult s_fbGetUserNameCallback;
	    private static CallbackDelegate_SNSGetUserNameResult s_gameApiGetUserNameCallback;
	    private static CallbackDelegate_SNSGetUserNameResult s_gcGetUserNameCallback;
	    private static CallbackDelegate_SNSGetUserAvatarResult s_fbGetUserAvatarCallback;
	    private static CallbackDelegate_SNSGetUserAvatarResult s_gameApiGetUserAvatarCallback;
	    private static CallbackDelegate_SNSGetUserAvatarResult s_gcGetUserAvatarCallback;
	    private static CallbackDelegate_SNSShowAllAchievementsResult s_gameApiShowAllAchievementsCallback;
	    private static CallbackDelegate_SNSShowAllAchievementsResult s_gcShowAllAchievementsCallback;
	    private static CallbackDelegate_SNSPostAchievementResult s_gameApiPostAchievementCallback;
	    private static CallbackDelegate_SNSPostAchievementResult s_gcPostAchievementCallback;
	    private static CallbackDelegate_SNSChangeAchievementResult s_gameApiChangeAchievementCallback;
	    private static CallbackDelegate_SNSChangeAchievementResult s_gcChangeAchievementCallback;
	    private static CallbackDelegate_SNSResetAchievementsResult s_gcResetAchievementsCallback;
	    private static CallbackDelegate_SNSShowLeaderboardByIdResult s_gameApiShowLeaderboardByIdCallback;
	    private static CallbackDelegate_SNSShowLeaderboardByIdResult s_gcShowLeaderboardByIdCallback;
	    private static CallbackDelegate_SNSPostLeaderboardScoreResult s_gameApiPostLeaderboardScoreCallback;
	    private static CallbackDelegate_SNSPostLeaderboardScoreResult s_gcPostLeaderboardScoreCallback;
	    private static CallbackDelegate_SNSGetLeaderboardsResult s_gameApiGetLeaderboardsCallback;
	    private static CallbackDelegate_SNSGetLeaderboardsResult s_gcGetLeaderboardsCallback;
	    private static CallbackDelegate_GetGamerIdResult s_gameApiGetGamerIdCallback;
	    private static CallbackDelegate_FbPostToWallResult s_fbPostToWallCallback;

        /**
         * GLSocialManager class
         * Provides methods for communicating with our Atlas Bridge
         */

        #region Public Methods

	    public static ResponseValue GLSocialLogin( SNS sns, CallbackDelegate_SNSLoginChanged deleg )
	    {
		    // The delegate is stored before it is converted, because the static reference is what
		    // keeps it alive once only native code holds its pointer. Login and logout share this
		    // slot, so each call replaces the other's delegate.
		    RegisterSNSLoginChangedCallback( sns, deleg );
		    // A null deleg makes GetFunctionPointerForDelegate throw ArgumentNullException, so the
		    // native login is never reached.
		    return ATLAS_GLSocialLogin( sns, Marshal.GetFunctionPointerForDelegate( deleg ) );
	    }

	    public static ResponseValue GLSocialGetAccessToken( SNS sns, CallbackDelegate_SNSGetAccessTokenResult deleg )
	    {
		    // Same store-then-pass pattern as login; this delegate receives only the token string,
		    // with no success flag.
		    RegisterSNSGetAccessTokenCallback( sns, deleg );
		    return ATLAS_GLSocialGetAccessToken( sns, Marshal.GetFunctionPointerForDelegate( deleg ) );
	    }

	    /// <summary>
	    /// User id, name and avatar requests each keep a slot for all three networks.
	    /// </summary>
	    public static ResponseValue GLSocialGetUserId( SNS sns, CallbackDelegate_SNSGetUserIdResult deleg )
	    {
		    RegisterSNSGetUserIdCallback( sns, deleg );
		    return ATLAS_GLSocialGetUserId( sns, Marshal.GetFunctionPointerForDelegate( deleg ) );
	    }

        public static ResponseValue GLSocialGetUserName(SNS sns, CallbackDelegate_SNSGetUserNameResult deleg)
        {
            RegisterSNSGetUserNameCallback(sns, deleg);
            return ATLAS_GLSocialGetUserName(sns, Marshal.GetFunctionPointerForDelegate(deleg));
        }

        public static ResponseValue GLSocialGetUserAvatar(SNS sns, CallbackDelegate_SNSGetUserAvatarResult deleg)
        {
            RegisterSNSGetUserAvatarCallback(sns, deleg);
            return ATLAS_GLSocialGetUserAvatar(sns, Marshal.GetFunctionPointerForDelegate(deleg));
        }

		/// <summary>
		/// Facebook counterpart of the GameCenter and GameAPI auto-login slots; only the
		/// registration method below assigns it.
		/// </summary>
		internal static CallbackDelegate_SNSLoginChanged s_fbLoginChangedCompletedCallback = null;
		/// <summary>
		/// Unlike the request methods, this one checks deleg and the network before touching native
		/// code. For example, SNS.GameCenter with a non-null delegate stores it in
		/// s_gcLoginChangedCompletedCallback and registers its pointer. An SNS value outside the
		/// three cases returns CALLBACK_IS_NULL and stores nothing.
		/// </summary>
		public static ResponseValue GLSocialRegisterAutoLoginCompletedCallback( SNS sns, CallbackDelegate_SNSLoginChanged deleg ) {

			if ( deleg == null ) {
				return ResponseValue.CALLBACK_IS_NULL;
			}

			ResponseValue responseValue;

			switch ( sns ) {

			case SNS.Facebook:
				s_fbLoginChangedCompletedCallback = deleg;
				// The pointer is taken from the stored field, which holds the same delegate
				// instance as deleg.
				responseValue = ATLAS_RegisterAutoLoginCompletedCallback( sns, Marshal.GetFunctionPointerForDelegate( s_fbLoginChangedCompletedCallback ) );
				break;

			case SNS.GameCenter:
				s_gcLoginChangedCompletedCallback = deleg;
				responseValue = ATLAS_RegisterAutoLoginCompletedCallback( sns, Marshal.GetFunctionPointerForDelegate( s_gcLoginChangedCompletedCallback ) );
				break;

			case SNS.GameAPI:
				s_gapiLoginChangedCompletedCallback = deleg;
				responseValue = ATLAS_RegisterAutoLoginCompletedCallback( sns, Marshal.GetFunctionPointerForDelegate( s_gapiLoginChangedCompletedCallback ) );
				break;

			default:
				// An unsupported network is reported with the same code as a null delegate.
				return ResponseValue.CALLBACK_IS_NULL;
			}

			// BRIDGE_NOT_CREATED becomes CALLBACK_SAVED, because the delegate is already held in
			// its static field and the caller sees a saved registration rather than a bridge
			// error. Every other native result is returned unchanged.
			if ( responseValue == ResponseValue.BRIDGE_NOT_CREATED )
			{
				return ResponseValue.CALLBACK_SAVED;
			}

			return responseValue;
		}

		/// <summary>
		/// Callback shape for the Facebook login result: a single success flag.
		/// </summary>
		public delegate void CallbackDelegate_FacebookLogInGaiaResult( bool success );


		// Facebook specific method
		[DllImport( "Atlas", EntryPoint = "ATLAS_RegisterFbLoginGaiaResultCallback", CallingConvention = CallingConvention.Cdecl )]
		public static extern void ATLAS_RegisterFbLoginGaiaResultCallback( IntPtr fp );
		/// <summary>
		/// Keeps the registered delegate reachable while the native side may hold its pointer; each
		/// new registration replaces it.
		/// </summary>
		internal static CallbackDelegate_FacebookLogInGaiaResult s_fbLoginGaiaResultCallback = null;
		/// <summary>
		/// There is no null check here. A null deleg is stored, and then
		/// GetFunctionPointerForDelegate throws ArgumentNullException.
		/// </summary>
		public static void RegisterFbLoginGaiaResultCallback( CallbackDelegate_FacebookLogInGaiaResult deleg ) {
			s_fbLoginGaiaResultCallback = deleg;
			ATLAS_RegisterFbLoginGaiaResultCallback( Marshal.GetFunctionPointerForDelegate( s_fbLoginGaiaResultCallback ) );
		}


        /// <summary>
        /// The buffer-size query is exposed directly so a caller can size the StringBuilder passed
        /// to ATLAS_GetFacebookUserID.
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_GetFacebookUserIDBufferSize")]
        public static extern int ATLAS_GetFacebookUserIDBufferSize();

        /// <summary>
        /// The StringBuilder is marshaled as a writable buffer that the native side fills.
        /// bufferSize tells native code the capacity, so the builder's Capacity needs to be at
        /// least that large.
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_GetFacebookUserID")]
        public static extern int ATLAS_GetFacebookUserID(StringBuilder userID, int bufferSize);

		/// <summary>
		/// The like-button calls go straight to native code, with no callback and nothing stored.
		/// </summary>
		public static ResponseValue GLSocialFbShowLikeButton(string objectID, int hPos, int vPos, int style, int auxPosition)
        {
			return ATLAS_GLSocialFbShowLikeButton(objectID, hPos, vPos, style, auxPosition);
        }

		public static ResponseValue GLSocialFbHideLikeButton()
        {
            return ATLAS_GLSocialFbHideLikeButton();
        }

        /// <summary>
        /// Result of a wall post: a success flag plus an error message string.
        /// </summary>
        public delegate void CallbackDelegate_FbPostToWallResult(bool success, string errorMsg);
        public static ResponseValue GLSocialFbPostToWall(
            string msg,
            string link,
            string title,
            string picture,
            string description,
            string actionLabel,
            string gameName,
            CallbackDelegate_FbPostToWallResult deleg)
        {
            // Kept in s_fbPostToWallCallback. Only one post delegate is held at a time, so a
            // second post replaces the first reference.
            RegisterFbPostToWallCallback(deleg);
            return ATLAS_GLSocialFbPostToWall(msg, link, title, picture, description, actionLabel, gameName, Marshal.GetFunctionPointerForDelegate(deleg));
        }

        /// <summary>
        /// The achievement and leaderboard wrappers below follow the same pattern, but their
        /// Register helpers store only GameAPI and GameCenter delegates. For Facebook the pointer
        /// still reaches native code, but no static reference is kept.
        /// </summary>
        public static ResponseValue GLSocialPostAchievement(SNS sns, string achievementId, CallbackDelegate_SNSPostAchievementResult deleg)
        {
            RegisterSNSPostAchievementCallback(sns, deleg);
            return ATLAS_GLSocialPostAchievement(sns, achievementId, Marshal.GetFunctionPointerForDelegate(deleg));
        }

        public static ResponseValue GLSocialChangeAchievement(SNS sns, string achievementId, int score, CallbackDelegate_SNSChangeAchievementResult deleg)
        {
            RegisterSNSChangeAchievementCallback(sns, deleg);
            return ATLAS_GLSocialChangeAchievement(sns, achievementId, score, Marshal.GetFunctionPointerForDelegate(deleg));
        }

        public static ResponseValue GLSocialResetAchievements(SNS sns, CallbackDelegate_SNSResetAchievementsResult deleg)
        {
            // This helper stores only a GameCenter delegate. For other networks the pointer still
            // goes to native code.
            RegisterSNSResetAchievementsCallback(sns, deleg);
            return ATLAS_GLSocialResetAchievements(sns, Marshal.GetFunctionPointerForDelegate(deleg));
        }

        public static ResponseValue GLSocialShowAllAchievements(SNS sns, CallbackDelegate_SNSShowAllAchievementsResult deleg)
        {
            RegisterSNSShowAllAchievementsCallback(sns, deleg);
            return ATLAS_GLSocialShowAllAchievements(sns, Marshal.GetFunctionPointerForDelegate(deleg));
        }

        public static ResponseValue GLSocialShowLeaderboardById(SNS sns, string leaderboardId, CallbackDelegate_SNSShowLeaderboardByIdResult deleg)
        {
            RegisterSNSShowLeaderboardByIdCallback(sns, deleg);
            return ATLAS_GLSocialShowLeaderboardById(sns, leaderboardId, Marshal.GetFunctionPointerForDelegate(deleg));
        }

        public static ResponseValue GLSocialGetLeaderboards(SNS sns, CallbackDelegate_SNSGetLeaderboardsResult deleg)
        {
            RegisterSNSGetLeaderboardsCallback(sns, deleg);
            return ATLAS_GLSocialGetLeaderboards(sns, Marshal.GetFunctionPointerForDelegate(deleg));
        }

        public static ResponseValue GLSocialPostLeaderboardScore(SNS sns, string leaderboardId, int score, CallbackDelegate_SNSPostLeaderboardScoreResult deleg)
        {
            RegisterSNSPostLeaderboardScoreCallback(sns, deleg);
            return ATLAS_GLSocialPostLeaderboardScore(sns, leaderboardId, score, Marshal.GetFunctionPointerForDelegate(deleg));
        }

	    public static ResponseValue GLSocialLogout( SNS sns, CallbackDelegate_SNSLoginChanged deleg )
	    {
		    // Writes the same slot as GLSocialLogin, so a logout delegate replaces a stored login
		    // delegate for that network.
		    RegisterSNSLoginChangedCallback( sns, deleg );
            return ATLAS_GLSocialLogout( sns, Marshal.GetFunctionPointerForDelegate( deleg ) );
	    }

        /// <summary>
        /// These queries are synchronous: the bool comes straight back from native code, with no
        /// callback.
        /// </summary>
        public static bool GLSocialFbIsLikeButtonVisible()
        {
            return ATLAS_GLSocialFbIsLikeButtonVisible();
        }

	    public static bool GLSocialIsLoggedIn( SNS sns )
	    {
		    return ATLAS_GLSocialIsLoggedIn( sns );
	    }
		#endregion

        #region Private Methods

        /// <summary>
        /// Unconditional store into the single Facebook wall-post slot.
        /// </summary>
        private static void RegisterFbPostToWallCallback(CallbackDelegate_FbPostToWallResult deleg)
        {
            s_fbPostToWallCallback = deleg;
        }

        /// <summary>
        /// Maps the network to its login slot. Any SNS value besides the three listed falls to
        /// default and stores nothing.
        /// </summary>
        private static void RegisterSNSLoginChangedCallback(SNS sns, CallbackDelegate_SNSLoginChanged deleg)
        {
            switch (sns)
            {
                case SNS.Facebook:
		            s_fbLoginChangedCallback = deleg;
                    break;
                case SNS.GameAPI:
		            s_gameApiLoginChangedCallback = deleg;
                    break;
                case SNS.GameCenter:
		            s_gcLoginChangedCallback = deleg;
                    break;
                default:
                    break;
            }
        }

        private static void RegisterSNSGetUserIdCallback(SNS sns, CallbackDelegate_SNSGetUserIdResult deleg)
        {
            switch (sns)
            {
                case SNS.Facebook:
		            s_fbGetUserIdCallback = deleg;
		            break;
                case SNS.GameAPI:
		            s_gameApiGetUserIdCallback = deleg;
		            break;
                case SNS.GameCenter:
		            s_gcGetUserIdCallback = deleg;
		            break;
                default:
                    break;
            }
        }

        private static void RegisterSNSGetAccessTokenCallback(SNS sns, CallbackDelegate_SNSGetAccessTokenResult deleg)
        {
            switch (sns)
            {
	            case SNS.Facebook:
		            s_fbGetAccessTokenCallback = deleg;
		            break;
                case SNS.GameAPI:
		            s_gameApiGetAccessTokenCallback = deleg;
		            break;
	            case SNS.GameCenter:
		            s_gcGetAccessTokenCallback = deleg;
		            break;
                default:
                    break;
            }
        }

        private static void RegisterSNSGetUserNameCallback(SNS sns, CallbackDelegate_SNSGetUserNameResult deleg)
        {
            switch (sns)
            {
                case SNS.Facebook:
		            s_fbGetUserNameCallback = deleg;
		            break;
                case SNS.GameAPI:
		            s_gameApiGetUserNameCallback = deleg;
		            break;
                case SNS.GameCenter:
		            s_gcGetUserNameCallback = deleg;
		            break;
                default:
                    break;
            }
        }

        private static void RegisterSNSGetUserAvatarCallback(SNS sns, CallbackDelegate_SNSGetUserAvatarResult deleg)
        {
            switch (sns)
            {
                case SNS.Facebook:
		            s_fbGetUserAvatarCallback = deleg;
		            break;
                case SNS.GameAPI:
		            s_gameApiGetUserAvatarCallback = deleg;
		            break;
                case SNS.GameCenter:
		            s_gcGetUserAvatarCallback = deleg;
		            break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The achievement and leaderboard helpers have no Facebook case, so a Facebook delegate
        /// hits default and is not stored.
        /// </summary>
        private static void RegisterSNSShowAllAchievementsCallback(SNS sns, CallbackDelegate_SNSShowAllAchievementsResult deleg)
        {
            switch (sns)
            {
                case SNS.GameAPI:
		            s_gameApiShowAllAchievementsCallback = deleg;
		            break;
                case SNS.GameCenter:
		            s_gcShowAllAchievementsCallback = deleg;
		            break;
                default:
                    break;
            }
        }

        private static void RegisterSNSPostAchievementCallback(SNS sns, CallbackDelegate_SNSPostAchievementResult deleg)
        {
            switch (sns)
            {
                case SNS.GameAPI:
		            s_gameApiPostAchievementCallback = deleg;
		            break;
                case SNS.GameCenter:
		            s_gcPostAchievementCallback = deleg;
		            break;
                default:
                    break;
            }
        }

        private static void RegisterSNSChangeAchievementCallback(SNS sns, CallbackDelegate_SNSChangeAchievementResult deleg)
        {
            switch (sns)
            {
                case SNS.GameAPI:
		            s_gameApiChangeAchievementCallback = deleg;
		            break;
                case SNS.GameCenter:
		            s_gcChangeAchievementCallback = deleg;
		            break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only GameCenter has a reset slot, so GameAPI and Facebook delegates are not stored.
        /// </summary>
        private static void RegisterSNSResetAchievementsCallback(SNS sns, CallbackDelegate_SNSResetAchievementsResult deleg)
        {
	        switch ( sns ) {
	        case SNS.GameCenter:
		        s_gcResetAchievementsCallback = deleg;
		        break;
                default:
                break;
            }
        }

        private static void RegisterSNSShowLeaderboardByIdCallback(SNS sns, CallbackDelegate_SNSShowLeaderboardByIdResult deleg)
        {
            switch (sns)
            {
                case SNS.GameAPI:
                    s_gameApiShowLeaderboardByIdCallback = deleg;
                    break;
                case SNS.GameCenter:
                    s_gcShowLeaderboardByIdCallback = deleg;
                    break;
                default:
                    break;
            }
        }

        private static void RegisterSNSGetLeaderboardsCallback(SNS sns, CallbackDelegate_SNSGetLeaderboardsResult deleg)
        {
            switch (sns)
            {
                case SNS.GameAPI:
                    s_gameApiGetLeaderboardsCallback = deleg;
                    break;
                case SNS.GameCenter:
                    s_gcGetLeaderboardsCallback = deleg;
                    break;
                default:
                    break;
            }
        }

        private static void RegisterSNSPostLeaderboardScoreCallback(SNS sns, CallbackDelegate_SNSPostLeaderboardScoreResult deleg)
        {
            switch (sns)
            {
                case SNS.GameAPI:
                    s_gameApiPostLeaderboardScoreCallback = deleg;
                    break;
                case SNS.GameCenter:
                    s_gcPostLeaderboardScoreCallback = deleg;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores only for SNS.GameAPI; any other network leaves s_gameApiGetGamerIdCallback
        /// unchanged.
        /// </summary>
        private static void RegisterGetGamerIdCallback(SNS sns, CallbackDelegate_GetGamerIdResult deleg)
        {
	        if ( sns == SNS.GameAPI )
	        {
		        s_gameApiGetGamerIdCallback = deleg;
	        }
        }

		#endregion

        #region Delegate types

        /// <summary>
        /// Native code calls back through these signatures. Parameter order and types must stay in
        /// step with the native callbacks, because the function pointer's expected arguments follow
        /// them.
        /// </summary>
        public delegate void CallbackDelegate_SNSLoginChanged(bool connected, string errorMsg);

        public delegate void CallbackDelegate_SNSGetAccessTokenResult(string accessToken);

        /// <summary>
        /// The user id, name and avatar results share one shape: a success flag, the value, and an
        /// error message.
        /// </summary>
        public delegate void CallbackDelegate_SNSGetUserIdResult(bool success, string userId, string errorMsg);

        public delegate void CallbackDelegate_SNSGetUserNameResult(bool success, string userName, string errorMsg);

        public delegate void CallbackDelegate_SNSGetUserAvatarResult(bool success, string avatarUrl, string errorMsg);

        public delegate void CallbackDelegate_SNSPostAchievementResult(bool success);

        public delegate void CallbackDelegate_SNSChangeAchievementResult(bool success);

        public delegate void CallbackDelegate_SNSResetAchievementsResult(bool success);

        public delegate void CallbackDelegate_SNSShowAllAchievementsResult(bool success);

        public delegate void CallbackDelegate_SNSShowLeaderboardByIdResult(bool success);

        /// <summary>
        /// The leaderboard listing returns its payload as a single data string alongside the flag.
        /// </summary>
        public delegate void CallbackDelegate_SNSGetLeaderboardsResult(bool success, string data);

        public delegate void CallbackDelegate_SNSPostLeaderboardScoreResult(bool success);

        /// <summary>
        /// Same shape as the user id result, carrying the gamer id.
        /// </summary>
        public delegate void CallbackDelegate_GetGamerIdResult(bool success, string id, string error);

        #endregion
    }
}
