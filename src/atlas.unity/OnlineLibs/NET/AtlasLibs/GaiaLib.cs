/*
 * Exposes native Atlas Gaia calls to managed code: data-center selection, identity strings, server
 * time, leaderboards, friend import, authorization, configuration and service URLs. Callback-based
 * operations store the delegate in a static field and pass a function pointer made from it to the
 * native entry point, and a new call replaces the delegate stored for that operation. String
 * results come back either as native pointers copied with PtrToStringAnsi or through
 * caller-supplied StringBuilder buffers. The two enums give the numeric operation and error codes
 * passed to the init callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace atlas
{
	public class Gaia
	{
		/// <summary>
		/// These callbacks receive a numeric Gaia response code with the payload; the
		/// server-timestamp callback carries its payload as an int rather than a string.
		/// </summary>
		public delegate void CallbackDelegate_GetAssetURL(int gaiaResponse, string response);
		public delegate void CallbackDelegate_GetLeaderboard(int gaiaResponse, string response);
		public delegate void CallbackDelegate_PostLeaderboardEntry(int gaiaResponse, string response);
		public delegate void CallbackDelegate_GetServerTimestamp(int gaiaResponse, int response);

		public delegate void CallbackDelegate_ImportFriends(bool success);

		public delegate void CallbackDelegate_Authorize(
			int gaiaResponse,
			string response
		);

		public delegate void CallbackDelegate_GetConfig(bool success, string response);

		/// <summary>
		/// Members after an explicit value count up from it: OP_GAIA_INITIALIZE is 501,
		/// OP_GAIA_LOGIN is 2501, OP_JANUS_AUTHORIZE_EXCLUSIVE2 is 2504 and
		/// OP_DATA_CENTER_MGR_RESTART_REQUIRED is 9005. Inserting a member therefore renumbers
		/// everything after it in its block.
		/// </summary>
		public enum GaiaOperationCode
		{
			UNKNOWN_OPERATION = -1, //The requested operation is unknown

			OP_UNDEFINED = 0,

			GAIA_OPERATION = 500,
			OP_GAIA_INITIALIZE, //Gaia Service initialization
			OP_GAIA_INITIALIZE_WITH_DATA_CENTER, //Gaia Service initialization

			JANUS_OPERATION = 2500,
			OP_GAIA_LOGIN,
			OP_JANUS_AUTHORIZE,
			OP_JANUS_AUTHORIZE_EXCLUSIVE,
			OP_JANUS_AUTHORIZE_EXCLUSIVE2, //For AngularWeb SDK
			EVE_OPERATION = 9000,
			OP_EVE_LIST_DATA_CENTERS,
			OP_EVE_RETRIEVE_CONFIG,
			OP_DATA_CENTER_MGR_GET_SERVER_DATA_CONFIGS,
			OP_DATA_CENTER_MGR_WAIT_USER_DC_SELECTION,
			OP_DATA_CENTER_MGR_RESTART_REQUIRED,
		}
		
		/// <summary>
		/// Codes 200 through 409 use the HTTP status numbers, next to 0 for success, -1 for a
		/// failed service start and 800 for a data-center error.
		/// </summary>
		public enum GaiaErrorCode
		{
			OPERATION_SUCCESSFULL = 0,
			
			FAILED_TO_INIT_SERVICE = -1,
			URLREQUEST_ENDED_SUCCESFULLY = 200,
			BAD_REQUEST = 400,
			REQUEST_UNAUTHORIZED = 401,
			REQUEST_FORBIDDEN = 403,
			RESOURCE_NOT_FOUND = 404,
			REQUEST_TIMEOUT = 408,
			RESOURCE_CONFLICT = 409,
			DATA_CENTER_GENERIC_ERROR = 800,
			
		}
		
		/// <summary>
		/// The native integers are read directly as these enum types, so a number with no named
		/// member arrives as an unnamed enum value rather than failing.
		/// </summary>
		public delegate void CallbackDelegate_GaiaInit(GaiaOperationCode opCode, GaiaErrorCode gaiaResponse, string response);
        public delegate void CallbackDelegate_ListDatacenters(string response);

        /// <summary>
        /// Each static field holds the delegate last passed for its operation, which keeps it
        /// reachable so the garbage collector cannot free it while native code may still call the
        /// function pointer made from it.
        /// </summary>
        internal static CallbackDelegate_GetLeaderboard s_GetLeaderboardCallback;
        internal static CallbackDelegate_PostLeaderboardEntry s_PostLeaderboardEntryCallback;
        internal static CallbackDelegate_GetServerTimestamp s_GetServerTimestampCallback;
        internal static CallbackDelegate_GetAssetURL s_GetAssetURLCallback;
        internal static CallbackDelegate_ImportFriends s_ImportFriendsCallback;
        internal static CallbackDelegate_Authorize s_AuthorizeCallback;
        internal static CallbackDelegate_GaiaInit s_gaiaInitCallback;
        internal static CallbackDelegate_ListDatacenters s_gaiaListDatacentersCallback;

        [DllImport("Atlas", EntryPoint = "ATLAS_RegisterGaiaInitCallback", CallingConvention = CallingConvention.Cdecl)]
        private static extern ResponseValue ATLAS_RegisterGaiaInitCallback(IntPtr fp);

        /// <summary>
        /// A null delegate is rejected before anything is stored or sent to native code.
        /// BRIDGE_NOT_CREATED from native is reported as CALLBACK_SAVED, because by then the
        /// delegate is already stored in s_gaiaInitCallback. Any other native result is returned as
        /// is.
        /// </summary>
        public static ResponseValue RegisterGaiaInitCallback(CallbackDelegate_GaiaInit deleg)
        {
            if (deleg == null)
                return ResponseValue.CALLBACK_IS_NULL;
            s_gaiaInitCallback = deleg;
            ResponseValue returnResponse = ATLAS_RegisterGaiaInitCallback(Marshal.GetFunctionPointerForDelegate(s_gaiaInitCallback));
            if (returnResponse == ResponseValue.BRIDGE_NOT_CREATED)
                return ResponseValue.CALLBACK_SAVED;
            return returnResponse;
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_RegisterGaiaListDatacentersCallback", CallingConvention = CallingConvention.Cdecl)]
        private static extern ResponseValue ATLAS_RegisterGaiaListDatacentersCallback(IntPtr fp);

        /// <summary>
        /// Follows the same pattern as the init registration: null gives CALLBACK_IS_NULL, and
        /// BRIDGE_NOT_CREATED becomes CALLBACK_SAVED once the delegate is stored.
        /// </summary>
        public static ResponseValue RegisterGaiaListDatacentersCallback(CallbackDelegate_ListDatacenters deleg)
        {
            if (deleg == null)
                return ResponseValue.CALLBACK_IS_NULL;
            s_gaiaListDatacentersCallback = deleg;
            ResponseValue returnResponse = ATLAS_RegisterGaiaListDatacentersCallback(Marshal.GetFunctionPointerForDelegate(s_gaiaListDatacentersCallback));
            if (returnResponse == ResponseValue.BRIDGE_NOT_CREATED)
                return ResponseValue.CALLBACK_SAVED;
            return returnResponse;
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_ResetDataCenter")]
        private static extern ResponseValue ATLAS_ResetDataCenter();

        public static ResponseValue ResetDataCenter()
        {
            return ATLAS_ResetDataCenter();
        }
        
        [DllImport("Atlas", EntryPoint = "ATLAS_SetDataCenter")]
        private static extern ResponseValue ATLAS_SetDataCenter(string dataCenter);

        public static ResponseValue SetDataCenter(String dataCenter)
        {
            return ATLAS_SetDataCenter(dataCenter);
        }
        
        [DllImport("Atlas", EntryPoint = "ATLAS_GetCredential")]
        private static extern IntPtr ATLAS_GetCredential();
        
        /// <summary>
        /// A zero pointer from native yields an empty string. Otherwise PtrToStringAnsi copies the
        /// characters up to the first null into a new managed string.
        /// </summary>
        public static string GetCredential()
        {
            string data = string.Empty;
            IntPtr ptr = ATLAS_GetCredential();
            if (ptr != IntPtr.Zero)
            {
                data = Marshal.PtrToStringAnsi(ptr);
            }
            return (data);
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_GetAnonymous")]
        private static extern IntPtr ATLAS_GetAnonymous();
        
        /// <summary>
        /// Uses the same zero-pointer and ANSI copy handling as GetCredential.
        /// </summary>
        public static string GetAnonymous()
        {
            string data = string.Empty;
            IntPtr ptr = ATLAS_GetAnonymous();
            if (ptr != IntPtr.Zero)
            {
                data = Marshal.PtrToStringAnsi(ptr);
            }
            return (data);
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_GetGDID")]
        private static extern IntPtr ATLAS_GetGDID();
        
        /// <summary>
        /// Uses the same zero-pointer and ANSI copy handling as GetCredential.
        /// </summary>
        public static string GetGDID()
        {
            string data = string.Empty;
            IntPtr ptr = ATLAS_GetGDID();
            if (ptr != IntPtr.Zero)
            {
                data = Marshal.PtrToStringAnsi(ptr);
            }
            return (data);
        }
        

        [DllImport("Atlas", EntryPoint = "ATLAS_GetServerTimestamp")]
        private static extern int ATLAS_GetServerTimestamp(IntPtr cb);

        
        /// <summary>
        /// Unlike the Gaia init and data-center registrations, no null check is made here, so a
        /// null cb makes GetFunctionPointerForDelegate throw ArgumentNullException before the
        /// native call.
        /// </summary>
        public static int GetServerTimestamp(CallbackDelegate_GetServerTimestamp cb)
        {
            s_GetServerTimestampCallback = cb;
            return ATLAS_GetServerTimestamp(Marshal.GetFunctionPointerForDelegate(s_GetServerTimestampCallback));
        }
        
        #region leaderboards
		[DllImport("Atlas", EntryPoint = "ATLAS_GetLeaderboard")]
		private static extern int ATLAS_GetLeaderboard(int type, 
			string leaderboardName, 
			bool sort, 
			int offset, 
			int limit, 
			bool aroundMe, 
			int distance, 
			bool isAsync, IntPtr cb);
			
		/// <summary>
		/// All paging, sort and around-me arguments are forwarded unchanged. The returned int is
		/// the native call's own result, while the response string is delivered through cb.
		/// </summary>
		public static int GetLeaderboard(int type, 
			string leaderboardName, 
			bool sort, 
			int offset, 
			int limit, 
			bool aroundMe, 
			int distance, 
			bool isAsync,
			CallbackDelegate_GetLeaderboard cb)
		{
			s_GetLeaderboardCallback = cb;
			return ATLAS_GetLeaderboard(type, 
				leaderboardName, 
				sort, 
				offset, 
				limit, 
				aroundMe, 
				distance, 
				isAsync, Marshal.GetFunctionPointerForDelegate(s_GetLeaderboardCallback));
		}
		
		[DllImport("Atlas", EntryPoint = "ATLAS_PostLeaderboardEntry")]
		private static extern int ATLAS_PostLeaderboardEntry(
			string leaderboardName, 
			bool sort, 
			int score, 
			string username, 
			string customJson, 
			bool isAsync, IntPtr cb);
			
		/// <summary>
		/// cb is stored before the native call, so it is already held if native code invokes it
		/// during the call.
		/// </summary>
		public static int PostLeaderboardEntry(
			string leaderboardName, 
			bool sort, 
			int score, 
			string username, 
			string customJson, 
			bool isAsync,
			CallbackDelegate_PostLeaderboardEntry cb)
		{
			s_PostLeaderboardEntryCallback = cb;
			return ATLAS_PostLeaderboardEntry(
				leaderboardName, 
				sort, 
				score, 
				username, 
				customJson, 
				isAsync, Marshal.GetFunctionPointerForDelegate(s_PostLeaderboardEntryCallback));
		}
		#endregion
		
		#region import friends
		[DllImport("Atlas", EntryPoint = "ATLAS_OsirisImportFriends")]
		private static extern int ATLAS_OsirisImportFriends(string secret);

		/// <summary>
		/// Takes no callback; a result delegate is registered separately through
		/// RegisterOsirisImportFriendsResultCallback.
		/// </summary>
		public static int OsirisImportFriends(string secret)
		{
			return ATLAS_OsirisImportFriends(secret);
		}
		
		[DllImport("Atlas", EntryPoint = "ATLAS_RegisterOsirisImportFriendsResultCallback", CallingConvention = CallingConvention.Cdecl)]
		private static extern ResponseValue ATLAS_RegisterOsirisImportFriendsResultCallback(IntPtr fp);

        /// <summary>
        /// Has no null check and returns the native result without mapping BRIDGE_NOT_CREATED,
        /// unlike the Gaia init registrations.
        /// </summary>
        public static ResponseValue RegisterOsirisImportFriendsResultCallback(CallbackDelegate_ImportFriends deleg)
        {
            s_ImportFriendsCallback = deleg;
            return ATLAS_RegisterOsirisImportFriendsResultCallback(Marshal.GetFunctionPointerForDelegate(s_ImportFriendsCallback));
        }
        #endregion import friends

		#region authorize
		[DllImport("Atlas", EntryPoint = "ATLAS_GaiaAuthorize")]
		private static extern int ATLAS_GaiaAuthorize(string scope, bool isAsync, IntPtr cb);

		public static int GaiaAuthorize(string scope, bool isAsync, CallbackDelegate_Authorize cb)
		{
			// force typing to OK
			s_AuthorizeCallback = cb;
			return ATLAS_GaiaAuthorize(scope, isAsync, Marshal.GetFunctionPointerForDelegate(s_AuthorizeCallback));
		}
		#endregion authorize

		#region get_config
		static CallbackDelegate_GetConfig s_getCrmConfigCallback = null;

		[DllImport("Atlas", EntryPoint = "ATLAS_GetCrmConfig")]
		private static extern ResponseValue ATLAS_GetCrmConfig(string selector, IntPtr cb);

		/// <summary>
		/// The pointer is made from cb directly. That is the same object just stored in
		/// s_getCrmConfigCallback, and the static field keeps it alive.
		/// </summary>
		public static ResponseValue GetCrmConfig(string selector, CallbackDelegate_GetConfig cb)
		{
			s_getCrmConfigCallback = cb;
			return ATLAS_GetCrmConfig(selector, Marshal.GetFunctionPointerForDelegate(cb));
		}

		#endregion get_config

			#region get asset URL

		[DllImport("Atlas", EntryPoint = "ATLAS_GetAssetURL")]
		private static extern int ATLAS_GetAssetURL(string assetId, IntPtr cb);
			public static int GetAssetURL(string assetId,CallbackDelegate_GetAssetURL cb)
			{
				s_GetAssetURLCallback = cb;	
				return ATLAS_GetAssetURL(assetId, Marshal.GetFunctionPointerForDelegate(s_GetAssetURLCallback));
			}
		#endregion get asset URL
		#region get service URL

		[DllImport("Atlas", EntryPoint = "ATLAS_GetServiceURL")]
		private static extern int ATLAS_GetServiceURL(string serviceName, StringBuilder serviceUrl, int bufferSize);
        /// <summary>
        /// Native code writes the URL into serviceUrl. Keep bufferSize no larger than
        /// serviceUrl.Capacity, because the marshaler hands native code a buffer of that capacity.
        /// </summary>
        public static int GetServiceURL(string serviceName, StringBuilder serviceUrl, int bufferSize)
        {
            return ATLAS_GetServiceURL(serviceName, serviceUrl , bufferSize);
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_GetServiceURLBufferSize")]
        private static extern int ATLAS_GetServiceURLBufferSize(string serviceName);
        /// <summary>
        /// Forwards the native size query for serviceName; its result can serve as both the
        /// Capacity and the bufferSize when calling GetServiceURL.
        /// </summary>
        public static int GetServiceURLBufferSize(string serviceName)
        {
            return ATLAS_GetServiceURLBufferSize(serviceName);
        }

        /// <summary>
        /// This extern and the two below are public with no wrapper, so callers use the native
        /// names directly.
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_GetVersionUpdateStatus")]
        public static extern int ATLAS_GetVersionUpdateStatus();

        [DllImport("Atlas", EntryPoint = "ATLAS_GetDataCenterIDBufferSize")]
        public static extern int ATLAS_GetDataCenterIDBufferSize();

        /// <summary>
        /// Writes into serviceUrl the same way GetServiceURL does; keep bufferSize within the
        /// builder's Capacity, for example by using ATLAS_GetDataCenterIDBufferSize for both.
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_GetDataCenterID")]
        public static extern void ATLAS_GetDataCenterID(StringBuilder serviceUrl, int bufferSize);

		#endregion get service URL
	}
}
