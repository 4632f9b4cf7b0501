/*
 * Tracks progress on 22 missions and two per-run sub-missions. Definitions come from the CRM
 * "Mission" JSON array, and saved progress and spawn state are restored from GameSaveMgr. Only one
 * mission is current at a time: currentMission values from -1 to -22 step through slots 0 to 21 in
 * order, and after that a non-negative value selects a random slot. Completing a mission starts a
 * cooldown, and reading CurrentMission after the cooldown spawns the next mission if the current
 * one is inactive. Lambdas registered in UpdateMissionData turn gameplay events into counter
 * updates.
 */
using UnityEngine;
using System;
using System.Linq;
using GartaNix;
using SimpleJSON;

public class MissionMgr : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)MissionElement, and each slot's position matches its enum value.
    /// </summary>
    MissionRow[] missionDB;

    SubMission[] subMissionDB;
    int currentMission = 0;
    public static MissionMgr Instance;
    private DateTime TimeToNextReward;
    public MissionRow CurrentMission
    {
        get
        {
            // The slot is -currentMission - 1 when the value is negative, so -3 maps to slot 2,
            // while 4 maps to slot 4. A new mission spawns only if the current one is inactive and
            // the cooldown has passed.
            if (!this.missionDB[currentMission < 0 ? -currentMission - 1 : currentMission].IsActive && LoopWrapper.Instance.GetDateTimeNowSync() >= TimeToNextReward)
                SpawnMission();
            return this.missionDB[currentMission < 0 ? -currentMission - 1 : currentMission];
        }
    }

    public TimeSpan RemainTimeOut
    {
        get
        {
            // Returns a zero TimeSpan once the cooldown has passed.
            if (TimeToNextReward > LoopWrapper.Instance.GetDateTimeNowSync())
                return TimeToNextReward - LoopWrapper.Instance.GetDateTimeNowSync();
            else
                return new TimeSpan();
        }
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        GameEvent.MISSION_COMPLETE += OnMissionCompleted;
        // A settings update reloads the definitions, and existing rows are updated in place, so
        // their progress survives.
        GameDB.GAME_SETTING_UPDATE += LoadMissionData;
        ResetData();
    }

    void ResetData()
    {
        // The arrays must exist before LoadMissionData fills slots by enum value; an element
        // absent from the JSON leaves its slot null.
        this.missionDB = new MissionRow[22];
        this.subMissionDB = new SubMission[2];
        this.LoadMissionData();
        // Must follow LoadMissionData, because it hooks OnComplete on the sub-missions that
        // LoadSubMissionData creates.
        this.UpdateMissionData();
        string data = GameSaveMgr.Instance.GetMissionSave();

        if (!string.IsNullOrEmpty(data))
        {
            string[] splitedData = data.Split(',');
            // The save holds "Id,record" pairs matched to slots by position, so "A,3,B,5" gives
            // slot 0 Id A with record 3 and slot 1 Id B with record 5. At most 44 entries are
            // read.
            int end = Mathf.Min(splitedData.Length, missionDB.Length * 2);
            for (int i = 0, j = 0; i < end; i += 2, j++)
            {
                missionDB[j].Id = splitedData[i];
                missionDB[j].record = int.Parse(splitedData[i + 1]);
            }
        }

        // load spawn
        data = GameSaveMgr.Instance.GetMissionSpawnSave();
        if(string.IsNullOrEmpty(data))
        {
            // With no spawn save the cooldown counts as finished, and slot 0 becomes the active
            // first mission (-1).
            TimeToNextReward = LoopWrapper.Instance.GetDateTimeNowSync();
            this.currentMission = -1;
            this.missionDB[0].IsActive = true;
        }
        else
        {
            string[] splitedData = data.Split(',');
            // Reads the "time,currentMission,isActive" string written by GetSpawnSaveString.
            TimeToNextReward = DateTime.Parse(splitedData[0]);
            // If parsing fails, currentMission becomes 0, which is the random phase at slot 0.
            int.TryParse(splitedData[1], out currentMission);
            bool isActivated = bool.Parse(splitedData[2]);

            if(currentMission < 0)
                this.missionDB[-currentMission - 1].IsActive = isActivated;
            else
                this.missionDB[currentMission].IsActive = isActivated;
        }
    }

    void LoadMissionData()
    {
        JSONArray missions = GameDB.Instance.CRM_HEAD["Mission"].AsArray;

        for (int i = 0; i < missions.Count; i++)
        {
            JSONNode missionNode = missions[i].AsObject;

            string id = (string)missionNode["ID"];
            string description = (string)missionNode["Description"];
            int reward = missionNode["Reward"].AsInt;
            int target = missionNode["Amount"].AsInt;

            // Enum.Parse throws if the JSON ID does not name a MissionElement.
            MissionElement missionID = (MissionElement)Enum.Parse(typeof(MissionElement), id);
            if (missionDB[(int)missionID] == null)
            {
                missionDB[(int)missionID] = new MissionRow(id, description, target, reward);
            }
            else
            {
                // On a reload the description, target and reward are replaced while the row object
                // and its record are kept.
                missionDB[(int)missionID].UpdateInfo(description, target, reward);
            }

        }

        LoadSubMissionData(missions);
    }

    public void SkipMission()
    {
        var row = CurrentMission;
        // Sets progress to the target, the same call the handlers use for absolute values.
        row.Set(row.Target);
    }

    public void SkipCooldown()
    {
        // Ends the cooldown, so the next read of CurrentMission can spawn a mission.
        TimeToNextReward = LoopWrapper.Instance.GetDateTimeNowSync();
    }

    void SpawnMission()
    {
        if(currentMission < 0)
        {
            // The pre-decrement advances the sequence, so -1 becomes -2 and activates slot 1.
            // Going past -22 switches to 0 and recurses once into the random branch, so Save runs
            // twice in that path.
            if(--currentMission < -22)
            {
                currentMission = 0;
                SpawnMission();
            }
            else
                missionDB[-currentMission - 1].IsActive = true;
        }
        else
        {
            // Random.Range excludes its upper bound, so slots 0 to 21 can be chosen, including the
            // slot that just finished.
            currentMission = UnityEngine.Random.Range(0, this.missionDB.Length);
            this.missionDB[currentMission].IsActive = true;
        }

        GameSaveMgr.Instance.Save();
    }

    public bool PendingReward { get; set; }

    void OnMissionCompleted(MissionRow mission)
    {
        // The next mission waits missionCooldown hours from the moment of completion.
        TimeToNextReward = LoopWrapper.Instance.GetDateTimeNowSync().AddHours(GameSetting.Instance.missionCooldown);
        PendingReward = true;
    }

    public string GetSaveString()
    {
        return string.Join(",", missionDB.Select(x =>
        {
            // Each slot becomes "Id,record", and the pairs are joined by commas in slot order to
            // match ResetData's reader.
            return string.Format("{0},{1}", x.Id, x.record);
        }).ToArray());
    }

    void UpdateMissionData()
    {
        GameEvent.PLAY_TIME_UPDATE += () => missionDB[(int)MissionElement.M_PLAY_TIME].Add(1);

        GameEvent.DODGE_ENEMY += (Enemy enemy) =>
        {
            // The exact runtime type is compared, so a subclass of these enemy types is not
            // counted. Each dodge adds to both a lifetime counter and a one-run counter.
            Type type = enemy.GetType();
            if (type == typeof(EnemyDefault))
            {
                missionDB[(int)MissionElement.M_OPPO_DEFAULT].Add(1);
                missionDB[(int)MissionElement.M_OPPO_DEFAULT_ONERUN].Add(1);
            }

            if (type == typeof(EnemySprinter))
            {
                missionDB[(int)MissionElement.M_OPPO_SPRINTER].Add(1);
                missionDB[(int)MissionElement.M_OPPO_SPINTER_ONERUN].Add(1);
            }
            if (type == typeof(EnemyMagnet))
            {
                missionDB[(int)MissionElement.M_OPPO_MAGNET].Add(1);
                missionDB[(int)MissionElement.M_OPPO_MAGNET_ONERUN].Add(1);
            }

            if (type == typeof(EnemyHeavy))
            {
                missionDB[(int)MissionElement.M_OPPO_HEAVY].Add(1);
                missionDB[(int)MissionElement.M_OPPO_HEAVY_ONERUN].Add(1);
            }
        };

        GameEvent.SHOOT_SUCCESS += () =>
        {
            missionDB[(int)MissionElement.M_OPPO_GK_ALL].Add(1);
            missionDB[(int)MissionElement.M_OPPO_GK_CUP].Add(1);
        };

        GameEvent.SHOOT_UNSUCCESS += () =>
        {
            // A missed shot resets the GK_CUP streak to 0, while GK_ALL keeps the lifetime total.
            missionDB[(int)MissionElement.M_OPPO_GK_CUP].Set(0);
        };

        UIEvent.UI_SCORE_CHANGE += (int score) =>
        {
            // Score is stored as an absolute value, not added up.
            missionDB[(int)MissionElement.M_SCORE].Set(score);
        };

        GameEvent.GAIN_COMBO += (int combo) =>
        {
            // A combo counts only from 2 upward, so combos 1, 2, 3 add 2. M_COMBO_4TH is
            // incremented only when the combo equals exactly 5.
            if (combo > 1)
            {
                subMissionDB[0].Add(1);
                missionDB[(int)MissionElement.M_COMBO].Add(1);
                if (combo == 5)
                {
                    missionDB[(int)MissionElement.M_COMBO_4TH].Add(1);
                }
            }
        };

        GameEvent.ITEM_COLLECTED += () =>
        {
            missionDB[(int)MissionElement.M_SUPER_BOTTLE].Add(1);
        };

        GameEvent.SUPER_MODE_ENABLED += () =>
        {
            missionDB[(int)MissionElement.M_SUPER_BAR].Add(1);
        };

        GameEvent.GAME_REVIVE += () =>
        {
            missionDB[(int)MissionElement.M_REVIVAL].Add(1);
        };

        GameEvent.EARN_LEVEL_COIN += (int coin) =>
        {
            // Level coins count toward both the lifetime total and the per-run sub-mission, while
            // total coins count only toward the lifetime total.
            missionDB[(int)MissionElement.M_COIN_ALL].Add(coin);
            subMissionDB[1].Add(coin);
        };
        GameEvent.EARN_TOTAL_COIN += (int coin) =>
        {
            missionDB[(int)MissionElement.M_COIN_ALL].Add(coin);
        };
        GameEvent.LUCKY_DRAW += (bool isIV) =>
        {
            if (isIV)
                missionDB[(int)MissionElement.M_IV_LUCKYDRAW].Add(1);
            else
                missionDB[(int)MissionElement.M_FREE_LUCKYDRAW].Add(1);
        };

        GameEvent.NEW_GAME_BEGIN += () =>
        {
            // Each new run reactivates both sub-missions and zeroes every per-run counter.
            subMissionDB[0].IsActive = true;
            subMissionDB[1].IsActive = true;
            subMissionDB[0].Set(0);
            subMissionDB[1].Set(0);
            missionDB[(int)MissionElement.M_OPPO_DEFAULT_ONERUN].Set(0);
            missionDB[(int)MissionElement.M_OPPO_SPINTER_ONERUN].Set(0);
            missionDB[(int)MissionElement.M_OPPO_MAGNET_ONERUN].Set(0);
            missionDB[(int)MissionElement.M_OPPO_HEAVY_ONERUN].Set(0);
        };

        // Reaching a sub-mission's target within a run adds one to its matching one-run mission.
        subMissionDB[0].OnComplete += () => missionDB[(int)MissionElement.M_COMBO_ONERUN].Add(1);
        subMissionDB[1].OnComplete += () => missionDB[(int)MissionElement.M_COIN_CUP_ONERUN].Add(1);
    }

    void LoadSubMissionData(JSONArray missions)
    {
        int id = (int)MissionElement.M_COMBO_ONERUN;
        int index = 0;
        // SubAmount is read from the JSON element at the enum's position, not looked up by ID.
        missionDB[id].SubTarget = missions[id]["SubAmount"];

        // The first load creates the sub-mission, and later loads change only its target.
        if (subMissionDB[index] == null)
        {
            subMissionDB[index] = new SubMission(0, missionDB[id].SubTarget);
        }
        else
        {
            subMissionDB[index].Target = missionDB[id].SubTarget;
        }

        id = (int)MissionElement.M_COIN_CUP_ONERUN;
        index = 1;
        missionDB[id].SubTarget = missions[id]["SubAmount"];

        if (subMissionDB[index] == null)
        {
            subMissionDB[index] = new SubMission(0, missionDB[id].SubTarget);
        }
        else
        {
            subMissionDB[index].Target = missionDB[id].SubTarget;
        }
    }

    #region save
    public string GetSpawnSaveString()
    {
        // Reading CurrentMission here can spawn a new mission before its active state is written.
        return string.Format("{0},{1},{2}", new DateTimeOffset(TimeToNextReward).ToString(), currentMission, CurrentMission.IsActive);
    }
    #endregion
}
