/*
 * Switches between menu and in-game music in response to UI, game and pause-menu events, which it
 * subscribes to once in Start.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    [SerializeField]
    private AudioSource MenuMusic;

    [SerializeField]
    private AudioSource InGameMusic;
    void Start()
    {
        UIEvent.UI_BACK_TO_HOME += PlayMenuMusic;
        // Failed or unsuccessful shots pause the in-game track so that a revive can resume it,
        // while success and game over stop it.
        GameEvent.GAME_REVIVE += InGameMusic.UnPause;
        GameEvent.SHOOT_PHASE_FAILED += InGameMusic.Pause;
        GameEvent.SHOOT_UNSUCCESS += InGameMusic.Pause;
        GameEvent.SHOOT_SUCCESS += InGameMusic.Stop;
        GameEvent.GAME_OVER += InGameMusic.Stop;
        UIEvent.UI_SHOW_TRANSITION_SCREEN += PlayAPMusic;
        PauseMenu.PAUSE_MENU_SHOW += OnGamePause;
    }

    public void PlayMenuMusic()
    {
        MenuMusic.Play();
        InGameMusic.Stop();
    }

    void PlayAPMusic()
    {
        MenuMusic.Stop();
        InGameMusic.Play();
    }

    /// <summary>
    /// isPause true pauses in-game music only if it is playing, and false always unpauses it.
    /// </summary>
    void OnGamePause(bool isPause)
    {
        if (isPause)
        {
            if (InGameMusic.isPlaying)
                InGameMusic.Pause();
        }
        else
        {
            InGameMusic.UnPause();
        }
    }
}
