/*
 * Forwards to two native Atlas library entry points: one launches IGP, and the other registers a
 * managed callback that native code can call with a MoreFreeGamesStatus value. The callback is
 * held in one static field, so each registration replaces the previous one.
 */
using System.Runtime.InteropServices;

namespace atlas
{
    public class IGP
    {
        // Type for delegates
        public delegate void CallbackDelegate_IGPMoreFreeGamesStatusChanged(MoreFreeGamesStatus status);

        // Delegate to IGPMoreFreeGamesStatusChanged callback
        internal static CallbackDelegate_IGPMoreFreeGamesStatusChanged s_IGPMoreFreeGamesStatusChangedCallback = null;

        // Status of MoreFreeGames
        public enum MoreFreeGamesStatus
        {
            /// <summary>
            /// The status reaches the delegate as its underlying integer, so these numeric values
            /// must stay as they are.
            /// </summary>
            NOT_AVAILABLE = 0,
            AVAILABLE_WITH_NEW_GAMES = 1,
            AVAILABLE = 2,
        }

        public static ResponseValue LaunchIGP()
        {
            return ATLAS_LaunchIGP();
        }

        public static ResponseValue RegisterIGPFreeGamesStatusChanged(CallbackDelegate_IGPMoreFreeGamesStatusChanged fp)
        {
            // A static reference keeps the delegate reachable, so the garbage collector does not
            // reclaim it while native code holds the function pointer made from it.
            s_IGPMoreFreeGamesStatusChangedCallback = fp;
            return ATLAS_RegisterIGPFreeGamesStatusChanged(Marshal.GetFunctionPointerForDelegate(s_IGPMoreFreeGamesStatusChangedCallback));
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_LaunchIGP")]
        static extern ResponseValue ATLAS_LaunchIGP();

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_RegisterIGPFreeGamesStatusChanged")]
        static extern ResponseValue ATLAS_RegisterIGPFreeGamesStatusChanged(System.IntPtr fp);

    }
}
