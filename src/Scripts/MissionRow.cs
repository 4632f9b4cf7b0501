/*
 * Tracks progress toward one mission target. While the row is active, Add and Set update the
 * count. Reaching the target raises the completion and currency events, pays the reward into the
 * coin total, and then resets and deactivates the row.
 */
using UnityEngine;

public class MissionRow
{
    public string Id;
    public int record = 0;
    public string Description;
    public int Target;
    public int SubTarget;
    public int Reward;

    public MissionRow(string id, string description, int target, int reward)
    {
        Id = id;
        Target = target;
        Reward = reward;
        Description = description;
        IsActive = false;
    }

    public void UpdateInfo(string description, int target, int reward)
    {
        Target = target;
        Reward = reward;
        Description = description;
    }

    public bool IsActive { get; set; }

    public void Add(int value)
    {
        if (!IsActive)
            return;

        record += value;
        Update();
    }

    public void Set(int value)
    {
        if (!IsActive)
            return;

        record = value;
        Update();
    }

    void Update()
    {
        // A Target of zero or less never completes. With Target 5 and record 3, Add(2) reaches 5
        // and completes the mission.
        if (Target > 0 && record >= Target)
        {
            GameEvent.MISSION_COMPLETE.Raise(this);
            TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(Reward, "mission_completed", Id);
            record = 0;
            IsActive = false;
            InventoryManager.Instance.AdjustTotalCoin(Reward);
        }
    }

}
