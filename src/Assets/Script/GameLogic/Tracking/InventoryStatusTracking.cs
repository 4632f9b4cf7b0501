/*
 * Sends an inventory status event with the unlocked item count, coin balance and progress index.
 * It is tagged as a fresh install the first time it runs and as a game launch afterwards.
 */
using GartaNix;
using UnityEngine;

public class InventoryStatusTracking
{
    public static void Track()
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_INVENTORY_STATUS);
        
        //if is 1st time play
        if (!PlayerPrefs.HasKey("FirstTimeInventory") || PlayerPrefs.GetInt("FirstTimeInventory") == 0)
        {
            tev.AddParameter("inventory_trigger", (int)TrackingEvents.TRACKING_INVENTORY_TRIGGER.TRACKING_INVENTORY_TRIGGER_FRESH_INSTALL);
            // A missing key or a stored 0 both count as first time; storing 1 makes every later
            // call report GAME_LAUNCH.
            PlayerPrefs.SetInt("FirstTimeInventory", 1);
        }
        else
        {
            tev.AddParameter("inventory_trigger", (int)TrackingEvents.TRACKING_INVENTORY_TRIGGER.TRACKING_INVENTORY_TRIGGER_GAME_LAUNCH);
        }
        
        tev.AddParameter("items_owned_amount", InventoryManager.Instance.GetUnlockedItemCount());
        tev.AddParameter("soft_currency1_balance", InventoryManager.Instance.TotalCoin);
        
        tev.AddParameter("progress_index", Singleton<TrackingData>.Instance.progressIndex);
        
        tev.Send();
    }
}
