/*
 * Sends tracking events to native Atlas code as JSON strings, either given directly or built from
 * an Event with ToJsonString.
 */
using System.Linq;
using System.Runtime.InteropServices;
namespace atlas.Glot
{
 public class GlotManager
    {
		/// <summary>
		/// add TrackingEvent string
		/// </summary>
		[DllImport("Atlas", EntryPoint = "ATLAS_AddTrackingEvent")]
        private static extern ResponseValue ATLAS_AddTrackingEvent(string eventJson);

            public static ResponseValue AddTrackingEvent(string eventJson)
            {
                return ATLAS_AddTrackingEvent(eventJson);
            }
        
            /// <summary>
            /// add TrackingEvent
            /// </summary>
            public static ResponseValue AddTrackingEvent(atlas.Glot.Event eventToAdd)
            {
                // ToJsonString runs twice, once for the log and once for the native call; both
                // runs give the same text because the event is not changed in between.
                Bridge.PrintLog("GLOT: In function AddTrackingEvent from GLOT api.");
                Bridge.PrintLog(eventToAdd.ToJsonString());
                return ATLAS_AddTrackingEvent(eventToAdd.ToJsonString());
            }

    }
}
