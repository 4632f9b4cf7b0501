/*
 * Keeps a local history of finished runs and exports it for sharing. EndTrack copies the current
 * run's figures from the TrackingData singleton into a TrackerRow and appends it to m_data's list.
 * It then saves the whole list as JSON under one PlayerPrefs key, which Start loads, so Load must
 * run before EndTrack or either export uses m_data. The exports write the list as JSON or CSV into
 * a Share folder under the persistent data path and pass the file to LoopWrapper's native share.
 */
using System.Collections.Generic;
using System.IO;
using GartaNix;
using UnityEngine;

public class SimpleTracker : MonoBehaviour
{
    [System.Serializable]
    class TrackerSave
    {
        public List<TrackerRow> m_scoreList;
     
        public TrackerSave()
        {
            // 2048 is only the starting capacity; the list grows past it.
            m_scoreList = new List<TrackerRow>(2048);
        }
    }

    public enum TrackerID
    {
        ONE_RUN = 0,
        TOTAL
    }

    [System.Serializable]
    public struct TrackerRow
    {
        public int score;
        public float timeInAP;
        public int stageReached;
        public int loopReached;
        public int[] comboCount;
        public int superCollectible;
        public int coin;
    }

    TrackerSave m_data;

    #region Enable/Disable

    void Start()
    {
        Load();
    }

    public void StartTrack()
    {
    }

    public void EndTrack()
    {
        TrackerRow row;
        row.score = Singleton<TrackingData>.Instance.score;
        // Time.time is scaled game time, measured from the run start stored in TrackingData.
        row.timeInAP = Time.time - Singleton<TrackingData>.Instance.timeStartRun;
        row.stageReached = Singleton<TrackingData>.Instance.currentStageId;
        row.loopReached = Singleton<TrackingData>.Instance.currentLoopID;
        // The array is cloned so the increment below does not alter TrackingData's counts, and
        // later changes there do not alter stored rows.
        row.comboCount = (int[])Singleton<TrackingData>.Instance.comboCount.Clone();
        row.superCollectible = Singleton<TrackingData>.Instance.superCollectible;
        row.coin = Singleton<TrackingData>.Instance.coinEarned;

        // A combo still running at level N of 2 or more is counted into slot N-2, e.g. level 3
        // adds one to comboCount[1]. Levels 0 or 1, or beyond the array, add nothing.
        int level = Singleton<TrackingData>.Instance.comboLevel;
        if (level > 1 && (level - 2) < row.comboCount.Length) {
            row.comboCount[level - 2]++;
        }
        m_data.m_scoreList.Add(row);

        // Every call rewrites the full list, so the saved string grows with each run.
        Save();
    }

    void Save()
    {
        PlayerPrefs.SetString("SimpleTracker", JsonUtility.ToJson(m_data));
    }

    void Load()
    {
        string str = PlayerPrefs.GetString("SimpleTracker");
        // A missing or empty key starts a fresh save.
        if (string.IsNullOrEmpty(str))
        {
            m_data = new TrackerSave();
        }
        else
        {
            m_data = JsonUtility.FromJson<TrackerSave>(str);
        }
    }

    public void ExportToTextFile()
    {
        string jsonStr = JsonUtility.ToJson(m_data);

        string shareFolderPath = Application.persistentDataPath + "/Share/";
        if (!Directory.Exists(shareFolderPath)) Directory.CreateDirectory(shareFolderPath);

        string filepath = shareFolderPath + "Report.json";

        StreamWriter writer = File.CreateText(filepath);
        writer.WriteLine(jsonStr);
        writer.Close();

        LoopWrapper.Instance.NativeShare(SystemInfo.deviceModel, string.Empty, string.Empty, filepath, "text/*", true, string.Empty);
    }

    public void ExportToCSVFile()
    {
        string shareFolderPath = Application.persistentDataPath + "/Share/";
        if (!Directory.Exists(shareFolderPath)) Directory.CreateDirectory(shareFolderPath);

        string filepath = shareFolderPath + "Report.csv";

        StreamWriter writer = File.CreateText(filepath);
        writer.WriteLine("\"Index\", \"Score\", \"Time In AP\", \"Loop Reached\", \"Stage Reached\", \"Super Collectibles\", \"Coins\", \"Combo 1 Count\", \"Combo 2 Count\", \"Combo 3 Count\", \"Combo 4 Count\"");

        int index = 1;
        foreach (TrackerRow row in m_data.m_scoreList)
        {
            // Index counts from 1 and time is written with two decimals. Every row needs at least
            // four combo entries, since slots 0 to 3 are read.
            writer.WriteLine(
                string.Format(
                    "\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{4}\", \"{5}\", \"{6}\", \"{7}\", \"{8}\", \"{9}\", \"{10}\"",
                    index++,
                    row.score,
                    row.timeInAP.ToString("0.00"),
                    row.loopReached,
                    row.stageReached,
                    row.superCollectible,
                    row.coin,
                    row.comboCount[0],
                    row.comboCount[1],
                    row.comboCount[2],
                    row.comboCount[3]
                )
            );
        }


        writer.Close();

        LoopWrapper.Instance.NativeShare(SystemInfo.deviceModel, string.Empty, string.Empty, filepath, "text/*", true, string.Empty);
    }

    public void ClearTrackerReport()
    {
        m_data = new TrackerSave();
        // An empty string is stored, which Load treats as no save.
        PlayerPrefs.SetString("SimpleTracker", string.Empty);
    }

    #endregion
}
