/*
 * Wraps native Atlas CRM exports: refreshing configs, triggering pointcuts, checking action
 * availability and launching popups. Two registration methods accept managed callbacks. Each
 * stores the delegate in a static field, then passes its function pointer to native code. Both
 * reject null with CALLBACK_IS_NULL, report CALLBACK_SAVED when native code returns
 * BRIDGE_NOT_CREATED, and pass every other result through unchanged.
 */
using System;
using System.Runtime.InteropServices;


namespace atlas
{
	public class CRM
	{
		/// <summary>
		/// Native code invokes this with an action type, a result flag and a JSON string, and
		/// receives the int the handler returns.
		/// </summary>
		public delegate int CallbackDelegate_TriggerPointcut(CRMActionType actionType, bool result, string jsondata);
		public delegate void CallbackDelegate_ConfigRefreshed();

        [DllImport("Atlas", EntryPoint = "ATLAS_CrmRefreshConfigs")]
        private static extern int ATLAS_CrmRefreshConfigs();
        public static int CrmRefreshConfigs()
        {
            return ATLAS_CrmRefreshConfigs();
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_CrmTriggerPointcut")]
        private static extern ResponseValue ATLAS_CrmTriggerPointcut(string location, 
                                                               string param1Name, string param1Value,
                                                               string param2Name, string param2Value,
                                                               string param3Name, string param3Value);
        
        /// <summary>
        /// Takes a location plus up to three name/value parameter pairs, forwarded in the same
        /// order to native code unchanged.
        /// </summary>
        public static ResponseValue CrmTriggerPointcut(string location, 
                                                               string param1Name, string param1Value,
                                                               string param2Name, string param2Value,
                                                               string param3Name, string param3Value)
        {
            return ATLAS_CrmTriggerPointcut(location, param1Name, param1Value, param2Name, param2Value, param3Name, param3Value);
        }

		[DllImport("Atlas", EntryPoint = "ATLAS_CrmCheckActionAvailable")]
		private static extern bool ATLAS_CrmCheckActionAvailable(string location, 
															   string param1Name, string param1Value,
															   string param2Name, string param2Value,
															   string param3Name, string param3Value);
        
		/// <summary>
		/// Uses the same location and three name/value pairs as CrmTriggerPointcut, but returns the
		/// native bool directly rather than a ResponseValue.
		/// </summary>
		public static bool CheckActionAvailable(string location, 
															   string param1Name, string param1Value,
															   string param2Name, string param2Value,
															   string param3Name, string param3Value)
        {
			return ATLAS_CrmCheckActionAvailable(location, param1Name, param1Value, param2Name, param2Value, param3Name, param3Value);
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_CrmLaunchPopUp")]
        private static extern int ATLAS_CrmLaunchPopUp(string popup);
        
		/// <summary>
		/// LaunchPopUp and CrmLaunchPopUp both call the same export with their single string, so
		/// either gives the same result.
		/// </summary>
		public static int LaunchPopUp(string data)
        {
            return ATLAS_CrmLaunchPopUp(data);
        }

        public static int CrmLaunchPopUp(string popup)
        {
            return ATLAS_CrmLaunchPopUp(popup);
        }

        /// <summary>
        /// Holding the delegate here keeps it reachable while native code holds its pointer; it is
        /// replaced on every successful registration.
        /// </summary>
        internal static CallbackDelegate_TriggerPointcut s_triggerPointcutCallback = null;

        [DllImport("Atlas", EntryPoint = "ATLAS_RegisterTriggerPointcutCallback", CallingConvention = CallingConvention.Cdecl)]
        private static extern ResponseValue ATLAS_RegisterTriggerPointcutCallback(IntPtr fp);

        public static ResponseValue RegisterTriggerPointcutCallback(CallbackDelegate_TriggerPointcut deleg)
        {
            // A null delegate returns before the field changes, so any earlier registration stays
            // in place.
            if (deleg == null)
                return ResponseValue.CALLBACK_IS_NULL;
            s_triggerPointcutCallback = deleg;
            ResponseValue returnResponse = ATLAS_RegisterTriggerPointcutCallback(Marshal.GetFunctionPointerForDelegate(s_triggerPointcutCallback));
            // For example, if native code returns BRIDGE_NOT_CREATED, the caller sees
            // CALLBACK_SAVED, and the delegate is still held in the static field.
            if (returnResponse == ResponseValue.BRIDGE_NOT_CREATED)
                return ResponseValue.CALLBACK_SAVED;
            return returnResponse;
        }

        /// <summary>
        /// Kept alive for the same reason as s_triggerPointcutCallback; only set by
        /// RegisterCrmConfigRefreshedCallback.
        /// </summary>
        internal static CallbackDelegate_ConfigRefreshed s_crmConfigRefreshedCallback;

        [DllImport("Atlas", EntryPoint = "ATLAS_RegisterConfigRefreshedCallback", CallingConvention = CallingConvention.Cdecl)]
        private static extern ResponseValue ATLAS_RegisterConfigRefreshedCallback(IntPtr fp);

        /// <summary>
        /// Follows the same steps as RegisterTriggerPointcutCallback: rejects null, stores the
        /// delegate, passes its pointer, and maps BRIDGE_NOT_CREATED to CALLBACK_SAVED.
        /// </summary>
        public static ResponseValue RegisterCrmConfigRefreshedCallback(CallbackDelegate_ConfigRefreshed deleg)
        {
            if (deleg == null)
                return ResponseValue.CALLBACK_IS_NULL;
            s_crmConfigRefreshedCallback = deleg;
            ResponseValue returnResponse = ATLAS_RegisterConfigRefreshedCallback(Marshal.GetFunctionPointerForDelegate(s_crmConfigRefreshedCallback));
            if (returnResponse == ResponseValue.BRIDGE_NOT_CREATED)
                return ResponseValue.CALLBACK_SAVED;
            return returnResponse;
        }
	}
}
