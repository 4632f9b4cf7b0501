/*
 * Wraps the native Atlas library for Unity. Static methods forward to P/Invoke entry points, and
 * managed delegates become function pointers so native code can call back for logs,
 * streaming-asset reads, init completion and music status. Callers store delegates first
 * (RegisterLogCallback, RegisterUserMusicStatusChangedCallback, Initialize), then call Start,
 * which creates the native instance from the Android config and registers callbacks. Update must
 * then run each frame to pass elapsed milliseconds and to perform the deferred bridge
 * initialization. OnApplicationPause and OnApplicationQuit map app lifecycle events to native
 * pause, resume and destroy.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using AOT;

namespace atlas
{
	public class Bridge : MonoBehaviour
	{
		public static GameConfig		win32Config		= null;
		public static GameConfig		androidConfig	= null;
		public static GameConfig		iOSConfig		= null;
		/// <summary>
		/// Holds the config last passed to SetGameConfig; Start sets it to androidConfig.
		/// </summary>
		public static GameConfig		s_config		= null;
		/// <summary>
		/// Realtime seconds at the previous Update, used to derive the frame delta.
		/// </summary>
		private static double			m_timestamp		= 0;
		/// <summary>
		/// Native library name shared by every DllImport below.
		/// </summary>
		public const string				dllname			= "Atlas";
		[DllImport (dllname, EntryPoint="ATLAS_CreateFromJson")]
		private static extern ResponseValue ATLAS_CreateFromJson		(string creationSettings);
		[DllImport (dllname, EntryPoint="ATLAS_Update")]
		private static extern void			ATLAS_Update				(uint dt);
		[DllImport (dllname, EntryPoint="ATLAS_Pause")]
		private static extern ResponseValue ATLAS_Pause					();
		[DllImport (dllname, EntryPoint="ATLAS_Resume")]
		private static extern ResponseValue ATLAS_Resume				();
		[DllImport (dllname, EntryPoint="ATLAS_Destroy")]
		private static extern ResponseValue ATLAS_Destroy				();
		[DllImport (dllname, EntryPoint="ATLAS_InitializeBridge")]
		private static extern ResponseValue ATLAS_InitializeBridge		(System.IntPtr fp);
		[DllImport (dllname, EntryPoint="ATLAS_GetStatus")]
		private static extern BridgeStatus  ATLAS_GetStatus				();
		[DllImport (dllname, EntryPoint="ATLAS_EnableCustomLogs")]
		private static extern void			ATLAS_EnableCustomLogs		(System.IntPtr cb);
		[DllImport (dllname, EntryPoint="ATLAS_DisableCustomLogs")]
		private static extern void			ATLAS_DisableCustomLogs		();
		

		[DllImport (dllname, EntryPoint="ATLAS_RegisterReadStreamingAssetCallback")]
		private static extern ResponseValue ATLAS_RegisterReadStreamingAssetCallback	(System.IntPtr fp);
		[DllImport (dllname, EntryPoint="ATLAS_SetGameLanguage")]
		private static extern ResponseValue ATLAS_SetGameLanguage			(string isoCode);
		[DllImport (dllname, EntryPoint="ATLAS_SetApplicationDataPath")]
		private static extern ResponseValue ATLAS_SetApplicationDataPath	(string path);
		[DllImport (dllname, EntryPoint="ATLAS_ShowCannotGoBack")]
		public  static extern void				ATLAS_ShowCannotGoBack					();
		[DllImport (dllname, EntryPoint="ATLAS_IsUserMusicIsPlaying", CallingConvention = CallingConvention.Cdecl)]
		public  static extern bool				ATLAS_IsUserMusicIsPlaying					();
		[DllImport (dllname, EntryPoint="ATLAS_RequestStoragePermission")]
		public  static extern bool				ATLAS_RequestStoragePermission					();
		[DllImport (dllname, EntryPoint="ATLAS_IsStoragePermissionEnabled")]
		public  static extern bool				ATLAS_IsStoragePermissionEnabled					();
		[DllImport (dllname, EntryPoint="ATLAS_RequestMicrophonePermission")]
		public  static extern bool				ATLAS_RequestMicrophonePermission					();
		[DllImport (dllname, EntryPoint="ATLAS_IsMicrophonePermissionEnabled")]
		public  static extern bool				ATLAS_IsMicrophonePermissionEnabled					();
		[DllImport (dllname, EntryPoint="ATLAS_CanUseSystemRateGameFunction")]
		public  static extern bool			    ATLAS_CanUseSystemRateGameFunction					();
		[DllImport(dllname, EntryPoint = "ATLAS_RegisterUserMusicStatusChanged", CallingConvention = CallingConvention.Cdecl)]
		public static extern void				ATLAS_RegisterUserMusicStatusChanged(System.IntPtr fp);

        //sharing
		[DllImport(dllname, EntryPoint = "ATLAS_NativeShare", CallingConvention = CallingConvention.Cdecl)]
		public static extern void ATLAS_NativeShare(string body, string subject, string url, string filePath, string mimeType, bool chooser, string chooserText);

		//shop download link
		[DllImport(dllname, EntryPoint = "ATLAS_GetIxtarexShopDownloadLinkBufferSize")]
		public static extern int ATLAS_GetIxtarexShopDownloadLinkBufferSize(bool isBeta);
		/// <summary>
		/// Paired with the BufferSize entry above, which takes the same isBeta flag.
		/// </summary>
		[DllImport(dllname, EntryPoint = "ATLAS_GetIxtarexShopDownloadLink")]
		public static extern void ATLAS_GetIxtarexShopDownloadLink(System.Text.StringBuilder link, int bufferSize, bool isBeta);

		public delegate void CallbackDelegate_BridgeInit					(string message);
		public delegate long CallbackDelegate_GetIAPSignature				(int index);
		public delegate void CallbackDelegate_Log							([MarshalAs(UnmanagedType.LPStr)] string msg);
		/// <summary>
		/// Returns a pointer to the file bytes, or zero on failure, and writes the byte count
		/// through data.
		/// </summary>
		public delegate IntPtr CallbackDelegate_ReadStreamingAsset			([MarshalAs(UnmanagedType.LPStr)] string filename, ref int data);
		public delegate void CallbackDelegate_UserMusicStatusChanged		(bool isPlaying);
		/// <summary>
		/// Delegates handed to native code are kept in these static fields so the garbage collector
		/// does not collect them while native code holds their function pointers.
		/// </summary>
		private static CallbackDelegate_ReadStreamingAsset	s_readStreamingAssetCallback	= null;
		private static CallbackDelegate_BridgeInit			s_callbackInit					= null;
		private static CallbackDelegate_Log					s_logCallback					= null;
		/// <summary>
		/// Set by Initialize and cleared by Update once the native bridge init has been requested.
		/// </summary>
		private static bool s_shouldInit = false;
		private static CallbackDelegate_UserMusicStatusChanged s_userMusicStatusChangedCallback = null;
		/// <summary>
		/// Stores the delegate before registering so its pointer stays valid. A null delegate is
		/// rejected without a native call. If the native bridge does not exist yet,
		/// BRIDGE_NOT_CREATED is reported as CALLBACK_SAVED because the delegate is still kept. Any
		/// other native result is returned unchanged.
		/// </summary>
		private static ResponseValue		RegisterReadStreamingAssetCallback 				(CallbackDelegate_ReadStreamingAsset deleg)
		{
			if (deleg == null)
			{
				return ResponseValue.CALLBACK_IS_NULL;
			}
			s_readStreamingAssetCallback = deleg;
			ResponseValue responseValue = ATLAS_RegisterReadStreamingAssetCallback(Marshal.GetFunctionPointerForDelegate(s_readStreamingAssetCallback));
			if (responseValue == ResponseValue.BRIDGE_NOT_CREATED)
			{
				return ResponseValue.CALLBACK_SAVED;
			}
			return responseValue;
		}

		public  static ResponseValue		SetGameLanguage			(string isoCode)							{return ATLAS_SetGameLanguage(isoCode);}
		public  static ResponseValue		SetApplicationDataPath	(string path)								{return ATLAS_SetApplicationDataPath(path);}
		/// <summary>
		/// True only when every bit of flag is set in the native status; a flag combining two bits
		/// needs both, and a zero flag is always true.
		/// </summary>
		public  static bool					CheckStatusFlag			(BridgeStatus flag)							{BridgeStatus status = ATLAS_GetStatus();						return ((status & flag) == flag);}
		public  static BridgeStatus			GetStatus				()											{return ATLAS_GetStatus();}
		/// <summary>
		/// Makes no native call; the init request is sent on the next Update, and only if cb is not
		/// null.
		/// </summary>
		public  static void					Initialize				(CallbackDelegate_BridgeInit cb)			{s_callbackInit = cb; s_shouldInit = true;}
		private static void					SetGameConfig			(GameConfig config)							{s_config = config;}

		/// <summary>
		/// The attribute lets AOT builds such as IL2CPP produce a native-callable entry for this
		/// static method.
		/// </summary>
		[MonoPInvokeCallback(typeof(CallbackDelegate_ReadStreamingAsset))]
		private static IntPtr				ReadStreamingAsset	(string fileName, ref int data)
		{
			// fileName is taken as relative to the streaming assets folder.
			string path = Application.streamingAssetsPath + "/" + fileName;
			// This only logs; the load is still attempted, so a missing file surfaces as a WWW
			// error below.
			if (!System.IO.File.Exists(path))
			{
				Debug.Log(path + " not found");
			}
			WWW loadDBWWW = new WWW(path);
			// Blocks the calling thread until the load finishes, since the data must be returned
			// from this call.
			while (!loadDBWWW.isDone) { }
			if (!string.IsNullOrEmpty(loadDBWWW.error))
			{
				Debug.Log("---------------" + loadDBWWW.error);
				loadDBWWW.Dispose();
				// On failure data is left unchanged, and a zero pointer tells the caller nothing
				// was read.
				return new IntPtr(0);
			}
			byte[] file = loadDBWWW.bytes;
			loadDBWWW.Dispose();
			// A byte's size is 1, so size equals file.Length; for example, a 2048-byte file yields
			// a 2048-byte unmanaged buffer.
			int size = Marshal.SizeOf(typeof(byte)) * file.Length;
			// Unmanaged memory is not moved by the garbage collector, so the pointer stays valid
			// after return; this method does not free it.
			IntPtr rawData = Marshal.AllocHGlobal(size);
			Marshal.Copy(file, 0, rawData, file.Length);
			data = file.Length;
			return rawData;
		}

		public static void					RegisterLogCallback		(CallbackDelegate_Log deleg)				{s_logCallback = deleg;}

		/// <summary>
		/// Order matters here. Custom logs are enabled before creation so creation output reaches
		/// s_logCallback. The native instance is created before any callback is registered. Each
		/// failed registration only logs a warning.
		/// </summary>
		public static void Start()
		{
			PrintLog("Bridge::Start()");
			SetGameConfig(androidConfig);
			string creationSettingsStr = JsonUtility.ToJson(androidConfig);
			// s_logCallback must be set through RegisterLogCallback first, because converting a
			// null delegate throws.
			ATLAS_EnableCustomLogs(Marshal.GetFunctionPointerForDelegate(s_logCallback));
			PrintLog("creationsettings=" + creationSettingsStr);
			ATLAS_CreateFromJson(creationSettingsStr);
			RegisterReadStreamingAssetCallback(ReadStreamingAsset);
			if (ResponseValue.SUCCESS != IAP.IAPManager.RegisterTransactionCompletedCallback(IAP.IAPManager.s_transactionCompletedCallback))
			{
				PrintLog("ATLAS C# Warning: iap transaction completed callback not registered");
			}

			if (ResponseValue.SUCCESS != CRM.RegisterTriggerPointcutCallback(CRM.s_triggerPointcutCallback))
			{
				PrintLog("ATLAS C# Warning: trigger pointcut callback not registered");
			}

			if (ResponseValue.SUCCESS != CRM.RegisterCrmConfigRefreshedCallback(CRM.s_crmConfigRefreshedCallback))
			{
				PrintLog("ATLAS C# Warning: crm refresh callback not registered");
			}

			if (ResponseValue.SUCCESS != Gaia.RegisterGaiaInitCallback(Gaia.s_gaiaInitCallback))
			{
				PrintLog("ATLAS C# Warning: gaia init callback not registered");
			}

            if (ResponseValue.SUCCESS != Gaia.RegisterGaiaListDatacentersCallback(Gaia.s_gaiaListDatacentersCallback))
            {
                PrintLog("ATLAS C# Warning: gaia list datacenters callback not registered");
            }

            if (ResponseValue.SUCCESS != SocialLib.GLSocialManager.GLSocialRegisterAutoLoginCompletedCallback(SNS.Facebook, SocialLib.GLSocialManager.s_fbLoginChangedCompletedCallback))
			{
				PrintLog("ATLAS C# Warning: facebook autologin callback not registered");
			}
			
			if (ResponseValue.SUCCESS != SocialLib.GLSocialManager.GLSocialRegisterAutoLoginCompletedCallback(SNS.GameCenter, SocialLib.GLSocialManager.s_gcLoginChangedCompletedCallback))
			{
				PrintLog("ATLAS C# Warning: game center autologin callback not registered");
			}

			if (ResponseValue.SUCCESS != SocialLib.GLSocialManager.GLSocialRegisterAutoLoginCompletedCallback(SNS.GameAPI, SocialLib.GLSocialManager.s_gapiLoginChangedCompletedCallback))
			{
				PrintLog("ATLAS C# Warning: gamer api autologin callback not registered");
			}

			// The music callback is registered only if RegisterUserMusicStatusChangedCallback ran
			// before Start.
			if (s_userMusicStatusChangedCallback != null)
			{
				ATLAS_RegisterUserMusicStatusChanged(Marshal.GetFunctionPointerForDelegate(s_userMusicStatusChangedCallback));
			} 
			else
			{
				Debug.Log("OLCB C# Warning: User Music Status Changed callback not registered");
			}
			GLAds.RegisterCallbacks();
			AdsManager.RegisterCallbacks();
			string savePath = Application.persistentDataPath;
			ATLAS_SetApplicationDataPath(savePath);
		}

		/// <summary>
		/// dtSec is not used; the delta comes from realtime, so it ignores Time.timeScale.
		/// </summary>
		public static void					Update					(float dtSec)
		{
			if (s_shouldInit && s_callbackInit != null)
			{
				// Runs once per Initialize call, during the frame in which Update is called.
				ATLAS_InitializeBridge(Marshal.GetFunctionPointerForDelegate(s_callbackInit));
				s_shouldInit = false;
			}
			double oldTimestamp = m_timestamp;
			m_timestamp = Time.realtimeSinceStartup;
			// Converts seconds to milliseconds; for example, 1.000 then 1.0169 gives 16.9, which
			// is sent as 16 after truncation. On the first call m_timestamp is 0, so the whole
			// time since startup is sent.
			double dt = (m_timestamp - oldTimestamp) * 1000.0;
			ATLAS_Update((uint)dt);
		}

		public static void					OnApplicationQuit	()
		{
			PrintLog("ATLAS::OnQuit");
			// The native instance is paused first and then destroyed.
			ATLAS_Pause();
			ATLAS_Destroy();
			PrintLog("Application ending after " + Time.time + " seconds");
		}

		public static void					OnApplicationPause					(bool pauseStatus)
		{
			// When pauseStatus is true the native instance is paused; when false it is resumed.
			if (pauseStatus)
			{
				ATLAS_Pause();
			}
			else
			{
				ATLAS_Resume();
			}
		}

		public  static void                 PrintLog                            (string str){Debug.Log (str);}

		private static void                 UnRegisterAllCallback               ()
		{
			// Registers zero pointers in place of the streaming-asset and music callbacks; the
			// managed delegates stay stored in their fields.
			ATLAS_RegisterReadStreamingAssetCallback(IntPtr.Zero);
			ATLAS_RegisterUserMusicStatusChanged(IntPtr.Zero);
		}

		/// <summary>
		/// Only stores the delegate; Start performs the native registration.
		/// </summary>
		public  static void                 RegisterUserMusicStatusChangedCallback(CallbackDelegate_UserMusicStatusChanged deleg) {s_userMusicStatusChangedCallback = deleg;}
	}
}
