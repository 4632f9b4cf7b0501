/*
 * Decides when to ask the player for a rating. Game overs are counted and persisted, and a prompt
 * appears after 3 of them while the step is INITIAL and after 10 otherwise. A change in the loop
 * config version resets the step to INITIAL. Once the step is RATED, no further prompts are shown.
 */
using UnityEngine;
using GartaNix;

public class RateGameManager : MonoBehaviour
{
    //------------
    enum RateStep
    {
        INITIAL = 0,
        DELAY,
        SUBSEQUENT,
        RATED
    }

    //------------
    RateStep rateStep;
    int gameOverCount = 0;
    //------------
    public static RateGameManager Instance;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        rateStep = (RateStep)PlayerPrefs.GetInt("RATEGAME_rateStep", (int)RateStep.INITIAL);
        gameOverCount = PlayerPrefs.GetInt("RATEGAME_playTime", 0);

        {
            string version = PlayerPrefs.GetString("RATEGAME_version", string.Empty);
            atlas.GameConfig config = LoopWrapper.Instance.GetLoopConfig();
            if (config != null)
            {
                // A null config skips the check. A stored version that differs from the config,
                // including the empty one on first run, resets the step but keeps the game-over
                // count.
                if (version != config.version)
                {
                    rateStep = RateStep.INITIAL;
                    PlayerPrefs.SetInt("RATEGAME_rateStep", (int)rateStep);
                    PlayerPrefs.SetString("RATEGAME_version", config.version);
                }
            }
        }

        // A player who has rated is never subscribed, so game overs stop being counted.
        if (rateStep != RateStep.RATED)
            GameEvent.GAME_OVER += OnGameOver;
    }

    void OnDestroy()
    {
        GameEvent.GAME_OVER -= OnGameOver;
    }

    void ShowGameReview()
    {
        rateStep = RateStep.RATED;
        PlayerPrefs.SetInt("RATEGAME_rateStep", (int)rateStep);
        LoopWrapper.Instance.ShowGameReview(true);
        GameManager.Instance.Resume();
    }

    public void ShowRatePopUp()
    {
        if (rateStep == RateStep.RATED)
            return;

        if (LoopWrapper.Instance.CanUseSystemRateGameFunction())
        {
            // The system review leaves rateStep unchanged, so later prompts keep the same
            // threshold.
            LoopWrapper.Instance.ShowGameReview(true);
        }
        else
        {
            UIEvent.UI_SHOW_RATE_GAME.Raise(null, ShowGameReview, OnDenied);
            // The game stays paused while the custom popup is open, and both of its outcomes call
            // Resume.
            GameManager.Instance.Pause();
        }
    }

    void OnDenied()
    {
        // Only the first refusal moves the step forward, which raises the threshold from 3 to 10.
        if (rateStep == RateStep.INITIAL)
        {
            rateStep = RateStep.SUBSEQUENT;
            PlayerPrefs.SetInt("RATEGAME_rateStep", (int)rateStep);
        }

        GameManager.Instance.Resume();
    }

    void OnGameOver()
    {
        // With the step INITIAL and a count of 2, the count becomes 3, which meets the threshold,
        // so the count resets to 0 and the prompt is shown. The new count is saved either way.
        if (++gameOverCount >= ((rateStep == RateStep.INITIAL) ? 3 : 10))
        {
            gameOverCount = 0;
            ShowRatePopUp();
        }

        PlayerPrefs.SetInt("RATEGAME_playTime", gameOverCount);

    }

}
