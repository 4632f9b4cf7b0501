/*
 * Tracks progress for a fixed table of 30 achievement rows by tying game, UI and tracking events
 * to increments or sets on specific rows. It restores each row's progress and sync flag from a
 * comma-separated save string, and builds that string for saving. Start does the work in a fixed
 * order: it allocates the arrays, loads row definitions from the offline JSON, overlays saved
 * values, then subscribes the handlers. Five sub-counters act as intermediate goals, and their
 * OnComplete handlers increment further rows. Once the game service reports a login, completed
 * rows are notified to the server.
 */
using System.Linq;
using UnityEngine;
using GartaNix;

public class AchievementMgr : MonoBehaviour
{
	private AchievementRow[] AchievementDB;
	private SubAchievement[] subAchievementDB;

	public static AchievementMgr Instance;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		// Fixed size 30: each JSON ID parses to an AchieveElement whose integer value is used as
		// the slot index, so any value of 30 or more is out of range in LoadAchievementData.
		AchievementDB = new AchievementRow[30];
		subAchievementDB = new SubAchievement[5];
		ResetData ();
		UpdateAchievementData();
		
		// Login callback registration goes through the job scheduler with a 1f argument instead of
		// running inline in Start.
		JobScheduler.AddJobs(() => {
			Singleton<LoopWrapper>.Instance.RegisterGameServiceLogInCallback(OnGameServiceLoggedIn);
		}, 1f);
	}
	
	public void ResetData()
	{
		LoadAchievementData(AchievementDB);

		string savedAchievements = GameSaveMgr.Instance.GetAchievementSave();
		if (!string.IsNullOrEmpty(savedAchievements))
		{
			string[] elements = savedAchievements.Split(',');
			// Elements alternate record and sync flag, and maxIndex caps the read at 60 elements
			// (30 rows): "5,True,0,False" restores row 0 to record 5, synced, and row 1 to record
			// 0, unsynced.
			for (int i = 0, j = 0, maxIndex = Mathf.Min(elements.Length, AchievementDB.Length * 2); i < maxIndex; i += 2, j++)
			{
				// Relies on LoadAchievementData having already filled every slot that a saved pair
				// maps to; slots the JSON did not define remain null.
				AchievementDB[j].record = int.Parse(elements[i]);
				AchievementDB[j].IsSyncedServer = bool.Parse(elements[i + 1]);
			}
		}
	}
    
    public void LoadAchievementData(AchievementRow[] data)
    {
    	SimpleJSON.JSONArray achievements = GameDB.Instance.OFFLINE_HEAD["Achievements"].AsArray;
    	for (int i = 0; i < achievements.Count; ++i)
    	{
    		SimpleJSON.JSONNode achievementNode = achievements[i].AsObject;
    		string id = (string) achievementNode["ID"];
    		string idGameCenter = (string) achievementNode["ID_GAMECENTER"];
    		string idGoogle = (string) achievementNode["ID_GOOGLE"];
    		int target = achievementNode["Target"].AsInt;
    		
    		// Enum.Parse throws ArgumentException for an ID that is not an AchieveElement name;
    		// because the enum value picks the slot, the order of the JSON array does not matter.
    		AchieveElement achieveElem = (AchieveElement) System.Enum.Parse(typeof(AchieveElement), id);
    		// Every row starts at record 0 here, and ResetData overlays the saved values
    		// afterwards.
    		data[(int) achieveElem] = new AchievementRow(id, 0, idGameCenter, idGoogle, target);
    	}
    }
    
    void OnGameServiceLoggedIn(LoopWrapper.SocialResultCode code, bool isLoggedIn, string mes)
    {
    	if (isLoggedIn)
    	{
    		foreach (AchievementRow achievementRow in AchievementDB)
    		{
    			// The null check skips slots that the JSON did not define.
    			if (achievementRow != null && achievementRow.IsCompleted)
    			{
    				achievementRow.NotifyToServer();
    			}
    		}
    	}
    }

	public string GetSaveString()
	{
		// Writes one "record,IsSyncedServer" pair per slot, in slot order, matching what ResetData
		// reads back; bool's "True"/"False" text round-trips through bool.Parse.
		return string.Join(",", AchievementDB.Select(x => string.Format("{0},{1}", x.record, x.IsSyncedServer)).ToArray());
	}

	public int GetTotalAchievementUnlocked()
	{
		int result = 0;
		for (int i = 0; i < AchievementDB.Length; ++i)
		{
			if (AchievementDB[i].IsCompleted)
			{
				result++;
			}
		}

		return result;
	}

	/// <summary>
	/// All handlers are anonymous delegates, so calling this a second time adds duplicate
	/// subscriptions that count each event twice, and also replaces the sub-counter objects.
	/// </summary>
	public void UpdateAchievementData()
	{
		subAchievementDB[0] = new SubAchievement(0, 3);
		subAchievementDB[1] = new SubAchievement(0, 5);
		subAchievementDB[2] = new SubAchievement(0, 10);
		
		subAchievementDB[3] = new SubAchievement(0, 10);
		subAchievementDB[4] = new SubAchievement(0, 20);

		GameEvent.GAME_OVER += delegate {
			AchievementDB[0].Add(1);
			AchievementDB[1].Add(1);
			AchievementDB[2].Add(1);
		};

		GameEvent.SHOOT_SUCCESS += delegate {
			AchievementDB[3].Add(1);
			AchievementDB[4].Add(1);
			AchievementDB[5].Add(1);
		};

		// Set rather than Add: these rows follow the latest score value instead of accumulating
		// it.
		UIEvent.UI_SCORE_CHANGE += delegate(int score) {
			AchievementDB[6].Set(score);
			AchievementDB[7].Set(score);
			AchievementDB[8].Set(score);
		};

		subAchievementDB[0].OnComplete += delegate {
			AchievementDB[9].Add(1);
		};

		subAchievementDB[1].OnComplete += delegate {
			AchievementDB[10].Add(1);
		};

		subAchievementDB[2].OnComplete += delegate {
			AchievementDB[11].Add(1);
		};

		// Super mode
		GameEvent.SUPER_MODE_ENABLED += delegate {
			AchievementDB[12].Add(1);
			AchievementDB[13].Add(1);
			AchievementDB[14].Add(1);
		};

		// Unlock kit
		GameEvent.UNLOCK_KIT += delegate {
			AchievementDB[15].Add(1);
			AchievementDB[16].Add(1);
			AchievementDB[17].Add(1);
		};

		// Unlock character
		GameEvent.UNLOCK_CHAR += delegate {
			AchievementDB[18].Add(1);
			AchievementDB[19].Add(1);
		};

		// Unlock celeb
		GameEvent.UNLOCK_CELEB += delegate {
			AchievementDB[20].Add(1);
			AchievementDB[21].Add(1);
		};

		// revive
		GameEvent.GAME_REVIVE += delegate {
			AchievementDB[22].Add(1);
			AchievementDB[23].Add(1);
		};

		subAchievementDB[3].OnComplete += delegate {
			AchievementDB[24].Add(1);
		};

		subAchievementDB[4].OnComplete += delegate {
			AchievementDB[25].Add(1);
		};

		GameEvent.EARN_LEVEL_COIN += delegate(int coin) {
			AchievementDB[26].Add(coin);
			AchievementDB[27].Add(coin);
			// Level coins also feed sub-counters 3 and 4 (targets 10 and 20), whose completion
			// adds to rows 24 and 25.
			subAchievementDB[3].Add(coin);
			subAchievementDB[4].Add(coin);
		};

		GameEvent.EARN_TOTAL_COIN += delegate(int coin) {
			AchievementDB[26].Add(coin);
			AchievementDB[27].Add(coin);
		};

		TrackingGameEvent.TRACKING_CURRENCY_EARNED += (coin, src, criteria) => {
			if (src == "ad_reward")
			{
				AchievementDB[28].Add(1);
				AchievementDB[29].Add(1);
			}
		};

		GameEvent.GAIN_COMBO += delegate(int combo) {
			// Only combos above 1 count toward the combo sub-counters (targets 3, 5 and 10).
			if (combo > 1)
			{
				subAchievementDB[0].Add(1);
				subAchievementDB[1].Add(1);
				subAchievementDB[2].Add(1);
			}
		};

		// Each new game reactivates the combo sub-counters and zeroes them, so combo goals have to
		// be met within a single game.
		GameEvent.NEW_GAME_BEGIN += delegate {
			subAchievementDB[0].IsActive = true;
			subAchievementDB[1].IsActive = true;
			subAchievementDB[2].IsActive = true;

			subAchievementDB[0].Set(0);
			subAchievementDB[1].Set(0);
			subAchievementDB[2].Set(0);
		};
	}
}
