/*
 * Shows the current loop number, one-based and prefixed with '#', and refreshes it on enable and
 * whenever stage data loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class WonCupText : MonoBehaviour {
	private Text txtWonCupCount;

	void Awake () {
		txtWonCupCount = GetComponent<Text> ();
	}

	void OnEnable () {
		GameEvent.STAGE_DATA_LOADED += UpdateWonCupText;
		UpdateWonCupText ();
	}

	void OnDisable () {
		GameEvent.STAGE_DATA_LOADED -= UpdateWonCupText;
	}

	void UpdateWonCupText () {
		// A CurrentLoopID of 0 shows '#1'.
		txtWonCupCount.text = "#" + (StageManager.Instance.CurrentLoopID + 1);
	}
}
