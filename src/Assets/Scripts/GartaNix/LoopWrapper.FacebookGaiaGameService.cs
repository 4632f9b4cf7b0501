/*
 * Handles results from the native Facebook, Gaia and social-service plugins, and routes the game's
 * game-service calls to them. The static MonoPInvokeCallback methods do almost nothing inside the
 * native call. They either queue a SocialEvent in _queuedSocialEvents or a GaiaInitEvent in
 * mGaiaEventQueue, or they set fields on Instance. ProcessFacebookEvent and GaiaUpdate later take
 * those results, update cached state such as _facebookUserInfo, m_credential and gameCampaign, and
 * invoke the handler delegates the game registered. Each public game-service method first stores
 * its callback in a handler field, then forwards the request, or answers NOT_LOGGED_IN right away
 * when no login is present.
 */
using UnityEngine;
using System;
using System.Text;
using atlas;
using atlas.SocialLib;
using AOT;

namespace GartaNix
{
	public partial class LoopWrapper : Singleton<LoopWrapper>, AdsManager.IAdsListener
	{
		#region Facebook Callbacks
		/// <summary>
		/// Handles one SocialEvent taken from the queue. It reads the payload using the same keys
		/// the static callbacks used to build it, updates the cached Facebook state, and then calls
		/// the matching facebook*Handler if one is set. Result types not listed here fall into
		/// default and are dropped.
		/// </summary>
		private void ProcessFacebookEvent( LoopWrapper.SocialEvent socialEvent)
		{
			switch( socialEvent.ResultType)
			{
			case LoopWrapper.SocialResultType.LOGIN_STATUS_CHANGED:
			{
				// These keys must match the AddBoolData and AddStringData keys used in
				// OnGameSNSLoginChanged; a mismatched key will not find the value.
				bool connected = socialEvent.GetBoolData( "connected");
				string errorMsg = socialEvent.GetStringData( "errorMsg");
				
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() LOG_IN_CHANGED connected:"+connected+" errorMsg:"+errorMsg);
					
				this.isFacebookLoggedIn = connected;
					
				//Retrieve Gaia Credential / AccessToken
				this.RequestCredential();
				// Both refreshes run on every status change, whether connected or not. The
				// credential is read at once, but the access token only arrives later in
				// OnAuthorizeCallback.
				this.RequestAccessToken();
					
				if( connected)
				{
					//Retrieve User's Name from Facebook
					atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetUserNameResult callbackSNSGetUserNameResult = new atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetUserNameResult( OnGameSNSGetUserNameResult);
					// The three requests below go out back to back with no waiting. The name and
					// token results come back through OnGameSNSGetUserNameResult and
					// OnGameSNSGetAccessTokenResult as queued events, and this switch handles them
					// later.
					atlas.SocialLib.GLSocialManager.GLSocialGetUserName( atlas.SNS.Facebook, callbackSNSGetUserNameResult);
						
					//Retrieve Access Token
					atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetAccessTokenResult callbackSNSGetAccessTokenResult = new GLSocialManager.CallbackDelegate_SNSGetAccessTokenResult( OnGameSNSGetAccessTokenResult);
					atlas.SocialLib.GLSocialManager.GLSocialGetAccessToken( atlas.SNS.Facebook, callbackSNSGetAccessTokenResult);

					//Retrieve Avatar
					GLSocialManager.CallbackDelegate_SNSGetUserAvatarResult	callbackSNSGetUserAvatarResult = new GLSocialManager.CallbackDelegate_SNSGetUserAvatarResult( OnGameSNSGetUserAvatarResult);
					atlas.SocialLib.GLSocialManager.GLSocialGetUserAvatar( atlas.SNS.Facebook, callbackSNSGetUserAvatarResult);
						
					//Update user id only when successful
					_facebookUserInfo.UID = this.GetFacebookUserID();
						
					//prepare import friend
					_shouldImportFriend = true;
				}
				else
				{
					// A cancel message, or any error while _isLoggingOut is set, is blanked. For
					// example, "User canceled" reaches the handler as an empty string, so the
					// caller sees a plain disconnect rather than a failure.
					if( !string.IsNullOrEmpty( errorMsg))
					{
						if( errorMsg.Contains( "Operation canceled") || 
							errorMsg.Contains( "User canceled") ||
							_isLoggingOut)
						{
							//empty error message when user cancel login, or logging out
							errorMsg = string.Empty;
						}
					}
					
					// The flag is cleared on every disconnected event, so the next disconnect that
					// comes without a logout keeps its error text.
					_isLoggingOut = false;
					
					_shouldImportFriend = false;
					// The cached UID, name, token and avatar are wiped, so none of them carry over
					// to the next login.
					_facebookUserInfo.Clear();
				}
					
				if( this.facebookLogInStatusHandler != null)
				{
					// The code is always SUCCESSFUL for this event type; connected and errorMsg
					// carry the real outcome.
					this.facebookLogInStatusHandler( LoopWrapper.SocialResultCode.SUCCESSFUL, connected, errorMsg);
				}
				break;
			}
			case LoopWrapper.SocialResultType.LOGIN_GAIA_RESULT:
			{
				// Credential and token are refreshed whatever the outcome; the handler receives
				// SUCCESSFUL or FAILED taken from the "success" flag.
				bool success = socialEvent.GetBoolData( "success");
					
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() LOGIN_GAIA_RESULT success:"+success);
					
				//Retrieve Gaia Credential / AccessToken
				this.RequestCredential();
				this.RequestAccessToken();
					
				//Callback
				if( this.facebookLoginGaiaHandler != null)
				{
					this.facebookLoginGaiaHandler( success ? SocialResultCode.SUCCESSFUL : SocialResultCode.FAILED);
				}
				break;
			}
			case LoopWrapper.SocialResultType.GET_FACEBOOK_SHARE_PICTURE_RESULT:
			{
				bool isShare = socialEvent.GetBoolData( "isShare");
				
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() GET_FACEBOOK_SHARE_PICTURE_RESULT isShare:"+isShare);
					
				// When isShare is true, the wall post is built from m_postContent. Title and
				// message are URL-escaped and appended as query parameters. Link should therefore
				// carry no query string of its own, because "?" is appended directly. The post
				// result is expected later as SHARE_FACEBOOK_RESULT.
				if( isShare)
				{
					string link = this.m_postContent.Link + "?title=" + WWW.EscapeURL( m_postContent.Title) + 
														"&description=" + WWW.EscapeURL( m_postContent.Message);
					atlas.SocialLib.GLSocialManager.CallbackDelegate_FbPostToWallResult callbackFbPostToWallResult = new atlas.SocialLib.GLSocialManager.CallbackDelegate_FbPostToWallResult( OnFacebookPostToWallResult);
					atlas.SocialLib.GLSocialManager.GLSocialFbPostToWall( m_postContent.Message, link, m_postContent.Title, m_postContent.assetURL, 
														m_postContent.Message, m_postContent.Description, m_postContent.GameName, callbackFbPostToWallResult);
				}
				else if( this.facebookPostToWallResultHandler != null)
				{
					// When sharing is declined, nothing is posted and the post-to-wall handler
					// gets FAILED at once.
					this.facebookPostToWallResultHandler( LoopWrapper.SocialResultCode.FAILED);
				}
				break;
			}
			case LoopWrapper.SocialResultType.SHARE_FACEBOOK_RESULT:
			{
				bool success = socialEvent.GetBoolData( "success");
				string errorMsg = socialEvent.GetStringData( "errorMsg");
				
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() SHARE_FACEBOOK_RESULT success:"+success+" errorMsg:"+errorMsg);
				
				// This is the final result of the wall post started in the share-picture branch
				// above.
				if( this.facebookPostToWallResultHandler != null)
				{
					this.facebookPostToWallResultHandler( success ? LoopWrapper.SocialResultCode.SUCCESSFUL : LoopWrapper.SocialResultCode.FAILED);
				}
				break;
			}
			case LoopWrapper.SocialResultType.GET_USER_ID_RESULT:
			{
				bool success = socialEvent.GetBoolData( "success");
				string userId = socialEvent.GetStringData( "userId");
				string errorMsg = socialEvent.GetStringData( "errorMsg");
				
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() GET_USER_ID_RESULT success:"+success+" userId:"+userId+" errorMsg:"+errorMsg);
				
				if( this.facebookGetUserIdResultHandler != null)
				{
					// userId and errorMsg are passed through unchanged; no cached user state is
					// touched for this result.
					this.facebookGetUserIdResultHandler( success ? LoopWrapper.SocialResultCode.SUCCESSFUL : LoopWrapper.SocialResultCode.FAILED, userId, errorMsg);
				}
				break;
			}
			case LoopWrapper.SocialResultType.GET_ACCESS_TOKEN_RESULT:
			{
				string accessToken = socialEvent.GetStringData( "accessToken");
					
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() GET_ACCESS_TOKEN_RESULT received");
					
				// The token is cached with no check, because this event has no success flag; for
				// the same reason the handler always receives SUCCESSFUL, even when the token is
				// empty.
				this._facebookUserInfo.AccessToken = accessToken;
					
				if( this.facebookGetAccessTokenResultHandler != null)
				{
					this.facebookGetAccessTokenResultHandler( LoopWrapper.SocialResultCode.SUCCESSFUL, accessToken);
				}
				break;
			}
			case LoopWrapper.SocialResultType.GET_USERNAME_RESULT:
			{
				bool success = socialEvent.GetBoolData( "success");
				string userName = socialEvent.GetStringData( "userName");
				string errorMsg = socialEvent.GetStringData( "errorMsg");
				
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() GET_USERNAME_RESULT success:"+success+" userName:"+userName+" errorMsg:"+errorMsg);
				
				if( success)
				{
					Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() GET_USERNAME_RESULT userName:"+userName);
					
					// The name is cached only on success, while the handler is called either way.
					// On failure, the cached Username keeps its previous value.
					this.Username = userName;
					this._facebookUserInfo.UserName = userName;

				}
				if( this.facebookGetUserNameResultHandler != null)
				{
					this.facebookGetUserNameResultHandler( success ? LoopWrapper.SocialResultCode.SUCCESSFUL : LoopWrapper.SocialResultCode.FAILED, 
						userName, errorMsg);
				}
				break;
			}
			case LoopWrapper.SocialResultType.GET_AVATAR_RESULT:
			{
				bool success = socialEvent.GetBoolData( "success");
				string avatarUrl = socialEvent.GetStringData( "avatarUrl");
				string errorMsg = socialEvent.GetStringData( "errorMsg");
				
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() GET_AVATAR_RESULT success:"+success+" avatarUrl:"+avatarUrl+" errorMsg:"+errorMsg);
				
				if( success)
				{
					// As with the name, only a successful result overwrites the cached avatar URL.
					this._facebookUserInfo.Avatar = avatarUrl;
				}
				
				if( this.facebookGetUserAvatarResultHandler != null)
				{
					this.facebookGetUserAvatarResultHandler( success ? LoopWrapper.SocialResultCode.SUCCESSFUL : LoopWrapper.SocialResultCode.FAILED, 
							avatarUrl, errorMsg);
				}
				break;
			}
			case LoopWrapper.SocialResultType.IMPORT_FACEBOOK_FRIENDS_RESULT:
			{
				// Friend import results are only logged; no handler is called and no state
				// changes.
				bool success = socialEvent.GetBoolData( "success");
				
				Utility.Log("[GartaNix.SocialHelper] ProcessFacebookEvent() IMPORT_FACEBOOK_FRIENDS_RESULT success:"+success);
				break;
			}
			default:
				break;
			}
		}
		#endregion	
	
		#region Gaia Callbacks
		/// <summary>
		/// Runs inside the native call and only copies the three arguments into a GaiaInitEvent on
		/// the queue. GaiaUpdate dequeues it, and GaiaInitUpdate acts on it.
		/// </summary>
		[MonoPInvokeCallback(typeof(atlas.Gaia.CallbackDelegate_GaiaInit))]
		public static void OnGaiaInit(atlas.Gaia.GaiaOperationCode opCode, atlas.Gaia.GaiaErrorCode gaiaResponse, string response)
		{
			LoopWrapper.GaiaInitEvent gaiaInitEvent = new LoopWrapper.GaiaInitEvent();
			gaiaInitEvent.gaiaOperationCode = opCode;
			gaiaInitEvent.gaiaErrorCode = gaiaResponse;
			gaiaInitEvent.response = response;
		    	
			Instance.mGaiaEventQueue.Enqueue(gaiaInitEvent);
		}
		#endregion
		
		#region Gaia - GLSocial ( InitNativeSocialPlugin() )		
		/// <summary>
		/// Wraps the login change as a LOGIN_STATUS_CHANGED event for ProcessFacebookEvent, tagged
		/// with the current _supportedGameSNS. The static _isRunningSocialRequest flag is cleared
		/// after queuing.
		/// </summary>
		[MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSLoginChanged))]
		private static void OnGameSNSLoginChanged(bool connected, string errorMsg)
		{		
			// Gaia->GLSocial->Unity3d return	

			LoopWrapper.SocialEvent socialEvent = new LoopWrapper.SocialEvent();
						
			socialEvent.SNSType = LoopWrapper.Instance._supportedGameSNS;
			socialEvent.ResultType = LoopWrapper.SocialResultType.LOGIN_STATUS_CHANGED;
			socialEvent.AddBoolData( "connected", connected);
			socialEvent.AddStringData( "errorMsg", errorMsg);
			
			LoopWrapper.Instance._queuedSocialEvents.Enqueue( socialEvent);
			_isRunningSocialRequest = false;			
		}
		
		/// <summary>
		/// Same pattern: the keys "success", "userId" and "errorMsg" are read back by the
		/// GET_USER_ID_RESULT case.
		/// </summary>
		[MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetUserIdResult))]
		private static void OnGameSNSGetUserIdResult(bool success, string userId, string errorMsg)
		{			
			Utility.Log("[GartaNix.SocialHelper] OnGameSNSGetUserIdResult success = " + success + 
						                                               " userId = " + userId + 
						                                               " errorMsg = " + errorMsg);
			
			// Gaia->GLSocial->Unity3d return			

			LoopWrapper.SocialEvent socialEvent = new LoopWrapper.SocialEvent();
			
			socialEvent.SNSType = LoopWrapper.Instance._supportedGameSNS;
			socialEvent.ResultType = LoopWrapper.SocialResultType.GET_USER_ID_RESULT;
			socialEvent.AddBoolData( "success", success);
			socialEvent.AddStringData( "userId", userId);
			socialEvent.AddStringData( "errorMsg", errorMsg);
			
			LoopWrapper.Instance._queuedSocialEvents.Enqueue( socialEvent);
			_isRunningSocialRequest = false;		
		}	
		
		/// <summary>
		/// Only the token string is queued; the native result has no success flag, so
		/// GET_ACCESS_TOKEN_RESULT always reports SUCCESSFUL.
		/// </summary>
		[MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetAccessTokenResult))]
		private static void OnGameSNSGetAccessTokenResult(string accessToken)
		{			
			Utility.Log("[GartaNix.SocialHelper] OnGameApiAccessTokenResult received");
			
			// Gaia->GLSocial->Unity3d return		
			
			LoopWrapper.SocialEvent socialEvent = new LoopWrapper.SocialEvent();
			
			socialEvent.SNSType = LoopWrapper.Instance._supportedGameSNS;
			socialEvent.ResultType = LoopWrapper.SocialResultType.GET_ACCESS_TOKEN_RESULT;
			socialEvent.AddStringData( "accessToken", accessToken);
			
			LoopWrapper.Instance._queuedSocialEvents.Enqueue( socialEvent);
			_isRunningSocialRequest = false;
		}		
		
		/// <summary>
		/// The keys "success", "userName" and "errorMsg" are read back by the GET_USERNAME_RESULT
		/// case.
		/// </summary>
		[MonoPInvokeCallback(typeof(atlas.SocialLib.GLSocialManager.CallbackDelegate_SNSGetUserNameResult))]
		private static void OnGameSNSGetUserNameResult(bool success, string userName, string errorMsg)
		{			
			Utility.Log("[GartaNix.SocialHelper] OnGameSNSGetUserNameResult success = " + success + 
						                                               " userName = " + userName + 
						                                               " errorMsg = " + errorMsg);
			
			// Gaia->GLSocial->Unity3d return	
			LoopWrapper.SocialEvent socialEvent = new LoopWrapper.SocialEvent();
			
			
			socialEvent.SNSType = LoopWrapper.Instance._supportedGameSNS;
			socialEvent.ResultType = LoopWrapper.SocialResultType.GET_USERNAME_RESULT;
			socialEvent.AddBoolData( "success", success);
			socialEvent.AddStringData( "userName", userName);
			socialEvent.AddStringData( "errorMsg", errorMsg);
			
			LoopWrapper.Instance._queuedSocialEvents.Enqueue( socialEvent);
			_isRunningSocialRequest = false;
		}
		#endregion

		/// <summary>
		/// Reads the credential synchronously. A null or empty result keeps the previous
		/// m_credential instead of clearing it, so GetCredential can still return the value from an
		/// earlier session.
		/// </summary>
		private void RequestCredential()
		{
			string credential = atlas.Gaia.GetCredential();
			
			if( !string.IsNullOrEmpty( credential))
			{
				this.m_credential = credential;
				
				Utility.Log("[GartaNix.LoopWrapper] RequestCredential m_credential:updated");
			}
			else
			{
				Utility.Log("[GartaNix.LoopWrapper] RequestCredential m_credential:null -> use old value");
			}
		}
		/// <summary>
		/// Asks Gaia to authorize the space-separated scopes in implicit mode. The token is set
		/// asynchronously in OnAuthorizeCallback, so calling GetAccessToken right after this still
		/// returns the previous value.
		/// </summary>
		private void RequestAccessToken ()
		{
			Utility.Log("[GartaNix.LoopWrapper] RequestAccessToken");

			string permissions = "auth config storage social leaderboard";
			bool isImplicit = true;
			atlas.Gaia.CallbackDelegate_Authorize authorizeCallback = new atlas.Gaia.CallbackDelegate_Authorize( OnAuthorizeCallback);
			atlas.Gaia.GaiaAuthorize( permissions, isImplicit, authorizeCallback);
		}
		
		[MonoPInvokeCallback( typeof(atlas.Gaia.CallbackDelegate_PostLeaderboardEntry))]
		private static void OnAuthorizeCallback(int errorCode, string response)
		{
			Utility.Log("[GartaNix.LoopWrapper] OnAuthorizeCallback errorCode:"+errorCode);
			
			// An errorCode of 0 stores the response as the token. Any other code sets it to null,
			// so after a failed authorization GetAccessToken returns null rather than a stale
			// token.
			LoopWrapper.Instance.m_accessToken = (errorCode == 0) ? response : null;
		}
		
		public string GetCredential()
		{
			Utility.Log("[GartaNix.LoopWrapper] GetUserCredential");
			return this.m_credential;
		}		
		
		public string GetAccessToken()
		{
			Utility.Log("[GartaNix.LoopWrapper] GetAccessToken");		
			return m_accessToken;
		}

		/// <summary>
		/// Sends an HTTP GET. The callback receives the body on success or the error text on
		/// failure, both as a string, so the caller cannot tell the two apart from the argument
		/// alone. With a null callback, the request is still sent and its response is discarded.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="string url, System.Action<string> callback")]
		public void GetIrisAsset( string url, Action<string> callback)
		{
			HTTPUtils.SendHttpGet( url, (HTTPUtils.HTTPResponse res) =>
			{
				if( callback == null)
					return;
				
				if( res.isSuccess)
				{
					callback.Invoke( res.data);
				}
				else
				{
					//return error message
					callback.Invoke( res.error);
				}
			}, 5);
		}
		
		/// <summary>
		/// A success does not call the game directly. It stores the config and sets the status to
		/// CALLBACK, and GaiaUpdate then turns that into SUCCESSFUL and invokes gameConfigCallback.
		/// A failure sets UNKNOWN_ERROR and no callback fires.
		/// </summary>
		[MonoPInvokeCallback(typeof(atlas.Gaia.CallbackDelegate_GetConfig))]
		private static void GetConfigCallback(bool success, string response)
		{
			if (success)
			{
				Utility.Log("[GartaNix.LoopWrapper.Gaia] response = " + response);
				
				Instance.gameCampaign = response;
				Instance.gameCampaignStatus = ACTION_RESULT.CALLBACK;
			}
			else
			{
				Utility.Log("[GartaNix.LoopWrapper.Gaia] Failure to retrieve the Hestia config");
				Instance.gameCampaignStatus = LoopWrapper.ACTION_RESULT.UNKNOWN_ERROR;
			}
		}

		/// <summary>
		/// The status moves IS_RUNNING, then CALLBACK, then SUCCESSFUL, or ends at UNKNOWN_ERROR on
		/// failure.
		/// </summary>
		[LoopDummyMethodInfo(DummyBody="return ACTION_RESULT.SUCCESSFUL;")]
		public ACTION_RESULT GetGameCampaignStatus()
		{
			return this.gameCampaignStatus;
		}

		[LoopDummyMethodInfo(IsHidden=true)]
		public string GetGameCampaign ()
		{
			return this.gameCampaign;
		}
		
		/// <summary>
		/// IS_RUNNING is set before the native request, so a fast callback that sets CALLBACK or
		/// UNKNOWN_ERROR is not overwritten.
		/// </summary>
		public void GetGameCampaignConfig()
		{
			this.gameCampaignStatus = ACTION_RESULT.IS_RUNNING;
			
			atlas.Gaia.CallbackDelegate_GetConfig nativeCallback = new atlas.Gaia.CallbackDelegate_GetConfig(GetConfigCallback);
			atlas.Gaia.GetCrmConfig("game", nativeCallback);	
		}
        
		/// <summary>
		/// Each call handles at most one queued init event, so three queued events need three calls
		/// to drain. After that it delivers any pending campaign config and asset URL result to the
		/// game.
		/// </summary>
		private void GaiaUpdate()
		{
			if (this.mGaiaEventQueue.Count != 0) {
				GaiaInitEvent gaiaInitEvent = mGaiaEventQueue.Dequeue();
				this.GaiaInitUpdate(gaiaInitEvent);
			}

			if (this.gameCampaignStatus == ACTION_RESULT.CALLBACK)
			{
				// The status becomes SUCCESSFUL before the callback runs. The callback then sees
				// the final status, and a later GaiaUpdate will not deliver the same config again.
				this.gameCampaignStatus = ACTION_RESULT.SUCCESSFUL;
				if (this.gameConfigCallback != null) {
					this.gameConfigCallback(this.gameCampaign);
				}
			}
			
			if (hasResponseGetAssetURL)
			{
				// The flag is cleared before the callback, so each native response is delivered
				// once.
				hasResponseGetAssetURL = false;
				if (this.gameGetAssetURLCallback != null) {
					this.gameGetAssetURLCallback(this.gaiaResponseGetAssetURL, this.responseGetAssetURL);
				}
			}
		}
		
        /// <summary>
        /// Acts on one Gaia init step, which GaiaUpdate takes from the queue.
        /// </summary>
        private void GaiaInitUpdate(GaiaInitEvent ev)
		{
			atlas.Gaia.GaiaOperationCode opCode = ev.gaiaOperationCode;
			atlas.Gaia.GaiaErrorCode gaiaResponse = ev.gaiaErrorCode; 
			string response = ev.response;

			Utility.Log("[GartaNix.LoopWrapper] OnGaiaInit() gaiaOperationCode: "+opCode.ToString()+" gaiaErrorCode: "+gaiaResponse.ToString()+" response: "+response);
		    	
			switch (opCode)
			{
				case atlas.Gaia.GaiaOperationCode.OP_EVE_LIST_DATA_CENTERS:
				{
				    break;
				}
				case atlas.Gaia.GaiaOperationCode.OP_DATA_CENTER_MGR_WAIT_USER_DC_SELECTION:
				{
					Utility.Log("[GartaNix.LoopWrapper] OnGaiaInit() Waiting for user select data center...");
					break;
				}
				
				// Gaia asks for a restart, so a quit is scheduled through QuitGameLater instead of
				// quitting on the spot.
				case atlas.Gaia.GaiaOperationCode.OP_DATA_CENTER_MGR_RESTART_REQUIRED:
				{
					Utility.Log("[GartaNix.LoopWrapper] OnGaiaInit() Restart Required. Shuting down...");
					
					//Restart is required
					this.QuitGameLater( 3);
					break;
				}
		    	
				// Both init variants do the same thing. They refresh credential and token, update
				// the offline items, and request the campaign config. That last step sets
				// gameCampaignStatus to IS_RUNNING.
				case atlas.Gaia.GaiaOperationCode.OP_GAIA_INITIALIZE:
				case atlas.Gaia.GaiaOperationCode.OP_GAIA_INITIALIZE_WITH_DATA_CENTER:
				{
					//Update Gaia alias / credential
					this.RequestCredential();
					this.RequestAccessToken();
			    	
					//Update offline items / prices
					this.UpdateOfflineItems();
			    	
					//Request Hestia
					this.GetGameCampaignConfig();
				    break;
				}
				
				case atlas.Gaia.GaiaOperationCode.OP_GAIA_LOGIN:
				{
					break;
				}
				default:
					break;
			}
		}

		/// <summary>
		/// If the config has already reached SUCCESSFUL, the new action fires at once, so a late
		/// registration still receives it. Otherwise GaiaUpdate fires it when the pending result is
		/// promoted from CALLBACK.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="System.Action<string> action", IsHidden=true)]
		public void SetConfigCallbackAction(System.Action<string> action)
		{
			this.gameConfigCallback = action;
		    if (this.gameConfigCallback != null && this.gameCampaignStatus == LoopWrapper.ACTION_RESULT.SUCCESSFUL)
		    {
				this.gameConfigCallback(this.gameCampaign);
			}
		}
		
		/// <summary>
		/// Returns the native status code as is, without mapping it.
		/// </summary>
		public int GetVersionUpdateStatus()
		{
			int status = atlas.Gaia.ATLAS_GetVersionUpdateStatus();
			return status;
		}

		/// <summary>
		/// There is only one callback slot. A second call before the first response replaces the
		/// stored callback, and GaiaUpdate delivers every response to whichever callback was stored
		/// last.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="string assetId, System.Action<int, string> action")]
        public void GetAssetURL(string assetId, System.Action<int, string> gameCallback)
        {
        	gameGetAssetURLCallback = gameCallback;
            atlas.Gaia.CallbackDelegate_GetAssetURL nativeCallback = new Gaia.CallbackDelegate_GetAssetURL(CallbackGetAssetURL);
            atlas.Gaia.GetAssetURL(assetId, nativeCallback);
        }
        
        /// <summary>
        /// Only records the result on Instance; GaiaUpdate sees hasResponseGetAssetURL and passes
        /// the code and response to the stored callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(atlas.Gaia.CallbackDelegate_GetAssetURL))]
		public static void CallbackGetAssetURL(int gaiaResponse, string response)
		{
			Utility.Log("[GartaNix.Gaia] CallbackGetAssetURL gaiaResponse:"+gaiaResponse+" response:"+response);
			
			Instance.hasResponseGetAssetURL = true;
			Instance.gaiaResponseGetAssetURL = gaiaResponse;
			Instance.responseGetAssetURL = response;
		}
		
		/// <summary>
		/// The callback is stored before the check, and OnGetServerTimestampResult reads it from
		/// m_serverTimeCallback. When Gaia is not initialized, the callback gets false and the Unix
		/// epoch in UTC right away.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="Action<bool, DateTime> callback", DummyBody="if(callback!=null) callback(true, DateTime.Now);")]
		public void GetServerTime( System.Action<bool, DateTime> callback)
		{	
			this.m_serverTimeCallback = callback;
			
			if( this.IsGaiaInit())
			{
				Utility.Log("[GartaNix.Gaia] GetServerTime() Requesting...");
				
				atlas.Gaia.CallbackDelegate_GetServerTimestamp nativeCallback = new atlas.Gaia.CallbackDelegate_GetServerTimestamp(OnGetServerTimestampResult);
				atlas.Gaia.GetServerTimestamp(nativeCallback);
			}
			else	
			{
				Utility.LogError("[GartaNix.Gaia] GetServerTime() Gaia is not initialized yet!");
				if( callback != null)
					callback( false, new System.DateTime( 1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc));
			}
		}
		
		/// <summary>
		/// A gaiaResponse of 0 means success, and response is read as seconds since the Unix epoch.
		/// For example, 86400 gives 1970-01-02 00:00 UTC, which is then converted to local time. On
		/// any other code, success stays false and the epoch is returned in UTC, not converted.
		/// </summary>
		[MonoPInvokeCallback(typeof(atlas.Gaia.CallbackDelegate_GetServerTimestamp))]
		private static void OnGetServerTimestampResult( int gaiaResponse, int response)
		{
			bool success = false;
			DateTime serverTime = new System.DateTime( 1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
			
			if( gaiaResponse == 0)
			{
				Utility.Log("[GartaNix.Gaia] OnGetServerTimestampResult() Parsing response: " + response);

				serverTime = serverTime.AddSeconds( response).ToLocalTime();
			
				success = true;
			}
			
			Utility.Log("[GartaNix.Gaia] OnGetServerTimestampResult() DateTime:" + serverTime.ToString());
			
			if( Instance.m_serverTimeCallback != null)
			{
				Instance.m_serverTimeCallback( success, serverTime);
			}
		}

		/// <summary>
		/// Changing the data center is followed by a scheduled quit, with 5 passed to
		/// QuitGameLater, the same as ResetDataCenter.
		/// </summary>
		public void SetDataCenter(string dcName)
		{
			Utility.Log("[GartaNix.LoopWrapper] SetDataCenter: "+dcName);
			atlas.Gaia.SetDataCenter(dcName);
			
			//restart
			this.QuitGameLater( 5);
		}

		public void ResetDataCenter()
		{
			Utility.Log("[GartaNix.LoopWrapper] ResetDataCenter");
			atlas.Gaia.ResetDataCenter();
			
			//restart
			this.QuitGameLater( 5);
		}
		
		/// <summary>
		/// First asks for the needed buffer size. A size of 0 returns an empty string without
		/// calling ATLAS_GetDataCenterID; otherwise a StringBuilder with that capacity is filled by
		/// the native call.
		/// </summary>
		[LoopDummyMethodInfo(DummyBody="return \"Unknown\";")]
		public string GetDataCenter()
		{			
			int bufferSize = atlas.Gaia.ATLAS_GetDataCenterIDBufferSize();
			Utility.Log("[GartaNix.LoopWrapper] GetDataCenter bufferSize = " + bufferSize);

			if( bufferSize == 0)
			{
				return string.Empty;
			}

			StringBuilder id = new StringBuilder( bufferSize);
			atlas.Gaia.ATLAS_GetDataCenterID(id, bufferSize);
			
			Utility.Log("[GartaNix.LoopWrapper] GetDataCenter: "+id.ToString());
			return id.ToString();
		}

		/// <summary>
		/// Hands Application.Quit to JobScheduler with sec as its delay argument, so the current
		/// frame and anything queued before the quit still run.
		/// </summary>
		private void QuitGameLater( int sec)
		{
			Utility.Log("[GartaNix.LoopWrapper] Shuting down...");
		    	
			JobScheduler.AddJobs( delegate 
			{ 
				Application.Quit();
						
			}, sec);			
		}

		
		
		#region SocialHelper.cs route to LoopWrapper	
		
		private void Start_GameService()
		{
		}

		/// <summary>
		/// Only one login handler is kept; this replaces any handler set by LogInGameService or
		/// LogOutGameService.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode, bool, string> callback")]
		public void RegisterGameServiceLogInCallback( System.Action<SocialResultCode, bool, string> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] RegisterGameServiceLogInCallback");
			
			//This callback is usually called when user logs in, but in case the desired game service is already logged in, 
			//we invoke the callback right after the registration
			this.gameServiceLogInStatusHandler = callback;
			if( IsGameServiceLoggedIn())
			{
				this.gameServiceLogInStatusHandler ( SocialResultCode.SUCCESSFUL, true, string.Empty);	
			}
		}
		
		[LoopDummyMethodInfo(DummyBody="return false;")]		
		public bool IsGameServiceLoggedIn()
		{
			return atlas.SocialLib.GLSocialManager.GLSocialIsLoggedIn( this._supportedGameSNS);
		}
		
		/// <summary>
		/// The login result arrives later through gameServiceLogInStatusHandler, which this call
		/// replaces.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode, bool, string> callback")]	
		public void LogInGameService( System.Action<SocialResultCode, bool, string> callback)
		{
			this.gameServiceLogInStatusHandler = callback;
			SocialServiceLogIn( this._supportedGameSNS);			
		}
		
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode, bool, string> callback")]
		public void LogOutGameService( System.Action<SocialResultCode, bool, string> callback)
		{
			this.gameServiceLogInStatusHandler = callback;
			SocialServiceLogOut( this._supportedGameSNS);			
		}
		
		/// <summary>
		/// The request is forwarded only when logged in, after storing the handler. Otherwise the
		/// callback is called at once with NOT_LOGGED_IN, an empty id and a fixed message.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode, string, string> callback")]
		public void GetGameServiceUserID( System.Action<SocialResultCode, string, string> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] GetGameServiceUserID");
			
			if( this.IsGameServiceLoggedIn())
			{
				this.gameServiceGetUserIdResultHandler = callback;
				SocialServiceGetUserID( this._supportedGameSNS);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN, string.Empty, "Not logged in!");
			}
		}
		
		/// <summary>
		/// Same guard and immediate NOT_LOGGED_IN answer as GetGameServiceUserID, with its own
		/// handler field.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode, string, string> callback")]
		public void GetGameServiceUserName( System.Action<SocialResultCode, string, string> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] GetGameServiceUserName");
			if( this.IsGameServiceLoggedIn())
			{
				this.gameServiceGetUserNameResultHandler = callback;
				SocialServiceGetUserName( this._supportedGameSNS);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN, string.Empty, "Not logged in!");
			}
		}
			
		/// <summary>
		/// Same guard as the other getters; the avatar result goes to
		/// gameServiceGetUserAvatarResultHandler.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode, string, string> callback")]
		public void GetGameServiceUserAvatar( System.Action<SocialResultCode, string, string> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] GetGameServiceUserAvatar");
			if( this.IsGameServiceLoggedIn())
			{
				this.gameServiceGetUserAvatarResultHandler = callback;
				SocialServiceGetUserAvatar( this._supportedGameSNS);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN, string.Empty, "Not logged in!");
			}
		}
			
		/// <summary>
		/// When not logged in, the callback gets NOT_LOGGED_IN and an empty token.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode, string> callback")]
		public void GetGameServiceAccessToken( System.Action<SocialResultCode, string> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] GetGameServiceAccessToken");
			if( this.IsGameServiceLoggedIn())
			{				
				this.gameServiceGetAccessTokenResultHandler = callback;
				SocialServiceGetAccessToken( this._supportedGameSNS);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN, string.Empty);
			}			
		}
			
		/// <summary>
		/// Unlike the other methods, this one queues the request instead of calling the service
		/// directly. A SocialEvent with RequestType POST_LEADERBOARD and ResultType NONE, carrying
		/// the leaderboard id and score, goes into _queuedSocialRequests.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="string leaderboardId, int score, Action<SocialResultCode> callback")]
		public void PostGameServiceLeaderboardScore( string leaderboardId, int score, System.Action<SocialResultCode> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] PostGameServiceLeaderboardScore leaderboardId = " + leaderboardId + 
					" score = " + score);
			if( this.IsGameServiceLoggedIn())
			{				
				this.gameServicePostLeaderboardScoreResultHandler = callback;				
				LoopWrapper.SocialEvent postRequest = new LoopWrapper.SocialEvent();
				
				postRequest.SNSType = LoopWrapper.Instance._supportedGameSNS;
				postRequest.RequestType = LoopWrapper.SocialRequestType.POST_LEADERBOARD;
				postRequest.ResultType = LoopWrapper.SocialResultType.NONE;
				postRequest.AddStringData( "leaderboardId", leaderboardId);
				postRequest.AddIntData( "score", score);
				
				this._queuedSocialRequests.Enqueue( postRequest);						
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN);
			}			
		}
			
		[LoopDummyMethodInfo(DummyArgs="string leaderboardId, Action<SocialResultCode> callback")]
		public void ShowGameServiceLeaderboard( string leaderboardId, System.Action<SocialResultCode> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] ShowGameServiceLeaderboard leaderboardId = " + leaderboardId);
			// GameAPI is let through without a login check; every other service must be logged in.
			if( this.IsGameServiceLoggedIn() || // for service that require login
				this._supportedGameSNS == atlas.SNS.GameAPI) //for service that dont require login.
			{				
				this.gameServiceShowLeaderboardResultHandler = callback;				
				SocialServiceShowLeaderboardById( this._supportedGameSNS, leaderboardId);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN);
			}		
		}
			
		/// <summary>
		/// No GameAPI exemption here, unlike ShowGameServiceLeaderboard and
		/// ShowGameServiceAchievements.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode> callback")]
		public void ShowAllGameServiceLeaderboards( System.Action<SocialResultCode> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] ShowAllGameServiceLeaderboards");
			if( this.IsGameServiceLoggedIn())
			{								
				this.gameServiceShowAllLeaderboardsResultHandler = callback;
				SocialServiceShowAllLeaderboards( this._supportedGameSNS);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN);
			}		
		}
		
		/// <summary>
		/// The achievement id is forwarded as given; the result goes to
		/// gameServicePostAchievementResultHandler.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="string achievementId, Action<SocialResultCode> callback")]
		public void PostGameServiceAchievement( string achievementId, System.Action<SocialResultCode> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] PostGameServiceAchievement achievementId = " + achievementId);
			if( this.IsGameServiceLoggedIn())
			{				
				this.gameServicePostAchievementResultHandler = callback;				
				SocialServicePostAchievement( this._supportedGameSNS, achievementId);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN);
			}		
		}
			
		/// <summary>
		/// Same login guard; the score is passed through to SocialServiceChangeAchievement without
		/// range checks.
		/// </summary>
		[LoopDummyMethodInfo(DummyArgs="string achievementId, int score, Action<SocialResultCode> callback")]
		public void ChangeGameServiceAchievement( string achievementId, int score, System.Action<SocialResultCode> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceChangeAchievement");
			if( this.IsGameServiceLoggedIn())
			{					
				this.gameServiceChangeAchievementResultHandler = callback;					
				SocialServiceChangeAchievement( this._supportedGameSNS, achievementId, score);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN);
			}		
		}
			
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode> callback")]
		public void ResetGameServiceAchievements( System.Action<SocialResultCode> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] ResetGameServiceAchievements");
			// Only GameCenter takes this path. Every other service gets FAILED at once, whatever
			// its login state.
			if( this._supportedGameSNS == atlas.SNS.GameCenter)
			{
				if( this.IsGameServiceLoggedIn())
				{			
					this.gameServiceResetAchievementsResultHandler = callback;					
					SocialServiceResetAchievements( this._supportedGameSNS);
				}
				else
				{
					callback( SocialResultCode.NOT_LOGGED_IN);
				}	
			}
			else
			{
				//Google Play Games not supported
				callback( SocialResultCode.FAILED);
			}
		}
		
		[LoopDummyMethodInfo(DummyArgs="Action<SocialResultCode> callback")]
		public void ShowGameServiceAchievements( System.Action<SocialResultCode> callback)
		{
			Utility.Log("[GartaNix.SocialHelper] SocialServiceShowAllAchievements");
			// As with leaderboards, GameAPI skips the login check.
			if( this.IsGameServiceLoggedIn() || this._supportedGameSNS == atlas.SNS.GameAPI) //for service that dont require login.
			{				
				this.gameServiceShowAllAchievementsResultHandler = callback;				
				SocialServiceShowAllAchievements( this._supportedGameSNS);
			}
			else
			{
				callback( SocialResultCode.NOT_LOGGED_IN);
			}		
		}
		#endregion

	};
}
