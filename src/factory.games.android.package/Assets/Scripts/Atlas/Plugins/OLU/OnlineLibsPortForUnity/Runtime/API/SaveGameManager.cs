/*
 * Passes save-game operations to the native Atlas library. Local save and load run synchronously
 * and return the native status code, while cloud save, listing and load take a managed callback
 * that native code calls later. Each cloud method first stores its callback in a matching static
 * field and then passes a function pointer for it, which keeps the delegate reachable after the
 * method returns. There is one field per operation kind, and each call overwrites it.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using System;
using AOT;

namespace atlas
{
    public class SaveGameManager
    {
        [DllImport("Atlas", EntryPoint = "ATLAS_SaveGame")]
        static extern int ATLAS_SaveGame(string saveFileName, string data, int dataSize);

        /// <summary>
        /// Native code fills data with a pointer and dataSize with a length; the caller reads the
        /// bytes through the IntPtr, for example with Marshal.Copy.
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_LoadGame")]
        static extern int ATLAS_LoadGame(string saveFileName, ref System.IntPtr data, ref int dataSize);

        [DllImport("Atlas", EntryPoint = "ATLAS_SaveGameToCloud")]
        static extern int ATLAS_SaveGameToCloud(string saveFileName, string data, int dataSize, System.IntPtr cb);

        public delegate void CallbackDelegate_SaveToCloud();
        internal static CallbackDelegate_SaveToCloud s_SaveToCloudCallback = null;

        [DllImport("Atlas", EntryPoint = "ATLAS_GetCloudSaves")]
        static extern int ATLAS_GetCloudSaves(System.IntPtr cb);

        public delegate void CallbackDelegate_GetCloudSaves(int count);
        internal static CallbackDelegate_GetCloudSaves s_GetCloudSavesCallback = null;

        [DllImport("Atlas", EntryPoint = "ATLAS_LoadGameFromCloud")]
        static extern int ATLAS_LoadGameFromCloud(int index, string saveFileName, System.IntPtr cb);

        /// <summary>
        /// Load results arrive as a raw pointer and a byte count, not as a managed array.
        /// </summary>
        public delegate void CallbackDelegate_LoadFromCloud(System.IntPtr ptr, int size);
        internal static CallbackDelegate_LoadFromCloud s_LoadFromCloudCallback = null;


        public static int SaveGame(string saveFileName, string data, int dataSize)
        {
            return ATLAS_SaveGame(saveFileName, data, dataSize);
        }

        public static int LoadGame(string saveFileName, ref System.IntPtr data, ref int dataSize)
        {
            return ATLAS_LoadGame(saveFileName, ref data, ref dataSize);
        }

        public static int SaveGameToCloud(string saveFileName, string data, int dataSize, CallbackDelegate_SaveToCloud cb)
        {
            s_SaveToCloudCallback = cb;
            return ATLAS_SaveGameToCloud(saveFileName, data, dataSize, Marshal.GetFunctionPointerForDelegate(s_SaveToCloudCallback));
        }

        public static int GetCloudSaves(CallbackDelegate_GetCloudSaves cb)
        {
            s_GetCloudSavesCallback = cb;
            return ATLAS_GetCloudSaves(Marshal.GetFunctionPointerForDelegate(s_GetCloudSavesCallback));
        }

        public static int LoadGameFromCloud(int index, string saveFileName, CallbackDelegate_LoadFromCloud cb)
        {
            s_LoadFromCloudCallback = cb;
            return ATLAS_LoadGameFromCloud(index, saveFileName, Marshal.GetFunctionPointerForDelegate(s_LoadFromCloudCallback));
        }
    }
}
