using UnityEngine;
using UnityEngine.UI;

public class WonCupText : MonoBehaviour {
	private Text txtWonCoupCount;

	void Awake () {
		txtWonCoupCount = GetComponent<Text> ();
	}

	void OnEnable () {
		GameEvent.STAGE_DATA_LOADED += UpdateWonCupText;
		UpdateWonCupText ();
	}

	void OnDisable () {
		GameEvent.STAGE_DATA_LOADED -= UpdateWonCupText;
	}

	void UpdateWonCupText () {
		txtWonCoupCount.text = "#" + (StageManager.Instance.CurrentLoopID + 1);
	}
}
