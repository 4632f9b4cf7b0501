using System;
using GartaNix;

/// <summary>
/// Central save of the game: gathers each manager's save string and keeps them in SaveMgr's file
/// (LoopWrapper.Save/Load). Managers read their part in Awake, so the file is also loaded on first use.
/// The game is also saved when the app goes to the background or quits.
/// </summary>
public class GameSaveMgr : MonoSingleton<GameSaveMgr>
{
    const string KEY_INVENTORY = "Inventory";
    const string KEY_STAGE = "Stage";
    const string KEY_ACHIEVEMENT = "Achievement";
    const string KEY_MISSION = "Mission";
    const string KEY_MISSION_SPAWN = "MissionSpawn";
    const string KEY_HOURLY_REWARD = "HourlyReward";
    const string KEY_DAILY_REWARD = "DailyReward";
    const string KEY_TUTORIAL = "Tutorial";
    const string KEY_WELCOME_GIFT = "WelcomeGift";

    bool isLoaded;

    public void LoadSave()
    {
        if (isLoaded)
            return;

        // the native save opens with the online library's boot (LoopStartUp); until then nothing can be read
        if (!LoopWrapper.Instance.IsSaveGameInit())
            return;

        int result = SaveMgr.Instance.LoadGame();
        Utility.Log("[GameSaveMgr] LoadSave result = " + result);
        isLoaded = true;
    }

    public void Save()
    {
        LoadSave();

        Gather(KEY_INVENTORY, InventoryManager.Instance, () => InventoryManager.Instance.GetSaveString());
        Gather(KEY_STAGE, StageManager.Instance, () => StageManager.Instance.GetSaveString());
        Gather(KEY_ACHIEVEMENT, AchievementMgr.Instance, () => AchievementMgr.Instance.GetSaveString());
        Gather(KEY_MISSION, MissionMgr.Instance, () => MissionMgr.Instance.GetSaveString());
        Gather(KEY_MISSION_SPAWN, MissionMgr.Instance, () => MissionMgr.Instance.GetSpawnSaveString());
        Gather(KEY_HOURLY_REWARD, HourlyRewardManager.Instance, () => HourlyRewardManager.Instance.GetSaveString());
        Gather(KEY_DAILY_REWARD, DailyRewardManager.Instance, () => DailyRewardManager.Instance.GetSaveString());

        int result = SaveMgr.Instance.SaveGame();
        Utility.Log("[GameSaveMgr] Save result = " + result);
    }

    // an absent manager keeps the part last loaded/saved
    void Gather(string key, UnityEngine.Object owner, Func<string> getSaveString)
    {
        if (owner == null)
            return;

        string value = getSaveString();
        if (value != null)
            SaveMgr.Instance.SaveString(key, value);
    }

    string Get(string key)
    {
        LoadSave();
        return SaveMgr.Instance.GetString(key);
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
            Save();
    }

    void OnApplicationQuit()
    {
        Save();
    }

    public string GetInventorySave() { return Get(KEY_INVENTORY); }
    public string GetStageSave() { return Get(KEY_STAGE); }
    public string GetAchievementSave() { return Get(KEY_ACHIEVEMENT); }
    public string GetMissionSave() { return Get(KEY_MISSION); }
    public string GetMissionSpawnSave() { return Get(KEY_MISSION_SPAWN); }
    public string GetHourlyRewardSave() { return Get(KEY_HOURLY_REWARD); }
    public string GetDailyRewardSave() { return Get(KEY_DAILY_REWARD); }

    public string TutorialSaveString
    {
        get { return Get(KEY_TUTORIAL); }
        set { LoadSave(); SaveMgr.Instance.SaveString(KEY_TUTORIAL, value ?? string.Empty); }
    }

    public int welcomeGift
    {
        get { LoadSave(); return Math.Max(0, SaveMgr.Instance.GetInt(KEY_WELCOME_GIFT)); }
        set { LoadSave(); SaveMgr.Instance.SaveInt(KEY_WELCOME_GIFT, value); }
    }
}
