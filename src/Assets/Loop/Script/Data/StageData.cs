using UnityEngine;

// Settings of one stage (match) of a loop (cup). Filled from the CRM "Loops" JSON by
// JsonUtility.FromJsonOverwrite (StageManager.OnSettingUpdate): the field names are the JSON keys.
public class StageData : ScriptableObject
{
	[Header("Pass phase")]
	public int PassesLimit = 10;
	public float PlayerInOutSpeed = 10f;

	[Header("Enemies (percent of spawns, sum 100)")]
	public float DefaultEnemyPercent = 100f;
	public float SprinterEnemyPercent;
	public float MagnetEnemyPercent;
	public float HeavyEnemyPercent;
	public MinMaxFloat EnemySpawnInterval = new MinMaxFloat();
	public MinMaxFloat DefaultEnemySpeed = new MinMaxFloat();
	public float SprinterEnemyNormalSpeed;
	public float SprinterEnemySprintSpeed;
	public float SprinterEnemyBeforeSprintDelay;
	public MinMaxFloat MagnetEnemySpeed = new MinMaxFloat();
	public MinMaxFloat HeavyEnemySpeed = new MinMaxFloat();
	public float HeavyEnemyDelayForAlly;

	[Header("Super mode")]
	public MinMaxFloat ItemSpawnInterval = new MinMaxFloat();
	public float ItemSpeed;
	public int ItemSuperPoint = 1;
	public int SuperPointThreshold = 4;
	public float SuperModeDuration = 5f;

	[Header("Shoot phase")]
	public int NumOfDefender;
	public float TimeToShoot;
	public float PlayerRunSpeedInShootPhase;
	public float DistanceForGoalieToReact;
	public float GKChargeSpeed;
	public float GKJumpRadius = 10f;
	public AnimationCurve ScoreChanceAgainstGk;

	[Header("Reticle")]
	public Vector2 ReticleMoveArea;
	public Vector3 ReticleCenter;
	public MinMaxFloat ReticleSpeed = new MinMaxFloat();
	public float ReticleAccelerate;
	public float ReticleSpeedWhenRandom;
	public float ReticleSpeedWhenToTopCorner;
	public float MinTimeBeforeTopCorner;
	public float MaxTimeBeforeTopCorner;
	public float MinTimeOnTopCorner;
	public float MaxTimeOnTopCorner;
	public float UnSafeRectWidth = 8f;
	public float UnSafeRectHeight = 5f;
	public float WaypointsScale = 1f;
}
