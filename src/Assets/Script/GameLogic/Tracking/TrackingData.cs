/*
 * Keeps one run's tracking state: score, coins, combo counts, equipped items, stage position, run
 * timing and tutorial progress. StartPlaying stamps the start time and copies the inventory
 * selection into the four item slots. StopPlaying stamps the end time and then saves. Save writes
 * the singleton's public fields as JSON to PlayerPrefs. Load reads that JSON into a temporary
 * object and copies it into the singleton through SetData.
 */
using System;
using GartaNix;
using UnityEngine;

[Serializable]
public class TrackingData : Singleton<TrackingData>
{
    // GamePlay data
    public int currentStageId;
    public int currentLoopID;
    public float timeStartRun;
    public int score;
    public int coinEarned;
    public int superCollectible;
    public int[] comboCount;
    public int comboLevel;
    public string itemEquip1;
    public string itemEquip2;
    public string itemEquip3;
    public string itemEquip4;
    /// <summary>
    /// A property, so JsonUtility does not save it; it is recomputed from the stage and loop. For
    /// example, stage 3 on loop 2 gives 3 + 2 × MAX_STAGE.
    /// </summary>
    public int progressIndex { get { return currentStageId + (currentLoopID * LoopData.MAX_STAGE);} }
    public bool isPlaying = false;
    public float timeEndRun;
    
    // Tutorial data
    public string tutorial_progress;
    public int tutorial_action;
    
    public void SetData(TrackingData trackingData)
    {
        // Sizes the combo array to the source only when none exists yet. An existing array keeps
        // its length.
        if (comboCount == null || comboCount.Length == 0)
        {
            comboCount = new int[trackingData.comboCount.Length];
        }
        score = trackingData.score;
        coinEarned = trackingData.coinEarned;
        superCollectible = trackingData.superCollectible;
        comboLevel = trackingData.comboLevel;
        if (trackingData.comboCount.Length > 0)
        {
            // Copies only the overlapping prefix, so a saved array of a different length cannot
            // overrun either array.
            for (int i = 0; i < comboCount.Length && i < trackingData.comboCount.Length; ++i)
            {
                comboCount[i] = trackingData.comboCount[i];
            }
        }

        isPlaying = trackingData.isPlaying;
        timeStartRun = trackingData.timeStartRun;
        timeEndRun = trackingData.timeEndRun;
        // These fields are written to the singleton, not to this object. When Load calls this
        // method, the two are the same object.
        Singleton<TrackingData>.Instance.itemEquip1 = trackingData.itemEquip1;
        Singleton<TrackingData>.Instance.itemEquip2 = trackingData.itemEquip2;
        Singleton<TrackingData>.Instance.itemEquip3 = trackingData.itemEquip3;
        Singleton<TrackingData>.Instance.itemEquip4 = trackingData.itemEquip4;
        
        Singleton<TrackingData>.Instance.currentStageId = trackingData.currentStageId;
        Singleton<TrackingData>.Instance.currentLoopID = trackingData.currentLoopID;
        Singleton<TrackingData>.Instance.tutorial_action = trackingData.tutorial_action;
        Singleton<TrackingData>.Instance.tutorial_progress = trackingData.tutorial_progress;
    }
    public void ResetData()
    {
        // Reuses an existing combo array. A new one gets 5 slots.
        if (comboCount == null || comboCount.Length == 0)
        {
            // 4 + 1 less combos
            comboCount = new int[5];
        }
        // Clears only the score and combo tallies. Items, stage, timing and tutorial fields keep
        // their values.
        score = 0;
        coinEarned = 0;
        superCollectible = 0;
        comboLevel = 0;
        for (int i = 0; i < comboCount.Length; ++i)
        {
            comboCount[i] = 0;
        }
    }
    
    public void StartPlaying()
    {
        isPlaying = true;
        // Time.time is in seconds since the game started.
        timeStartRun = Time.time;
        
        Singleton<TrackingData>.Instance.itemEquip1 = InventoryManager.Instance.Selection.Character;
        Singleton<TrackingData>.Instance.itemEquip2 = InventoryManager.Instance.Selection.Kit;
        Singleton<TrackingData>.Instance.itemEquip3 = InventoryManager.Instance.Selection.Celeb;
        Singleton<TrackingData>.Instance.itemEquip4 = InventoryManager.Instance.Selection.Ball;
    }
    
    public void StopPlaying()
    {
        isPlaying = false;
        timeEndRun = Time.time;
        // Saving here persists the run's end time and results as soon as the run stops.
        Save();
    }
    
    public void Save()
    {
        string jsonString = JsonUtility.ToJson(Singleton<TrackingData>.Instance);
        PlayerPrefs.SetString("TrackingData", jsonString);
        PlayerPrefs.Save();
    }
    
    public void Load()
    {
        // With no saved key, the current values are left unchanged.
        if (PlayerPrefs.HasKey("TrackingData"))
        {
            string jString = PlayerPrefs.GetString("TrackingData");
            Debug.Log("Load dataString = " + jString);
            TrackingData trackingData = JsonUtility.FromJson<TrackingData>(jString);
            Singleton<TrackingData>.Instance.SetData(trackingData);
        }
        
    }
}
