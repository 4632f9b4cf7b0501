/*
 * Invokes the inspector event, then fills at most two button slots. A visible mission or timeout
 * banner takes one slot. The share button appears when a screenshot was taken. The shop button
 * appears only when fewer than two slots are used and the cheapest item is affordable. For
 * example, a banner plus a screenshot hides the shop button.
 */
using UnityEngine;
using UnityEngine.Events;

public class ResultMenu : MonoBehaviour
{
    [SerializeField] UnityEvent onEnableEvent;
    [SerializeField] GameObject buttonShare;
    [SerializeField] GameObject buttonShop;
    [SerializeField] GameObject timeOutBanner;
    [SerializeField] GameObject missionBanner;

    void OnEnable()
    {
        int nSlotsUsed = 0;
        // Runs before the banners are checked, so any banner it activates is counted.
        onEnableEvent.Invoke();

        if (missionBanner.activeSelf || timeOutBanner.activeSelf)
        {
            nSlotsUsed ++;
        }

        //Show Share button if the screenshot is taken
        if (GameManager.Instance.isScreenshotTaken)
        {
            nSlotsUsed ++;
            buttonShare.SetActive(true);
        }
        else
            buttonShare.SetActive(false);

        //Show Shop button if the player can afford any item
        if (nSlotsUsed < 2
            && DataManager.Instance.GetLowestPrice() <= InventoryManager.Instance.TotalCoin)
        {
            nSlotsUsed ++;
            buttonShop.SetActive(true);
        }
        else
            buttonShop.SetActive(false);
    }
}
