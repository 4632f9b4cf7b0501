/*
 * Shows the player's coin total and, when it changes, counts the displayed number toward the new
 * value over about timeToAnimate seconds. OnEnable snaps the display and both float values to the
 * inventory total, UpdateCoin sets a target and a per-second speed, and Update steps the float
 * value each frame until it reaches the target. The Gain animator flag is raised when a count-up
 * starts and cleared when the target is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TotalCoinText : MonoBehaviour {
    private Text txtCoin;
    private Animator animator;
    private const string ANIM_GAIN = "Gain";
    [SerializeField]
    private float timeToAnimate = 1f;

    private int lastCoin;

    private float targetCoin;
    private float currentCoin;

    private float speed;

    private WaitForSeconds wfsTempCoinDelay = new WaitForSeconds(0.01f);

    void Awake () {
        txtCoin = GetComponent<Text> ();
        animator = GetComponentInChildren<Animator>();
    }

    void OnEnable () {
        UIEvent.UI_TOTAL_COIN_CHANGE += UpdateCoin;

        // When there is no inventory yet, the text and counters keep their previous values.
        if (InventoryManager.Instance != null) {
            txtCoin.text = InventoryManager.Instance.TotalCoin.ToString ();
            lastCoin            = InventoryManager.Instance.TotalCoin;

            currentCoin         = InventoryManager.Instance.TotalCoin;
            targetCoin          = InventoryManager.Instance.TotalCoin;
        }
	}

	void OnDisable () {
        UIEvent.UI_TOTAL_COIN_CHANGE -= UpdateCoin;
	}

    void UpdateCoin(int value)
    {
        targetCoin              = value;
        // Speed is measured from the value currently shown, so a change mid-count re-times from
        // there: going from 100 to 400 with timeToAnimate 1 gives 300 coins per second.
        speed                   = (targetCoin - currentCoin) / timeToAnimate;
        
        if (speed > 0)
        {
            animator.SetBool(ANIM_GAIN, true);
            // A floor of 1 coin per second, or -1 when counting down, keeps very small changes
            // from creeping; a speed of 0.4 becomes 1.
            speed       = Mathf.Max(1, speed);
        }
        else if (speed < 0)
        {
            speed       = Mathf.Min(-1, speed);
        }
    }

    IEnumerator IncreaseCoinByTime(int currentCoin)
    {
        int tempCoin    = lastCoin;
        int step        = Mathf.Abs(tempCoin - currentCoin) / 10;
        if (Mathf.Abs(tempCoin - currentCoin) <= 200)
        {
            step        = 5;
        }

        if (tempCoin < currentCoin)
        {
            animator.SetBool(ANIM_GAIN, true);
        }

		while (tempCoin != currentCoin) {
            txtCoin.text    = tempCoin.ToString ();
            if (tempCoin < currentCoin)
            {
                tempCoin += step;
            }
            else
            {
                tempCoin -= step;
            }
            yield return wfsTempCoinDelay;
		}

        animator.SetBool(ANIM_GAIN, false);

        lastCoin    = currentCoin;

        txtCoin.text     = currentCoin.ToString();
	}

    void Update()
    {
        if (targetCoin != currentCoin)
        {
            // Unscaled delta time keeps the count moving even when Time.timeScale is 0.
            currentCoin += speed * Time.unscaledDeltaTime;
            if (speed > 0)
            {
                // Clamping makes the last step land exactly on the target; that equality ends the
                // counting and clears Gain below.
                currentCoin     = Mathf.Min(targetCoin, currentCoin);
            }
            else if (speed < 0)
            {
                currentCoin     = Mathf.Max(targetCoin, currentCoin);
            }

            txtCoin.text        = currentCoin.ToString("0");
            if (targetCoin == currentCoin)
            {
                animator.SetBool(ANIM_GAIN, false);
            }
        }
    }
}
