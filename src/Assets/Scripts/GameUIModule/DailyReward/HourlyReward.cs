/*
 * Keeps the next hourly reward time and an alternating flag. It loads both from the JSON save
 * string that GameSaveMgr provides and serializes them back through GetSaveString. OpenReward
 * accepts a claim only once synced time reaches the stored time; it then moves the time
 * Hourly_Reward_Time_1 minutes ahead, flips the flag and saves.
 */
using System;
using UnityEngine;

/// <summary>
/// Hourly reward.
/// </summary>
public class HourlyReward {

    [Serializable]
    class HourlyRewardSave {
        public string TimeToNextReward;
        public bool Is1stRewardPart;
    };

    HourlyRewardSave m_data;

    DateTime m_TimeToNextReward;

    bool is1stRewardPart = true;

    public HourlyReward() {
        m_data = new HourlyRewardSave();
        LoadSave();
    }

    void LoadSave() {
        string saveString = GameSaveMgr.Instance.GetHourlyRewardSave();

        // With no save, the next reward time is now, so the first reward is available at once.
        if (string.IsNullOrEmpty(saveString)) {
            m_TimeToNextReward = GartaNix.LoopWrapper.Instance.GetDateTimeNowSync();
            is1stRewardPart = true;
        } else {
            m_data = JsonUtility.FromJson<HourlyRewardSave>(saveString);
            is1stRewardPart = m_data.Is1stRewardPart;

            // A save without a time starts a full wait instead.
            if (string.IsNullOrEmpty(m_data.TimeToNextReward)) {
                m_TimeToNextReward = GartaNix.LoopWrapper.Instance.GetDateTimeNowSync().AddMinutes(GameSetting.Instance.Hourly_Reward_Time_1);
            } else {
                m_TimeToNextReward = DateTime.Parse(m_data.TimeToNextReward);
            }
        }
    }

    public string GetSaveString() {
        m_data.TimeToNextReward = new DateTimeOffset(m_TimeToNextReward).ToString();
        m_data.Is1stRewardPart = is1stRewardPart;

        return JsonUtility.ToJson(m_data);
    }

    public void OpenReward() {

        DateTime now = GartaNix.LoopWrapper.Instance.GetDateTimeNowSync();
        // A claim before the stored time is ignored and nothing is saved.
        if (now < m_TimeToNextReward) return;

        int timeFrame = GameSetting.Instance.Hourly_Reward_Time_1;
        m_TimeToNextReward = GartaNix.LoopWrapper.Instance.GetDateTimeNowSync().AddMinutes(timeFrame);
        is1stRewardPart = !is1stRewardPart; // toggle
        GameSaveMgr.Instance.Save();
    }

    public DateTime GetTimeToNextReward() {
        return m_TimeToNextReward;
    }
}
