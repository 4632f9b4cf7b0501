/*
 * Sends lowercased AdsLocation names as pointcuts to LoopWrapper: launch start once, after Update
 * sees the CRM initialized, and launch resume whenever the app unpauses after a pause.
 */
using UnityEngine;
using GartaNix;

public class LaunchResumeManager : MonoBehaviour
{
    private bool isTriggerLaunch;
    private bool isPaused;

    public void TriggerLaunchStart()
    {
        LoopWrapper.Instance.TriggerPointcut(GetLocationString(AdsLocation.LAUNCH_START));
    }

    public void TriggerLaunchResume()
    {
        LoopWrapper.Instance.TriggerPointcut(GetLocationString(AdsLocation.LAUNCH_RESUME));
    }

    private string GetLocationString(AdsLocation location)
    {
        // For example, LAUNCH_START becomes launch_start.
        return location.ToString().ToLower();
    }

    void Start()
    {
        isTriggerLaunch = false;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Fires only on an unpause that follows a recorded pause.
        if (!pauseStatus && isPaused)
        {
            TriggerLaunchResume();
        }
        isPaused = pauseStatus;
    }

    void Update()
    {
        if(!isTriggerLaunch && LoopWrapper.Instance.IsCRMInitialized)
        {
            // Set first so the start pointcut fires at most once.
            isTriggerLaunch = true;
            TriggerLaunchStart();
        }
    }
}
