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
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent(51903);
        
        if (!PlayerPrefs.HasKey("FirstTimeLaunched") || PlayerPrefs.GetInt("FirstTimeLaunched") == 0)
        {
            tev.AddParameter("action_name", 108490);
            PlayerPrefs.SetInt("FirstTimeLaunched", 1);
        }
        else
        {
            tev.AddParameter("action_name", 108491);
        }
        
        tev.AddParameter("time_spent", (int)(endTime - startTime));
        tev.Send();
    }
    public void TrackGoToAP()
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent(51903);
        tev.AddParameter("action_name", 108492);
        tev.AddParameter("time_spent", 0);
        tev.Send();
        
    }
}
