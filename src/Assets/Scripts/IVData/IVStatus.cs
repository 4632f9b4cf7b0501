/*
 * Polls adsChecker each frame and fires one UnityEvent only when its progress changes. DONE raises
 * OnAvailable, START raises OnUnavailable, and any other value raises OnLoading.
 */
using UnityEngine;
using UnityEngine.Events;

public class IVStatus : MonoBehaviour {

	[SerializeField] EnterSectionIV adsChecker;
	/// <summary>
	/// Its inspector value is the starting point, so a first progress that matches it fires
	/// nothing.
	/// </summary>
	[SerializeField] AdsCheckingProgress currentStatus;

	[SerializeField] UnityEvent OnAvailable;
	[SerializeField] UnityEvent OnLoading;
	[SerializeField] UnityEvent OnUnavailable;

	// Update is called once per frame
	void Update () {
		if (currentStatus != adsChecker.GetAdsCheckingProgress()) {
			currentStatus = adsChecker.GetAdsCheckingProgress();

			if (currentStatus == AdsCheckingProgress.DONE) {
				OnAvailable.Invoke();
			} else if (currentStatus == AdsCheckingProgress.START) {
				OnUnavailable.Invoke();
			} else {
				OnLoading.Invoke();
			}
		}
	}
}
