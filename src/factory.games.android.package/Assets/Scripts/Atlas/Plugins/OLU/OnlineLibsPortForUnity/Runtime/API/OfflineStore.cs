/*
 * Reads offline store data from native code and maps it onto plain serializable classes.
 * ComputeAndGetOfflineStoreDataSize returns a native int. GetOfflineStoreData writes text into a
 * caller-supplied StringBuilder of a given size. OfflineItemsData.CreateFromJSON then turns that
 * JSON into items, with prices and bundle contents.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using System.Text;

namespace atlas.offlineitems
{
    public class OfflineStore
    {
        [DllImport("Atlas", EntryPoint = "ATLAS_ComputeAndGetOfflineStoreDataSize")]
        static extern int ATLAS_ComputeAndGetOfflineStoreDataSize();

        [DllImport("Atlas", EntryPoint = "ATLAS_GetOfflineStoreData")]
        static extern int ATLAS_GetOfflineStoreData(StringBuilder sb, int size);

        public static int ComputeAndGetOfflineStoreDataSize()
        {
            return ATLAS_ComputeAndGetOfflineStoreDataSize();
        }

        public static int GetOfflineStoreData(StringBuilder sb, int size)
        {
            // The native side fills sb. The size argument tells it how much room the caller
            // allocated, so it should match the StringBuilder's capacity.
            return ATLAS_GetOfflineStoreData(sb, size);
        }
    }

    [Serializable]
    public class OfflineItemsData
    {
        public OfflineItem[] items;

        public static OfflineItemsData CreateFromJSON(string json)
        {
            // JsonUtility matches JSON keys to field names exactly, including _id. Keys it cannot
            // find leave their field at its default value, and malformed JSON makes it throw.
            return JsonUtility.FromJson<OfflineItemsData>(json);
        }
    }

    [Serializable]
    public class OfflineItem
    {
        public string name;
        public OfflinePrice[] prices;
        public string _id;
        public int amount;
        public int replaced_amount;
        public OfflineBundleItem[] bundle;
    }

    [Serializable]
    public class OfflinePrice
    {
        public string currency;
        public int price;
        public int replaced_price;
    }

    [Serializable]
    public class OfflineBundleItem
    {
        public string item;
        public int replaced_quantity;
        public int quantity;
    }
}
