/*
 * Plays a pop animation on its text whenever the score changes, listening to the event only while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTextVFX : MonoBehaviour {
    private Animator animator;
    private Text text;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        text = GetComponent<Text>();
    }

    void OnEnable () {
		UIEvent.UI_SCORE_CHANGE += OnScoreIncrease;
	}

	void OnDisable () {
		UIEvent.UI_SCORE_CHANGE -= OnScoreIncrease;
	}

	void OnScoreIncrease (int score) {
		// The shown text is always +1, whatever score value the event carries.
		text.text = "+1";
		animator.Play ("ScoreIncrease");
	}
}
