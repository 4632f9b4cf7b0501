/*
 * Asks native code for a customer care link and returns it as a managed string, with a fixed-size
 * buffer for native code to write into.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;

namespace atlas.OnlineFramework
{
    public class CustomerCare
    {
        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_GetCustomerCareLink")]
        static extern ResponseValue ATLAS_GetCustomerCareLink(bool userIsBanned, StringBuilder result);

        public static string GetCustomerCareLink(bool userIsBanned)
        {
            Bridge.PrintLog("OnlineFramework: In function GetCustomerCareLink from OF api.");

            const int kbuffsize = 2048;
            // Native code writes into this 2048-character buffer, and the marshaler copies the
            // text back once the call returns.
            var toreturnbuffer = new StringBuilder(kbuffsize);
            ATLAS_GetCustomerCareLink(userIsBanned, toreturnbuffer);
            return toreturnbuffer.ToString();
        }
    }
}
