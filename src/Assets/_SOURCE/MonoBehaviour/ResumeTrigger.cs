using UnityEngine;
using GartaNix;

public class ResumeTrigger : MonoBehaviour {

    string GetLocationString(AdsLocation location)
    {
        return location.ToString().ToLower();
    }

    public void Trigger()
    {
        var instance = Singleton<LoopWrapper>.Instance;
        string location = GetLocationString(AdsLocation.LAUNCH_RESUME);
        instance.TriggerPointcut(location);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            Trigger();
        }
    }
}
