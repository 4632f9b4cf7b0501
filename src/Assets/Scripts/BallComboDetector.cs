/*
 * Counts pass combos. During the PASSING state, a trigger touch with an Enemy-tagged collider
 * marks the current pass and shows the next combo trail at once. When the pass finishes,
 * CheckCombo raises or resets ComboLevel, updates the tracking counts, raises GAIN_COMBO and adds
 * the level to the score. The collider is turned off when a shot begins and back on, with the
 * level reset to 1, at each pass-phase start.
 */
using UnityEngine;

public class BallComboDetector : MonoBehaviour
{
	public int ComboLevel = 1;

	private BallAppearance ballAppearance;
	private bool collidedToEnemy;
	private SphereCollider sphereCollider;

	[SerializeField] private GameObject vfxCoinFly;
	private RectTransform canvasUIRect;

	[SerializeField] private int maxCombo = 5;

	private void Awake()
	{
		ballAppearance = GetComponentInParent<BallAppearance>();
		canvasUIRect = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<RectTransform>();
	}

	private void OnEnable()
	{
		collidedToEnemy = false;
		GameEvent.PASS_PHASE_START += Reset;
		GameEvent.PASS_FINISH += CheckCombo;

		// The collider is fetched here, before the collider handlers below are subscribed and can
		// run.
		sphereCollider = GetComponent<SphereCollider>();

		GameEvent.SHOOT_BEGIN += DisableCollider;
		GameEvent.PASS_PHASE_START += EnableCollider;
	}

	private void OnDisable()
	{
		GameEvent.PASS_PHASE_START -= Reset;
		GameEvent.PASS_FINISH -= CheckCombo;
		GameEvent.SHOOT_BEGIN -= DisableCollider;
		GameEvent.PASS_PHASE_START -= EnableCollider;
	}

	private void DisableCollider()
	{
		sphereCollider.enabled = false;
	}

	private void EnableCollider()
	{
		sphereCollider.enabled = true;
	}

	private void CheckComboCollider()
	{
		if (PlayerManager.Instance.Skill == PlayerSkill.COMBO_AREA_1)
		{
			sphereCollider.radius = GameSetting.Instance.NormalComboRadius + GameSetting.Instance.ExtraComboRadius_Lvl_1;
		}
		else
		{
			sphereCollider.radius = GameSetting.Instance.NormalComboRadius;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Enemy"))
		{
			return;
		}

		if (GameManager.Instance.State != GameState.PASSING)
		{
			return;
		}

		collidedToEnemy = true;
		// The trail shown is for the level one step up, which is what CheckCombo reaches without
		// the extra-combo skill.
		ballAppearance.ActiveComboTrail(ComboLevel + 1);
	}

	private void Reset()
	{
		ComboLevel = 1;
		collidedToEnemy = false;
	}

	private void CheckCombo()
	{
		if (collidedToEnemy)
		{
			// With EXTRA_COMBO_1 a combo starting from level 1 takes two steps: 1 becomes 2 here
			// and 3 below.
			if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_COMBO_1 && ComboLevel == 1)
				ComboLevel++;

			if (PlayerManager.Instance.Skill == PlayerSkill.COMBO_COIN_1)
			{
				SpawnFlyCoinVFX();
				InventoryManager.Instance.AdjustCurrentCoin(1);
			}

			ComboLevel++;

			// With maxCombo 5, a hit at level 5 gives 6. That counts once in the last comboCount
			// slot, and the level is held at 5.
			if (ComboLevel > maxCombo)
			{
				TrackingData.Instance.comboCount[TrackingData.Instance.comboCount.Length - 1]++;
				ComboLevel = maxCombo;
			}

			TrackingData.Instance.comboLevel = ComboLevel;
		}
		else
		{
			// A pass without a hit ends a combo of level L ≥ 2, and it is counted in slot L − 2
			// (level 3 goes to slot 1). Levels whose slot would be out of range are not counted.
			if (ComboLevel > 1 && ComboLevel - 2 < TrackingData.Instance.comboCount.Length)
			{
				TrackingData.Instance.comboCount[(ComboLevel - 2)]++;
			}

			ComboLevel = 1;
			TrackingData.Instance.comboLevel = 1;
		}

		GameEvent.GAIN_COMBO.Raise(ComboLevel);

		// The score gain is the level after the update, so a pass without a hit adds 1.
		ProgressionManager.Instance.AdjustScore(ComboLevel);
		collidedToEnemy = false;
	}

	private void SpawnFlyCoinVFX()
	{
		// Viewport coordinates run 0 to 1, so scaling them by the canvas rect size gives the
		// coin's anchored position over the ball. The local z is then zeroed to keep it in the
		// canvas plane.
		var viewportPoint = Camera.main.WorldToViewportPoint(transform.position);
		float posX = canvasUIRect.rect.width * viewportPoint.x;
		float posY = canvasUIRect.rect.height * viewportPoint.y;

		var vfx = vfxCoinFly.Spawn(Vector3.zero);
		vfx.transform.parent = canvasUIRect.transform;
		vfx.transform.localScale = Vector3.one;

		var rect = vfx.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(posX, posY);
		rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y, 0);
	}
}
