/*
 * Tracks progress through the daily reward list. The saved state holds the last claimed day index,
 * the count of completed weeks and the earliest time of the next claim. The constructor reads that
 * state from GameSaveMgr. ClaimDailyReward advances the day, rolls the week over on the last day,
 * stores the start of the next day by the synced clock, and saves. A reward is ready once the
 * synced time reaches the stored time, so a state with no stored time is ready at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Daily reward: one reward a day (server time), 5 days a week; the weeks follow the list of GameSetting (GameDB "DailyReward").
/// </summary>
public class DailyReward {

    [Serializable]
    public class DailyItem {
        public string Type;
        public string Id;
        public int Amount;

        public DailyItem(string type, string id, int amount) {
            Type = type;
            Id = id;
            Amount = amount;
        }
    }

    [Serializable]
    class DailyRewardSave {
        public int LastDay = -1;         // index in the week of the last claimed day, -1 before the first claim
        public int Week;                 // number of weeks completed
        public string TimeToNextReward;  // start of the day after the last claim
    }

    DailyRewardSave m_data;

    public DailyReward() {
        string saveString = GameSaveMgr.Instance.GetDailyRewardSave();
        m_data = string.IsNullOrEmpty(saveString) ? new DailyRewardSave() : JsonUtility.FromJson<DailyRewardSave>(saveString);
    }

    List<DailyItem> AllItems {
        get { return GameSetting.Instance.DailyItemList; }
    }

    public bool IsDailyRewardReady() {
        return GartaNix.LoopWrapper.Instance.GetDateTimeNowSync() >= GetTimeToNextReward();
    }

    public int GetLastDayGetReward() {
        return m_data.LastDay;
    }

    public List<DailyItem> GetCurrentWeekItemList() {
        List<DailyItem> all = AllItems;
        int days = DailyRewardManager.TotalDailyRewardInWeek;
        // The list is split into whole weeks, and Week wraps over them. For example, 12 items at 5
        // a day give 2 weeks and leave 2 items unused; Week 3 gives 3 % 2 = 1 and reads items 5 to
        // 9.
        int weeks = all.Count / days;
        return all.GetRange((m_data.Week % weeks) * days, days);
    }

    public DateTime GetTimeToNextReward() {
        if (string.IsNullOrEmpty(m_data.TimeToNextReward)) {
            return DateTime.MinValue;
        }
        return DateTime.Parse(m_data.TimeToNextReward, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }

    public DailyItem ClaimDailyReward() {
        // With LastDay at -1 the first claim is day 0; after day 4, in a 5-day week, the modulo
        // brings the next claim back to day 0.
        int day = (m_data.LastDay + 1) % DailyRewardManager.TotalDailyRewardInWeek;
        DailyItem item = GetCurrentWeekItemList()[day];

        m_data.LastDay = day;
        // Week is raised only after the item has been read, so the last day's item still comes
        // from the week being finished.
        if (day == DailyRewardManager.TotalDailyRewardInWeek - 1) {
            m_data.Week++;
        }
        // Stored in the round-trip "o" format, which GetTimeToNextReward parses back with
        // RoundtripKind so the DateTimeKind is kept.
        m_data.TimeToNextReward = GartaNix.LoopWrapper.Instance.GetDateTimeNowSync().Date.AddDays(1).ToString("o", CultureInfo.InvariantCulture);
        GameSaveMgr.Instance.Save();

        return item;
    }

    public string GetSaveString() {
        return JsonUtility.ToJson(m_data);
    }
}
