/*
 * While shown, the pause menu broadcasts `PAUSE_MENU_SHOW` true, mutes action-phase sound effects
 * and disables the action menu's section trigger. Hiding it reverses all three. The toggles
 * reflect the mute state. `GoToHome` stops play tracking, records an interrupted mission and
 * tutorial, and returns to the home screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    public static Action<bool> PAUSE_MENU_SHOW;

    [SerializeField] Toggle music;
    [SerializeField] Toggle sound;
    [SerializeField] EnterSectionTrigger actionMenuEnterSectionTrigger;
    void OnEnable()
    {
        // A toggle is on when its volume is zero, so on means muted.
        music.isOn = SoundMgr.Instance.musicVolume == 0;
        sound.isOn = SoundMgr.Instance.sfxVolume == 0;
        PAUSE_MENU_SHOW.Raise(true);
        SoundMgr.Instance.SetActionPhaseSFXMute(true);
        actionMenuEnterSectionTrigger.enabled = false;
    }
    void OnDisable()
    {
        PAUSE_MENU_SHOW.Raise(false);
        SoundMgr.Instance.SetActionPhaseSFXMute(false);
        actionMenuEnterSectionTrigger.enabled = true;
    }

    public void GoToHome()
    {
        TrackingData.Instance.StopPlaying();
        SingleMissionPlayedTracking.Track(TrackingEvents.TRACKING_RESULT.TRACKING_RESULT_INTERRUPT);
        TutorialInteractionTracking.CheckInterrupt();
        UIManager.Instance.OnBackToHome();    
    }
}
