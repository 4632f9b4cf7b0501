/*
 * Mirrors pass-progress events onto a slider whose range is 0 to 1, so the incoming percent is a
 * fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassProgressBar : MonoBehaviour {
    private Slider slider;

    void Awake () {
        slider = GetComponent<Slider> ();
        slider.maxValue = 1;
        UIEvent.UI_PASS_PROGRESS_CHANGE += UpdateBar;
    }

    void UpdateBar(float percent) {
        slider.value = percent;
    }
}
