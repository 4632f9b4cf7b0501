/*
 * Switches the game's menus and popups in response to static game and UI events, and exposes
 * itself through the static Instance set in Awake. Popup setup methods on child components are
 * subscribed in OnEnable and removed in OnDisable. A failed phase either shows the revive menu
 * after a real-time delay or goes straight to the result screen, raising game-over, reset and
 * tracking events. Interstitial callbacks use GameManager's isRevived and isEndStageShowIV flags
 * to decide when END_STAGE is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GartaNix;

public class UIManager : MonoBehaviour {
	public static UIManager Instance;

	[SerializeField]
	private GameObject menuMain, menuAction, menuShop, menuPause, menuResult, menuRevive;
	[SerializeField]
	private GameObject popupQuestion, popupOK, rewardPopup, dailyRewardScreen, adsConfirmPopup, rateGamePopup;
	[SerializeField]
	private GameObject tutorial;
	[SerializeField]
	private GameObject menuTransition;
	[SerializeField]
	private GameObject loadingScreen;
	[SerializeField]
	private GameObject dailyRewardPopup;
	[SerializeField]
	private EnterSectionIV enterSectionIV;
	[SerializeField]
	private UnityEvent showIvEvent;

	[SerializeField]
	private float DelayTimeToShowRevive = 1;

	void Awake () {
		Instance = this;
	}

	void OnEnable () {
		GameEvent.NEW_GAME_BEGIN 		+= OnPassPhaseStart;
		GameEvent.PASS_PHASE_FAILED 	+= OnGameFailed;
		GameEvent.SHOOT_PHASE_FAILED 	+= OnGameFailed;

		GameEvent.GAME_PAUSE 			+= OnGamePause;

		// OnDisable fetches each component again; a delegate for the same method on the same
		// instance compares equal, so removal matches.
		UIEvent.UI_SHOW_QUESTION_POPUP 	+= popupQuestion.GetComponent<PopUpControl>().Setup;
		UIEvent.UI_SHOW_OK_POPUP 		+= popupOK.GetComponent<PopUpControl>().Setup;
		UIEvent.UI_SHOW_REWARD_POPUP 	+= rewardPopup.GetComponent<RewardPopUp>().Setup;
		UIEvent.UI_SHOW_DAILY_REWARD_SCREEN += dailyRewardScreen.GetComponent<DailyRewardPopup>().Setup;
		UIEvent.UI_SHOW_ADS_CONFIRM 	+= adsConfirmPopup.GetComponent<PopUpControl>().Setup;
		UIEvent.UI_SHOW_RATE_GAME 		+= rateGamePopup.GetComponent<PopUpControl>().Setup;
		UIEvent.UI_SHOW_TRANSITION_SCREEN += menuTransition.GetComponent<TransitionScreenController>().ShowTransitionScreen;
		UIEvent.UI_SHOW_CUP_REWARD_POPUP		+= rewardPopup.GetComponent<RewardPopUp>().SetupCup;
		UIEvent.UI_SHOW_WELCOME_POPUP		+= rewardPopup.GetComponent<RewardPopUp>().SetupWelcomeGift;
		UIEvent.UI_SHOW_LOADING += ShowLoading;
        GameEvent.SHOW_REVIVE_ADS += ShowEndStageReviveAds;
	}

    void ShowLoading(bool enable)
    {
		loadingScreen.SetActive(enable);
		// The loading screen counts as a popup for GameManager, so its state is reported through
		// OnPopUpShowed.
		GameManager.Instance.OnPopUpShowed(enable);
    }

	void OnDisable () {
		GameEvent.NEW_GAME_BEGIN 		-= OnPassPhaseStart;
		GameEvent.PASS_PHASE_FAILED 	-= OnGameFailed;
		GameEvent.SHOOT_PHASE_FAILED 	-= OnGameFailed;
		GameEvent.GAME_PAUSE 			-= OnGamePause;

		UIEvent.UI_SHOW_QUESTION_POPUP 	-= popupQuestion.GetComponent<PopUpControl>().Setup;
		UIEvent.UI_SHOW_OK_POPUP 		-= popupOK.GetComponent<PopUpControl>().Setup;
		UIEvent.UI_SHOW_REWARD_POPUP 	-= rewardPopup.GetComponent<RewardPopUp>().Setup;
		UIEvent.UI_SHOW_DAILY_REWARD_SCREEN -= dailyRewardScreen.GetComponent<DailyRewardPopup>().Setup;
		UIEvent.UI_SHOW_ADS_CONFIRM 	-= adsConfirmPopup.GetComponent<PopUpControl>().Setup;
		UIEvent.UI_SHOW_RATE_GAME 		-= rateGamePopup.GetComponent<PopUpControl>().Setup;
		UIEvent.UI_SHOW_TRANSITION_SCREEN -= menuTransition.GetComponent<TransitionScreenController>().ShowTransitionScreen;
		UIEvent.UI_SHOW_CUP_REWARD_POPUP		-= rewardPopup.GetComponent<RewardPopUp>().SetupCup;
		UIEvent.UI_SHOW_WELCOME_POPUP		-= rewardPopup.GetComponent<RewardPopUp>().SetupWelcomeGift;
		UIEvent.UI_SHOW_LOADING -= ShowLoading;
        GameEvent.SHOW_REVIVE_ADS -= ShowEndStageReviveAds;
	}

    void OnGamePause(bool isPause)
    {
        if (isPause)
        {
            menuPause.SetActive(true);
            GameManager.Instance.Pause();
        }
    }

	void OnPassPhaseStart () {
		DisableAllMenu ();
		menuAction.SetActive (true);
		enterSectionIV.Trigger ();
	}

	void OnGameFailed () {
		DisableAllMenu ();
		StartCoroutine (Coroutine_GameFailed ());
	}

	IEnumerator Coroutine_GameFailed ()
	{
		// Revive is offered only when the player has neither revived nor skipped, and the ad check
		// reports DONE. Otherwise the result screen follows.
		if (GameManager.Instance.isRevived || GameManager.Instance.isSkippedRevive || enterSectionIV.GetAdsCheckingProgress() != AdsCheckingProgress.DONE) {
			// A skipped revive goes to the result at once, with no delay.
			if (!GameManager.Instance.isSkippedRevive)
			{
				// This is a real-time wait, so it still runs while time scale is zero.
				yield return new WaitForSecondsRealtime (DelayTimeToShowRevive);
			}
			if (GameManager.Instance.isRevived)
			{
				// Clearing the flag before showing the interstitial stops OnFinishedShowIV from
				// raising END_STAGE after a loss.
				GameManager.Instance.isEndStageShowIV = false;
				showIvEvent.Invoke();
			}

			GameEvent.GAME_OVER.Raise ();
			GameEvent.GAME_RESET.Raise ();

			SingleMissionPlayedTracking.Track(TrackingEvents.TRACKING_RESULT.TRACKING_RESULT_LOSE);

			TrackingGameEvent.TRACKING_VISIT_SCREEN.Raise("ACTION_PHASE", "RESULT");
			menuResult.SetActive (true);
			GameManager.Instance.State = GameState.OVER;
			GameManager.Instance.Resume ();
		} else {
			yield return new WaitForSecondsRealtime (DelayTimeToShowRevive);
			menuRevive.SetActive (true);
			UIEvent.UI_SHOW_REVIVE.Raise ();
		}
	}

	/// <summary>
	/// True while any of the eight popup or loading objects is itself active; its parents' state is
	/// not checked.
	/// </summary>
	public bool IsShowingPopUP () {
		return rateGamePopup.activeSelf || popupOK.activeSelf || popupQuestion.activeSelf || rewardPopup.activeSelf || loadingScreen.activeSelf || adsConfirmPopup.activeSelf || dailyRewardScreen.activeSelf || dailyRewardPopup.activeSelf;
	}

	public bool IsAvatarRequired()
	{
		return menuMain.activeSelf || menuShop.activeSelf;
	}

	/// <summary>
	/// Hides the six menus and leaves the popups, tutorial and transition screen as they are.
	/// </summary>
	void DisableAllMenu () {
		menuMain.SetActive (false);
		menuAction.SetActive (false);
		menuShop.SetActive (false);
		menuPause.SetActive (false);
		menuResult.SetActive (false);
		menuRevive.SetActive (false);
	}

	public void OnBackToHome () {
		menuMain.SetActive (true);
		menuAction.SetActive (false);
	}

    public void ShowEndStageReviveAds()
    {
        // When isRevived is set, the interstitial is shown first and END_STAGE waits for
        // OnFinishedShowIV. isRevived is cleared, so this path runs once.
        if (GameManager.Instance.isRevived)
        {
            showIvEvent.Invoke();
            GameManager.Instance.isRevived = false;
            GameManager.Instance.isEndStageShowIV = true;
        }
        else
        {
            Debug.Log("GameEvent.END_STAGE");
            GameEvent.END_STAGE.Raise();
        }
    }

    /// <summary>
    /// Raises END_STAGE only for an interstitial started by ShowEndStageReviveAds.
    /// </summary>
    public void OnFinishedShowIV()
    {
        if (GameManager.Instance.isEndStageShowIV)
		{
			StartCoroutine(StartEndStage());
		}

    }

	public void OnErrorShowIV()
	{
		if (GameManager.Instance.isEndStageShowIV)
		{
			// On an ad error the game is resumed without raising END_STAGE.
			GameManager.Instance.Resume();
		}
	}

    IEnumerator StartEndStage()
    {
		// This wait uses scaled time. The flag is checked again and cleared before raising, so
		// END_STAGE fires once even if the coroutine is started twice.
		yield return new WaitForSeconds(0.5f);
        if (GameManager.Instance.isEndStageShowIV)
        {
			Debug.Log("GameEvent.END_STAGE");
			GameManager.Instance.isEndStageShowIV = false;
			GameEvent.END_STAGE.Raise();
		}
    }
}
