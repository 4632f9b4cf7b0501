/*
 * Holds the player's place in the stage progression, a loop index and a stage index within it,
 * saved as JSON through GameSaveMgr. Stage completion leads either to the next stage or to a loop
 * reward. Loop and stage definitions come from the serialized loops array, which is rebuilt from
 * the GameDB "Loops" JSON on each settings update. The loop index is capped at the last loop, so
 * progress past the defined loops keeps reusing it. END_STAGE advances the stage, and after
 * LoopData.MAX_STAGE stages it wraps to a new loop, posts leaderboard scores, pays the reward and
 * returns home. NEW_GAME_BEGIN reloads the current stage and raises STAGE_CHANGE, which
 * ProgressionManager uses to load its settings.
 */
using GartaNix;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Saved with JsonUtility, so only these public fields are stored; a missing save starts at
    /// loop 0, stage 0.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public int currentStageId;
        public int currentLoopID;
        public bool isTrophyPostedToLb;

        public SaveData()
        {
            currentStageId = 0;
            currentLoopID = 0;
            isTrophyPostedToLb = false;
        }
    }

    [SerializeField]
    private SaveData m_data;

    public static StageManager Instance;

    [SerializeField]
    private LoopData[] loops;

    [SerializeField]
    private StageData CheatStage;
    private bool isCheatStage = false;

    private StageData currentStage;
    /// <summary>
    /// Returns CheatStage instead of the loaded stage when isCheatStage is set. GoNewStage and
    /// Reset raise STAGE_CHANGE with this value.
    /// </summary>
    public StageData CurrentStage
    {
        get
        {
            if (isCheatStage)
            {
                return CheatStage;
            }
            else
            {
                return currentStage;
            }
        }
    }

    private LoopData currentLoop;
    public LoopData CurrentLoop
    {
        get
        {
            return currentLoop;
        }
    }

    public int CurrentStageID
    {
        get
        {
            return m_data.currentStageId;
        }
    }

    public int CurrentLoopID
    {
        get
        {
            return m_data.currentLoopID;
        }
    }

    public bool IsTrophyPostedToLb
    {
        get
        {
            return m_data.isTrophyPostedToLb;
        }
        set
        {
            m_data.isTrophyPostedToLb = value;
        }
    }

    [SerializeField]
    private GameObject vfxCupIncreased;
    private AvatarController avatarController;

    /// <summary>
    /// Order matters here. Events are subscribed first, then the save picks the loop and stage,
    /// then OnSettingUpdate may replace the loops from GameDB and pick again using the loaded
    /// indices. An object tagged Avatar with an AvatarController must exist.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        Init();
        LoadSave();
        OnSettingUpdate();
        avatarController = GameObject.FindGameObjectWithTag("Avatar").GetComponent<AvatarController>();
    }

    private void Start()
    {
        JobScheduler.AddJobs(
            () => {
                GartaNix.Singleton<LoopWrapper>.Instance.RegisterGameServiceLogInCallback(OnGameServiceLoggedIn);
            }
        , 1);
    }

    private void Init()
    {
        GameEvent.END_STAGE += OnEndStage;
        GameEvent.NEW_GAME_BEGIN += Reset;
        GameDB.GAME_SETTING_UPDATE += OnSettingUpdate;
    }

    public void LoadSave()
    {
        string saveString = GameSaveMgr.Instance.GetStageSave();
        // An empty or missing save string means a fresh start.
        if (string.IsNullOrEmpty(saveString))
        {
            m_data = new SaveData();
        }
        else
        {
            m_data = JsonUtility.FromJson<SaveData>(saveString);
        }
        // Caps the loop index at the last defined loop: with 3 loops and a currentLoopID of 5,
        // loops[2] is used while the saved ID keeps counting.
        int loopIdx = Mathf.Min(m_data.currentLoopID, loops.Length - 1);
        currentLoop = loops[loopIdx];
        currentStage = currentLoop.GetStage(m_data.currentStageId);
        Singleton<TrackingData>.Instance.currentStageId = m_data.currentStageId;
        Singleton<TrackingData>.Instance.currentLoopID = m_data.currentLoopID;

        GameEvent.STAGE_DATA_LOADED.Raise();
    }

    public string GetSaveString()
    {
        return JsonUtility.ToJson(m_data);
    }

    /// <summary>
    /// Stage IDs run from 0 to MAX_STAGE-1, so this is true on a loop's last stage.
    /// </summary>
    public bool IsMaxStage()
    {
        return m_data.currentStageId >= LoopData.MAX_STAGE - 1;
    }

    /// <summary>
    /// The tracked coin reward is checked against the index of the stage just played, before the
    /// index advances.
    /// </summary>
    public void OnEndStage()
    {
        if (m_data.currentStageId == LoopData.MAX_STAGE-1)
        {
            Singleton<TrackingData>.Instance.coinEarned += currentLoop.softCurrencyReward;
        }
        SingleMissionPlayedTracking.Track(TrackingEvents.TRACKING_RESULT.TRACKING_RESULT_WIN);
        Singleton<TrackingData>.Instance.ResetData();

        // Manage.
        m_data.currentStageId++;
        // With a MAX_STAGE of 5, finishing stage 4 moves the index to 5, which wraps to stage 0 of
        // the next loop.
        if (m_data.currentStageId >= LoopData.MAX_STAGE)
        {
            // The reward is read from the finished loop before currentLoop moves on.
            int reward = currentLoop.softCurrencyReward;

            // Reset.
            m_data.currentStageId = 0;
            m_data.currentLoopID++;
            int loopIdx = Mathf.Min(m_data.currentLoopID, loops.Length - 1);
            currentLoop = loops[loopIdx];
            GameEvent.BEGIN_LOOP.Raise(currentLoop);

            // Post the highscore and the trophy in the Leaderboard.
            if (GartaNix.Singleton<LoopWrapper>.Instance.IsGameServiceLoggedIn())
            {
                // When logged in, this posts the total score and the new loop count to the two
                // leaderboards and marks the trophy as posted.
                GartaNix.Singleton<LoopWrapper>.Instance.PostGameServiceLeaderboardScore(LoopWrapper.LeaderboardID,
                                                                                ProgressionManager.Instance.CurrentScore, null);
                GartaNix.Singleton<LoopWrapper>.Instance.PostGameServiceLeaderboardScore(LoopWrapper.LeaderboardID2,
                                                                                Instance.CurrentLoopID, null);

                m_data.isTrophyPostedToLb = true;
            }
            else
            {
                // When not logged in, the trophy stays unposted so OnGameServiceLoggedIn can post
                // the loop count later, and a score above the high score is marked as not yet
                // posted.
                m_data.isTrophyPostedToLb = false;
                if (ProgressionManager.Instance.CurrentScore > InventoryManager.Instance.HighScore)
                {
                    // Check High Score.
                    InventoryManager.Instance.IsHSPostedToLb = false;
                }
            }

            // The reward is paid here; the popup below only displays it. HaveJustGetCup then keeps
            // the next NEW_GAME_BEGIN from zeroing the score.
            InventoryManager.Instance.EarnRewardCoins(reward);

            // Flying coin.
            ProgressionManager.Instance.HaveJustGetCup = true;

            // Back to home.
            GameManager.Instance.Home();
            UIManager.Instance.OnBackToHome();
            
            // The callback runs when the popup calls it back. Only then is the score compared with
            // the high score, the high score updated and saved, and the flying coins started.
            UIEvent.UI_SHOW_CUP_REWARD_POPUP.Raise(reward, () => {
                TrackingGameEvent.TRACKING_VISIT_SCREEN.Raise("ACTION_PHASE", "MAIN_MENU");
                avatarController.PlayIdleWithCup();

                if (ProgressionManager.Instance.CurrentScore > InventoryManager.Instance.HighScore)
                {
                    // Check High Score.
                    InventoryManager.Instance.HighScore = ProgressionManager.Instance.CurrentScore;
                    UIEvent.UI_HIGH_SCORE_CHANGE.Raise();
                }

                GameSaveMgr.Instance.Save();

                UIEvent.UI_FLYING_COINS.Raise();
            });
            
            // Saves now as well, so the new loop and the reward are stored before the popup
            // callback saves again.
            GameSaveMgr.Instance.Save();

            // Progress is reported as one running number, loopID * MAX_STAGE + stageID. For
            // example, loop 2, stage 0 with a MAX_STAGE of 5 gives 10.
            TrackingGameEvent.TRACKING_PROGRESSION.Raise(m_data.currentLoopID * LoopData.MAX_STAGE + m_data.currentStageId);
            Singleton<TrackingData>.Instance.StopPlaying();
        }
        else
        {
            // Mid-loop: clears the stage coins and saves. Then it either grants the 100-coin
            // welcome gift, whose popup starts the next stage, or starts the stage directly.
            InventoryManager.Instance.StageCoin = 0;
            Singleton<TrackingData>.Instance.StartPlaying();
            GameSaveMgr.Instance.Save();

            // welcomeGift is increased before the popup is shown, so the gift is granted only once
            // per save.
            if (GameSaveMgr.Instance.welcomeGift == 0)
            {
                GameSaveMgr.Instance.welcomeGift++;
                InventoryManager.Instance.AdjustTotalCoin(100);

                UIEvent.UI_SHOW_WELCOME_POPUP.Raise(100, () => GoNewStage());
                SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_WELCOME_COIN);
            }
            else
            {
                GoNewStage();
            }
            GameSaveMgr.Instance.Save();
        }
    }

    /// <summary>
    /// Loads the stage at the new index and announces it. It follows the same steps as Reset, plus
    /// a progression tracking event.
    /// </summary>
    private void GoNewStage()
    {
        currentStage = currentLoop.GetStage(m_data.currentStageId);
        GameEvent.STAGE_CHANGE.Raise(CurrentStage);
        UIEvent.UI_SHOW_TRANSITION_SCREEN.Raise();
        Singleton<TrackingData>.Instance.currentStageId = m_data.currentStageId;
        Singleton<TrackingData>.Instance.currentLoopID = m_data.currentLoopID;

        TrackingGameEvent.TRACKING_PROGRESSION.Raise(m_data.currentLoopID * LoopData.MAX_STAGE + m_data.currentStageId);
    }

    /// <summary>
    /// Reloads the saved stage without advancing, and raises STAGE_CHANGE so ProgressionManager
    /// reloads its settings.
    /// </summary>
    private void Reset()
    {
        currentStage = currentLoop.GetStage(m_data.currentStageId);
        GameEvent.STAGE_CHANGE.Raise(CurrentStage);
        UIEvent.UI_SHOW_TRANSITION_SCREEN.Raise();
        Singleton<TrackingData>.Instance.currentStageId = m_data.currentStageId;
        Singleton<TrackingData>.Instance.currentLoopID = m_data.currentLoopID;
    }

    /// <summary>
    /// Each "Loops" entry holds a "LoopData" array of stage objects and an "extraPassesInLoop"
    /// integer. Each stage is applied over a new StageData with FromJsonOverwrite, so fields
    /// missing from the JSON keep the instance's initial values. If no loops are found, the
    /// existing array and selection are kept.
    /// </summary>
    private void OnSettingUpdate()
    {
        if (GameDB.Instance == null)
        {
            Debug.Log("StageMgr OnSettingUpdate GameDB error!");
            return;
        }

        var data = GameDB.Instance.CRM_HEAD["Loops"].AsArray;
        List<LoopData> loopDataList = new List<LoopData>();
        for(int i = 0; i < data.Count; i++)
        {
            LoopData loopData = ScriptableObject.CreateInstance<LoopData>();
            loopData.StageDataList = new List<StageData>();

            var stageDataJsonList = data[i].AsObject["LoopData"].AsArray;

            for (int j = 0; j < stageDataJsonList.Count; j++)
            {
                var jsonString = stageDataJsonList[j].ToString();
                StageData stageData = ScriptableObject.CreateInstance<StageData>();
                JsonUtility.FromJsonOverwrite(jsonString, stageData);
                loopData.StageDataList.Add(stageData);
            }

            loopData.extraPassesInLoop = data[i].AsObject["extraPassesInLoop"].AsInt;

            loopDataList.Add(loopData);
        }

        if (loopDataList.Count == 0)
        {
            Debug.Log("StageData error!!!");
            return;
        }

        loops = loopDataList.ToArray();

        // Picks the loop and stage again with the capped index, because the number of loops may
        // have changed.
        int loopIdx = Mathf.Min(m_data.currentLoopID, loops.Length - 1);
        currentLoop = loops[loopIdx];

        currentStage = currentLoop.GetStage(m_data.currentStageId);
    }

    [SerializeField]
    private List<LoopData> testLoops;

    [SerializeField]
    private bool testExport;
    /// <summary>
    /// Writes loops back out in the shape OnSettingUpdate reads, joining elements with commas by
    /// string concatenation, to a relative path under Assets/Resources/DB.
    /// </summary>
    public void ExportJson()
    {
        // Make JSON data
        string jsonString = "{\"Loops\":[";
        for (int i = 0; i < loops.Length; i++)
        {
            LoopData loopData = loops[i];
            string loopDataString = "{\"LoopData\":[";
            for (int j = 0; j < loopData.StageDataList.Count; j++)
            {
                StageData stageData = loopData.StageDataList[j];
                string stageDataString = string.Empty;
                stageDataString += JsonUtility.ToJson(stageData);
                stageDataString += string.Empty;
                if (j != loopData.StageDataList.Count - 1)
                {
                    stageDataString += ",";
                }
                loopDataString += stageDataString;
            }
            loopDataString += "],";
            loopDataString += "\"extraPassesInLoop\":";
            loopDataString += loopData.extraPassesInLoop;
            loopDataString += "}";
            if (i != loops.Length - 1)
            {
                loopDataString += ",";
            }
            jsonString += loopDataString;
        }
        jsonString += "]}";

        File.WriteAllText(@".\Assets\Resources\DB\levelData.json", jsonString);
    }

    /// <summary>
    /// Parses the same shape into testLoops, then replaces loops with it. currentLoop and
    /// currentStage are not picked again here.
    /// </summary>
    public void ReadJson(string jsonString)
    {
        testLoops = new List<LoopData>();
        var data = SimpleJSON.JSON.Parse(jsonString);
        var loops = data["Loops"].AsArray;
        for (int i = 0; i < loops.Count; i++)
        {
            LoopData loopData = ScriptableObject.CreateInstance<LoopData>();
            loopData.StageDataList = new List<StageData>();

            var stageDataJsonList = loops[i].AsObject["LoopData"].AsArray;

            for (int j = 0; j < stageDataJsonList.Count; j++)
            {
                var jsonStage = stageDataJsonList[j].ToString();
                StageData stageData = ScriptableObject.CreateInstance<StageData>();
                JsonUtility.FromJsonOverwrite(jsonStage, stageData);
                loopData.StageDataList.Add(stageData);
            }

            loopData.extraPassesInLoop = loops[i].AsObject["extraPassesInLoop"].AsInt;

            testLoops.Add(loopData);
        }

        this.loops = testLoops.ToArray();
    }

    /// <summary>
    /// Ticking testExport in the Inspector runs ExportJson once and then unticks the box.
    /// </summary>
    private void OnValidate()
    {
        if (testExport)
        {
            ExportJson();
            testExport = false;
        }
    }

    /// <summary>
    /// After a successful login, this posts the loop count if at least one loop is finished and its
    /// trophy was not posted yet. The flag is then saved so the count is not posted again.
    /// </summary>
    private void OnGameServiceLoggedIn(LoopWrapper.SocialResultCode code, bool isLoggedIn, string mes)
    {
        // Post your score to the Leaderboard after you logged in, if you didn't receive a higher score before.
        if ( isLoggedIn && !Instance.IsTrophyPostedToLb && Instance.CurrentLoopID > 0 )
        {
            GartaNix.Singleton<LoopWrapper>.Instance.PostGameServiceLeaderboardScore(LoopWrapper.LeaderboardID2,
                                                                                Instance.CurrentLoopID, null);
            Instance.IsTrophyPostedToLb = true;
            GameSaveMgr.Instance.Save();
        }
    }
}
