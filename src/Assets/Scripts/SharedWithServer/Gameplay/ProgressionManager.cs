/*
 * Tracks score, pass count and super points for the current game, driven by game events and
 * reported to the UI as 0..1 fractions. Passes count toward the stage's limit and raise
 * PASS_PHASE_COMPLETE once the limit is reached while MAIN is at the front of PlayerManager's
 * Allies queue. Collected items fill a super bar; when it is full, a timed super mode starts and
 * runs down only while passing. Stage settings arrive through STAGE_CHANGE. After the shooting
 * phase completes, Update counts down and then raises SHOW_REVIVE_ADS. Score gathered during a
 * stage is added a second time on SHOOT_SUCCESS.
 */
using UnityEngine;
using GartaNix;

public class ProgressionManager : MonoBehaviour
{
    public static ProgressionManager Instance;

    [SerializeField]
    private float               waitingTimeToNextStage = 4f;    // wait 4s to show Revive ADS.

    private float               waitingTimer;

    /// <summary>
    /// These are defaults until the first STAGE_CHANGE, when LoadSetting replaces all three from
    /// StageData. superPointThreshold is the divisor of every super-bar fraction.
    /// </summary>
    private int                 passThreshold = 10;
    private int                 superPointThreshold = 4;
    private int                 itemSuperPoint = 1;
    // The progression.
    public int                  CurrentScore;
    public int                  CurrentPassCount;
    public int                  CurrentSuperPoint;
    /// <summary>
    /// Score earned since the last BEGIN_STAGE. DoubleScoreOfCurrentStage adds it to CurrentScore a
    /// second time.
    /// </summary>
    private int                 scoreOfCurrentStage;

    private bool                isCountdownToNextStage;

    /// <summary>
    /// Length of super mode in seconds. superModeTime counts down from it, and their ratio is what
    /// the bar shows while super mode runs.
    /// </summary>
    private float               superModeDuration;
    private float               superModeTime;

    /// <summary>
    /// StageManager sets this when a loop is finished, and the next NEW_GAME_BEGIN uses it up
    /// instead of zeroing the score.
    /// </summary>
    public bool                 HaveJustGetCup;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// CheckSuperModeDuration adds to the duration assigned here, so it has to run after that
    /// assignment or the bonus would be overwritten. CheckExtraBottle then replaces the zero given
    /// to the super points.
    /// </summary>
    private void LoadSetting(StageData stageData)
    {
        // Passes.
        passThreshold = stageData.PassesLimit;

        // Super mode.
        superPointThreshold = stageData.SuperPointThreshold;
        itemSuperPoint = stageData.ItemSuperPoint;
        superModeDuration = stageData.SuperModeDuration;

        // Reset progress.
        CurrentPassCount = 0;
        CurrentSuperPoint = 0;

        // Extra bottle skill: increase super point of the first item.
        CheckExtraBottle();

        // Extra super mode skill: increase super mode duration.
        CheckSuperModeDuration();

        // Refresh.
        Refresh();
    }

    private void OnEnable()
    {
        // Event subscription
        GameEvent.NEW_GAME_BEGIN        += ResetCurrentScore;

        GameEvent.BEGIN_STAGE           += ResetScoreOfCurrentStage;

        GameEvent.PASS_FINISH           += CountUpPass;
        GameEvent.ITEM_COLLECTED        += CountUpSuperPoint;

        GameEvent.SHOOT_SUCCESS         += DoubleScoreOfCurrentStage;

        GameEvent.SHOOT_PHASE_COMPLETE  += OnShootingphaseComplete;

        GameEvent.PASS_PHASE_COMPLETE   += StopSuperModeTime;

        GameEvent.STAGE_CHANGE          += LoadSetting;

        // UI Event subscription
        UIEvent.UI_SHOW_REVIVE          += Refresh;

        // This second BEGIN_STAGE handler redraws the super bar from the current points, for
        // example 1/4 = 0.25 with an extra-bottle skill and a threshold of 4.
        GameEvent.BEGIN_STAGE           += RaiseSuperProgress;
    }

    private void OnDisable()
    {
        // Event unsubscription
        GameEvent.NEW_GAME_BEGIN        -= ResetCurrentScore;

        GameEvent.BEGIN_STAGE           -= ResetScoreOfCurrentStage;

        GameEvent.PASS_FINISH           -= CountUpPass;
        GameEvent.ITEM_COLLECTED        -= CountUpSuperPoint;

        GameEvent.SHOOT_SUCCESS         -= DoubleScoreOfCurrentStage;

        GameEvent.SHOOT_PHASE_COMPLETE  -= OnShootingphaseComplete;

        GameEvent.PASS_PHASE_COMPLETE   -= StopSuperModeTime;

        GameEvent.STAGE_CHANGE          -= LoadSetting;

        // UI Event unsubscription
        UIEvent.UI_SHOW_REVIVE          -= Refresh;

        GameEvent.BEGIN_STAGE           -= RaiseSuperProgress;
    }

    private void StopSuperModeTime()
    {
        this.superModeTime = 0;
        this.UpdateSuperModeTime();
    }

    private void RaiseSuperProgress()
    {
        UIEvent.UI_SUPER_PROGRESS_CHANGE.Raise((float)this.CurrentSuperPoint / (float)this.superPointThreshold);
    }

    private void Refresh()
    {
        UIEvent.UI_SUPER_PROGRESS_CHANGE.Raise((float)this.CurrentSuperPoint / (float)this.superPointThreshold);
        UIEvent.UI_PASS_PROGRESS_CHANGE.Raise((float)this.CurrentPassCount / (float)this.passThreshold);
        UIEvent.UI_SCORE_CHANGE.Raise(this.CurrentScore);
    }

    private void Update()
    {
        // After the shooting phase completes, this waits waitingTimeToNextStage seconds of frame
        // time, raises SHOW_REVIVE_ADS once, refreshes the UI and resets the timer.
        if (this.isCountdownToNextStage)
        {
            this.waitingTimer += Time.deltaTime;
            if (this.waitingTimer >= this.waitingTimeToNextStage)
            {
                Debug.Log("GameEvent.SHOW_REVIVE_ADS");
                GameEvent.SHOW_REVIVE_ADS.Raise();

                this.Refresh();

                this.isCountdownToNextStage = false;
                this.waitingTimer = 0;
            }
        }

        // Super mode time goes down only in the PASSING state, but the bar is redrawn every frame
        // while time remains. For example, a 5 s duration ends after 5 s of passing, however long
        // other states last.
        if (this.superModeTime > 0)
        {
            if (GameManager.Instance.State == GameState.PASSING)
            {
                this.superModeTime -= Time.deltaTime;
            }
            this.UpdateSuperModeTime();
        }
    }

    private void ResetCurrentScore()
    {
        // Invalidate the score.
        if (HaveJustGetCup)
        {
            // The flag skips exactly one reset, so the score from a finished loop carries into the
            // next game.
            HaveJustGetCup = false;
            return;
        }

        CurrentScore = 0;
        UIEvent.UI_SCORE_CHANGE.Raise(CurrentScore);
    }

    private void ResetScoreOfCurrentStage()
    {
        scoreOfCurrentStage = 0;
    }

    /// <summary>
    /// Sets the starting super points to 1 for either extra-bottle skill and 0 otherwise, then
    /// redraws the bar.
    /// </summary>
    private void CheckExtraBottle()
    {
        // Extra Bottle x1.
        if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_BOTTLE_1 || PlayerManager.Instance.Skill == PlayerSkill.EXTRA_BOTTLE_2)
        {
            this.CurrentSuperPoint = 1;
        }
        else
        {
            this.CurrentSuperPoint = 0;
        }

        UIEvent.UI_SUPER_PROGRESS_CHANGE.Raise((float)this.CurrentSuperPoint / (float)this.superPointThreshold);
    }

    /// <summary>
    /// Adds at most one level's bonus. Each call adds again, so it relies on LoadSetting having
    /// just reloaded the base duration.
    /// </summary>
    public void CheckSuperModeDuration()
    {
        // Extra Super Duration - Level 1.
        if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_SUPER_DURATION_1)
        {
            this.superModeDuration += GameSetting.Instance.ExtraSuperDuration_Lvl_1;
            return;
        }

        // Extra Super Duration - Level 2.   
        if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_SUPER_DURATION_2)
        {
            this.superModeDuration += GameSetting.Instance.ExtraSuperDuration_Lvl_2;
        }
    }

    /// <summary>
    /// Adds to both the running score and this stage's tally, so points given here are the ones a
    /// successful shot adds again. The total is copied into tracking data.
    /// </summary>
    public void AdjustScore(int amount)
    {
        this.CurrentScore += amount;
        this.scoreOfCurrentStage += amount;

        // Update UI.
        UIEvent.UI_SCORE_CHANGE.Raise(CurrentScore);
        Singleton<TrackingData>.Instance.score = CurrentScore;
    }

    /// <summary>
    /// Adds the stage tally once more; for example, a total of 30 with 12 from this stage becomes
    /// 42. The tally is cleared only on BEGIN_STAGE.
    /// </summary>
    private void DoubleScoreOfCurrentStage()
    {
        this.CurrentScore += this.scoreOfCurrentStage;

        // Update UI.
        UIEvent.UI_DOUBLE_SCORE_OF_CURRENT_STAGE.Raise(this.CurrentScore);
        Singleton<TrackingData>.Instance.score = CurrentScore;
    }

    private void CountUpPass()
    {
        // Increase passing count
        ++this.CurrentPassCount;
        UIEvent.UI_PASS_PROGRESS_CHANGE.Raise((float)this.CurrentPassCount / (float)this.passThreshold);

        // Move to shooting phase.
        if (this.CurrentPassCount >= this.passThreshold && PlayerManager.Instance.Allies.Peek() == OnFieldAllies.MAIN)
        {
            // Reached only when the count is at or past the limit and MAIN is at the front of
            // Allies; Peek throws on an empty queue. The count keeps rising until LoadSetting
            // resets it.
            GameEvent.PASS_PHASE_COMPLETE.Raise();

        }
    }

    private void CountUpSuperPoint()
    {
        this.CurrentSuperPoint += this.itemSuperPoint;

        // The clamp keeps the points within 0..threshold. With a threshold of 4, 3 points and an
        // item worth 2, the result is 4, not 5.
        this.CurrentSuperPoint = Mathf.Clamp(this.CurrentSuperPoint, 0, this.superPointThreshold);
        UIEvent.UI_SUPER_PROGRESS_CHANGE.Raise((float)this.CurrentSuperPoint / (float)this.superPointThreshold);

        // Super mode triggered!
        if (this.CurrentSuperPoint >= this.superPointThreshold)
        {
            // Extra Bottle - Level 2.
            if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_BOTTLE_2)
            {
                // Extra Bottle level 2 leaves one point in the bar after triggering, so the next
                // super mode needs fewer items.
                this.CurrentSuperPoint = 1;
            }
            else
            {
                this.CurrentSuperPoint = 0;
            }

            this.superModeTime = superModeDuration;
            GameManager.Instance.IsInSuperMode = true;
            GameEvent.SUPER_MODE_ENABLED.Raise();
        }
        // Tracking counts the item's full worth, including any part removed by the clamp.
        Singleton<TrackingData>.Instance.superCollectible += itemSuperPoint;
    }
    /// <summary>
    /// Ends super mode at once and starts the countdown that Update turns into SHOW_REVIVE_ADS.
    /// </summary>
    private void OnShootingphaseComplete()
    {
        this.superModeTime = 0f;
        this.UpdateSuperModeTime();

        this.isCountdownToNextStage = true;
    }

    /// <summary>
    /// While time remains, the bar shows the fraction of super mode left. At zero or below, it
    /// clears the mode flag, raises SUPER_MODE_DISABLED and switches the bar back to super-point
    /// progress. StopSuperModeTime and OnShootingphaseComplete call it with zero time, so the event
    /// is raised even if no super mode was running.
    /// </summary>
    private void UpdateSuperModeTime()
    {
        UIEvent.UI_SUPER_PROGRESS_CHANGE.Raise(superModeTime / superModeDuration);

        if (this.superModeTime <= 0)
        {
            GameManager.Instance.IsInSuperMode = false;

            GameEvent.SUPER_MODE_DISABLED.Raise();
            UIEvent.UI_SUPER_PROGRESS_CHANGE.Raise((float)this.CurrentSuperPoint / (float)this.superPointThreshold);
        }

    }
}
