/*
 * Reports the end of a single mission with the run's stats from the TrackingData singleton. Track
 * builds and sends the event and also folds any pending combo into TrackingData's counts.
 * CheckInterrupt reloads TrackingData; if it still says a run is playing, it reports that run as
 * interrupted, then clears and saves the flag so the run is reported once. ParseItemName maps each
 * equipped item to its enum code, or the raw name when ParseEnum returns 0.
 */
using GartaNix;
using UnityEngine;

public class SingleMissionPlayedTracking
{
    public static void CheckInterrupt()
    {
        // Load runs first so isPlaying reflects the saved state rather than only what is in
        // memory.
        Singleton<TrackingData>.Instance.Load();
        if (Singleton<TrackingData>.Instance.isPlaying)
        {
            Track(TrackingEvents.TRACKING_RESULT.TRACKING_RESULT_INTERRUPT);
            Singleton<TrackingData>.Instance.isPlaying = false;
            Singleton<TrackingData>.Instance.Save();
        }
    }
    
    static void ParseItemName(LoopWrapper.TrackingEvent ev, string parameterName, string itemName)
    {
        TrackingEvents.TRACKING_ITEM_NAME item = default(TrackingEvents.TRACKING_ITEM_NAME);
        item = TrackingUtils.ParseEnum(item, "TRACKING_ITEM_NAME_", itemName);
        if (item != 0)
        {
            ev.AddParameter(parameterName, (int)item);
        }
        else
        {
            ev.AddParameter(parameterName, itemName);
        }
    }
    
    public static void Track(TrackingEvents.TRACKING_RESULT result)
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_SINGLE_MISSION_PLAYED);
        tev.AddParameter("result", (int)result);
        
        // An interrupted run is timed from the stored start and end times; any other result is
        // timed from the stored start to the current Time.time. Either difference is truncated to
        // whole seconds.
        if (result == TrackingEvents.TRACKING_RESULT.TRACKING_RESULT_INTERRUPT)
        {
            tev.AddParameter("time_spent", (int)(Singleton<TrackingData>.Instance.timeEndRun - Singleton<TrackingData>.Instance.timeStartRun));
        }
        else
        {
            tev.AddParameter("time_spent", (int)(Time.time - Singleton<TrackingData>.Instance.timeStartRun));
        }
        
        tev.AddParameter("stage_reached", Singleton<TrackingData>.Instance.currentStageId);
        tev.AddParameter("loop_reached", Singleton<TrackingData>.Instance.currentLoopID);
        tev.AddParameter("soft_currency1_earned", Singleton<TrackingData>.Instance.coinEarned);
        tev.AddParameter("super_collectibles", Singleton<TrackingData>.Instance.superCollectible);
        // A pending combo at level N of 2 or more is counted into slot N-2 and the level reset to
        // 1, so a second Track does not count it again.
        int level = Singleton<TrackingData>.Instance.comboLevel;
        if (level > 1 && (level - 2) < Singleton<TrackingData>.Instance.comboCount.Length)
        {
            Singleton<TrackingData>.Instance.comboCount[level - 2]++;
            Singleton<TrackingData>.Instance.comboLevel = 1;
        }
        
        // Combo counts are sent only when the array has at least five entries; slot 4 goes out as
        // combo_count4_plus.
        if (Singleton<TrackingData>.Instance.comboCount != null && Singleton<TrackingData>.Instance.comboCount.Length > 4)
        {
            tev.AddParameter("combo_count1", Singleton<TrackingData>.Instance.comboCount[0]);
            tev.AddParameter("combo_count2", Singleton<TrackingData>.Instance.comboCount[1]);
            tev.AddParameter("combo_count3", Singleton<TrackingData>.Instance.comboCount[2]);
            tev.AddParameter("combo_count4", Singleton<TrackingData>.Instance.comboCount[3]);
            tev.AddParameter("combo_count4_plus", Singleton<TrackingData>.Instance.comboCount[4]);
        }
        
        // Each of the four equip slots is mapped on its own; an unmatched name is sent as a
        // string.
        ParseItemName(tev, "equip_item01", Singleton<TrackingData>.Instance.itemEquip1);
        ParseItemName(tev, "equip_item02", Singleton<TrackingData>.Instance.itemEquip2);
        ParseItemName(tev, "equip_item03", Singleton<TrackingData>.Instance.itemEquip3);
        ParseItemName(tev, "equip_item04", Singleton<TrackingData>.Instance.itemEquip4);
        
        tev.AddParameter("progress_index", Singleton<TrackingData>.Instance.progressIndex);
        tev.AddParameter("score", Singleton<TrackingData>.Instance.score);
        
        tev.Send();
    }
}
