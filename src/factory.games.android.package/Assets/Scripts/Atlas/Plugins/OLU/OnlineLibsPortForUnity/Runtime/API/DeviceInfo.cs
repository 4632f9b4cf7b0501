/*
 * Reads device facts from the native Atlas library through P/Invoke. The connectivity type comes
 * back as an integer cast to ConnectivityType, while the country code is written by native code
 * into a StringBuilder and returned as a string. The device-language entry points are public
 * externs with no wrapper here, so callers pass their own buffer and size.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace atlas
{
    public partial class OnlineLibsUtils
    {
        public class DeviceInfo
        {
            [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_GetConnectivityType")]
            static extern int ATLAS_GetConnectivityType();

            [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_GetCountryCode")]
            static extern void ATLAS_GetCountryCode(StringBuilder countryCode);

            [DllImport("Atlas", EntryPoint = "ATLAS_GetDeviceLanguageBufferSize")]
            public static extern int ATLAS_GetDeviceLanguageBufferSize();

            [DllImport("Atlas", EntryPoint = "ATLAS_GetDeviceLanguage")]
            public static extern bool ATLAS_GetDeviceLanguage(StringBuilder buffer, int size);

            public enum ConnectivityType
            {
                _NOT_IMPLEMENTED = 0,
                _NO_CONNECTIVITY = 1,
                _UNKNOWN_CONNECTIVITY = 2,
                _2G_CONNECTIVITY = 3,
                _3G_CONNECTIVITY = 4,
                _4G_CONNECTIVITY = 5,
                _BLUETOOTH_CONNECTIVITY = 6,
                _ETHERNET_CONNECTIVITY = 7,
                _MOBILE_CONNECTIVITY = 8,
                _WIFI_CONNECTIVITY = 9,
                _WIMAX_CONNECTIVITY = 10
            };

            public static string GetCountryCode()
            {
                // Capacity is set to two characters; the marshaller hands this buffer to native
                // code, which writes into it before ToString reads it back.
                StringBuilder countryCode = new StringBuilder(2);
                ATLAS_GetCountryCode(countryCode);
                return countryCode.ToString();
            }

            public static ConnectivityType GetConnectivityType()
            {
                Bridge.PrintLog("OLU: In function GetConnectivityType from OLU api.");

                // The cast does not check range: a native 9 becomes _WIFI_CONNECTIVITY, and an
                // unlisted value such as 42 passes through as an unnamed enum value.
                return (ConnectivityType)ATLAS_GetConnectivityType();
            }
        }
    }
}
