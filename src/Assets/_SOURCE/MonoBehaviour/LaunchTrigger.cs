/*
 * Triggers the LAUNCH_START interstitial pointcut once, on the first Update after the component is
 * enabled in which CRM is initialized. Awake disables the component and subscribes to
 * END_NEW_VERSION_POPUP, which re-enables it. Because of that, Start (where the LoopWrapper
 * callbacks are registered) and Update wait for that event. The callbacks raise or lower the
 * loading overlay only for the launch location.
 */
using UnityEngine;
using GartaNix;

public class LaunchTrigger : MonoBehaviour {

    bool isTriggerLaunch = false;
    bool isEnabled = false;

    private void Awake()
    {
        // Disabled here so neither Start nor Update runs until Enable is called from the event.
        enabled = false;
        GameEvent.END_NEW_VERSION_POPUP += Enable;
    }

	// Use this for initialization
	void Start () {
        isTriggerLaunch = false;

        var loopWrapper = Singleton<LoopWrapper>.Instance;
        loopWrapper.RegisterShowAdInterstitialCallback(OnShowAdInterstitial);
        loopWrapper.RegisterOnAdInterstitialErrorCallback(OnAdInterstitialError);
        loopWrapper.RegisterOnAdInterstitialFinishedCallback(OnAdInterstitialFinished);
    }
	
	// Update is called once per frame
	void Update () {
        if (!isTriggerLaunch)
        {
            var loopWrapper = Singleton<LoopWrapper>.Instance;
            if (loopWrapper.IsCRMInitialized)
            {
                // The flag is set before calling Trigger, so later frames never trigger again.
                isTriggerLaunch = true;
                Trigger();
            }
        }
	}

    void Enable()
    {
        enabled = true;
    }

    /// <summary>
    /// Public, so callers can trigger the launch pointcut directly without the once-only flag or
    /// the CRM check.
    /// </summary>
    public void Trigger()
    {
        string location = GetLocationString(AdsLocation.LAUNCH_START);
        var loopWrapper = Singleton<LoopWrapper>.Instance;
        loopWrapper.TriggerPointcut(location);
    }

    string GetLocationString(AdsLocation location)
    {
        return location.ToString().ToLower();
    }

    private void OnShowAdInterstitial(string location)
    {
        if (location.CompareTo(GetLocationString(AdsLocation.LAUNCH_START)) == 0)
        {
            (UIEvent.UI_SHOW_LOADING).Raise(true);
            // A job scheduled with a delay of 5 also lowers the overlay in case no finish or error
            // callback arrives.
            JobScheduler.AddJobs(() =>
            {
                (UIEvent.UI_SHOW_LOADING).Raise(false);
            }, 5f);
        }
    }

    private void OnAdInterstitialError(string location)
    {
        if (location.CompareTo(GetLocationString(AdsLocation.LAUNCH_START)) == 0)
        {
            (UIEvent.UI_SHOW_LOADING).Raise(false);
        }
    }

    private void OnAdInterstitialFinished(string location)
    {
        if (location.CompareTo(GetLocationString(AdsLocation.LAUNCH_START)) == 0)
        {
            (UIEvent.UI_SHOW_LOADING).Raise(false);
        }
    }
}
