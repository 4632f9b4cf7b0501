/*
 * When enabled, waits until LoopWrapper's CRM is initialized and then one more second of real time
 * before triggering a pointcut named after the serialized ads location. Disabling hides all ads
 * and stops a pending trigger from firing.
 */
using UnityEngine;
using System.Collections;
using GartaNix;

public class EnterSectionTrigger : MonoBehaviour {

    [SerializeField] private AdsLocation adsLocation;
    private bool isEnabled = false;

    private string GetLocationString(AdsLocation location)
    {
        // For example, an enum member Menu becomes "menu".
        return location.ToString().ToLower();
    }

    // Use this for initialization
    void OnEnable () {
        isEnabled = true;
        StartCoroutine(TriggerPointcut(1f));
    }

    IEnumerator TriggerPointcut(float delay = 0f)
    {
        // Polls once per frame and gives up if the component is disabled while waiting.
        while (!Singleton<LoopWrapper>.Instance.IsCRMInitialized)
        {
            if (!isEnabled)
            {
                yield break;
            }
            yield return null;
        }
        // Realtime wait, so a zero Time.timeScale does not stall it.
        yield return new WaitForSecondsRealtime(delay);
        // Checked again because the component may be disabled during the delay.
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
        var loopWrapper = Singleton<LoopWrapper>.Instance;
        loopWrapper.HideAllAds();
    }
}
