#pragma warning disable 0618 /* To avoid warning of [NSManaged] is deprecated. Use [Preserve] instead. */
#pragma warning disable 0414
#if UNITY_EDITOR
using UnityEditor;
#endif
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using atlas;
using atlas.SocialLib;

namespace GartaNix
{
	public partial class LoopWrapper : Singleton<LoopWrapper>, AdsManager.IAdsListener
	{
		void PostLeaderboardEntry(float score)
		{
			Utility.Log("[GartaNix.LeaderboardHelper] PostLeaderboardEntry() score: "+score);

			if(!IsOnline)
			{
				Utility.LogError("[GartaNix.LeaderboardHelper] PostLeaderboardEntry() No internet connection. Can not post score.");
				return;
			}

			if(!IsAllLibsInitialized)
			{
				Utility.LogError("[GartaNix.LeaderboardHelper] PostLeaderboardEntry() Libraries are not initialized. Can not post score.");
				return;
			}

			if(!String.IsNullOrEmpty(GetCredential()) && GetCredential().StartsWith("anonymous:"))
			{
				Utility.LogError("[GartaNix.LeaderboardHelper] PostLeaderboardEntry() Facebook Auto Login doesn't work correctly. Don't post score.");
				return;
			}

			if(!IsFacebookLoggedIn())
			{
				Utility.LogWarning("[GartaNix.LeaderboardHelper] PostLeaderboardEntry() Facebook isn't logged in. Don't post score.");
				return;
			}

			if(!String.IsNullOrEmpty(mExpirationDate) && !String.IsNullOrEmpty(mExpirationDuration))
			{
				mExpirationDuration = String.Empty;
				Utility.LogWarning("[GartaNix.LeaderboardHelper] Warning: Either EXPIRATION DATE or EXPIRATOIN DURATION " +
					"should be provided but not both. Use EXPIRATION DATE for this case.");
			}

			RequestPostEntry(score);
		}

		void RequestPostEntry(float score)
		{
			Utility.Log("[GartaNix.LeaderboardHelper] RequestPostEntry score:"+ score);
			string net_credential = Singleton<LoopWrapper>.Instance.GetCredential();
			string net_access_token = Singleton<LoopWrapper>.Instance.GetAccessToken();
			if(String.IsNullOrEmpty(net_access_token))
			{
				net_access_token = "Empty";
			}
			GameConfig loopConfig = GetLoopConfig();
			int serviceURL_pandora_bufferSize = Gaia.GetServiceURLBufferSize("pandora");
			if (serviceURL_pandora_bufferSize == 0)
				return;
			StringBuilder serviceURL_pandora = new StringBuilder(serviceURL_pandora_bufferSize);
			Gaia.GetServiceURL("pandora",serviceURL_pandora,serviceURL_pandora_bufferSize);
			int serviceURL_game_portal_bufferSize = Gaia.GetServiceURLBufferSize("game_portal");
			if (serviceURL_game_portal_bufferSize == 0)
				return;
			StringBuilder serviceURL_game_portal = new StringBuilder(serviceURL_game_portal_bufferSize);
			Gaia.GetServiceURL("game_portal",serviceURL_game_portal,serviceURL_game_portal_bufferSize);

			WWWForm form = new WWWForm();
			form.AddField("op_code", "post_leaderboad_entry");
			form.AddField("pandora", serviceURL_pandora.ToString());
			form.AddField("client_id", loopConfig.client_id);
			form.AddField("credential", net_credential);
			form.AddField("name", mLeaderboardName);
			form.AddField("sort", mIsAscendent ? "asc" : "desc");
			form.AddField("display_name", DisplayName);
			form.AddField("score", score.ToString(System.Globalization.CultureInfo.InvariantCulture) );
			form.AddField("replace_score_if", mReplaceScoreIf);
			form.AddField("access_token", net_access_token);

			var url = serviceURL_game_portal.ToString() + "/" + loopConfig.pid + "/Scripts/EntryPoint_portal.wsgi";

			HTTPUtils.SendHttpPost(url, form, (HTTPUtils.HTTPResponse response) =>	{
				if (response.isSuccess)
				{
					Utility.Log("[GartaNix.LeaderboardHelper] RequestPostEntry Result: "+ response.data);
					if (response.data.Contains("\"status\": 409"))
					{
						GetTopLeaderboard(MAX_ENTRY_AMOUNT);
					}
				}
				else
				{
					Utility.LogError("[GartaNix.LeaderboardHelper] RequestPostEntry Error: "+ response.errorCode);
				}
			}, 5);
		}

		[LoopDummyMethodInfo(IsHidden=true)]
		public void GetTopLeaderboard(int maxEntryAmount = MAX_ENTRY_AMOUNT)
		{
			Utility.Log("[GartaNix.LeaderboardHelper] GetTopLeaderboard maxEntryAmount:"+ maxEntryAmount);
			Gaia.GetLeaderboard(1, mLeaderboardName, mIsAscendent, 0, maxEntryAmount, true, 0, true, s_leaderboardCallbackPtr[0]);
		}

		[LoopDummyMethodInfo(IsHidden=true)]
		public void GetAroundMeLeaderboard(int maxEntryAmount = MAX_ENTRY_AMOUNT)
		{
			Utility.Log("[GartaNix.LeaderboardHelper] GetAroundMeLeaderboard maxEntryAmount:"+ maxEntryAmount);
			Gaia.GetLeaderboard(2, mLeaderboardName, mIsAscendent, 0, maxEntryAmount, true, 0, true, s_leaderboardCallbackPtr[1]);
		}

		[LoopDummyMethodInfo(IsHidden=true)]
		public void GetFriendLeaderboard(int maxEntryAmount = MAX_ENTRY_AMOUNT)
		{
			Utility.Log("[GartaNix.LeaderboardHelper] GetFriendLeaderboard maxEntryAmount:"+ maxEntryAmount);
			Gaia.GetLeaderboard(3, mLeaderboardName, mIsAscendent, 0, maxEntryAmount, true, 0, true, s_leaderboardCallbackPtr[2]);
		}

		[LoopDummyMethodInfo(IsHidden=true)]
		public void GetLocationLeaderboard(int distance, int maxEntryAmount = MAX_ENTRY_AMOUNT)
		{
			Utility.Log("[GartaNix.LeaderboardHelper] GetLocationLeaderboard distance:"+ distance +" maxEntryAmount:"+ maxEntryAmount);
			Gaia.GetLeaderboard(4, mLeaderboardName, mIsAscendent, 0, maxEntryAmount, true, distance, true, s_leaderboardCallbackPtr[3]);
		}

		[AOT.MonoPInvokeCallback(typeof(Gaia.CallbackDelegate_GetLeaderboard))]
		static void OnGetTopLeaderboard(int responseCode, string response)
		{
			LeaderboardResonseItem getLeaderboardInfo = new LeaderboardResonseItem();
			getLeaderboardInfo.response = response;
			getLeaderboardInfo.responseCode = responseCode;
			getLeaderboardInfo.type = LBType.TOP;
			LoopWrapper.Instance.mLeaderboardResonseQueue.Enqueue(getLeaderboardInfo);
		}

		[AOT.MonoPInvokeCallback(typeof(Gaia.CallbackDelegate_GetLeaderboard))]
		static void OnGetAroundMeLeaderboard(int responseCode, string response)
		{
			LeaderboardResonseItem getLeaderboardInfo = new LeaderboardResonseItem();
			getLeaderboardInfo.response = response;
			getLeaderboardInfo.responseCode = responseCode;
			getLeaderboardInfo.type = LBType.AROUND_ME;
			LoopWrapper.Instance.mLeaderboardResonseQueue.Enqueue(getLeaderboardInfo);
		}

		[AOT.MonoPInvokeCallback(typeof(Gaia.CallbackDelegate_GetLeaderboard))]
		static void OnGetFriendsLeaderboard(int responseCode, string response)
		{
			LeaderboardResonseItem getLeaderboardInfo = new LeaderboardResonseItem();
			getLeaderboardInfo.response = response;
			getLeaderboardInfo.responseCode = responseCode;
			getLeaderboardInfo.type = LBType.FRIENDS;
			LoopWrapper.Instance.mLeaderboardResonseQueue.Enqueue(getLeaderboardInfo);
		}

		[AOT.MonoPInvokeCallback(typeof(Gaia.CallbackDelegate_GetLeaderboard))]
		static void OnGetLocationLeaderboard(int responseCode, string response)
		{
			LeaderboardResonseItem getLeaderboardInfo = new LeaderboardResonseItem();
			getLeaderboardInfo.response = response;
			getLeaderboardInfo.responseCode = responseCode;
			getLeaderboardInfo.type = LBType.LOCATION;
			LoopWrapper.Instance.mLeaderboardResonseQueue.Enqueue(getLeaderboardInfo);
		}

		void LBUpdate()
		{
			if(mLeaderboardResonseQueue.Count <= 0)
					return;

			LoopWrapper.LeaderboardResonseItem response =  this.mLeaderboardResonseQueue.Dequeue();

			ProcessLeaderboard(response.responseCode, response.response, response.type);
		}

		void ProcessLeaderboard(int responseCode, string response, LBType type)
		{
			LBResultCode resultCode = LBResultCode.FAIL_UNKNOWN_REASON;
			Utility.Log("[GartaNix.LeaderboardHelper] OnGetLeaderboard() responseCode:"+ responseCode  );

			if (responseCode != 0)
			{
				Utility.LogError("[GartaNix.LeaderboardHelper] OnGetLeaderboard() Failed");
				resultCode = LBResultCode.FAIL_INTERNAL_ERROR;
			}
			else if (String.IsNullOrEmpty(response))
			{
				Utility.LogError("[GartaNix.LeaderboardHelper] OnGetLeaderboard() Response is null");
				resultCode = LBResultCode.FAIL_EMPTY_RESULT;
			}
			else
			{
				Utility.Log("[GartaNix.LeaderboardHelper] OnGetLeaderboard() response: "+ response );
				try
				{
					response = "{\"Data\":" + response + "}";
					s_leaderboards = JsonUtility.FromJson<LeaderboardList>(response);
					if (s_leaderboards.Data.Length > 0)
					{
						Utility.Log("[GartaNix.LeaderboardHelper] OnGetLeaderboard() Parsed Leaderboard ID:"+
							s_leaderboards.Data[0].id +" TotalEntries:"+  s_leaderboards.Data[0].total_entries);

						s_leaderboards.Data[0].type = type;
						resultCode = LBResultCode.SUCCESS;
						BestScore = (float)s_leaderboards.Data[0].my_entry.score;
					}
					else
					{
						Utility.Log("[GartaNix.LeaderboardHelper] OnGetLeaderboard() There isn't any leaderboard");
						resultCode = LBResultCode.FAIL_NO_LEADERBOARD;
					}
				}
				catch (Exception ex)
				{
					Utility.LogError("[GartaNix.LeaderboardHelper] OnGetLeaderboard() Error: "+ ex.Message );
					resultCode = LBResultCode.FAIL_PARSE_RESPONSE_ERROR;
				}
			}

			if(resultCode == LBResultCode.SUCCESS)
				m_getLeaderboardCallbackHandler(resultCode, s_leaderboards.Data[0]);
			else
				m_getLeaderboardCallbackHandler(resultCode, null);
		}

		[LoopDummyMethodInfo(IsHidden=true)]
		public OfflineItem[] OfflineItems
		{
		    get{
				Utility.Log("[GartaNix.OfflineItems] OfflineItems");

				if(m_offlineItemData == null)
					UpdateOfflineItems();

				return m_offlineItemData;
			}
		}

		[LoopDummyMethodInfo(IsHidden=true)]
		public int GetItemPriceByName(string name)
		{
			var items = this.OfflineItems;
			if(items == null)
				return -1;

			foreach (var item in items)
			{
				if (item.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					Utility.Log("[GartaNix.OfflineItems] GetItemPriceByName("+name+"): "+item.Prices[0].Price);
					return item.Prices[0].Price;
				}
			}

			Utility.Log("[GartaNix.OfflineItems] GetItemPriceByName("+name+"): Item not found");
			return -1;
		}

		void UpdateOfflineItems()
		{
			Utility.Log("[GartaNix.OfflineItems] UpdateOfflineItems");
			var buffer = new StringBuilder(1);
			var size = atlas.offlineitems.OfflineStore.ComputeAndGetOfflineStoreDataSize();
			if(size==0)
			{
				Utility.LogError("[GartaNix.OfflineItems] Load failed: ATLAS_ComputeAndGetOfflineStoreDataSize return 0");
				return;
			}
			buffer.Capacity = size;
			size = atlas.offlineitems.OfflineStore.GetOfflineStoreData(buffer, buffer.Capacity);
			if(size==0)
			{
				Utility.LogError("[GartaNix.OfflineItems] Load failed: ATLAS_GetOfflineStoreData return 0");
				return;
			}

			var json = buffer.ToString();
			var offlineItems = atlas.offlineitems.OfflineItemsData.CreateFromJSON(json);
			if(offlineItems == null)
			{
				Utility.Log("[GartaNix.OfflineItems] UpdateOfflineItems - No result");
				return;
			}

			Utility.Log("[GartaNix.OfflineItems] UpdateOfflineItems - Total: "+ offlineItems.items.Length);
			m_offlineItemData = new OfflineItem[offlineItems.items.Length];
			for(int i=0; i<offlineItems.items.Length; i++)
			{
				var item = offlineItems.items[i];
				m_offlineItemData[i]        = new OfflineItem();
				m_offlineItemData[i].Name   = item.name;
				m_offlineItemData[i].ID     = item._id;
				m_offlineItemData[i].Amount = item.amount;
				m_offlineItemData[i].ReplacedAmount = item.replaced_amount;

				// Set Item's price
				m_offlineItemData[i].Prices = new OfflinePrice[item.prices.Length];
				for(int j=0; j<item.prices.Length; j++)
				{
					var price = item.prices[j];
					m_offlineItemData[i].Prices[j] = new OfflinePrice();
					m_offlineItemData[i].Prices[j].Currency      = price.currency;
					m_offlineItemData[i].Prices[j].Price         = price.price;
					m_offlineItemData[i].Prices[j].ReplacedPrice = price.replaced_price;
				}

				// Set Bundle item
				if(item.bundle != null)
				{
					m_offlineItemData[i].Bundles = new OfflineBundleItem[item.bundle.Length];

					for(int j=0; j<item.bundle.Length; j++)
					{
						var bundle = item.bundle[j];
						m_offlineItemData[i].Bundles[j] = new OfflineBundleItem();
						m_offlineItemData[i].Bundles[j].Item             = bundle.item;
						m_offlineItemData[i].Bundles[j].Quantity         = bundle.quantity;
						m_offlineItemData[i].Bundles[j].ReplacedQuantity = bundle.replaced_quantity;
					}
				}
				else
				{
					m_offlineItemData[i].Bundles = null;
				}
			}
			Utility.Log("[GartaNix.OfflineItems] UpdateOfflineItems Done");
		}

		public string OfflineItemsToString()
		{
			string txt = String.Empty;
			if(m_offlineItemData!=null && m_offlineItemData.Length>0)
			{
				txt += "Total Items: "+ m_offlineItemData.Length +"\n";
				for(int i=0; i<m_offlineItemData.Length; i++)
				{
					txt += "["+i+"] Name          : "+ m_offlineItemData[i].Name            +"\n";
					txt += "    ID            : "+ m_offlineItemData[i].ID              +"\n";
					txt += "    Amount        : "+ m_offlineItemData[i].Amount          +"\n";
					txt += "    Replace Amount: "+ m_offlineItemData[i].ReplacedAmount  +"\n";
					txt += "    Num of price types: "+ m_offlineItemData[i].Prices.Length +"\n";
					for(int j=0; j<m_offlineItemData[i].Prices.Length; j++)
					{
						txt += "        Currency      : "+ m_offlineItemData[i].Prices[j].Currency     +"\n";
						txt += "        Price         : "+ m_offlineItemData[i].Prices[j].Price        +"\n";
						txt += "        Replaced Price: "+ m_offlineItemData[i].Prices[j].ReplacedPrice+"\n";
					}

					if(m_offlineItemData[i].Bundles != null)
					{
						txt += "    Num of bundles: "+ m_offlineItemData[i].Bundles.Length +"\n";
						for(int k=0; k<m_offlineItemData[i].Bundles.Length; k++)
						{
							txt += "        Item             : "+ m_offlineItemData[i].Bundles[k].Item             +"\n";
							txt += "        Quantity         : "+ m_offlineItemData[i].Bundles[k].Quantity         +"\n";
							txt += "        Replaced Quantity: "+ m_offlineItemData[i].Bundles[k].ReplacedQuantity +"\n";
						}
					}
				}
			}
			else
			{
				txt += "Offline items is empty";
			}
			return txt;
		}

		public bool EnableLocalPushNotification { get; set; }
		public bool EnableOnlinePushNotification { get; set; }

		public void Start_PushNofication()
		{
			Utility.Log("[GartaNix] Start_PushNofication()");

			EnableLocalPushNotification = false;
			EnableOnlinePushNotification = false;
		}

		public void RegisterOnlinePN()
		{
			if (!this.EnableOnlinePushNotification)
			{
				Utility.LogWarning("[GartaNix] RegisterOnlinePN() PN is disabled!");
				return;
			}

			int didOnlinePNRegister = PlayerPrefs.GetInt (DID_ONLINE_PN_REGISTER_KEY);
			Utility.Log("[GartaNix] RegisterOnlinePN() didOnlinePNRegister:"+(didOnlinePNRegister!=0));
			if(didOnlinePNRegister == 0)
			{
				Utility.Log("[GartaNix] RegisterOnlinePN() Registering...");
				atlas.OnlineLibsUtils.RegisterForPushNotifications ();
				didOnlinePNRegister = 1;
				PlayerPrefs.SetInt(DID_ONLINE_PN_REGISTER_KEY, didOnlinePNRegister);
				Utility.Log("[GartaNix] RegisterOnlinePN() Success");
			}
		}

		[LoopDummyMethodInfo(DummyArgs="System.String subject, System.String body, PushNotificationType.E_Type type, UInt32 delay")]
		public void SendLocalPN (string subject, string body, PushNotificationType.E_Type type, uint delay)
		{
			if (!EnableLocalPushNotification)
				return;

			Utility.Log("[GartaNix] SendLocalPN");
			atlas.OnlineLibsUtils.SendLocalNotification (subject, body, PushNotificationType.GetString(type), delay, soundPath);
		}

		/* type is string in this overloading version */
		public void SendLocalPN (string subject, string body, string type, uint delay)
		{
			if (!EnableLocalPushNotification)
				return;

			Utility.Log("[GartaNix] SendLocalPN");
			atlas.OnlineLibsUtils.SendLocalNotification (subject, body, type, delay, soundPath);
		}

		public void CancelAllLocalNotifications()
		{
			if (!EnableLocalPushNotification)
				return;

			Utility.Log("[GartaNix] CancelAllLocalNotifications");
			atlas.OnlineLibsUtils.ATLAS_CancelAllLocalNotifications ();
		}

		public void AskForNotificationPermission()
		{
			if (!EnableLocalPushNotification && !EnableOnlinePushNotification)
				return;

			Utility.Log("[GartaNix] AskForNotificationPermission");
			int didPNAskPermission = PlayerPrefs.GetInt (DID_PN_ASK_PERMISSION);
			Utility.Log("[GartaNix] AskForNotificationPermission() didPNAskPermission:"+(didPNAskPermission!=0));
			if(didPNAskPermission == 0)
			{
				Utility.Log("[GartaNix] AskForNotificationPermission() asking...");
				atlas.OnlineLibsUtils.ATLAS_AskForNotificationPermission ();
				didPNAskPermission = 1;
				PlayerPrefs.SetInt(DID_PN_ASK_PERMISSION, didPNAskPermission);
			}
		}

		[LoopDummyMethodInfo(DummyArgs="System.String path")]
		public void SetNotificationSoundPath (string path)
		{
			soundPath = path;
		}

		public int Save(string fileName, string data)
		{
			Utility.Log("[GartaNix.SaveHelper] Save to file " + fileName);
			Utility.Log("[GartaNix.SaveHelper] Save data = " + data);
			return SaveGameManager.SaveGame(fileName,data,data.Length);
		}

		[LoopDummyMethodInfo(DummyArgs="System.String fileName, out System.String buffer", DummyBody="Debug.Log(\" [LoopWrapperDummy] Load\"); buffer = System.String.Empty; return 0;")]
		public int Load(string fileName, out string buffer)
		{
			Utility.Log("[GartaNix.SaveHelper] Load from file " + fileName);
			buffer = string.Empty;

			IntPtr outBuf = new IntPtr(0);
			int outSize = 0;
			int code = SaveGameManager.LoadGame(fileName, ref outBuf, ref outSize);
			if (code != 0)
			{
				Utility.Log("[GartaNix.SaveHelper] Can not load file, error code: " + code);
				buffer = string.Empty;
				return code;
			}
			
			if (outSize > 0)
			{
				var retString = Marshal.PtrToStringAnsi(outBuf);
				Utility.Log("[GartaNix.SaveHelper] Load size: " + outSize);
				Utility.Log("[GartaNix.SaveHelper] Load save string: " + retString);
				if (outSize < retString.Length)
				{
					retString = retString.Substring (0, outSize);
				}
				buffer = retString;
			}

			return code;
		}

		public void SaveFileUnSafe(string key, string val)
		{
			PlayerPrefs.SetString(PLAYER_PREF_KEYSPACE + key, val);
		}

		public string LoadFileUnSafe(string name)
		{
			return PlayerPrefs.GetString(PLAYER_PREF_KEYSPACE + name);
		}
		
		void Start_Social()
		{
			Utility.Log("[GartaNix.SocialHelper] Start");

			_supportedGameSNS			 = SNS.GameAPI;
			_queuedSocialEvents			 = new Queue<SocialEvent>();
			_queuedSocialRequests		 = new Queue<SocialEvent>();
			Start_Facebook();
			Start_GameService();
		}

		[LoopDummyMethodInfo(DummyBody="return false;")]
		bool IsSocialServiceLoggedIn(SNS snsType)
		{
			return GLSocialManager.GLSocialIsLoggedIn(snsType);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType")]
		void SocialServiceLogIn(SNS snsType)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceLogIn");

			GLSocialManager.CallbackDelegate_SNSLoginChanged callback;
			if(snsType == SNS.Facebook)
			{
				callback = OnFacebookLoginChanged;
			}
			else
			{
				callback = OnGameSNSLoginChanged;
			}
		
			GLSocialManager.GLSocialLogin(snsType, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType")]
		void SocialServiceLogOut(SNS snsType)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceLogOut");

			GLSocialManager.CallbackDelegate_SNSLoginChanged callback;
			if(snsType == SNS.Facebook)
			{
				callback = OnFacebookLoginChanged;
			}
			else
			{
				callback = OnGameSNSLoginChanged;
			}
		
			GLSocialManager.GLSocialLogout(snsType, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType")]
		void SocialServiceGetUserID(SNS snsType)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceGetUserID");

			GLSocialManager.CallbackDelegate_SNSGetUserIdResult callback;
			if(snsType == SNS.Facebook)
			{
				callback = OnFacebookGetUserIdResult;
			}
			else
			{
				callback = OnGameSNSGetUserIdResult;
			}
		
			GLSocialManager.GLSocialGetUserId(snsType, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType")]
		void SocialServiceGetUserName(SNS snsType)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceGetUserName");

			GLSocialManager.CallbackDelegate_SNSGetUserNameResult callback;
			if(snsType == SNS.Facebook)
			{
				callback = OnFacebookGetUserNameResult;
			}
			else
			{
				callback = OnGameSNSGetUserNameResult;
			}
		
			GLSocialManager.GLSocialGetUserName(snsType, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType")]
		void SocialServiceGetUserAvatar(SNS snsType)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceGetUserAvatar");

			GLSocialManager.CallbackDelegate_SNSGetUserAvatarResult callback;
			if(snsType == SNS.Facebook)
			{
				callback = OnFacebookGetUserAvatarResult;
			}
			else
			{
				callback = OnGameSNSGetUserAvatarResult;
			}
		
			GLSocialManager.GLSocialGetUserAvatar(snsType, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType")]
		void SocialServiceGetAccessToken(SNS snsType)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceGetAccessToken");

			GLSocialManager.CallbackDelegate_SNSGetAccessTokenResult callback;
			if(snsType == SNS.Facebook)
			{
				callback = OnFacebookGetAccessTokenResult;
			}
			else
			{
				callback = OnGameSNSGetAccessTokenResult;
			}
		
			GLSocialManager.GLSocialGetAccessToken(snsType, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType, string leaderboardId, int score, Action<SocialResultCode> callback")]
		void SocialServicePostLeaderboardScore(SNS snsType, string leaderboardId, int score)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServicePostLeaderboardScore");

			GLSocialManager.CallbackDelegate_SNSPostLeaderboardScoreResult callback = OnGameSNSPostLeaderboardScoreResult;
			GLSocialManager.GLSocialPostLeaderboardScore(snsType, leaderboardId, score, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType, string leaderboardId")]
		void SocialServiceShowLeaderboardById(SNS snsType, string leaderboardId)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceShowLeaderboardById");

			if(IsSocialServiceLoggedIn(snsType))
			{
				GLSocialManager.CallbackDelegate_SNSShowLeaderboardByIdResult callback = OnGameSNSShowLeaderboardByIdResult;
				GLSocialManager.GLSocialShowLeaderboardById(snsType, leaderboardId, callback);    
			}
			else if(snsType == SNS.GameAPI)
			{
				SocialEvent socialEvent			  = new SocialEvent();
				socialEvent.SNSType				  = SNS.GameAPI;
				socialEvent.RequestType			  = SocialRequestType.SHOW_LEADERBOARD_BY_ID;
				socialEvent.AddStringData("leaderboardId", leaderboardId);
				_queuedSocialRequests.Enqueue(socialEvent);

				GLSocialManager.CallbackDelegate_SNSLoginChanged callback = OnGameSNSLoginChanged;
				GLSocialManager.GLSocialLogin(snsType, callback);
			}
		}
	
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType")]
		void SocialServiceShowAllLeaderboards(SNS snsType)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceShowAllLeaderboards");
			if(IsSocialServiceLoggedIn(snsType))
			{
				GLSocialManager.CallbackDelegate_SNSGetLeaderboardsResult callback = OnGameSNSGetLeaderboardsResult;
				GLSocialManager.GLSocialGetLeaderboards(snsType, callback);
			}
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType, string achievementId")]
		void SocialServicePostAchievement(SNS snsType, string achievementId)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServicePostAchievement");

			GLSocialManager.CallbackDelegate_SNSPostAchievementResult callback = OnGameSNSPostAchievementResult;
			GLSocialManager.GLSocialPostAchievement(snsType, achievementId, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType, string achievementId, int score")]
		void SocialServiceChangeAchievement(SNS snsType, string achievementId, int score)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceChangeAchievement");

			GLSocialManager.CallbackDelegate_SNSChangeAchievementResult callback = OnGameSNSChangeAchievementResult;
			GLSocialManager.GLSocialChangeAchievement(snsType, achievementId, score, callback);
		}
		
		[LoopDummyMethodInfo(DummyArgs="atlas.SNS snsType")]
		void SocialServiceResetAchievements(SNS snsType)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceResetAchievements");

			GLSocialManager.CallbackDelegate_SNSResetAchievementsResult callback = OnGameSNSResetAchievementsResult;
			GLSocialManager.GLSocialResetAchievements(snsType, callback);
		}
    }
}
#pragma warning restore 0618 /* To avoid warning of [NSManaged] is deprecated. Use [Preserve] instead. */
#pragma warning restore 0414
