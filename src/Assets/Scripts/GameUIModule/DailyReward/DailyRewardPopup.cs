/*
 * Builds the popup for a week of daily rewards. Setup turns the reward items into string
 * dictionaries and spawns one slot per day under the grid. Each slot's prefab depends on whether
 * that day is already claimed, claimable now or still ahead. Setup then shows the popup. Disabling
 * the popup destroys those slots, runs the stored callback once and reports the popup as closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardPopup : MonoBehaviour {

	[SerializeField] Transform grid;
	[SerializeField] GameObject normalDayClaimedPrefab;
	[SerializeField] GameObject normalDayClaimPrefab;
    [SerializeField] GameObject normalDayUnclaimPrefab;
    [SerializeField] GameObject specialDayClaimedPrefab;
    [SerializeField] GameObject specialDayClaimPrefab;
    [SerializeField] GameObject lastDayUnclaimPrefab;

    private Action okCallback;
    /// <summary>
    /// Keeps the slots spawned by Setup so that OnDisable can destroy them; it has one entry per
    /// day of the week.
    /// </summary>
    private DailyRewardItem[] dailyRewardItems = new DailyRewardItem[DailyRewardManager.TotalDailyRewardInWeek];
    [SerializeField] EnterSectionTrigger enterSectionTrigger;

    /// <summary>
    /// dailyItems needs at least one entry per day of the week, because the loop reads it by day
    /// index.
    /// </summary>
    public void Setup(int lastDayCollectReward, List<DailyReward.DailyItem> dailyItems, Action callBack) {
		List<Dictionary<string, string>> currentWeekItemList = GetCurrentWeekItemDictList(dailyItems);

		// The day that can be claimed now. With N days, a lastDayCollectReward of 2 gives 3, so
		// slots 0 to 2 show as claimed and slot 3 as claimable. A value of N-1 wraps to 0, which
		// starts a new week with nothing claimed.
		int currentReward = (lastDayCollectReward + 1) % DailyRewardManager.TotalDailyRewardInWeek;
		for (int i = 0; i < DailyRewardManager.TotalDailyRewardInWeek; i++) {
			Dictionary<string, string> item = currentWeekItemList[i];
			// Every day except the last uses the normal prefabs, and the final day has its own
			// set.
			if (i != (DailyRewardManager.TotalDailyRewardInWeek - 1)) {
				GameObject toInstantiate;
				if (i < currentReward) {
					toInstantiate = normalDayClaimedPrefab;
				} else if (i == currentReward) {
	                toInstantiate = normalDayClaimPrefab;
				} else {
	                toInstantiate = normalDayUnclaimPrefab;
	            }

                DailyRewardItem dailyRewardItem = Instantiate(toInstantiate, grid).GetComponent<DailyRewardItem>();
                // The keys used here must match those written by GetCurrentWeekItemDictList.
                dailyRewardItem.SetData(i, item["TYPE"], item["ID"], item["AMOUNT"]);
                dailyRewardItem.gameObject.SetActive(true);

                dailyRewardItems[i] = dailyRewardItem;
            } else {
                GameObject toInstantiate;
                if (i < currentReward) {
                    toInstantiate = specialDayClaimedPrefab;
				} else if (i == currentReward) {
	                toInstantiate = specialDayClaimPrefab;
				} else {
	                toInstantiate = lastDayUnclaimPrefab;
				}

				DailyRewardItem dailyRewardItem = Instantiate(toInstantiate, grid).GetComponent<DailyRewardItem>();
				dailyRewardItem.SetData(i, item["TYPE"], item["ID"], item["AMOUNT"]);
				dailyRewardItem.gameObject.SetActive(true);

				dailyRewardItems[i] = dailyRewardItem;
			}
		}

		// Marked as shown here and as hidden in OnDisable. Activating the object last also runs
		// OnEnable.
		GameManager.Instance.OnPopUpShowed(true);
        okCallback = callBack;
		gameObject.SetActive(true);
	}

	private List<Dictionary<string, string>> GetCurrentWeekItemDictList(List<DailyReward.DailyItem> dailyItems) {
		List<Dictionary<string, string>> currentWeekItemList = new List<Dictionary<string, string>>();
		currentWeekItemList.Clear();

		foreach (DailyReward.DailyItem dailyItem in dailyItems) {
			Dictionary<string, string> itemDict = new Dictionary<string, string>();
			itemDict.Add("ID", dailyItem.Id);
			itemDict.Add("TYPE", dailyItem.Type);
			itemDict.Add("AMOUNT", dailyItem.Amount.ToString());

			currentWeekItemList.Add(itemDict);
		}

		return currentWeekItemList;
	}

	private void OnDisable() {
		for (int i = 0; i < dailyRewardItems.Length; i++) {
			Destroy(dailyRewardItems[i].gameObject);
		}

        if (okCallback != null)
        {
            okCallback();
            okCallback = null;
        }

		GameManager.Instance.OnPopUpShowed(false);
	}

    void OnEnable() {
        enterSectionTrigger.enabled = false;
    }
}
