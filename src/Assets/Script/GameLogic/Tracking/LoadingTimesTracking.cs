/*
 * Measures and reports loading times. StartTimer and EndTimer store Time.unscaledTime in static
 * fields, so Time.timeScale does not affect them. TrackLaunch sends the difference, labelled first
 * launch on the first run and normal launch afterwards. Calls must go StartTimer, EndTimer, then
 * TrackLaunch; otherwise it sends whatever the fields last held, or 0 before any call.
 */
using GartaNix;
using UnityEngine;

public class LoadingTimesTracking : MonoBehaviour
{
    static float startTime;
    static float endTime;
    
    public static void StartTimer()
    {
        startTime = Time.unscaledTime;
    }
    
    public static void EndTimer()
    {
        endTime = Time.unscaledTime;
    }
    
    public static void TrackLaunch()
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_LOADING_TIMES);
        
        // A missing key or a stored 0 means first launch; setting 1 makes all later launches
        // normal.
        if (!PlayerPrefs.HasKey("FirstTimeLaunched") || PlayerPrefs.GetInt("FirstTimeLaunched") == 0)
        {
            tev.AddParameter("action_name", (int)TrackingEvents.TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_FIRST_LAUNCH_TIME_TO_MAIN_MENU_TUTORIAL_IN_ACTION_PHASE);
            PlayerPrefs.SetInt("FirstTimeLaunched", 1);
        }
        else
        {
            tev.AddParameter("action_name", (int)TrackingEvents.TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_NORMAL_LAUNCH_TIME_TO_MAIN_MENU_ACTION_PHASE_TUTORIAL);
        }
        
        // The cast truncates toward zero, e.g. start 1.2 and end 4.1 give 2.9 seconds, sent as 2.
        tev.AddParameter("time_spent", (int)(endTime - startTime));
        tev.Send();
    }
    public void TrackGoToAP()
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_LOADING_TIMES);
        tev.AddParameter("action_name", (int)TrackingEvents.TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_MAIN_MENU_REACH_ACTION_PHASE);
        // Unlike TrackLaunch, this instance method does no timing and always sends time_spent as
        // 0.
        tev.AddParameter("time_spent", 0);
        tev.Send();
        
    }
}
