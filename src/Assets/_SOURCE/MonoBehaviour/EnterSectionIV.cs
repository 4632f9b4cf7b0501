/*
 * Drives one interstitial ("IV") ad placement and reports its state through inspector-wired
 * UnityEvents. The placement is named by the AdsLocation enum value in lower case. Trigger, or
 * OnEnable when isTriggerOnEnabled is set, starts a coroutine that waits for CRM initialization
 * and a delay before asking LoopWrapper to trigger the pointcut. Update polls availability every
 * frame and raises enableEvent once when an ad can be shown. ShowIV pauses the game, raises the
 * loading overlay and sends a request whose callbacks hide the button, restart the check,
 * optionally trigger again, resume the game and raise the result events. Clearing isEnabled in
 * OnDisable cancels any pending coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using GartaNix;

public class EnterSectionIV : MonoBehaviour {

    [SerializeField] private AdsLocation adsLocation;
    [SerializeField] private float delayTime = 0.5f;

    [SerializeField] private bool isTriggerOnEnabled = false;
    [SerializeField] private bool isTriggerAfterFinished = false;
    [SerializeField] private UnityEvent enableEvent;
    [SerializeField] private UnityEvent disableEvent;
    [SerializeField] private UnityEvent rewardEvent;
    [SerializeField] private UnityEvent finishedEvent;
    [SerializeField] private UnityEvent errorEvent;

    private bool isEnabled = false;
    private bool isButtonEnabled = false;
    /// <summary>
    /// Set through SetDisableButton; while true, Update never raises enableEvent, even when an ad
    /// is available.
    /// </summary>
    private bool isDisableButton = false;
    /// <summary>
    /// Set when the reward callback reports success, so the finish and error callbacks of that show
    /// leave the game paused.
    /// </summary>
    private bool isRewarding = false;
    /// <summary>
    /// True from the moment ShowIV raises the loading overlay until the first callback lowers it,
    /// so the overlay is lowered only once.
    /// </summary>
    private bool isLoadingShow = false;

    private AdsCheckingProgress adsCheckingProgress;
    public AdsCheckingProgress GetAdsCheckingProgress()
    {
        return adsCheckingProgress;
    }

    /// <summary>
    /// Advances at most one step per call, each step waiting on its own LoopWrapper condition:
    /// START, ONLINE, GAIAINIT, HESTIAINIT, CRMINIT, ADSAVAILABLE, DONE. NONE, set by OnDisable,
    /// falls to default, and DONE returns early, so neither one advances.
    /// </summary>
    private void UpdateAdsCheckingProgress()
    {
        if (adsCheckingProgress == AdsCheckingProgress.DONE)
            return;

        switch (adsCheckingProgress)
        {
            case AdsCheckingProgress.START:
                if (Singleton<LoopWrapper>.Instance.IsOnline)
                {
                    adsCheckingProgress = AdsCheckingProgress.ONLINE;
                }
                break;
            case AdsCheckingProgress.ONLINE:
                if (Singleton<LoopWrapper>.Instance.IsGaiaInit())
                {
                    adsCheckingProgress = AdsCheckingProgress.GAIAINIT;
                }
                break;
            case AdsCheckingProgress.GAIAINIT:
                if (Singleton<LoopWrapper>.Instance.IsHestiaInit())
                {
                    adsCheckingProgress = AdsCheckingProgress.HESTIAINIT;
                }
                break;
            case AdsCheckingProgress.HESTIAINIT:
                if (Singleton<LoopWrapper>.Instance.IsCRMInitialized)
                {
                    adsCheckingProgress = AdsCheckingProgress.CRMINIT;
                }
                break;
            case AdsCheckingProgress.CRMINIT:
                // In this step availability is queried only on every tenth frame.
                if (Time.frameCount % 10 == 0 && Singleton<LoopWrapper>.Instance.IsIVAdsAvailable(GetLocationString(adsLocation)))
                {
                    adsCheckingProgress = AdsCheckingProgress.ADSAVAILABLE;
                }
                break;
            case AdsCheckingProgress.ADSAVAILABLE:
                // ADSAVAILABLE lasts for a single call and then becomes DONE.
                adsCheckingProgress = AdsCheckingProgress.DONE;
                break;
            default:
                break;
        }
    }

    private string GetLocationString(AdsLocation location)
    {
        // Example: AdsLocation.LAUNCH_START becomes "launch_start".
        return location.ToString().ToLower();
    }

    // Use this for initialization
    void OnEnable () {
        if (isTriggerOnEnabled)
        {
            Debug.Log("EnterSectionIV OnEnable");
            // Hides the button before restarting the check, so a button left over from an earlier
            // enable is not shown.
            isButtonEnabled = false;
            disableEvent.Invoke();
            isEnabled = true;
            adsCheckingProgress = AdsCheckingProgress.START;
            // Coroutines cannot start on an inactive object, so the start is guarded by this
            // check.
            if (gameObject.activeSelf)
            {
                StartCoroutine(TriggerPointcut(delayTime));
            }
        }
    }

    public void Trigger()
    {
        isEnabled = true;
        adsCheckingProgress = AdsCheckingProgress.START;
        if (gameObject.activeSelf)
        {
            StartCoroutine(TriggerPointcut(delayTime));
        }
    }

    /// <summary>
    /// Waits one frame at a time until CRM is initialized, then waits the delay in real time, so a
    /// paused timescale does not stall it. isEnabled is checked after each wait so that disabling
    /// the component cancels the trigger.
    /// </summary>
    IEnumerator TriggerPointcut(float delay = 0f)
    {
        while (!Singleton<LoopWrapper>.Instance.IsCRMInitialized)
        {
            if (!isEnabled)
            {
                yield break;
            }
            yield return null;
        }
        yield return new WaitForSecondsRealtime(delay);
        if (!isEnabled)
        {
            yield break;
        }
        var loopWrapper = Singleton<LoopWrapper>.Instance;
        string location = GetLocationString(adsLocation);
        loopWrapper.TriggerPointcut(location);
    }

    private void OnDisable()
    {
        isEnabled = false;
        // NONE stops the progress chain until Trigger or OnEnable sets START again.
        adsCheckingProgress = AdsCheckingProgress.NONE;
        // Only components that do not trigger on enable raise disableEvent here, and only if the
        // button was shown.
        if (!isTriggerOnEnabled)
        {
            if (isButtonEnabled)
            {
                isButtonEnabled = false;
                disableEvent.Invoke();
            }
        }
    }

    void Update()
    {
        var loopWrapper = Singleton<LoopWrapper>.Instance;
        string location = GetLocationString(adsLocation);
        if (loopWrapper.IsIVAdsAvailable(location))
        {
            // Fires only on the first frame the ad is available while the button is hidden and not
            // blocked; it also jumps the progress straight to DONE.
            if (!isButtonEnabled && !isDisableButton)
            {
                isButtonEnabled = true;
                adsCheckingProgress = AdsCheckingProgress.DONE;
                enableEvent.Invoke();
            }
        }

        UpdateAdsCheckingProgress();
    }

    public void ShowIV()
    {
        // The game is paused before the request is sent; the callbacks below decide whether to
        // resume it.
        GameManager.Instance.Pause();
        isRewarding = false;
        LoopWrapper.AdsIvPointcutRequest request = new LoopWrapper.AdsIvPointcutRequest(GetLocationString(adsLocation), false);
        request.onIncentivizedAdReward = (bool success, string rewardName, int amount, string location) =>
        {
            Debug.Log("onIncentivizedAdReward res = " + success);
            if (success)
            {
                isRewarding = true;
                // A successful reward lowers the loading overlay before rewardEvent listeners run.
                if (isLoadingShow)
                {
                    (UIEvent.UI_SHOW_LOADING).Raise(false);
                    isLoadingShow = false;
                }
                rewardEvent.Invoke();
            }
        };

        request.onAdFinished = (bool shouldIgnoreReward) =>
        {
            Debug.Log("CDA onAdFinished");
            disableEvent.Invoke();
            isButtonEnabled = false;
            // Hides the button and restarts the check; when isTriggerAfterFinished is set, the
            // pointcut is triggered again after 0.5 so the next ad gets prepared.
            adsCheckingProgress = AdsCheckingProgress.START;
            if (isTriggerAfterFinished && gameObject.activeSelf)
            {
                StartCoroutine(TriggerPointcut(0.5f));
            }

            // Resumes only when no reward was granted during this show.
            if (!isRewarding)
            {
                GameManager.Instance.Resume();
            }

            if (isLoadingShow)
            {
                (UIEvent.UI_SHOW_LOADING).Raise(false);
                isLoadingShow = false;
            }

            finishedEvent.Invoke();
        };

        // Does the same cleanup as onAdFinished, then raises errorEvent followed by finishedEvent,
        // so finishedEvent listeners run on both outcomes.
        request.onAdError = () =>
        {
            Debug.Log("CDA onAdError");
            disableEvent.Invoke();
            isButtonEnabled = false;
            adsCheckingProgress = AdsCheckingProgress.START;
            if (isTriggerAfterFinished && gameObject.activeSelf)
            {
                StartCoroutine(TriggerPointcut(0.5f));
            }

            if (!isRewarding)
            {
                GameManager.Instance.Resume();
            }

            if (isLoadingShow)
            {
                (UIEvent.UI_SHOW_LOADING).Raise(false);
                isLoadingShow = false;
            }

            errorEvent.Invoke();
            finishedEvent.Invoke();
        };
        // The flag is set before the request is sent, so any callback, however soon it fires,
        // finds it set and lowers the overlay.
        isLoadingShow = true;
        (UIEvent.UI_SHOW_LOADING).Raise(true);
        Singleton<LoopWrapper>.Instance.TriggerIVPointcut(request);
    }

    public void SetDisableButton(bool value)
    {
        isDisableButton = value;
    }
}
