using System.Collections.Generic;
using UnityEngine;

// One loop (cup) of MAX_STAGE stages; built from the CRM "Loops" JSON by StageManager.
public class LoopData : ScriptableObject
{
	// stages of a cup: 3 group matches, round of 16, quarter-final, semi-final, final
	// (one rival kit per stage: InventoryManager.GenerateNewEnemies picks 7)
	public const int MAX_STAGE = 7;

	public List<StageData> StageDataList = new List<StageData>();
	public int extraPassesInLoop;
	// coins put in the reward bag when the cup is won (not in the CRM JSON: the asset's value)
	public int softCurrencyReward = 200;

	public StageData GetStage(int stageId)
	{
		if (StageDataList == null || StageDataList.Count == 0)
			return null;
		// Out-of-range ids clamp to the first or last stage. Example: id 9 with 7 stages gives
		// index 6. An empty list gives null.
		return StageDataList[Mathf.Clamp(stageId, 0, StageDataList.Count - 1)];
	}
}
