/*
 * Counts progress toward a target while active. On reaching the target it deactivates itself and
 * invokes OnComplete. A Target of zero or less never completes.
 */
using UnityEngine;

public class SubMission
{
    public int record = 0;
    public int Target;

    public System.Action OnComplete;

    public SubMission(int _record, int target)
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

    void Update()
    {
        if (Target > 0 && record >= Target)
        {
            // Deactivating before the callback turns any further Add or Set calls into no-ops.
            IsActive = false;
            OnComplete();
        }
    }

}
