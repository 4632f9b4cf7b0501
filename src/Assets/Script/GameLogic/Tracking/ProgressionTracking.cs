/*
 * Sends a progression tracking event carrying only the progress index the caller passes in.
 */
using GartaNix;
using UnityEngine;

public class ProgressionTracking
{
    public static void Track(int progress_index)
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_PROGRESSION);
        tev.AddParameter("progress_index", progress_index);
        tev.Send();
    }
}
