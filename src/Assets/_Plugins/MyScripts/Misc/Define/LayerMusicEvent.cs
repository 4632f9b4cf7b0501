/*
 * Music layer commands and the game moments that can trigger them; NONE, value 0, is what an unset
 * command field holds.
 */
using UnityEngine;

public enum LayerMusicCommand
{
    NONE,
    FADE_IN,
    FADE_OUT
}

public enum LayerMusicEvent
{
    LAUNCH_GAME,
    ENTER_GAMEPLAY,
    RESTART_GAME,
    PLAY_IN_LONG_TIME,
    ENTER_REVIVE,
    REVIVE_SUCCESS,
    ENTER_RESULT,
    BACK_TO_MAINMENU,
    ENTER_PAUSE,
    EXIT_PAUSE,
	GO_TO_ANOTHER_MENU
}
