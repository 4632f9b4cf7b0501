using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;




namespace atlas.AnubisLib
{
	public class AnubisManager
	{
		public delegate void CallbackDelegate_AnubisAutoMatch(bool roomOwner, string roomName, int capacity, int availableSlots);

		private static CallbackDelegate_AnubisAutoMatch s_autoMatchCallback = null;

		/// <summary>
		/// Search for room, joining, or creating a new if no one is found
		/// </summary>
		/// <param name="filters">Dictionary with mandatory filters of the room</param>
		/// <param name="userName">User name of current user</param>
		/// <param name="timeout">Timeout after the room is auto generated</param>
		/// <param name="cb">Callback to be called after the room has been generated or joined by the user</param>
		[DllImport("Atlas", EntryPoint = "ATLAS_AnubisAutoMatch")]
		private static extern int ATLAS_AnubisAutoMatch(string filters, string userName, int timeout, IntPtr fp);
		public static int AnubisAutoMatch(string filters, string userName, int timeout, CallbackDelegate_AnubisAutoMatch cb)
		{
			s_autoMatchCallback = cb;
			return ATLAS_AnubisAutoMatch(filters, userName, timeout, Marshal.GetFunctionPointerForDelegate(s_autoMatchCallback));
		}

		/// <summary>
		/// Leve the current room
		/// </summary>
		[DllImport("Atlas", EntryPoint = "ATLAS_AnubisLeaveRoom")]
		private static extern ResponseValue ATLAS_AnubisLeaveRoom();
		public static ResponseValue AnubisLeaveRoom()
		{
			return ATLAS_AnubisLeaveRoom();
		}

	}
}
