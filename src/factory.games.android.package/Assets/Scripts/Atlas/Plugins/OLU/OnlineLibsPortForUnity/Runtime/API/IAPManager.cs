/*
 * Exposes the native Atlas bridge's in-app purchase calls to Unity and defines the shapes used to
 * read item JSON. RegisterTransactionCompletedCallback keeps the caller's delegate in a static
 * field and passes its function pointer to native code. The other public methods pass their
 * arguments straight through and return the native int. ItemsData.CreateFromJSON parses an item
 * list into Item and BundleItem objects with JsonUtility.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace atlas.IAP
{
	using CallbackDelegate_GetIAPSignature = atlas.Bridge.CallbackDelegate_GetIAPSignature;

    public class IAPManager
    {
        /// <summary>
        /// items is marshaled as an ANSI C string (LPStr) when native code invokes this delegate;
        /// result and resultMessage follow it.
        /// </summary>
        public delegate void CallbackDelegate_TransactionCompleted([MarshalAs(UnmanagedType.LPStr)]string items, int result, string resultMessage);

		internal static CallbackDelegate_GetIAPSignature s_getIAPSignatureCallback;
		/// <summary>
		/// Holds the registered delegate so it stays reachable while native code keeps its pointer;
		/// each registration replaces it.
		/// </summary>
		internal static CallbackDelegate_TransactionCompleted s_transactionCompletedCallback = null;

        #region DLLImport Atlas IAP calls

        [DllImport("Atlas", EntryPoint = "ATLAS_RegisterTransactionCompletedCallback", CallingConvention = CallingConvention.Cdecl)]
        private static extern ResponseValue ATLAS_RegisterTransactionCompletedCallback(IntPtr fp);

        [DllImport("Atlas", EntryPoint = "ATLAS_ComputeAndGetIAPDataSize")]
        private static extern int ATLAS_ComputeAndGetIAPDataSize();

        [DllImport("Atlas", EntryPoint = "ATLAS_GetIAPData")]
        private static extern int ATLAS_GetIAPData(StringBuilder sb, int size);

        [DllImport("Atlas", EntryPoint = "ATLAS_IAPBuy")]
        private static extern int ATLAS_IAPBuy(string id);

        [DllImport("Atlas", EntryPoint = "ATLAS_RestorePurchases")]
        private static extern int ATLAS_RestorePurchases();

        #endregion

        #region Public methods

        /// <summary>
        /// A null delegate is rejected before anything is stored. BRIDGE_NOT_CREATED is reported as
        /// CALLBACK_SAVED, since the delegate is already held in the static field; any other result
        /// passes through.
        /// </summary>
        public static ResponseValue RegisterTransactionCompletedCallback(CallbackDelegate_TransactionCompleted deleg)
        {
	        if ( deleg == null )
	        {
		        return ResponseValue.CALLBACK_IS_NULL;
	        }

	        s_transactionCompletedCallback = deleg;
            ResponseValue responseValue = ATLAS_RegisterTransactionCompletedCallback(Marshal.GetFunctionPointerForDelegate(s_transactionCompletedCallback));

            if (responseValue == ResponseValue.BRIDGE_NOT_CREATED)
            {
                return ResponseValue.CALLBACK_SAVED;
            }

            return responseValue;
        }

        public static int ComputeAndGetIAPDataSize()
        {
            return ATLAS_ComputeAndGetIAPDataSize();
        }

        /// <summary>
        /// Native code writes into sb, so the builder's Capacity needs to be at least size.
        /// </summary>
        public static int GetIAPData(StringBuilder sb, int size)
        {
            return ATLAS_GetIAPData(sb, size);
        }

        public static int IAPBuy(string id)
        {
            return ATLAS_IAPBuy(id);
        }

        public static int RestorePurchases()
        {
            return ATLAS_RestorePurchases();
        }

        #endregion
    }

	/// <summary>
	/// JsonUtility needs [Serializable] classes with public fields, and it matches JSON keys to
	/// field names exactly. Names such as _id and billing_methods therefore have to equal the JSON
	/// keys verbatim.
	/// </summary>
	[Serializable]
	public class ItemsData {
		
		public Item[] items;

		public static ItemsData CreateFromJSON(string json)
		{
			// The root must be a JSON object; its items array fills the items field by name
			// through Unity's serializer.
			return JsonUtility.FromJson<ItemsData>(json);
		}
		
	}

	[Serializable]
	public class Item {
		public BillingMethod[] billing_methods;
		public string _id;
		public int cid;
		public string description;
		public string entry_id;
		public string group;
		public bool hidden;
		public string icon;
		public string item;
		public string locale;
		public string name;
		public int sku;
		public string tier;
		public int quantity;
		public int replaced_quantity;
		/// <summary>
		/// Bundle contents, each entry with its own quantity and replaced_quantity.
		/// </summary>
		public BundleItem[] bundle;
	}

	[Serializable]
	public class BundleItem {
		public string item;
		public int replaced_quantity;
		public int quantity;
	}
}
