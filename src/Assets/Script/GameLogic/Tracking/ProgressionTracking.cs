using GartaNix;
using UnityEngine;

public class ProgressionTracking
{
    public static void Track(int progress_index)
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent(51835);
        tev.AddParameter("progress_index", progress_index);
        tev.Send();
    }
}
