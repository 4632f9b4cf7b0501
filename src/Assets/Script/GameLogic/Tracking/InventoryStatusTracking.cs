using GartaNix;
using UnityEngine;

public class InventoryStatusTracking
{
    public static void Track()
    {
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent(51904);
        
        //if is 1st time play
        if (!PlayerPrefs.HasKey("FirstTimeInventory") || PlayerPrefs.GetInt("FirstTimeInventory") == 0)
        {
            tev.AddParameter("inventory_trigger", 193996);
            PlayerPrefs.SetInt("FirstTimeInventory", 1);
        }
        else
        {
            tev.AddParameter("inventory_trigger", 193994);
        }
        
        tev.AddParameter("items_owned_amount", InventoryManager.Instance.GetUnlockedItemCount());
        tev.AddParameter("soft_currency1_balance", InventoryManager.Instance.TotalCoin);
        
        tev.AddParameter("progress_index", Singleton<TrackingData>.Instance.progressIndex);
        
        tev.Send();
    }
}
