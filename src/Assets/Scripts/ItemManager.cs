/*
 * Spawns item prefabs at random spawn points during the PASSING state, waiting a random delay from
 * a per-stage range between spawns; each stage change reloads that range and the tutorial check.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour 
{
	public static ItemManager Instance;

	[SerializeField] private GameObject itemPrefab;
	[SerializeField] private Transform[] spawnPoints;

	private float interval;
	private float minItemSpawnInterval = 1.5f;
	private float maxItemSpawnInterval = 2.5f;

	private bool isPassTutorial;

	protected void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		GameEvent.STAGE_CHANGE += LoadSetting;
	}

	private void LoadSetting(StageData stageData)
	{
		this.minItemSpawnInterval = stageData.ItemSpawnInterval.minValue;
		this.maxItemSpawnInterval = stageData.ItemSpawnInterval.maxValue;

		// Spawning is enabled after the first loop or past stage 2, e.g. loop 0, stage 3 enables
		// it.
		isPassTutorial = (StageManager.Instance.CurrentLoopID > 0) ||
			            (StageManager.Instance.CurrentStageID > 2);
	}

	private void Update()
	{
		if (GameManager.Instance.State != GameState.PASSING ||
			GameManager.Instance.IsInSuperMode ||
			GameManager.Instance.reviveState == GameState.SHOOTING || 
			!isPassTutorial)
		{
			return;
		}

		// Interval starts at zero, so the first eligible frame spawns at once.
		if (this.interval <= 0)
		{
			this.interval = Random.Range(minItemSpawnInterval, maxItemSpawnInterval);

			// Integer Random.Range excludes its maximum, keeping the index inside the array.
			int spawnPointIndex = Random.Range(0, this.spawnPoints.Length);
			float randomProb = Random.Range(0f, 1f);		

			GameObject item = GameObjectExtensions.Spawn(this.itemPrefab, this.spawnPoints[spawnPointIndex].position);
		}
		else
		{
			this.interval -=  Time.deltaTime;
		}
	}

}
