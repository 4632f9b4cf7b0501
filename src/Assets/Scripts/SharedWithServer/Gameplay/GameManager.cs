using System.Collections;
using UnityEngine;

// The game flow: a stage is WAITING (menu, transition screen) -> PASSING -> TRANSITING (camera to the shooter)
// -> SHOOTING -> COMPLETING (goal, until END_STAGE) or OVER (tackled / missed; revive screen, result screen).
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public GameState State;
    // The phase the last failure happened in: a revive restarts the pass phase, with no enemies nor items if it was the shot.
    public GameState reviveState;

    public bool IsInSuperMode;
    public bool isEndStageShowIV;
    public bool isRevived;
    public bool isSkippedRevive;
    public bool isScreenshotTaken;

    [SerializeField]
    private float transitingTime = 1f;   // camera moves to the main player before the shot.
    [SerializeField]
    private ScreenshotCamera screenshotCamera;   // the celebration's picture, shared from the result screen.

    private string screenshotFile;
    private bool isPlaying;
    private bool isPaused;
    private bool isPopUpShowed;

    private void Awake()
    {
        Instance = this;
        State = GameState.WAITING;
        reviveState = GameState.WAITING;
    }

    private void OnEnable()
    {
        GameEvent.BEGIN_STAGE           += OnBeginStage;
        GameEvent.PASS_PHASE_COMPLETE   += OnPassPhaseComplete;
        GameEvent.SHOOT_SUCCESS         += OnShootSuccess;
        GameEvent.PASS_PHASE_FAILED     += OnPassPhaseFailed;
        GameEvent.SHOOT_PHASE_FAILED    += OnShootPhaseFailed;
        GameEvent.SCREENSHOT_WHEN_CELEBRATATION += OnScreenshot;
    }

    private void OnDisable()
    {
        GameEvent.BEGIN_STAGE           -= OnBeginStage;
        GameEvent.PASS_PHASE_COMPLETE   -= OnPassPhaseComplete;
        GameEvent.SHOOT_SUCCESS         -= OnShootSuccess;
        GameEvent.PASS_PHASE_FAILED     -= OnPassPhaseFailed;
        GameEvent.SHOOT_PHASE_FAILED    -= OnShootPhaseFailed;
        GameEvent.SCREENSHOT_WHEN_CELEBRATATION -= OnScreenshot;
    }

    private void OnScreenshot()
    {
        screenshotCamera.TakeScreenshot();
        screenshotFile = screenshotCamera.SaveScreenShotToFile();
        isScreenshotTaken = true;
    }

    // The result screen's share button.
    public void ShareScreenshot()
    {
        GartaNix.LoopWrapper.Instance.NativeShare("", "", "", screenshotFile, "image/jpeg", true, "");
    }

    // A touch passes the ball (the shot's touch is read by the ball's ShotController).
    private void Update()
    {
        if (State == GameState.PASSING && Time.timeScale > 0f && CanTouch() && Input.GetMouseButtonDown(0))
        {
            GameEvent.INPUT_PASS.Raise();
        }
    }

    public bool CanTouch()
    {
        return !isPaused && !isPopUpShowed;
    }

    public void OnPopUpShowed(bool shown)
    {
        isPopUpShowed = shown;
    }

    public void Pause()
    {
        isPaused = true;
        // WaitForSeconds uses scaled time, so a pause also holds the shot transition.
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        RunTime();
        GameEvent.GAME_PAUSE.Raise(false);
    }

    private void RunTime()
    {
        isPaused = false;
        Time.timeScale = 1f;
    }

    // The shops' Play: stage of the save -> transition screen -> BEGIN_STAGE.
    public void OnGameStart()
    {
        isPlaying = true;
        isRevived = false;
        isSkippedRevive = false;
        isEndStageShowIV = false;
        isScreenshotTaken = false;
        reviveState = GameState.WAITING;
        State = GameState.WAITING;
        RunTime();

        GameEvent.NEW_GAME_BEGIN.Raise();
    }

    public void Home()
    {
        // GAME_RESET is raised only while a phase is running; from the menu or the revive/result
        // screen there is nothing to reset.
        if (State != GameState.WAITING && State != GameState.OVER)
        {
            GameEvent.GAME_RESET.Raise();
        }
        // Cancels a pending StartPassPhase or StartShootPhase, so neither can change State after
        // going home.
        StopAllCoroutines();
        isPlaying = false;
        State = GameState.WAITING;
        reviveState = GameState.WAITING;
        RunTime();

        UIEvent.UI_BACK_TO_HOME.Raise();
    }

    // Revive screen: the ad was watched to the end (EnterSectionIV.rewardEvent).
    public void OnRevive()
    {
        isRevived = true;
        RunTime();

        // Order matters: reset the stage, raise the revive, then switch to PASSING before
        // PASS_PHASE_START so the input check in Update already accepts taps.
        GameEvent.GAME_RESET.Raise();
        GameEvent.GAME_REVIVE.Raise();

        State = GameState.PASSING;
        GameEvent.PASS_PHASE_START.Raise();
    }

    // Revive screen: no thanks. The failure again: UIManager now ends the game at once.
    public void OnSkipRevive()
    {
        isSkippedRevive = true;
        // The re-raised failure reaches OnFailed while State is already OVER, so State and
        // reviveState stay as they are.
        if (reviveState == GameState.SHOOTING)
        {
            GameEvent.SHOOT_PHASE_FAILED.Raise();
        }
        else
        {
            GameEvent.PASS_PHASE_FAILED.Raise();
        }
    }

    private void OnBeginStage()
    {
        // BEGIN_STAGE is ignored unless OnGameStart ran and Home has not been called since.
        if (isPlaying)
        {
            StartCoroutine(StartPassPhase());
        }
    }

    // One frame later, so that every BEGIN_STAGE subscriber (the players' spawn) has run.
    private IEnumerator StartPassPhase()
    {
        yield return null;
        // A new stage starts with no recorded failure.
        reviveState = GameState.WAITING;
        State = GameState.PASSING;
        GameEvent.PASS_PHASE_START.Raise();
    }

    private void OnPassPhaseComplete()
    {
        // A completion that arrives outside the pass phase is ignored, e.g. after a failure.
        if (State != GameState.PASSING)
            return;

        State = GameState.TRANSITING;
        StartCoroutine(StartShootPhase());
    }

    private IEnumerator StartShootPhase()
    {
        yield return new WaitForSeconds(transitingTime);
        // A failure or a revive during the wait has changed State; the shot must not start then.
        if (State != GameState.TRANSITING)
            yield break;

        State = GameState.SHOOTING;
        GameEvent.SHOOT_PHASE_START.Raise();
    }

    private void OnShootSuccess()
    {
        if (State != GameState.SHOOTING)
            return;

        State = GameState.COMPLETING;
        GameEvent.SHOOT_PHASE_COMPLETE.Raise();
    }

    private void OnPassPhaseFailed()
    {
        OnFailed(GameState.PASSING);
    }

    private void OnShootPhaseFailed()
    {
        OnFailed(GameState.SHOOTING);
    }

    private void OnFailed(GameState phase)
    {
        // Only the first failure counts; a later one does not overwrite reviveState.
        if (State == GameState.OVER)
            return;

        reviveState = phase;
        State = GameState.OVER;
    }
}
