/*
 * Sends a currency-spent tracking event for one purchase paid in the first soft currency. The item
 * goes out as its enum code when ParseEnum returns non-zero, and as the raw name otherwise. The
 * price is sent twice, as price and as currency_paid, and the gacha flag picks the spend action.
 */
using GartaNix;
using UnityEngine;

public class CurrencySpentTracking
{
    public static void Track(string item_name, int price, bool isGacha)
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_CURRENCY_SPENT);
        
        TrackingEvents.TRACKING_ITEM_NAME item = default(TrackingEvents.TRACKING_ITEM_NAME);
        item = TrackingUtils.ParseEnum(item, "TRACKING_ITEM_NAME_", item_name);
        if (item != 0)
        {
            tev.AddParameter("item_name", (int)item);
        }
        else
        {
            tev.AddParameter("item_name", item_name);
        }
        
        tev.AddParameter("price", price);
        
        tev.AddParameter("currency_paid", price);
        tev.AddParameter("currency", (int)TrackingEvents.TRACKING_CURRENCY.TRACKING_CURRENCY_SOFT_CURRENCY_1);
        
        //GACHA: 328921
        //OTHER: 111547
        if (isGacha)
        {
            tev.AddParameter("spend_action", (int)TrackingEvents.TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_PAY_GACHA);
        }
        else
        {
            tev.AddParameter("spend_action", (int)TrackingEvents.TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_BUY);
        }
        
        // purchase_location is the same fixed value on every call, whatever the item or gacha
        // flag.
        tev.AddParameter("purchase_location", 123359);
        
        // progress_index is read from the shared TrackingData singleton at send time.
        tev.AddParameter("progress_index", Singleton<TrackingData>.Instance.progressIndex);
        
        tev.Send();
    }
}
