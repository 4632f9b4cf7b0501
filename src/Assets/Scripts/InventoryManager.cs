/*
 * Keeps the player's persistent inventory: coin totals, high score, unlocked and selected cosmetic
 * items, the current list of enemy kits, and per-item ad-watch counts, all held in one
 * serializable InventorySave object. The data is loaded from GameSaveMgr's stored JSON in Awake,
 * and GetSaveString hands the same object back as JSON. Game and UI events subscribed in Init
 * drive coin resets, high-score tracking and enemy regeneration during play. Reward methods either
 * credit coins straight to the total or park them in a reward bag, show a popup, and pause or hide
 * the banner until the popup callback runs. Leaderboard posting happens at game over or, if the
 * player was offline then, on the next game-service login.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using GartaNix;

public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and used by other components and by OnGameServiceLoggedIn to reach this
    /// manager.
    /// </summary>
    public static InventoryManager Instance;

    /// <summary>
    /// Everything that persists between sessions; JsonUtility serializes its public fields, and
    /// m_data is the only instance the manager works on.
    /// </summary>
    [System.Serializable]
    private class InventorySave
    {
        public UserSelection Selection;
        public int HighScore;
        public int TotalCoin;
        public List<string> unlockedChars;
        public List<string> unlockedKits;
        public List<string> unlockedBalls;
        public List<string> unlockedCelebs;
        public List<string> enemyCountries;
        /// <summary>
        /// Coins earned from rewards but not yet shown as added to TotalCoin;
        /// PushRewardCoinsToTotal moves them, and LoadSave folds any leftover into TotalCoin on the
        /// next launch.
        /// </summary>
        public int RewardCoinBag;
        /// <summary>
        /// Cleared when a new high score is set and set again after a post, so a score set while
        /// offline can be posted after a later login.
        /// </summary>
        public bool isHSPostedToLb;
        /// <summary>
        /// Each entry has the form "id,count", for example "ball_03,2"; the two methods below parse
        /// and rewrite entries in that form.
        /// </summary>
        public List<string> adsWatched;

        public InventorySave()
        {
            unlockedChars = new List<string>();
            unlockedKits = new List<string>();
            unlockedBalls = new List<string>();
            unlockedCelebs = new List<string>();
            Selection = new UserSelection();
            enemyCountries = new List<string>();
            TotalCoin = 0;
            RewardCoinBag = 0;
            isHSPostedToLb = false;
            adsWatched = new List<string>();
        }

        /// <summary>
        /// Returns the count of the first entry whose id matches exactly, e.g. "ball_03,2" gives 2
        /// for "ball_03". A count that fails to parse yields 0, and so does an id with no entry;
        /// null, empty and comma-less entries are skipped.
        /// </summary>
        public int GetNumberOfAdsWatched(string id)
        {
            for (int i = 0; i < adsWatched.Count; i++)
            {
                string info = adsWatched[i];
                if (!string.IsNullOrEmpty(info))
                {
                    string[] split = info.Split(',');
                    if (split.Length > 1)
                    {
                        // when saving, we should alway save in the format id,num
                        if (split[0].CompareTo(id) == 0)
                        {
                            string num = split[1];
                            int numConvert = 0;
                            int.TryParse(num, out numConvert);
                            return numConvert;

                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Rewrites the first matching entry with its count plus one ("ball_03,2" becomes
        /// "ball_03,3"); when no entry matches, "id,1" is appended. An unparsable count is read as
        /// 0, so it becomes 1.
        /// </summary>
        public void IncreaseNumberOfAdsWatched(string id)
        {
            for (int i = 0; i < adsWatched.Count; i++)
            {
                string info = adsWatched[i];
                if (!string.IsNullOrEmpty(info))
                {
                    string[] split = info.Split(',');
                    if (split.Length > 1)
                    {
                        // when saving, we should alway save in the format id,num
                        if (split[0].CompareTo(id) == 0)
                        {
                            string num = split[1];
                            int numConvert = 0;
                            int.TryParse(num, out numConvert);

                            numConvert++;

                            StringBuilder sb = new StringBuilder();
                            sb.Append(id);
                            sb.Append(",");
                            sb.Append(numConvert.ToString());

                            adsWatched[i] = sb.ToString();

                            return;
                        }
                    }
                }
            }

            StringBuilder sb2 = new StringBuilder();
            sb2.Append(id);
            sb2.Append(",");
            sb2.Append("1");
            adsWatched.Add(sb2.ToString());
        }
    }

    /// <summary>
    /// Replaced as a whole by LoadSave and ResetSave, so callers should go through the manager
    /// rather than keep references to its lists across a reset.
    /// </summary>
    private InventorySave m_data;

    /// <summary>
    /// The equipped item id for each customization slot; the parameterless constructor gives the
    /// "_00" ids used for a fresh save.
    /// </summary>
    [System.Serializable]
    public class UserSelection
    {
        public string Character;
        public string Kit;
        public string Ball;
        public string Celeb;

        public UserSelection()
        {
            Character = "char_00";
            Kit = "kit_00";
            Ball = "ball_00";
            Celeb = "celeb_00";
        }

        public UserSelection(string charID, string kitID, string ballID, string celebID)
        {
            Character = charID;
            Kit = kitID;
            Ball = ballID;
            Celeb = celebID;
        }
    }
    /// <summary>
    /// Coins collected in the current run; zeroed on NEW_GAME_BEGIN and END_STAGE.
    /// </summary>
    public int CurrentCoin;
    /// <summary>
    /// Coins collected in the current stage; RewardIVRevive credits this amount to the total.
    /// </summary>
    public int StageCoin;
    /// <summary>
    /// Set by UI_HIGH_SCORE_CHANGE and cleared on NEW_GAME_BEGIN, so it reports whether the run in
    /// progress has raised the high score.
    /// </summary>
    public bool IsNewHighScore;

    /// <summary>
    /// Instance is set before Init so handlers reached while loading can already use it.
    /// </summary>
    protected void Awake()
    {
        Instance = this;
        Init();
    }

    private void Start()
    {
        // Login callback registration is scheduled with a 1f delay through JobScheduler instead of
        // being made directly in Start.
        JobScheduler.AddJobs(delegate ()
        {
            // regiter for login 
            LoopWrapper.Instance.RegisterGameServiceLogInCallback(OnGameServiceLoggedIn);
        }, 1f);
    }

    /// <summary>
    /// Loads the save first so the event handlers subscribed next always have an m_data to work on.
    /// </summary>
    void Init()
    {
        LoadSave();

        IsNewHighScore = false;

        GameEvent.NEW_GAME_BEGIN += ResetCurrentCoin;
        GameEvent.NEW_GAME_BEGIN += ResetHighScoreStatus;
        GameEvent.END_STAGE += OnEndStage;
        GameEvent.GAME_OVER += OnGameOver;
        UIEvent.UI_HIGH_SCORE_CHANGE += EnableHighScoreStatus;
        GameEvent.STAGE_CHANGE += CheckEnemies;

        // Re-broadcasts the run's coin count whenever the revive screen opens so it shows the
        // current value.
        UIEvent.UI_SHOW_REVIVE += () =>
        {
            UIEvent.UI_LEVEL_COIN_CHANGE.Raise(CurrentCoin);
        };
    }

    /// <summary>
    /// Runs on every STAGE_CHANGE but only rebuilds the enemy list when the current stage id is 0.
    /// </summary>
    void CheckEnemies(StageData data)
    {
        if(StageManager.Instance.CurrentStageID == 0)
        {
            GenerateNewEnemies();
        }
    }


    /// <summary>
    /// Picks a kit whose color tag differs from the player's and which is not already in
    /// enemyCountries, choosing uniformly among those candidates; Random.Range with int bounds
    /// excludes the upper bound, so any index from 0 to Count-1 can come out.
    /// </summary>
    string GetRandomEnemy()
    {
        List<string> kits = new List<string>();
        KitColorTag tag = PlayerManager.Instance.KitTag;
        for (int i = 0, iLen = DataManager.Instance.orderedKitIds.Count; i < iLen; i++)
        {
            string id = DataManager.Instance.orderedKitIds[i];
            KitData kit = DataManager.Instance.GetKitData(id);
            if (kit.ColorTag != tag)
            {
                bool isNewEnemy = true;
                for (int j = 0; j < m_data.enemyCountries.Count; j++)
                {
                    if (id.Equals(m_data.enemyCountries[j]))
                    {
                        isNewEnemy = false;
                        break;
                    }
                }

                if (isNewEnemy)
                {
                    kits.Add(id);
                }
            }
        }

        int kitIndex = Random.Range(0, kits.Count);

        return kits[kitIndex];
    }

    // this is called on stage 0
    public void GenerateNewEnemies()
    {
        // The list is cleared first, so the duplicate check below compares against an empty list
        // and every kit with a different color tag becomes a candidate.
        m_data.enemyCountries.Clear();

        // get all that has different color tag than the player
        List<string> kits = new List<string>();
        KitColorTag tag = PlayerManager.Instance.KitTag;
        for (int i = 0, iLen = DataManager.Instance.orderedKitIds.Count; i < iLen; i++)
        {
            string id = DataManager.Instance.orderedKitIds[i];
            KitData kit = DataManager.Instance.GetKitData(id);
            if (kit.ColorTag != tag)
            {
                bool isNewEnemy = true;
                for (int j = 0; j < m_data.enemyCountries.Count; j++)
                {
                    if (id.Equals(m_data.enemyCountries[j]))
                    {
                        isNewEnemy = false;
                        break;
                    }
                }

                if (isNewEnemy)
                {
                    kits.Add(id);
                }
            }            
        }

        // "kit_00" is never offered as an enemy here, even when its color tag differs from the
        // player's.
        kits.RemoveAll(x => x.Equals("kit_00"));

        // random 7 enemies (loops)
        for (int i = 0; i < 7; i++)
        {
            int kitIndex = Random.Range(0, kits.Count);
            m_data.enemyCountries.Add(kits[kitIndex]);
            kits.RemoveAt(kitIndex);
        }
    }

    /// <summary>
    /// Called after Selection.Kit is updated; if the newly chosen kit is among the enemies, the
    /// first such entry is swapped for a fresh random enemy so the player does not face their own
    /// kit.
    /// </summary>
    public void OnPlayerChangeKit()
    {
        for (int i = 0; i < m_data.enemyCountries.Count; i++)
        {
            if (m_data.enemyCountries[i].Equals(m_data.Selection.Kit))
            {
                m_data.enemyCountries[i] = GetRandomEnemy();
                break;
            }
        }
    }

    /// <summary>
    /// Generates enemies lazily when the list is missing or empty, then returns the stored list
    /// itself, so changes made by a caller go into the saved data.
    /// </summary>
    public List<string> GetEnemyCountries()
    {
        if(m_data.enemyCountries == null || m_data.enemyCountries.Count == 0)
        {
            GenerateNewEnemies();
        }

        return m_data.enemyCountries;
    }

    public int TotalCoin { get { return m_data.TotalCoin; } }
    /// <summary>
    /// The setter only ever raises the value; an equal or lower score is ignored with a warning.
    /// </summary>
    public int HighScore
    {
        get { return m_data.HighScore; }
        set
        {
            if (value > m_data.HighScore)
            {
                m_data.HighScore = value;
            }
            else
            {
                Utility.LogWarning("New score is less than current high score. Can not set!");
            }
        }
    }

    public bool IsHSPostedToLb
    {
        get { return m_data.isHSPostedToLb; }
        set { m_data.isHSPostedToLb = value; }
    }

    /// <summary>
    /// An empty or missing save string starts a fresh InventorySave; otherwise the JSON is
    /// deserialized and UI events are raised so displays show the loaded totals.
    /// </summary>
    private void LoadSave()
    {
        string jsonStr = GameSaveMgr.Instance.GetInventorySave();
        
        if(string.IsNullOrEmpty(jsonStr))
        {
            m_data = new InventorySave();
        }
        else
        {
            m_data = JsonUtility.FromJson<InventorySave>(jsonStr);

            // adjust the total coin with the amount from reward coin bag
            m_data.TotalCoin += m_data.RewardCoinBag;
            m_data.RewardCoinBag = 0;
        }
        
        UIEvent.UI_TOTAL_COIN_CHANGE.Raise(TotalCoin);
        UIEvent.UI_HIGH_SCORE_CHANGE.Raise();
    }

    /// <summary>
    /// Builds a fresh save, fills its enemy list and saves immediately, so the stored data matches
    /// the reset state.
    /// </summary>
    void ResetSave()
    {
        m_data = new InventorySave();
        GenerateNewEnemies();

        GameSaveMgr.Instance.Save();
    }

    public string GetSaveString()
    {
        
        return JsonUtility.ToJson(m_data);
    }
        

    public UserSelection Selection { get { return m_data.Selection; } }



    /// <summary>
    /// Position within the unlock list, which is in unlock order because UnlockItem appends; -1
    /// when the item is not unlocked or the type is not handled.
    /// </summary>
    public int IndexOfUnlockedItem(CustomType type, string id)
    {
        switch (type)
        {
            case CustomType.CHARACTER:
                if (m_data.unlockedChars.Contains(id))
                {
                    return m_data.unlockedChars.IndexOf(id);
                }
                break;
            case CustomType.KIT:
                if (m_data.unlockedKits.Contains(id))
                {
                    return m_data.unlockedKits.IndexOf(id);
                }
                break;
            case CustomType.BALL:
                if (m_data.unlockedBalls.Contains(id))
                {
                    return m_data.unlockedBalls.IndexOf(id);
                }
                break;
            case CustomType.CELEB:
                if (m_data.unlockedCelebs.Contains(id))
                {
                    return m_data.unlockedCelebs.IndexOf(id);
                }
                break;
            default:

                break;
        }

        return -1;
    }

    /// <summary>
    /// Appends the id only if absent, so each list holds an id at most once and repeated unlocks
    /// are harmless; an unhandled type does nothing. No save is made here.
    /// </summary>
    public void UnlockItem(CustomType type, string id)
    {
        switch (type)
        {
            case CustomType.CHARACTER:
                if (!m_data.unlockedChars.Contains(id))
                {
                    m_data.unlockedChars.Add(id);
                }
                break;
            case CustomType.KIT:
                if (!m_data.unlockedKits.Contains(id))
                {
                    m_data.unlockedKits.Add(id);
                }
                break;
            case CustomType.BALL:
                if (!m_data.unlockedBalls.Contains(id))
                {
                    m_data.unlockedBalls.Add(id);
                }
                break;
            case CustomType.CELEB:
                if (!m_data.unlockedCelebs.Contains(id))
                {
                    m_data.unlockedCelebs.Add(id);
                }
                break;
            default:

                break;
        }
    }

    public bool IsItemUnlocked(CustomType type, string id)
    {
        switch (type)
        {
            case CustomType.CHARACTER:
                return m_data.unlockedChars.Contains(id);
            case CustomType.KIT:
                return m_data.unlockedKits.Contains(id);
            case CustomType.BALL:
                return m_data.unlockedBalls.Contains(id);
            case CustomType.CELEB:
                return m_data.unlockedCelebs.Contains(id);
        }

        return false;
    }

    /// <summary>
    /// Stores the id without checking that it is unlocked and copies it to the tracking slot for
    /// that type (character 1, kit 2, celeb 3, ball 4). The kit case also refreshes the enemy list.
    /// The save at the end runs for every type, including unhandled ones.
    /// </summary>
    public void SetSelectedId(CustomType customType, string id)
    {
        switch (customType)
        {
            case CustomType.CHARACTER:
                m_data.Selection.Character = id;
                TrackingData.Instance.itemEquip1 = id;
                break;
            case CustomType.KIT:
                m_data.Selection.Kit = id;
                TrackingData.Instance.itemEquip2 = id;
                OnPlayerChangeKit();
                break;
            case CustomType.BALL:
                m_data.Selection.Ball = id;
                TrackingData.Instance.itemEquip4 = id;
                break;
            case CustomType.CELEB:
                m_data.Selection.Celeb = id;
                TrackingData.Instance.itemEquip3 = id;
                break;
            default:

                break;
        }

        GameSaveMgr.Instance.Save();
    }

    /// <summary>
    /// Total across all four unlock lists.
    /// </summary>
    public int GetUnlockedItemCount()
    {
        int count = 0;
        count += m_data.unlockedChars.Count;
        count += m_data.unlockedKits.Count;
        count += m_data.unlockedCelebs.Count;
        count += m_data.unlockedBalls.Count;

        return count;
    }

    public int GetUnlockedItemCount(CustomType type)
    {
        switch (type)
        {
            case CustomType.CHARACTER:
                return m_data.unlockedChars.Count;
            case CustomType.KIT:
                return m_data.unlockedKits.Count;
            case CustomType.BALL:
                return m_data.unlockedBalls.Count;
            case CustomType.CELEB:
                return m_data.unlockedCelebs.Count;
        }

        return 0;
    }

    private void ResetHighScoreStatus()
    {
        IsNewHighScore = false;
    }

    private void EnableHighScoreStatus()
    {
        IsNewHighScore = true;
    }

    public void ResetCurrentCoin()
    {
        CurrentCoin = 0;
        StageCoin = 0;
        UIEvent.UI_LEVEL_COIN_CHANGE.Raise(CurrentCoin);
        TrackingData.Instance.coinEarned = CurrentCoin;
    }

    /// <summary>
    /// Adds to the run, the stage and the stored total at once, clamping the total at zero (total 3
    /// with amount -5 gives 0). No save and no total-coin UI event happen here, unlike
    /// AdjustTotalCoin.
    /// </summary>
    public void AdjustCurrentCoin(int amount)
    {
        CurrentCoin += amount;
        StageCoin += amount;
        UIEvent.UI_LEVEL_COIN_CHANGE.Raise(CurrentCoin);
        GameEvent.EARN_LEVEL_COIN.Raise(amount);

        TrackingData.Instance.coinEarned = CurrentCoin;

        m_data.TotalCoin += amount;
        if(m_data.TotalCoin < 0) { m_data.TotalCoin = 0; }
    }

    /// <summary>
    /// Clamps at zero like AdjustCurrentCoin, then announces the new total and the change and
    /// saves.
    /// </summary>
    public void AdjustTotalCoin(int amount)
    {
        m_data.TotalCoin += amount;
        if (m_data.TotalCoin < 0) { m_data.TotalCoin = 0; }

        UIEvent.UI_TOTAL_COIN_CHANGE.Raise(m_data.TotalCoin);
        GameEvent.EARN_TOTAL_COIN.Raise(amount);

        GameSaveMgr.Instance.Save();
    }

    /// <summary>
    /// Coins go into the bag rather than the visible total; the save keeps them across a restart.
    /// </summary>
    public void EarnRewardCoins(int amount)
    {
        m_data.RewardCoinBag += amount;
        GameSaveMgr.Instance.Save();
    }

    /// <summary>
    /// An empty bag returns early with no sound. AdjustTotalCoin saves before the bag is zeroed, so
    /// another Save follows the reset.
    /// </summary>
    public void PushRewardCoinsToTotal()
    {
        if(m_data.RewardCoinBag == 0) { return; }

        SoundMgr.Instance.PlaySFX(SoundDefine.ID.COIN_APPEAR);

        AdjustTotalCoin(m_data.RewardCoinBag);
        m_data.RewardCoinBag = 0;
        GameSaveMgr.Instance.Save();
    }

    /// <summary>
    /// Main-menu ad reward: the coins go into the bag, the popup is shown and the game is paused;
    /// OnRewardOkMM resumes it and plays the flying coins.
    /// </summary>
    public void RewardIVMM()
    {
        EarnRewardCoins(GameSetting.Instance.IV_Reward_SC_MM);
        UIEvent.UI_SHOW_REWARD_POPUP.Invoke(GameSetting.Instance.IV_Reward_SC_MM, OnRewardOkMM);

        TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(GameSetting.Instance.IV_Reward_SC_MM, "ad_reward", string.Empty);

        GameManager.Instance.Pause();
    }

    private void OnRewardOkMM()
    {
        GameManager.Instance.Resume();
        UIEvent.UI_FLYING_COINS.Raise();
    }

    /// <summary>
    /// Credits StageCoin directly to the total. StageCoin has already been added to TotalCoin
    /// during play by AdjustCurrentCoin, so this credits the same amount a second time.
    /// </summary>
    public void RewardIVRevive()
    {
        AdjustTotalCoin(StageCoin);
        UIEvent.UI_SHOW_REWARD_POPUP.Invoke(StageCoin, OnRewardOkRevive);

        TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(StageCoin, "ad_reward", string.Empty);

        GameManager.Instance.Pause();
    }

    /// <summary>
    /// Resumes only when the game manager's isEndStageShowIV flag is set; otherwise the game stays
    /// paused after the popup closes.
    /// </summary>
    private void OnRewardOkRevive()
    {
        if (GameManager.Instance.isEndStageShowIV)
        {
            GameManager.Instance.Resume();
        }
    }

    /// <summary>
    /// Result-menu ad reward credited straight to the total, with the popup shown and the game
    /// paused.
    /// </summary>
    public void RewardIVResult()
    {
        AdjustTotalCoin(GameSetting.Instance.IV_Reward_SC_Result_Menu);
        UIEvent.UI_SHOW_REWARD_POPUP.Invoke(GameSetting.Instance.IV_Reward_SC_Result_Menu, OnRewardOkResult);

        TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(GameSetting.Instance.IV_Reward_SC_Result_Menu, "ad_reward", string.Empty);

        GameManager.Instance.Pause();
    }

    private void OnRewardOkResult()
    {

    }

    /// <summary>
    /// Bag reward that hides the main-menu banner instead of pausing; the popup callback shows the
    /// banner again.
    /// </summary>
    public void RewardIncentivisedBannerMM()
    {
        EarnRewardCoins(GameSetting.Instance.IV_Reward_SC_MM);
        UIEvent.UI_SHOW_REWARD_POPUP.Invoke(GameSetting.Instance.IV_Reward_SC_MM, OnRewardOkIncentivisedBannerMM);

        TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(GameSetting.Instance.IV_Reward_SC_MM, "ad_reward", string.Empty);

        GameEvent.SHOW_MM_BANNER.Raise(false);
    }

    private void OnRewardOkIncentivisedBannerMM()
    {
        UIEvent.UI_FLYING_COINS.Raise();
        GameEvent.SHOW_MM_BANNER.Raise(true);
    }

    /// <summary>
    /// Same flow as the main-menu banner reward, with the result-menu amount.
    /// </summary>
    public void RewardIncentivisedBannerResult()
    {
        EarnRewardCoins(GameSetting.Instance.IV_Reward_SC_Result_Menu);
        UIEvent.UI_SHOW_REWARD_POPUP.Invoke(GameSetting.Instance.IV_Reward_SC_Result_Menu, OnRewardOkIncentivisedBannerResult);

        TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(GameSetting.Instance.IV_Reward_SC_Result_Menu, "ad_reward", string.Empty);

        GameEvent.SHOW_MM_BANNER.Raise(false);
    }

    private void OnRewardOkIncentivisedBannerResult()
    {
        UIEvent.UI_FLYING_COINS.Raise();
        GameEvent.SHOW_MM_BANNER.Raise(true);
    }

    /// <summary>
    /// Hourly and daily rewards reuse OnRewardOkMM, so closing the popup resumes the game and plays
    /// the flying-coin effect.
    /// </summary>
    public void RewardHourly(int amount)
    {
        EarnRewardCoins(amount);
        UIEvent.UI_SHOW_REWARD_POPUP.Invoke(amount, OnRewardOkMM);

        TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(amount, "hourly_reward", string.Empty);

        GameManager.Instance.Pause();
    }

    public void RewardDaily(int amount)
    {
        EarnRewardCoins(amount);
        UIEvent.UI_SHOW_REWARD_POPUP.Invoke(amount, OnRewardOkMM);

        TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(amount, "daily_reward", string.Empty);

        GameManager.Instance.Pause();
    }

    /// <summary>
    /// Resets the run and stage coins at stage end; unlike ResetCurrentCoin it leaves the tracked
    /// coinEarned value unchanged.
    /// </summary>
    void OnEndStage()
    {
        CurrentCoin = 0;
        StageCoin = 0;
        UIEvent.UI_LEVEL_COIN_CHANGE.Raise(CurrentCoin);
    }

    /// <summary>
    /// A new high score marks the leaderboard post as pending and updates the UI. If the game
    /// service is logged in, the high score is posted whether or not it changed and the pending
    /// flag is cleared; otherwise the flag stays false for OnGameServiceLoggedIn to handle.
    /// </summary>
    void OnGameOver()
    {
        if (ProgressionManager.Instance.CurrentScore > HighScore)
        {
            HighScore = ProgressionManager.Instance.CurrentScore;

            m_data.isHSPostedToLb = false;

            UIEvent.UI_HIGH_SCORE_CHANGE.Raise();
        }

        if (LoopWrapper.Instance.IsGameServiceLoggedIn())
        {
            LoopWrapper.Instance.PostGameServiceLeaderboardScore(LoopWrapper.LeaderboardID, HighScore, null);
            m_data.isHSPostedToLb = true;
        }

        GameSaveMgr.Instance.Save();
    }

    public int GetUnlockedKitCount()
    {
        return m_data.unlockedKits.Count;
    }

    #region 
    /// <summary>
    /// Kit helpers that walk the unlock list in unlock order; a kit that is not unlocked gives -1
    /// or an empty string.
    /// </summary>
    public int GetIndexOfUnlockedKit(string id)
    {
        if (m_data.unlockedKits.Contains(id))
        {
            return m_data.unlockedKits.IndexOf(id);
        }

        return -1;
    }

    /// <summary>
    /// Returns the kit unlocked right after the given one, or an empty string when the given kit is
    /// not unlocked.
    /// </summary>
    public string NextUnlockedKit(string id)
    {
        if (m_data.unlockedKits.Contains(id))
        {
            return m_data.unlockedKits[m_data.unlockedKits.IndexOf(id) + 1];
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the kit unlocked right before the given one, or an empty string when the given kit
    /// is not unlocked.
    /// </summary>
    public string PrevUnlockedKit(string id)
    {
        if (m_data.unlockedKits.Contains(id))
        {
            return m_data.unlockedKits[m_data.unlockedKits.IndexOf(id) - 1];
        }

        return string.Empty;
    }

    public string FirstUnlockedKit()
    {
        if (m_data.unlockedKits.Count > 0)
        {
            return m_data.unlockedKits[0];
        }

        return string.Empty;
    }

    public string LastUnlockedKit()
    {
        if (m_data.unlockedKits.Count > 0)
        {
            return m_data.unlockedKits[m_data.unlockedKits.Count - 1];
        }

        return string.Empty;
    }
    #endregion

    /// <summary>
    /// Compares the unlock count with the catalog count for the type; an unhandled type counts as
    /// fully unlocked.
    /// </summary>
    public bool IsAllItemUnlocked(CustomType type)
    {
        switch (type)
        {
            case CustomType.CHARACTER:
                return DataManager.Instance.CharacterCount == m_data.unlockedChars.Count;
            case CustomType.KIT:
                return DataManager.Instance.KitCount == m_data.unlockedKits.Count;
            case CustomType.BALL:
                return DataManager.Instance.BallCount == m_data.unlockedBalls.Count;
            case CustomType.CELEB:
                return DataManager.Instance.CelebCount == m_data.unlockedCelebs.Count;
            default:
                return true;
        }
    }

    public bool IsAllKitUnlocked()
    {
        return DataManager.Instance.KitCount == m_data.unlockedKits.Count;
    }

    public bool IsAllBallUnlocked()
    {
        return DataManager.Instance.BallCount == m_data.unlockedBalls.Count;
    }

    public bool IsAllCharacterUnlocked()
    {
        return DataManager.Instance.CharacterCount == m_data.unlockedChars.Count;
    }

    public bool IsAllCelebUnlocked()
    {
        return DataManager.Instance.CelebCount == m_data.unlockedCelebs.Count;
    }

    /// <summary>
    /// Posts a pending high score on login, as long as it is above zero, then marks it posted and
    /// saves so it is not sent again on the next login.
    /// </summary>
    private void OnGameServiceLoggedIn(LoopWrapper.SocialResultCode code, bool isLoggedIn, string mes)
    {
        if (isLoggedIn)
        {
            if (!Instance.IsHSPostedToLb && Instance.HighScore > 0)
            {
                LoopWrapper.Instance.PostGameServiceLeaderboardScore(
                    LoopWrapper.LeaderboardID,
                    Instance.HighScore,
                    null);

                Instance.IsHSPostedToLb = true;
                GameSaveMgr.Instance.Save();
            }
        }
    }

    /// <summary>
    /// Ads still needed for the item, e.g. 5 required and 2 watched gives 3; the result is not
    /// clamped, so watching more than required gives a negative number.
    /// </summary>
    public int GetNumberOfAdsLeft(CustomType type, string id)
    {
        int watched = m_data.GetNumberOfAdsWatched(id);
        int to_be_wathced = DataManager.Instance.GetNumberOfAdsToWatch(type, id);

        return to_be_wathced - watched;
    }

    /// <summary>
    /// The type is not used; counts are keyed by id alone, so two types sharing an id share one
    /// count.
    /// </summary>
    public int GetNumberOfAdsWatched(CustomType type, string id)
    {
        return m_data.GetNumberOfAdsWatched(id);
    }

    /// <summary>
    /// Changes only the in-memory count; nothing is saved here.
    /// </summary>
    public void IncreaseNumberOfAdsWatched(string id)
    {
        m_data.IncreaseNumberOfAdsWatched(id);
    }

    #region
    /// <summary>
    /// Returns the gacha ids for the type that are not yet unlocked, keeping the catalog's order. A
    /// type outside the four cases gives an empty list, and the result is a new list, so editing it
    /// does not touch the saved data.
    /// </summary>
    public List<string> GetGachaItemList(CustomType type)
    {
        List<string> unlocked = new List<string>();
        List<string> all = new List<string>();
        List<string> to_open = new List<string>();

        switch (type)
        {
            case CustomType.BALL:
                unlocked.AddRange(m_data.unlockedBalls);
                all.AddRange(DataManager.Instance.gachaBallIds);
                break;
            case CustomType.CELEB:
                unlocked.AddRange(m_data.unlockedCelebs);
                all.AddRange(DataManager.Instance.gachaCelebIds);
                break;
            case CustomType.CHARACTER:
                unlocked.AddRange(m_data.unlockedChars);
                all.AddRange(DataManager.Instance.gachaCharacterIds);
                break;
            case CustomType.KIT:
                unlocked.AddRange(m_data.unlockedKits);
                all.AddRange(DataManager.Instance.gachaKitIds);
                break;
        }

        // loop throgh all items
        // compare with unlocked items
        // if all item not in unlocked item => add to the list

        for (int i = 0; i < all.Count; i++)
        {
            string id = all[i];
            bool isNew = true;

            for(int j = 0; j < unlocked.Count; j++)
            {
                string sub_id = unlocked[j];
                if (id.Equals(sub_id))
                {
                    isNew = false;
                    break;
                }
            }

            if(isNew)
            {
                to_open.Add(id);
            }
        }

        return to_open;
    }
    #endregion
}
