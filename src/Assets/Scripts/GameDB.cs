using System;
using GartaNix;
using SimpleJSON;
using UnityEngine;

// The game's database. CRM_HEAD holds what the CRM "game" config can change (store prices, daily
// reward, gacha, missions, loops/stages, GlobalConfig); OFFLINE_HEAD what stays in the build
// (achievements). The defaults ship in Resources/DB/GameDB.json and Resources/DB/levelData.json
// (the "Loops" file StageManager.ExportJson writes); the CRM config delivered by the online library
// replaces the keys it holds, then GAME_SETTING_UPDATE tells the readers to read again.
public class GameDB
{
	public static event Action GAME_SETTING_UPDATE;

	private static GameDB s_instance;
	public static GameDB Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameDB();
				s_instance.Init();
			}
			return s_instance;
		}
	}

	public JSONNode CRM_HEAD = new JSONObject();
	public JSONNode OFFLINE_HEAD = new JSONObject();

	private const string DB_PATH = "DB/GameDB";
	private const string LEVEL_DATA_PATH = "DB/levelData";

	private void Init()
	{
		JSONNode db = Load(DB_PATH);
		CRM_HEAD = db["CRM_HEAD"].AsObject ?? CRM_HEAD;
		OFFLINE_HEAD = db["OFFLINE_HEAD"].AsObject ?? OFFLINE_HEAD;
		Merge(CRM_HEAD, Load(LEVEL_DATA_PATH));

		// the readers subscribe in Awake/Start: let them read the shipped DB once the frame loop runs
		JobScheduler.AddJobs(RaiseUpdate, 0f);
		// the CRM "game" config, when the online library delivers one
		LoopWrapper.Instance.SetConfigCallbackAction(OnGameConfig);
	}

	private static JSONNode Load(string path)
	{
		return JSON.Parse(Resources.Load<TextAsset>(path).text);
	}

	// top-level keys of src replace those of dst
	private static bool Merge(JSONNode dst, JSONNode src)
	{
		if (src == null || src.AsObject == null || src.Count == 0)
			return false;
		foreach (string key in src.Keys)
			dst[key] = src[key];
		return true;
	}

	// the config holds the CRM_HEAD keys it changes
	private void OnGameConfig(string config)
	{
		if (Merge(CRM_HEAD, JSON.Parse(config)))
			RaiseUpdate();
	}

	private static void RaiseUpdate()
	{
		if (GAME_SETTING_UPDATE != null)
			GAME_SETTING_UPDATE();
	}
}
