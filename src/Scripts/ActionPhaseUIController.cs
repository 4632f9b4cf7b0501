/*
 * Drives the in-play HUD. A pass phase shows the super progress bar and the pause button, and the
 * shooting events hide them again. Each stage start swaps the enemy flag, and the mission and
 * mission-complete banners are shown on timed coroutines. OnEnable and OnDisable add and remove
 * the same handlers in matching pairs, including the full-screen ad callbacks. Whether the pause
 * button is visible also decides whether the app being paused by the system raises a game-pause
 * event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GartaNix;

public class ActionPhaseUIController : MonoBehaviour
{

    [SerializeField]
    private GameObject SuperProgressBar;

    [SerializeField]
    private GameObject SuperModeScreen;

    [SerializeField]
    private Image enemyFlag;

    [SerializeField]
    private GameObject PauseButton;

    [SerializeField]
    private GameObject missionBanner;

    [SerializeField]
    private GameObject completeBanner;

    void OnEnable()
    {
        GameEvent.PASS_PHASE_START += EnablePassingPhaseUI;
        GameEvent.SHOOT_PHASE_START += DisablePassingPhaseUI;
        GameEvent.SHOOT_BEGIN += DisablePauseButton;
        GameEvent.BEGIN_STAGE += UpdateEnemyFlag;
        GameEvent.MISSION_COMPLETE += OnMissionComplete;
        TUTORIAL_EVENT.TUTORIAL_SHOW += OnTutorialShow;

        LoopWrapper.Instance.RegisterFullScreenAdOnScreenCallback(OnFullscreenAdOnScreen);
        LoopWrapper.Instance.RegisterFullScreenAdFinishCallback(OnFullScreenAdHide);

        // Stops any hide timer left from an earlier activation so it cannot hide the freshly shown
        // banner early.
        StopAllCoroutines();
        StartCoroutine(ShowMission());
    }

    void OnTutorialShow(TutorialManager.TUTORIAL_STEPS step)
    {
        missionBanner.SetActive(false);
        completeBanner.SetActive(false);
    }

    IEnumerator ShowMission()
    {
        missionBanner.SetActive(false);
        completeBanner.SetActive(false);
        // Both banners are hidden first, then the rest waits one frame before the play-time event
        // is raised and the mission banner is shown.
        yield return null;
        // Each enable counts as one play: MissionMgr adds 1 to M_PLAY_TIME on this event.
        GameEvent.PLAY_TIME_UPDATE.Raise();
        missionBanner.SetActive(true);
        yield return HideMission(missionBanner);
    }

    IEnumerator HideMission(GameObject banner)
    {
        // WaitForSeconds runs on scaled time, and the banner stays up for missionAPCooldown
        // seconds.
        yield return new WaitForSeconds(GameSetting.Instance.missionAPCooldown);
        banner.SetActive(false);
    }

    void OnMissionComplete(MissionRow mission)
    {
        completeBanner.SetActive(true);
        // Cancels a pending ShowMission or HideMission, so both banners restart one shared
        // cooldown and disappear together.
        StopAllCoroutines();
        StartCoroutine(HideMission(missionBanner));
        StartCoroutine(HideMission(completeBanner));
    }

    void OnApplicationPause(bool isPause)
    {
        // No pause is raised while the end-stage ad is showing or while the pause button is
        // hidden, which is between SHOOT_BEGIN and the next pass phase.
        if (GameManager.Instance.isEndStageShowIV || !PauseButton.activeSelf)
            return;

        GameEvent.GAME_PAUSE.Raise(isPause);
    }

    void OnDisable()
    {
        GameEvent.PASS_PHASE_START -= EnablePassingPhaseUI;
        GameEvent.SHOOT_PHASE_START -= DisablePassingPhaseUI;
        GameEvent.SHOOT_BEGIN -= DisablePauseButton;
        GameEvent.BEGIN_STAGE -= UpdateEnemyFlag;
        GameEvent.MISSION_COMPLETE -= OnMissionComplete;
        TUTORIAL_EVENT.TUTORIAL_SHOW -= OnTutorialShow;

        LoopWrapper.Instance.UnRegisterFullScreenAdOnScreenCallback(OnFullscreenAdOnScreen);
        LoopWrapper.Instance.UnRegisterFullScreenAdFinishCallback(OnFullScreenAdHide);
    }

    void OnFullscreenAdOnScreen()
    {
        // Gameplay is paused directly as soon as the ad covers the screen.
        GameManager.Instance.Pause();
    }

    void OnFullScreenAdHide(bool is3rdPartyAd)
    {
        if (GameManager.Instance.isEndStageShowIV)
            return;

        // After an ad the game is left in the paused state rather than resumed, except during the
        // end-stage ad.
        GameEvent.GAME_PAUSE.Raise(true);
    }

    void DisablePassingPhaseUI()
    {
        SuperProgressBar.SetActive(false);
    }

    void EnablePassingPhaseUI()
    {
        SuperProgressBar.SetActive(true);
        // Restores the pause button that SHOOT_BEGIN hid during the previous shot.
        EnablePauseButton();
    }

    void UpdateEnemyFlag()
    {
        var enemyCountries = InventoryManager.Instance.GetEnemyCountries();
        // The enemy list is indexed by the current stage ID, so the list needs at least one entry
        // per stage.
        var enemyKitId = enemyCountries[StageManager.Instance.CurrentStageID];
        enemyFlag.sprite = DataManager.Instance.GetKitData(enemyKitId).kitIcon;
    }

    void DisablePauseButton()
    {
        PauseButton.SetActive(false);
    }
    void EnablePauseButton()
    {
        PauseButton.SetActive(true);
    }
}
