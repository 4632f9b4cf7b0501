/*
 * Global delegates that request tutorial steps and switch the hand between normal and highlighted.
 */
using UnityEngine;

public static class TUTORIAL_EVENT
{
    public static System.Action<TutorialManager.TUTORIAL_STEPS> TUTORIAL_SHOW;
    public static System.Action TUTORIAL_HAND_HIGHLIGHT;
    public static System.Action TUTORIAL_HAND_NORMAL;
}
