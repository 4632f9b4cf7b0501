/*
 * Drives a slider and a glow image as a progress bar fed by the UI super-progress event. Progress
 * below 1 outside super mode is eased upward in Update. A value of 1 or more, or any update during
 * super mode, snaps the bar full. The super-mode enable and disable events swap the bar sprites,
 * and disable also empties the bar and returns the animator to idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperProgressBar : MonoBehaviour {

    private Slider slider;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private float lerpSpeed = 0.3f;

    [SerializeField]
    private Image bar;
    [SerializeField]
    private Image barGlow;


    [SerializeField]
    private Sprite fillingSprite;
    [SerializeField]
    private Sprite drainSprite;

    private float currentValue, targetValue;
    private float lerpValue;

    private bool isInSuperMode;

    void Awake () {
        slider = GetComponent<Slider> ();
        animator.GetComponent<Animator>();
        UIEvent.UI_SUPER_PROGRESS_CHANGE += UpdateBar;
    }

    void Start () {
        slider.maxValue = 1;
    }

	void OnEnable () {
        GameEvent.SUPER_MODE_ENABLED += OnSuperModeEnable;
        GameEvent.SUPER_MODE_DISABLED += OnSuperModeDisable;

        // Running the disable handler here makes every enable start in the empty, filling state.
        OnSuperModeDisable();
	}

	void OnDisable () {
        GameEvent.SUPER_MODE_ENABLED -= OnSuperModeEnable;
        GameEvent.SUPER_MODE_DISABLED -= OnSuperModeDisable;
	}

	// the bar hears its progress while hidden (the shoot phase, the next stage's start)
	void OnDestroy () {
		UIEvent.UI_SUPER_PROGRESS_CHANGE -= UpdateBar;
	}

	void UpdateBar (float percent) {      
        Debug.Log("Superbar "+ percent);

        targetValue = percent;

        if (percent < 1 && !isInSuperMode) {
            // Reset Lerping
            lerpValue = 0;
            if (currentValue != targetValue)
                animator.Play("Bar_Filling");
        } else {
            lerpValue = 1;
            slider.value = 1;
            barGlow.fillAmount = 1;

            animator.Play("Bar_Full");
        }
    }

    void Update()
    {
        // Only rising values are eased; a lower target is taken at once.
        if (currentValue < targetValue) {
            // lerpValue restarts at 0 on each update, so the ease starts slowly. With lerpSpeed
            // 0.3 it reaches 1 after about 3.3 seconds, and the bar then equals the target.
            lerpValue += Time.deltaTime * lerpSpeed;
            currentValue = Mathf.Lerp(currentValue, targetValue, lerpValue);
        } else {
            currentValue = targetValue;
        }

        slider.value = currentValue;

        barGlow.fillAmount = currentValue;
    }

    void OnSuperModeEnable()
    {
        bar.sprite          = drainSprite;
        barGlow.sprite       = drainSprite;
        isInSuperMode       = true;
    }

    void OnSuperModeDisable()
    {
        bar.sprite          = fillingSprite;
        barGlow.sprite       = fillingSprite;
        isInSuperMode       = false;

        slider.value        = 0;
        barGlow.fillAmount = 0;

        lerpValue = 0;
        animator.Play("Bar_Idle");
    }
}
