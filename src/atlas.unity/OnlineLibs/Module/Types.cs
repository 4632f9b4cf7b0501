/*
 * Bridges managed code to the native Atlas library for ads. Query and event methods call native
 * exports: nonzero integer results become true, enum values are cast to uint, and ResponseValue
 * results are returned unchanged. The native side can also call back to lock or restore screen
 * orientation. Both callbacks go through SetOrientation to one shared, lazily created
 * OnlineLibsOrientationHelper. RegisterCallbacks must run before native code can use those
 * callbacks, and it stores the delegates in static fields.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace atlas
{
    public class GLAds
    {
        /// <summary>
        /// The numeric values 0, 1 and 2 are passed to native code as uint by GetQueryTimeout, so
        /// reordering members changes what native code receives.
        /// </summary>
        public enum AdType : uint
        {
            BANNER = 0,
            FULLSCREEN,
            NATIVEAD
        };

        /// <summary>
        /// OnControllerEvent sends each member's position as a uint, counting from UNDEFINED = 0,
        /// so DPAD_UP reaches native code as 7. Inserting or reordering members shifts every later
        /// value.
        /// </summary>
        public enum ControllerEvent : uint
        {
            UNDEFINED = 0,
            LEFT_TRIGGER,
            RIGHT_TRIGGER,
            LEFT_STICK_X,
            LEFT_STICK_Y,
            RIGHT_STICK_X,
            RIGHT_STICK_Y,
            DPAD_UP,
            DPAD_DOWN,
            DPAD_LEFT,
            DPAD_RIGHT,
            LEFT_BUMPER,
            RIGHT_BUMPER,
            BUTTON_Y,
            BUTTON_A,
            BUTTON_X,
            BUTTON_B,
            BUTTON_START,
            BUTTON_SELECT,
            BUTTON_BACK,
            BUTTON_LEFT_STICK,
            BUTTON_RIGHT_STICK
        }


        #region DLIMPORTS
        /// <summary>
        /// Signatures of the managed methods that native code calls back through the function
        /// pointers passed in RegisterCallbacks.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void CB_GLAds_int(int p0);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void CB_GLAds_void();

        /// <summary>
        /// These static references keep the callback delegates reachable while native code holds
        /// their function pointers. If the garbage collector freed them, those pointers would
        /// dangle.
        /// </summary>
        private static CB_GLAds_int s_lockOrientationCallback = null;
        private static CB_GLAds_void s_restoreOrientationCallback = null;

        [DllImport("Atlas", EntryPoint = "ATLAS_GLAds_OnBackPressed", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ATLAS_GLAds_OnBackPressed();


        [DllImport("Atlas", EntryPoint = "ATLAS_GLAds_IsBannerMRAIDExpanded", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ATLAS_GLAds_IsBannerMRAIDExpanded();

        [DllImport("Atlas", EntryPoint = "ATLAS_GLAds_OnControllerEvent", CallingConvention = CallingConvention.Cdecl)]
        private static extern ResponseValue ATLAS_GLAds_OnControllerEvent(uint controllerEvent, double value);

        [DllImport("Atlas", EntryPoint = "ATLAS_GLAds_GetBannerSize", CallingConvention = CallingConvention.Cdecl)]
        private static extern ResponseValue ATLAS_GLAds_GetBannerSize(ref int width, ref int height, int renderWidth, int renderHeight);

        [DllImport("Atlas", EntryPoint = "ATLAS_GLAds_GetQueryTimeout", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ATLAS_GLAds_GetQueryTimeout(uint adType);

        [DllImport("Atlas", EntryPoint = "GLAds_Unity_Set_Callback_LockOrientation", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GLAds_Unity_Set_Callback_LockOrientation(CB_GLAds_int callback);

        [DllImport("Atlas", EntryPoint = "GLAds_Unity_Set_Callback_RestoreOrientation", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GLAds_Unity_Set_Callback_RestoreOrientation(CB_GLAds_void callback);
        #endregion DLIMPORTS


        /// <summary>
        /// Null until SetOrientation first runs, then reused by every later orientation request.
        /// </summary>
        private static OnlineLibsOrientationHelper m_orientationHelper = null;


        #region Callbacks
        /// <summary>
        /// The MonoPInvokeCallback attribute lets native code call this static method on
        /// ahead-of-time compiled platforms. Only 1 (Portrait) and 2 (Landscape) lock a direction;
        /// 0 and any other value, such as 5, become None.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(CB_GLAds_int))]
        public static void LockOrientation(int value)
        {
            OnlineLibsOrientationHelper.Orientation orientation;
            switch (value)
            {
                case 0:
                    orientation = OnlineLibsOrientationHelper.Orientation.None;
                    break;
                case 1:
                    orientation = OnlineLibsOrientationHelper.Orientation.Portrait;
                    break;
                case 2:
                    orientation = OnlineLibsOrientationHelper.Orientation.Landscape;
                    break;
                default:
                    orientation = OnlineLibsOrientationHelper.Orientation.None;
                    break;
            }

            SetOrientation(orientation);
        }

        /// <summary>
        /// Same result as LockOrientation(0): the helper receives Orientation.None.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(CB_GLAds_void))]
        public static void RestoreOrientation()
        {
            SetOrientation(OnlineLibsOrientationHelper.Orientation.None);
        }

        public static bool OnBackPressed()
        {
            // Any nonzero native result, such as 1 or -1, makes this return true; only 0 gives
            // false.
            int r = ATLAS_GLAds_OnBackPressed();
            if (r != 0)
                return true;
            return false;
        }

        public static bool IsBannerMRAIDExpanded()
        {
            // Same mapping as OnBackPressed: nonzero means expanded.
            int r = ATLAS_GLAds_IsBannerMRAIDExpanded();
            if (r != 0)
                return true;
            return false;
        }

        public static ResponseValue OnControllerEvent(ControllerEvent controllerEvent, double value)
        {
            return ATLAS_GLAds_OnControllerEvent ((uint) controllerEvent, value);
        }

        /// <summary>
        /// Native code writes the results into width and height, and the caller supplies the render
        /// dimensions by value.
        /// </summary>
        public static ResponseValue GetBannerSize(ref int width, ref int height, int renderWidth, int renderHeight)
        {
            return ATLAS_GLAds_GetBannerSize(ref width, ref height, renderWidth, renderHeight);
        }

        public static int GetQueryTimeout(AdType adType)
        {
            return ATLAS_GLAds_GetQueryTimeout((uint)adType);
        }

        #endregion Callbacks

        // Set the orientation
        private static void SetOrientation(OnlineLibsOrientationHelper.Orientation orientation)
        {
            // Allocate if needed
            if (m_orientationHelper == null)
            {
                // Created only on first use, so both callbacks share one helper instance.
                m_orientationHelper = new OnlineLibsOrientationHelper();
            }

            m_orientationHelper.LockOrientation(orientation);
        }

        /// <summary>
        /// Stores each delegate in its static field before passing it to native code, so a
        /// reference is held before native code has the pointer. Calling this again replaces both
        /// stored delegates.
        /// </summary>
        internal static void RegisterCallbacks()
        {
            s_lockOrientationCallback = LockOrientation;
            s_restoreOrientationCallback = RestoreOrientation;
            GLAds_Unity_Set_Callback_LockOrientation(s_lockOrientationCallback);
            GLAds_Unity_Set_Callback_RestoreOrientation(s_restoreOrientationCallback);
        }
    }
}
