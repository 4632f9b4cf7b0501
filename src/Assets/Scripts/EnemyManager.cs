/*
 * Spawns opposing players on a random timer during the passing phase, and places defenders once
 * the pass phase completes. Stage events drive the setup: a stage change loads the enemy-type
 * weights and spawn interval range, and a stage start picks the opposing kit texture and colour.
 * Update counts the interval down and calls Spawn, which rolls a weighted enemy type and a random
 * pass-phase point. Other code reads Instance for the kit data and the on-field flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; if several managers exist, the last one to wake wins.
	/// </summary>
	public static EnemyManager Instance;

	public Texture KitTexture;
	public Color CircleColor;

	[SerializeField]
	private GameObject defaultPrefab;
	[SerializeField]
	private GameObject sprinterPrefab;
	[SerializeField]
	private GameObject magnetPrefab;
	[SerializeField]
	private GameObject heavyPrefab;
	[SerializeField]
    private GameObject defenderPrefab;

    [SerializeField]
    private List<Transform> passPhaseSpawnPoints;

    [SerializeField]
    private List<Transform> shootPhaseSpawnPoints;

    /// <summary>
    /// Both flags are set here when the matching enemy spawns, and while one is true that type is
    /// skipped.
    /// </summary>
    [HideInInspector]
    public bool HasMagnetOnField;
    [HideInInspector]
    public bool HasHeavyOnField;

	/// <summary>
	/// Cumulative upper bounds built by LoadSetting, compared against Spawn's roll.
	/// </summary>
	private float defaultThreshold;
	private float sprinterThreshold;
	private float magnetThreshold;
	private float heavyThreshold;

	private float interval;
	private float minEnemySpawnInterval = 2f;
	private float maxEnemySpawnInterval = 5f;

	private float defaultPercent = 0.25f;
	private float sprinterPercent = 0.25f;
	private float magnetPercent = 0.25f;
	private float heavyPercent = 0.25f;

	protected void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		HasMagnetOnField = false;

		// Subscribed in OnEnable and removed in OnDisable so a disabled manager stops reacting to
		// stage events.
		GameEvent.STAGE_CHANGE += LoadSetting;
		GameEvent.BEGIN_STAGE += ChooseKit;
		GameEvent.PASS_PHASE_COMPLETE += SpawnEnemyInShootingPhase;
	}

	void OnDisable()
	{
		GameEvent.STAGE_CHANGE -= LoadSetting;
		GameEvent.BEGIN_STAGE -= ChooseKit;
		GameEvent.PASS_PHASE_COMPLETE -= SpawnEnemyInShootingPhase;
	}

	void LoadSetting(StageData stageData)
	{
		defaultPercent = stageData.DefaultEnemyPercent;
		sprinterPercent = stageData.SprinterEnemyPercent;
		magnetPercent = stageData.MagnetEnemyPercent;
		heavyPercent = stageData.HeavyEnemyPercent;

		// Each bound adds one weight to the previous; weights 10, 20, 30, 40 give bounds 10, 30,
		// 60, 100.
		defaultThreshold = defaultPercent;
		sprinterThreshold = defaultThreshold + sprinterPercent;
		magnetThreshold = sprinterThreshold + magnetPercent;
		heavyThreshold = magnetThreshold + heavyPercent;

		minEnemySpawnInterval = stageData.EnemySpawnInterval.minValue;
		maxEnemySpawnInterval = stageData.EnemySpawnInterval.maxValue;
	}

	void Update()
	{
		// The timer only runs in passing play, outside a shooting revive and the passing tutorial;
		// it pauses otherwise.
		if (GameManager.Instance.State == GameState.PASSING 
			&& GameManager.Instance.reviveState != GameState.SHOOTING 
			&& !TutorialManager.Instance.IsInTutorial(TutorialManager.TUTORIAL_STEPS.PASSING))
		{
			// Interval starts at zero, so the first eligible frame spawns at once.
			if (interval <= 0)
			{
				interval = Random.Range(minEnemySpawnInterval, maxEnemySpawnInterval);
				this.Spawn();
			}
			else
			{
				interval -= Time.deltaTime;
			}
		}
	}

	void ChooseKit ()
	{
		// The enemy country is indexed by the current stage ID.
		string country = InventoryManager.Instance.GetEnemyCountries()[StageManager.Instance.CurrentStageID];
		this.KitTexture = DataManager.Instance.GetKitData(country).texture;
		this.CircleColor = DataManager.Instance.GetKitData(country).kitColor;
	}

	private void Spawn()
	{
		GameObject enemy = null;
		// Choose spawn point
		var selectSpawnPoint = Random.Range(0, passPhaseSpawnPoints.Count);
		
		// The roll is scaled to 0–100; with bounds 10, 30, 60, 100, a roll of 45 picks magnet.
		var selectEnemy = Random.Range(0, 1f) * 100;

		if (selectEnemy <= defaultThreshold)
		{
			enemy = defaultPrefab.Spawn(passPhaseSpawnPoints[selectSpawnPoint].position);
		}
		else if (selectEnemy <= sprinterThreshold)
		{
			enemy = sprinterPrefab.Spawn(passPhaseSpawnPoints[selectSpawnPoint].position);
		}
		else if (selectEnemy <= magnetThreshold)
		{
			// If a magnet is already out, this tick spawns nothing rather than rerolling.
			if (!HasMagnetOnField)
			{
				enemy = magnetPrefab.Spawn(passPhaseSpawnPoints[selectSpawnPoint].position);
				HasMagnetOnField = true;
			}
		}
		else if (selectEnemy <= heavyThreshold)
		{
			if (!HasHeavyOnField)
			{
				enemy = heavyPrefab.Spawn(passPhaseSpawnPoints[selectSpawnPoint].position);
				HasHeavyOnField = true;
			}
		}
	}

	void SpawnEnemyInShootingPhase ()
	{
		GameObject enemy = null;

	    var totalDefenders = StageManager.Instance.CurrentStage.NumOfDefender;

        // A copy, so removing used points leaves the serialized list intact; each defender gets a
        // distinct point, which needs at least as many points as defenders.
        List<Transform> spawnPoints = new List<Transform>(shootPhaseSpawnPoints);

        for (int i = 0; i < totalDefenders; i++)
        {
	        var selectSpawnPoint = Random.Range(0, spawnPoints.Count);
	        enemy = defenderPrefab.Spawn(spawnPoints[selectSpawnPoint].position);
            spawnPoints.RemoveAt(selectSpawnPoint);
        }
	}
}
