/*
 * Forwards notification requests to native Atlas functions. Sending a local notification and
 * registering for push notifications both return the native ResponseValue. Cancelling all local
 * notifications and asking for permission are public externs that callers invoke directly, and
 * they return nothing.
 */
using System.Runtime.InteropServices;

namespace atlas
{
    public partial class OnlineLibsUtils
    {
        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_SendLocalNotification")]
        static extern ResponseValue ATLAS_SendLocalNotification(string subject, string body, string type, uint delay, string soundPath);

        /// <summary>
        /// All five arguments go to native code unchanged. Because delay is a uint it cannot be
        /// negative, so zero is its smallest value.
        /// </summary>
        public static ResponseValue SendLocalNotification(string subject, string body, string type, uint delay, string soundPath)
        {
            return ATLAS_SendLocalNotification(subject, body, type, delay, soundPath);
        }

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_RegisterForPushNotifications")]
        static extern ResponseValue ATLAS_RegisterForPushNotifications();

        public static ResponseValue RegisterForPushNotifications()
        {
            return ATLAS_RegisterForPushNotifications();
        }

        /// <summary>
        /// Callers invoke this directly and get no status back, so they cannot tell whether it
        /// succeeded.
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_CancelAllLocalNotifications")]
        public static extern void ATLAS_CancelAllLocalNotifications();

        [DllImport("Atlas", EntryPoint = "ATLAS_AskForNotificationPermission")]
        public static extern void ATLAS_AskForNotificationPermission();
    }
}
