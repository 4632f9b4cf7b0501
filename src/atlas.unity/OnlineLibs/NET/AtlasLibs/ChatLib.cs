/*
 * Wraps the native Atlas chat library. Public static methods forward room and nickname calls to
 * DllImport entry points and return their int codes unchanged, while the enums and serializable
 * classes describe report and response data. One chat-request callback is kept in a static field
 * so native code can call it later with a response string.
 */
using System;
using System.Runtime.InteropServices;

namespace atlas
{
	public class Chat
	{

		/// <summary>
		/// Values are set explicitly and skip 1, so adding a member must not change the existing
		/// numbers.
		/// </summary>
		public enum ReportType 
		{
		    NONE = 0,
		    INDECENT_LANGUAGE = 2,
		    FLAMING = 3,
		    SPAMING = 4,
		    INAPPROPRIATE_NAME = 5,
		}
        /// <summary>
        /// Values are implicit: UNDEFINED is 0, ROOM is 1 and CHANNEL is 2, so inserting a member
        /// shifts the later numbers.
        /// </summary>
        public enum ChannelType
        {
            UNDEFINED,
            ROOM,
            CHANNEL,
        }

        /// <summary>
        /// Numbered implicitly from MessageReceived = 0 to InitializeSuccessfully = 21, so an
        /// insertion or reorder renumbers every later member.
        /// </summary>
        public enum ResponseType
        {
            MessageReceived,
            MessageSent,
            Motd,
            Invite,
            InviteFailed,
            Report,
            ReportFailed,
            Muted,
            Leave,
            Join,
            ChannelDisconnected,
            MessageTooLong,
            TooManyMessages,
            InviteRequestFailed,
            ReportRequestFailed,
            JoinRequestFailed,
            SendMessageRequestFailed,
            ServiceUnavailable,
            ConnectionError,
            MessageFilter,
            InitializeFailed,
            InitializeSuccessfully,
        }

        [Serializable]
        public class ReportInfo
        {
            public string channelName;
            public string reportedNickname;
			public string reportedCredential;
            public string description;
            public ChannelType channelType;
            public int reportType;
        }

        [Serializable]
        public class ClientResponse
        {
            public ResponseType type;
            public string channelName;
            public string message;
            public string untranslatedMessage;
            public string time;
            public string messageId;
            public string nickname;
            public string credential;
            public string avatarLink;
            public string customFields;
            public string userCustomFields;
            public bool isModerator;
            public bool isCensored;
            public ChannelType channelType;
        }

		/// <summary>
		/// LPStr makes the marshaler read the native argument as a null-terminated ANSI string and
		/// convert it to a new managed string on each call.
		/// </summary>
		public delegate void CallbackDelegate_ChatRequest([MarshalAs(UnmanagedType.LPStr)] string responseStr);

		/// <summary>
		/// join room
		/// </summary>

        [DllImport("Atlas", EntryPoint = "ATLAS_ChatJoinRoom")]
        private static extern int ATLAS_ChatJoinRoom(string roomName);
		/// <summary>
		/// A null roomName is passed through as a null pointer, since no argument check is made
		/// here.
		/// </summary>
		public static int ChatJoinRoom(string roomName)
		{
			return ATLAS_ChatJoinRoom(roomName);
		}

		[DllImport("Atlas", EntryPoint = "ATLAS_ChatSetNickname")]
		private static extern int ATLAS_ChatSetNickname(string nickname);
		public static int ChatSetNickname(string nickname)
		{
			return ATLAS_ChatSetNickname(nickname);
		}

		/// <summary>
		/// send message
		/// </summary>
		[DllImport("Atlas", EntryPoint = "ATLAS_ChatSendMessageInRoom")]
        private static extern int ATLAS_ChatSendMessageInRoom(string roomName, string message);
		/// <summary>
		/// Both strings are marshaled as ANSI, the default character set for DllImport.
		/// </summary>
		public static int ChatSendMessageInRoom(string roomName, string message)
		{
		    return ATLAS_ChatSendMessageInRoom(roomName, message);
		}

        /// <summary>
        /// leave room
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_ChatLeaveRoom")]
        private static extern int ATLAS_ChatLeaveRoom(string roomName);
        public static int ChatLeaveRoom(string roomName)
        {
            return ATLAS_ChatLeaveRoom(roomName);
        }

        /// <summary>
        /// join channel
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_ChatJoinChannel")]
        private static extern int ATLAS_ChatJoinChannel(string channelName);

		/// <summary>
		/// send message
		/// </summary>
		[DllImport("Atlas", EntryPoint = "ATLAS_ChatSendMessageInChannel")]
        private static extern int ATLAS_ChatSendMessageInChannel(string channelName, string message);

        /// <summary>
        /// leave channel
        /// </summary>
        [DllImport("Atlas", EntryPoint = "ATLAS_ChatLeaveChannel")]
        private static extern int ATLAS_ChatLeaveChannel(string channelName);


        [DllImport("Atlas", EntryPoint = "ATLAS_RegisterChatRequestCallback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern ResponseValue ATLAS_RegisterChatRequestCallback(IntPtr fp);
        /// <summary>
        /// Holding the delegate in a static field keeps it reachable, so the garbage collector
        /// cannot reclaim it while native code still holds the function pointer made from it.
        /// </summary>
        static CallbackDelegate_ChatRequest s_chatRequestCallback = null;
        
		/// <summary>
		/// Each call replaces the stored delegate. There is no null check, and
		/// GetFunctionPointerForDelegate throws ArgumentNullException for null before anything
		/// reaches native code.
		/// </summary>
		public static ResponseValue RegisterChatRequestCallback(CallbackDelegate_ChatRequest deleg)
        {
            s_chatRequestCallback = deleg;
            return ATLAS_RegisterChatRequestCallback(Marshal.GetFunctionPointerForDelegate(s_chatRequestCallback));
        }
	}
}
