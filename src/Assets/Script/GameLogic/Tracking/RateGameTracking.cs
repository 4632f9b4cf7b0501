/*
 * Sends a rate-the-game event with the rating option set on this component in the Inspector, so
 * separate instances can report different options.
 */
using GartaNix;
using UnityEngine;

public class RateGameTracking : MonoBehaviour {
    [SerializeField]
    private TrackingEvents.TRACKING_RATE_OPTIONS option;

    public void Track() {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_RATE_THE_GAME);
        tev.AddParameter("rate_options", (int)option);
        tev.Send();
    }
}
