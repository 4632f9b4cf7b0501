/*
 * Exposes native Atlas functions that show policy, legal, support, review and URL pages. Each
 * public wrapper returns the native ResponseValue unchanged. The last two functions are public
 * externs themselves: callers invoke them directly and get no status back. There is no shared
 * state, so any method can be called on its own in any order.
 */
using System.Runtime.InteropServices;

namespace atlas
{
    public class InGameBrowser
    {
        [DllImport("Atlas", EntryPoint = "ATLAS_ShowPrivacyPolicy")]
        static extern ResponseValue ATLAS_ShowPrivacyPolicy();

        public static ResponseValue ShowPrivacyPolicy()
        {
            return ATLAS_ShowPrivacyPolicy();
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_ShowEULA")]
        static extern ResponseValue ATLAS_ShowEULA();

        public static ResponseValue ShowEULA()
        {
            return ATLAS_ShowEULA();
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_ShowTermsOfUse")]
        static extern ResponseValue ATLAS_ShowTermsOfUse();

        public static ResponseValue ShowTermsOfUse()
        {
            return ATLAS_ShowTermsOfUse();
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_ShowCustomerCare")]
        static extern ResponseValue ATLAS_ShowCustomerCare();

        public static ResponseValue ShowCustomerCare()
        {
            return ATLAS_ShowCustomerCare();
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_IGBOpenURL")]
        static extern ResponseValue ATLAS_IGBOpenURL(string url, bool isExternal);

        /// <summary>
        /// Both arguments go to native code unchanged. The url is marshaled as a native string for
        /// the duration of the call, and isExternal is passed as the flag that chooses how it is
        /// opened.
        /// </summary>
        public static ResponseValue IGBOpenURL(string url, bool isExternal)
        {
            return ATLAS_IGBOpenURL(url, isExternal);
        }

        [DllImport("Atlas", EntryPoint = "ATLAS_ShowGameReview")]
        static extern ResponseValue ATLAS_ShowGameReview(bool useExternalBrowser);

        /// <summary>
        /// The flag is forwarded as is, and the native ResponseValue is returned without being
        /// checked.
        /// </summary>
        public static ResponseValue ShowGameReview(bool useExternalBrowser)
        {
            return ATLAS_ShowGameReview(useExternalBrowser);
        }

        /// <summary>
        /// Unlike the wrappers above, this function is called directly and returns nothing, so
        /// callers cannot tell whether it succeeded.
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_ShowGameUpdateVersion")]
        public static extern void ATLAS_ShowGameUpdateVersion(bool useExternalBrowser);

        [DllImport("Atlas", EntryPoint = "ATLAS_ShowFacebookPage")]
        public static extern void ATLAS_ShowFacebookPage(bool useExternalBrowser);
    }
}
