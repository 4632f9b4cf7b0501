/*
 * Reports income under one currency/item income event type, through two entry points that fill the
 * same parameter set. TrackCurrencyEarned sends zeros in the item slots plus the coins earned.
 * TrackItemEarned sends one item with amount 1 and zero coins. In both, source and criteria names
 * go out as enum codes when ParseEnum returns non-zero, and as raw strings otherwise.
 */
using GartaNix;
using UnityEngine;

public class ItemCurrencyIncomeTracking
{
    public static void TrackCurrencyEarned(int currency_earned, string income_source, string income_criteria)
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_CURRENCY_ITEM_INCOMES);
        // The item slots are filled with 0 so the event has the same parameters as those sent by
        // TrackItemEarned.
        tev.AddParameter("item_name01", 0);
        tev.AddParameter("item_amount01", 0);
        tev.AddParameter("soft_currency1_earned", currency_earned);
        TrackingEvents.TRACKING_INCOME_SOURCE src = default(TrackingEvents.TRACKING_INCOME_SOURCE);
        src = TrackingUtils.ParseEnum(src, "TRACKING_INCOME_SOURCE_", income_source);
        // An unmatched source name, including null or empty, is sent as the string itself.
        if (src != 0)
        {
            tev.AddParameter("income_source", (int)src);
        }
        else
        {
            tev.AddParameter("income_source", income_source);
        }
        tev.AddParameter("progress_index", Singleton<TrackingData>.Instance.progressIndex);
        // Null or empty criteria is not parsed and is sent as 0. A non-empty name with no enum
        // match is sent as the raw string.
        if (!string.IsNullOrEmpty(income_criteria))
        {
            TrackingEvents.TRACKING_INCOME_CRITERIA cri = default(TrackingEvents.TRACKING_INCOME_CRITERIA);
            cri = TrackingUtils.ParseEnum(cri, "TRACKING_INCOME_CRITERIA_", income_criteria);
            if (cri != 0)
            {
                tev.AddParameter("income_criteria", (int)cri);
            }
            else
            {
                tev.AddParameter("income_criteria", income_criteria);
            }
        }
        else
        {
            tev.AddParameter("income_criteria", 0);
        }
        tev.Send();
    }
    
    public static void TrackItemEarned(string item_name, string income_source, string income_criteria)
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_CURRENCY_ITEM_INCOMES);
        TrackingEvents.TRACKING_ITEM_NAME item = default(TrackingEvents.TRACKING_ITEM_NAME);
        item = TrackingUtils.ParseEnum(item, "TRACKING_ITEM_NAME_", item_name);
        if (item != 0)
        {
            tev.AddParameter("item_name01", (int)item);
        }
        else
        {
            tev.AddParameter("item_name01", item_name);
        }
        // Each call reports exactly one item: item_amount01 is always 1 and soft_currency1_earned
        // always 0.
        tev.AddParameter("item_amount01", 1);
        tev.AddParameter("soft_currency1_earned", 0);
        TrackingEvents.TRACKING_INCOME_SOURCE src = default(TrackingEvents.TRACKING_INCOME_SOURCE);
        src = TrackingUtils.ParseEnum(src, "TRACKING_INCOME_SOURCE_", income_source);
        if (src != 0)
        {
            tev.AddParameter("income_source", (int)src);
        }
        else
        {
            tev.AddParameter("income_source", income_source);
        }
        tev.AddParameter("progress_index", Singleton<TrackingData>.Instance.progressIndex);
        // Criteria handling matches TrackCurrencyEarned: empty gives 0, unmatched gives the raw
        // string.
        if (!string.IsNullOrEmpty(income_criteria))
        {
            TrackingEvents.TRACKING_INCOME_CRITERIA cri = default(TrackingEvents.TRACKING_INCOME_CRITERIA);
            cri = TrackingUtils.ParseEnum(cri, "TRACKING_INCOME_CRITERIA_", income_criteria);
            if (cri != 0)
            {
                tev.AddParameter("income_criteria", (int)cri);
            }
            else
            {
                tev.AddParameter("income_criteria", income_criteria);
            }
        }
        else
        {
            tev.AddParameter("income_criteria", 0);
        }
        tev.Send();
    }
}
