/*
 * Wraps native profile calls: setting gender, reading and setting fields by path, refreshing the
 * profile, and fetching privacy policy data. Each callback-taking method first stores the delegate
 * in a static field, then hands native code a function pointer. Reading a field takes two calls:
 * get its size, then pass a StringBuilder of that size. Privacy policy answers arrive as a JSON
 * string through an internal callback, which parses them and forwards the result to the caller's
 * delegate.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using AOT;

namespace atlas.OnlineFramework
{
    /// <summary>
    /// GetPrivacyPolicyInternalCallback fills these fields from native JSON, so their names must
    /// match the JSON keys exactly.
    /// </summary>
    [Serializable]
    public class PrivacyPolicyData
    {
        public bool isCached;
        public uint age;
        public string country;
        public string privacyPolicyRawAnswer;
        public bool isBeforeGDPRUser;
    }

    public class UserProfile
    {
        /// <summary>
        /// These static fields keep each delegate reachable while native code holds a pointer to
        /// it. Each new call replaces the previous delegate of that kind.
        /// </summary>
        internal static CallbackDelegate_SetAge s_delegate_SetAgeCallback = null;
        internal static CallbackDelegate_SetGender s_SetGenderCallback = null;
        internal static CallbackDelegate_SetSeshatField s_delegate_SetSeshat = null;
        internal static CallbackDelegate_GetPrivacyPolicy s_delegate_GetPrivacyPolicy = null;
        /// <summary>
        /// Initialized once to the static parser method, so every GetPrivacyPolicy call gives
        /// native code a pointer to the same method, and that pointer never changes.
        /// </summary>
        private static CallbackDelegate_GetPrivacyPolicy_Internal s_delegate_GetPrivacyPolicy_Internal = GetPrivacyPolicyInternalCallback;

        public delegate void CallbackDelegate_SetAge(
            int gaiaResponse);

        public delegate void CallbackDelegate_SetGender(
            int gaiaResponse);

        public delegate void CallbackDelegate_SetSeshatField(
            int gaiaResponse);

        public delegate void CallbackDelegate_GetPrivacyPolicy(
            int responseCode,
            PrivacyPolicyData responseData);

        private delegate void CallbackDelegate_GetPrivacyPolicy_Internal(
            int responseCode,
            string responseData);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_SetUserGender")]
        static extern int ATLAS_SetUserGender(uint userGender, bool isAsync, System.IntPtr cb);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_ComputeAndGetSeshatFieldSize")]
        static extern int ATLAS_ComputeAndGetSeshatFieldSize(string path);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_GetSeshatField")]
        static extern int ATLAS_GetSeshatField(string path, StringBuilder sb, int size);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_SetSeshatField")]
        static extern int ATLAS_SetSeshatField(string path, int visibility, System.IntPtr cb);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_GetPrivacyPolicy")]
        static extern int ATLAS_GetPrivacyPolicy(string path, int age, System.IntPtr cb);

        [DllImport("Atlas", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ATLAS_RefreshSeshatProfile")]
        static extern int ATLAS_RefreshSeshatProfile();

        public static int SetUserGender(uint userGender, bool isAsync, CallbackDelegate_SetGender cb)
        {
            s_SetGenderCallback = cb;
            return ATLAS_SetUserGender(userGender, isAsync, Marshal.GetFunctionPointerForDelegate(s_SetGenderCallback));
        }

        /// <summary>
        /// Call this first, and use the result as the size for GetSeshatField with a StringBuilder
        /// of at least that capacity.
        /// </summary>
        public static int ComputeAndGetSeshatFieldSize(string path)
        {
            return ATLAS_ComputeAndGetSeshatFieldSize(path);
        }

        public static int GetSeshatField(string path, StringBuilder sb, int size)
        {
            return ATLAS_GetSeshatField(path, sb, size);
        }

        public static int RefreshSeshatProfile()
        {
            return ATLAS_RefreshSeshatProfile();
        }

        public static int SetSeshatField(string path, Visibility visibility, CallbackDelegate_SetSeshatField cb)
        {
            s_delegate_SetSeshat = cb;
            // The Visibility enum reaches native code as its underlying int.
            return ATLAS_SetSeshatField(path, (int)visibility, Marshal.GetFunctionPointerForDelegate(s_delegate_SetSeshat));
        }

        public static int GetPrivacyPolicy(string country, int age, CallbackDelegate_GetPrivacyPolicy cb)
        {
            s_delegate_GetPrivacyPolicy = cb;
            // Native code gets the internal callback rather than cb. The country argument fills
            // the native path parameter, and cb is reached only through
            // s_delegate_GetPrivacyPolicy.
            return ATLAS_GetPrivacyPolicy(country, age, Marshal.GetFunctionPointerForDelegate(s_delegate_GetPrivacyPolicy_Internal));
        }

        /// <summary>
        /// This attribute lets ahead-of-time compiled builds expose the static method as a
        /// native-callable function pointer.
        /// </summary>
        [MonoPInvokeCallback(typeof(CallbackDelegate_GetPrivacyPolicy_Internal))]
        public static void GetPrivacyPolicyInternalCallback(int responseCode, string responseMessage)
        {
            PrivacyPolicyData returnedData = JsonUtility.FromJson<PrivacyPolicyData>(responseMessage);
            // This reads the stored delegate at the moment the callback fires. If two requests
            // overlap, both answers go to the most recently registered callback.
            s_delegate_GetPrivacyPolicy(responseCode, returnedData);
        }

    }
}
