/*
 * Tracks progress toward achievements and one-shot sub-goals. AchievementRow adds to or sets a
 * record and marks itself completed once the record reaches a positive Target. It then posts
 * IdGooglePlay to the game service, and the success callback raises the unlock tracking event and
 * sets IsSyncedServer. SubAchievement counts only while IsActive is true; on reaching its target
 * it deactivates itself and invokes OnComplete.
 */
using System;
using UnityEngine;
using GartaNix;

public class AchievementRow
{

    public string Id;
    public int record;
    public string IdGameCenter;
    public string IdGooglePlay;
    public bool IsSyncedServer;
    private int Target;
    private bool isCompleted;

    public AchievementRow(
        string id, int _record, string _IdGameCenter, string _IdGooglePlay, int target
    )
    {
        Id = id;
        record = _record;
        IdGameCenter = _IdGameCenter;
        IdGooglePlay = _IdGooglePlay;
        Target = target;
    }

    public bool IsCompleted
    {
        get
        {
            return isCompleted;
        }
    }

    /// <summary>
    /// Does nothing once synced or when IdGooglePlay is null or empty. IsSyncedServer turns true
    /// only inside the SUCCESSFUL callback, so after a failed post a later call posts again.
    /// </summary>
    public void NotifyToServer()
    {
        if (!IsSyncedServer)
        {
            string _id = string.Empty;
            _id = IdGooglePlay;
            if (!string.IsNullOrEmpty(_id))
            {
                LoopWrapper.Instance.PostGameServiceAchievement(_id, (LoopWrapper.SocialResultCode code) =>
                {
                    if (code == LoopWrapper.SocialResultCode.SUCCESSFUL)
                    {
                        TrackingGameEvent.TRACKING_ACHIEVEMENT_UNLOCKED.Raise(Id, AchievementMgr.Instance.GetTotalAchievementUnlocked());
                        IsSyncedServer = true;
                    }
                });
            }

        }

    }

    public void Add(int value)
    {
        record += value;
        Update();
    }

    public void Set(int value)
    {
        record = value;
        Update();
    }

    private void Update()
    {
        // Once completed or synced, the row stops re-evaluating, so lowering the record afterwards
        // never clears isCompleted.
        if (isCompleted || IsSyncedServer)
            return;
        // Example: with Target 10 and record 8, Add(3) makes 11, so the row completes and
        // notifies. A Target of 0 or less never completes.
        if (Target > 0 && record >= Target)
        {
            isCompleted = true;
            NotifyToServer();

        }
        else
        {
            isCompleted = false;
        }
    }
}

public class SubAchievement
{
    /// <summary>
    /// Quest record
    /// </summary>
    public int record;
    /// <summary>
    /// Quest target
    /// </summary>
    private int Target;

    public Action OnComplete;

    public SubAchievement(int _record, int target)
    {
        record = _record;
        Target = target;
        IsActive = false;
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


    private void Update()
    {
        if (Target > 0 && record >= Target)
        {
            IsActive = false;
            OnComplete();
        }


    }
}
