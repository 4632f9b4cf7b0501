/*
 * Counts calls to OnExit and triggers the interstitial pointcut for its AdsLocation on every
 * timesToTrigger-th call. It also shows a loading overlay while the ad for that location is shown.
 * Start registers three LoopWrapper callbacks; each compares the reported location with this
 * component's lower-cased enum name and ignores all other locations.
 */
using UnityEngine;
using GartaNix;

public class ExitSectionTrigger : MonoBehaviour {
    [SerializeField] private AdsLocation adsLocation;

    private int exitCount = 0;
    [SerializeField] private int timesToTrigger = 2;

    void Start()
    {
        var loopWrapper = Singleton<LoopWrapper>.Instance;
        loopWrapper.RegisterShowAdInterstitialCallback(OnShowAdInterstitial);
        loopWrapper.RegisterOnAdInterstitialErrorCallback(OnAdInterstitialError);
        loopWrapper.RegisterOnAdInterstitialFinishedCallback(OnAdInterstitialFinished);
    }

    string GetLocationString(AdsLocation location)
    {
        return location.ToString().ToLower();
    }

    void TriggerPointcut()
    {
        var loopWrapper = Singleton<LoopWrapper>.Instance;
        // When CRM is not initialized the trigger is skipped, and since the count has already been
        // reset, that exit does not carry over.
        if (loopWrapper.IsCRMInitialized)
        {
            string location = GetLocationString(adsLocation);
            loopWrapper.TriggerPointcut(location);
        }
    }

    public void OnExit()
    {
        exitCount++;

        // For EXIT_SECTION_REVIVE a positive GameSetting value replaces the inspector count and is
        // read again on each exit; with a value of 3, the ad triggers on the 3rd, 6th and later
        // multiples.
        if (adsLocation == AdsLocation.EXIT_SECTION_REVIVE && GameSetting.Instance.Exit_Result_Menu_Trigger_Times > 0)
        {
            timesToTrigger = GameSetting.Instance.Exit_Result_Menu_Trigger_Times;
        }

        if (exitCount >= timesToTrigger)
        {
            // The count resets before the trigger, so it starts again whether or not the trigger
            // runs.
            exitCount = 0;
            TriggerPointcut();
        }
    }

    private void OnShowAdInterstitial(string location)
    {
        if (location.CompareTo(GetLocationString(adsLocation)) == 0)
        {
            (UIEvent.UI_SHOW_LOADING).Raise(true);
            // A job scheduled with a delay of 5 also lowers the overlay, so it goes away even if
            // neither the finish nor the error callback arrives.
            JobScheduler.AddJobs(() =>
            {
                (UIEvent.UI_SHOW_LOADING).Raise(false);
            }, 5f);
        }
    }

    private void OnAdInterstitialError(string location)
    {
        if (location.CompareTo(GetLocationString(adsLocation)) == 0)
        {
            (UIEvent.UI_SHOW_LOADING).Raise(false);
        }
    }

    private void OnAdInterstitialFinished(string location)
    {
        if (location.CompareTo(GetLocationString(adsLocation)) == 0)
        {
            (UIEvent.UI_SHOW_LOADING).Raise(false);
        }
    }
}
