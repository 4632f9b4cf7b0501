using GartaNix;
using UnityEngine;

public class RateGameTracking : MonoBehaviour {
    [SerializeField]
    private TrackingEvents.TRACKING_RATE_OPTIONS option;

    public void Track() {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent(51911);
        tev.AddParameter("rate_options", (int)option);
        tev.Send();
    }
}
