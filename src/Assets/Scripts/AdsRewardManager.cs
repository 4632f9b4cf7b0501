/*
 * Polls every frame for a pending reward and grants the main-menu or result banner reward by exact
 * name match; other names do nothing.
 */
using UnityEngine;
using GartaNix;

public class AdsRewardManager : MonoBehaviour
{
	private void Update()
	{
		LoopWrapper.RewardInfo rewardInfo = Singleton<LoopWrapper>.Instance.GetPendingReward();
		if (rewardInfo != null)
		{
			if (rewardInfo.name.CompareTo("mainmenu_ticket") == 0)
			{
				InventoryManager.Instance.RewardIncentivisedBannerMM();
			}
			else if (rewardInfo.name.CompareTo("result_ticket") == 0)
			{
				InventoryManager.Instance.RewardIncentivisedBannerResult();
			}
		}
	}
}
