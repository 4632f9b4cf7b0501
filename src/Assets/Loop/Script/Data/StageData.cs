/*
 * Holds the tuning values of one stage. The headers group them into the pass phase, the enemy mix
 * and speeds, super mode, the shoot phase and the aim reticle.
 */
using UnityEngine;

// Settings of one stage (match) of a loop (cup). Filled from the CRM "Loops" JSON by
// JsonUtility.FromJsonOverwrite (StageManager.OnSettingUpdate): the field names are the JSON keys.
public class StageData : ScriptableObject
{
	[Header("Pass phase")]
	public int PassesLimit;
	public float PlayerInOutSpeed;

	/// <summary>
	/// The four percents share one spawn pool; for example, 50/20/20/10 gives half of the spawns to
	/// the default enemy.
	/// </summary>
	[Header("Enemies (percent of spawns, sum 100)")]
	public float DefaultEnemyPercent;
	public float SprinterEnemyPercent;
	public float MagnetEnemyPercent;
	public float HeavyEnemyPercent;
	/// <summary>
	/// A MinMaxFloat: its GetRandomValue returns Random.Range(minValue, maxValue), so a range of 1
	/// to 3 yields any value in between.
	/// </summary>
	public MinMaxFloat EnemySpawnInterval;
	public MinMaxFloat DefaultEnemySpeed;
	public float SprinterEnemyNormalSpeed;
	public float SprinterEnemySprintSpeed;
	public float SprinterEnemyBeforeSprintDelay;
	public MinMaxFloat MagnetEnemySpeed;
	public MinMaxFloat HeavyEnemySpeed;
	public float HeavyEnemyDelayForAlly;

	[Header("Super mode")]
	public MinMaxFloat ItemSpawnInterval;
	public float ItemSpeed;
	public int ItemSuperPoint;
	public int SuperPointThreshold;
	public float SuperModeDuration;

	[Header("Shoot phase")]
	public int NumOfDefender;
	public float TimeToShoot;
	public float PlayerRunSpeedInShootPhase;
	public float DistanceForGoalieToReact;
	public float GKChargeSpeed;
	public float GKJumpRadius;
	public AnimationCurve ScoreChanceAgainstGk;

	[Header("Reticle")]
	public Vector2 ReticleMoveArea;
	public Vector3 ReticleCenter;
	public MinMaxFloat ReticleSpeed;
	public float ReticleAccelerate;
	public float ReticleSpeedWhenRandom;
	public float ReticleSpeedWhenToTopCorner;
	/// <summary>
	/// These Min/Max pairs are plain floats rather than MinMaxFloat, so each bound has its own JSON
	/// key.
	/// </summary>
	public float MinTimeBeforeTopCorner;
	public float MaxTimeBeforeTopCorner;
	public float MinTimeOnTopCorner;
	public float MaxTimeOnTopCorner;
	public float UnSafeRectWidth;
	public float UnSafeRectHeight;
	public float WaypointsScale;
}
