/*
 * Triggers the LAUNCH_RESUME interstitial pointcut each time the app returns from pause. Unlike
 * the other triggers, it sends the pointcut without checking for CRM initialization.
 */
using UnityEngine;
using GartaNix;

public class ResumeTrigger : MonoBehaviour {

    string GetLocationString(AdsLocation location)
    {
        return location.ToString().ToLower();
    }

    public void Trigger()
    {
        var loopWrapper = Singleton<LoopWrapper>.Instance;
        string location = GetLocationString(AdsLocation.LAUNCH_RESUME);
        loopWrapper.TriggerPointcut(location);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // OnApplicationPause passes false when the app resumes, so the trigger runs only then.
        if (!pauseStatus)
        {
            Trigger();
        }
    }
}
