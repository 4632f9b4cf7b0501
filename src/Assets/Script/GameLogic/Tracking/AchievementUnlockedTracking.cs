/*
 * Listens from Awake for the achievement-unlocked tracking event and turns each notification into
 * a tracking event. The event carries the achievement and the running unlocked total and is sent
 * through the LoopWrapper singleton.
 */
using GartaNix;
using UnityEngine;

public class AchievementUnlockedTracking : MonoBehaviour
{
    void Awake()
    {
        TrackingGameEvent.TRACKING_ACHIEVEMENT_UNLOCKED += Track;
    }

    void Track(string achivementName, int total_achivements)
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_ACHIEVEMENTS_UNLOCKED_THROUGH_GAME_PLAY);

        TrackingEvents.TRACKING_ACHIEVEMENTS ach = default(TrackingEvents.TRACKING_ACHIEVEMENTS);
        ach = TrackingUtils.ParseEnum(ach, "TRACKING_ACHIEVEMENTS_", achivementName);
        // ParseEnum's result of 0, the enum default, counts as no match: a non-zero value is sent
        // as an int code, otherwise the raw achievement name string is sent.
        if (ach != 0)
        {
            tev.AddParameter("achievements", (int)ach);
        }
        else
        {
            tev.AddParameter("achievements", achivementName);
        }
        tev.AddParameter("total_achievements_unlocked", total_achivements);
        tev.Send();
    }
}
