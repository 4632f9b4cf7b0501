/*
 * Wraps the native Atlas popup API. Layouts are serialized to JSON with JsonUtility and passed as
 * strings, and popups are shown by handing an ID and a CRM data string to native code. Managed
 * delegates are registered as native function pointers for redirect, shown and closed events. Each
 * Register method stores its delegate in a static field before taking the pointer, so the delegate
 * stays reachable while native code may call it. A later registration of the same kind replaces
 * both the stored delegate and the native callback.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace atlas
{
    public class PopUpsLib
    {
        /// <summary>
        /// Members after E_UNDEFINED count up from zero, so E_SUCCESSFUL is 0 and
        /// E_POPUP_ALREADY_DISPLAYED is 7; these must match the integers the native show call
        /// returns.
        /// </summary>
        public enum PopUpsError
        {
            E_UNDEFINED = -1,
            E_SUCCESSFUL,
            E_FILE_NOT_VALID,
            E_FILE_DOWNLONDING,
            E_FILE_DOWNLOND_FAILED,
            E_BRIDGE_CLASS_NEVER_INIT,
            E_UNZIP_FAILED,
            E_FAILED_TO_CREATE_WEBVIEW,
            E_POPUP_ALREADY_DISPLAYED,
        };

        /// <summary>
        /// Serializable with public fields, so JsonUtility.ToJson writes each field by name for the
        /// layout calls.
        /// </summary>
        [System.Serializable]
        public class PopUpPosition
        {
            public float left;
            public float leftOffset;

            public float right;
            public float rightOffset;

            public float top;
            public float topOffset;

            public float bottom;
            public float bottomOffset;

            public float aspectRatio;
            public bool keepAspectRatioWidth;
            public bool keepAspectRatioHeight;
        }

        //a callback delegate for popups redirections management
        public delegate void CallbackDelegate_PopUpsRedirect(string message);
        /// <summary>
        /// Static so the delegate outlives the call that registered it; native code holds only a
        /// raw pointer to it.
        /// </summary>
        static CallbackDelegate_PopUpsRedirect s_redirectCallback;

        //a callback delegate for popup closed. Need to resume the game
        public delegate void CallbackDelegate_PopUpClosed(bool isAnimated);
        static CallbackDelegate_PopUpClosed s_closedCallback;

        //a callback delegate for popup shown. Need to pause the game
        public delegate void CallbackDelegate_PopUpShown(bool isAnimated);
        static CallbackDelegate_PopUpShown s_shownCallback;

        /*
         * @brief: Set a default PopUps layout for all PopUps
         * @param: jsonPopUpPosition, you can use jsonUtility to convert from PopUpPosition
         * @return: ResponseValue
         * */
        [DllImport("Atlas", EntryPoint = "ATLAS_PopUpsSetDefaultLayout")]
        private static extern ResponseValue ATLAS_PopUpsSetDefaultLayout(string jsonPopUpPosition);

        /*
        * @brief: Set a default animated PopUps layout for all PopUps
        * @param: jsonPopUpPosition, you can use jsonUtility to convert from PopUpPosition
        * @return: ResponseValue
        * */
        [DllImport("Atlas", EntryPoint = "ATLAS_PopUpsSetDefaultAnimatedLayout")]
        private static extern ResponseValue ATLAS_PopUpsSetDefaultAnimatedLayout(string jsonPopUpPosition);

        [DllImport("Atlas", EntryPoint = "ATLAS_PopUpsShowPopUpsView")]
        private static extern int ATLAS_PopUpsShowPopUpsView(string url, string crmData);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_PopUps_SetOnRedirectCallback")]
        static extern ResponseValue ATLAS_PopUps_SetOnRedirectCallback(System.IntPtr fp);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_PopUps_SetOnPopUpClosedCallback")]
        static extern ResponseValue ATLAS_PopUps_SetOnPopUpClosedCallback(System.IntPtr fp);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_PopUps_SetOnPopUpShownCallback")]
        static extern ResponseValue ATLAS_PopUps_SetOnPopUpShownCallback(System.IntPtr fp);

        public static ResponseValue RegisterOnPopUpRedirectCallback(CallbackDelegate_PopUpsRedirect deleg)
        {
            s_redirectCallback = deleg;
            // Storing the delegate first keeps it from being garbage collected, because the
            // function pointer alone does not keep the delegate alive.
            return ATLAS_PopUps_SetOnRedirectCallback(Marshal.GetFunctionPointerForDelegate(s_redirectCallback));
        }

        public static ResponseValue RegisterOnPopUpClosedCallback(CallbackDelegate_PopUpClosed deleg)
        {
            s_closedCallback = deleg;
            return ATLAS_PopUps_SetOnPopUpClosedCallback(Marshal.GetFunctionPointerForDelegate(s_closedCallback));
        }

        public static ResponseValue RegisterOnPopUpShownCallback(CallbackDelegate_PopUpShown deleg)
        {
            s_shownCallback = deleg;
            return ATLAS_PopUps_SetOnPopUpShownCallback(Marshal.GetFunctionPointerForDelegate(s_shownCallback));
        }

        /// <summary>
        /// The layout is sent as JSON text, so the field names in PopUpPosition are the keys native
        /// code receives.
        /// </summary>
        public static ResponseValue SetDefaultLayout(PopUpPosition position)
        {
            return ATLAS_PopUpsSetDefaultLayout(JsonUtility.ToJson(position));
        }

        public static ResponseValue SetDefaultAnimatedLayout(PopUpPosition position)
        {
            return ATLAS_PopUpsSetDefaultAnimatedLayout(JsonUtility.ToJson(position));
        }

        /// <summary>
        /// assetID is passed unchanged to the native parameter named url. The returned integer is
        /// cast without range checks: for example, 2 maps to E_FILE_DOWNLONDING and -1 to
        /// E_UNDEFINED.
        /// </summary>
        public static PopUpsError ShowPopUpsView(string assetID, string crmData)
        {
            return (PopUpsError)ATLAS_PopUpsShowPopUpsView(assetID, crmData);
        }
    }
}
