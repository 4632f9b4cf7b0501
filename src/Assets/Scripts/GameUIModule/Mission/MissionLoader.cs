/*
 * Shows the current mission's description and progress while the mission is active. Otherwise it
 * may show a countdown banner until the next mission. When a reward is pending, entering the
 * inactive state raises the reward popup, and OnMissionReward clears the flag and then asks for a
 * rating. Update keeps the countdown current and switches back to the mission view once a mission
 * becomes active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionLoader : MonoBehaviour {

	[SerializeField] Text description;
	[SerializeField] Text progress;
	[SerializeField] Image bar;

    [SerializeField] Text timeRemain;

	[SerializeField] GameObject timeOutBanner;
	[SerializeField] GameObject missionBanner;

	/// <summary>
	/// Counts enables while no mission is active, so the timeout banner appears on the 1st, 6th,
	/// 11th and later such enables unless a reward is pending.
	/// </summary>
	int count;

    System.TimeSpan timespan;

    private void OnMissionReward()
    {
        MissionMgr.Instance.PendingReward = false;
        RateGameManager.Instance.ShowRatePopUp();

    }

    public void OnEnable()
    {
        MissionRow row = MissionMgr.Instance.CurrentMission;

        if (row.IsActive)
        {
            description.text = string.Format(row.Description, row.Target, row.SubTarget);
            progress.text = string.Format("{0}/{1}", row.record, row.Target);
            // The cast avoids integer division; a record of 3 with a target of 10 fills 0.3.
            bar.fillAmount = (float)row.record / row.Target;

			missionBanner.SetActive(true);

			if (timeOutBanner != null) {
				timeOutBanner.SetActive(false);
			}
        }
        else
        {
			if (timeOutBanner != null) {
				// A pending reward always shows the banner. Otherwise it shows only when count is
				// a multiple of 5.
				if (MissionMgr.Instance.PendingReward || count % 5 == 0) {
					if (MissionMgr.Instance.PendingReward) {
						UIEvent.UI_SHOW_REWARD_POPUP.Raise(MissionMgr.Instance.CurrentMission.Reward, OnMissionReward);
					}

                    timespan = MissionMgr.Instance.RemainTimeOut;
                    timeRemain.text = string.Format("{0}h {1}m", timespan.Hours, timespan.Minutes);

                    timeOutBanner.SetActive(true);
                } else {
                    timeOutBanner.SetActive(false);
                }

                count++;     
			}

			missionBanner.SetActive(false);
        }
    }

    void Update()
    {
        if (timeOutBanner != null)
        {
            if (timeOutBanner.activeSelf)
            {
                // The label is rewritten only when the remaining time has dropped below the cached
                // value.
                if (timespan.TotalMinutes > MissionMgr.Instance.RemainTimeOut.TotalMinutes)
                {
                    timespan = MissionMgr.Instance.RemainTimeOut;
                    timeRemain.text = string.Format("{0}h {1}m", timespan.Hours, timespan.Minutes);
                }

                if (MissionMgr.Instance.CurrentMission.IsActive)
                {
                    // Reruns the setup to swap to the active mission banner.
                    OnEnable();
                }
            }
        }
    }
}
