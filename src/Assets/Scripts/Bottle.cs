/*
 * A collectible that slides toward negative z every frame at a speed set by the stage; touching a
 * Ball spawns an effect, raises ITEM_COLLECTED, plays a sound and removes it, as super mode,
 * pass-phase completion and game reset also do.
 */
using UnityEngine;

public class Bottle : MonoBehaviour
{
	[SerializeField] private GameObject vfxItemCollect;
	[SerializeField] private float speed;

	private void Awake()
	{
		// Subscribed in Awake rather than OnEnable, so a stage change still updates the speed
		// while the bottle is disabled.
		GameEvent.STAGE_CHANGE += LoadSetting;
	}

	private void Start()
	{

	}

	/// <summary>
	/// Load setting when the stage changes
	/// </summary>
	private void LoadSetting(StageData stageData)
	{
		speed = stageData.ItemSpeed;
	}

	private void OnEnable()
	{
		GameEvent.SUPER_MODE_ENABLED += Destruct;
		GameEvent.PASS_PHASE_COMPLETE += Destruct;
		GameEvent.GAME_RESET += Destruct;
	}

	private void OnDisable()
	{
		GameEvent.SUPER_MODE_ENABLED -= Destruct;
		GameEvent.PASS_PHASE_COMPLETE -= Destruct;
		GameEvent.GAME_RESET -= Destruct;
	}

	private void Update()
	{
		MoveDown();
	}

	private void Destruct()
	{
		gameObject.Kill();
	}

	private void MoveDown()
	{
		if (GameManager.Instance.State == GameState.OVER)
			return;

		transform.position += Vector3.back * speed * Time.deltaTime;

		// From stage 3 on, the tutorial step is requested every frame once z drops below 60.
		if (transform.position.z < 60 && StageManager.Instance.CurrentStageID >= 3)
			TUTORIAL_EVENT.TUTORIAL_SHOW.Invoke(TutorialManager.TUTORIAL_STEPS.BOTTLE_APPEAR);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Ball"))
		{
			vfxItemCollect.Spawn(transform.position + vfxItemCollect.transform.position);
			GameEvent.ITEM_COLLECTED.Raise();
			gameObject.Kill();
			SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_COLLECT_BOTTLE);
		}
	}
}
