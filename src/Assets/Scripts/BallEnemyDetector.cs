/*
 * Fails the current phase when the ball at a player's feet or on a pass touches an Enemy-tagged
 * trigger. During shooting it raises SHOOT_UNSUCCESS and SHOOT_PHASE_FAILED; during passing it
 * raises PASS_PHASE_FAILED.
 */
using UnityEngine;

public class BallEnemyDetector : MonoBehaviour
{
	Collider collider;

	private void Awake()
	{
		collider = GetComponent<Collider>();

		// The collider is off once a shot begins and back on at pass-phase start; these
		// subscriptions last from Awake to OnDestroy.
		GameEvent.SHOOT_BEGIN += DisableCollider;
		GameEvent.PASS_PHASE_START += EnableCollider;
	}

	private void OnDestroy()
	{
		GameEvent.SHOOT_BEGIN -= DisableCollider;
		GameEvent.PASS_PHASE_START -= EnableCollider;
	}

	private void DisableCollider()
	{
		collider.enabled = false;
	}

	private void EnableCollider()
	{
		collider.enabled = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Enemy"))
		{
			// The touch is ignored outside shooting and passing, in super mode, or during
			// invincible dribble.
			if ((GameManager.Instance.State != GameState.SHOOTING &&
				GameManager.Instance.State != GameState.PASSING) ||
				GameManager.Instance.IsInSuperMode)
			{
				return;
			}

			if (BallController.Instance.State != BallState.AT_FEET && BallController.Instance.State != BallState.MOVING)
			{
				return;
			}

			if (PlayerManager.Instance.IsInvincibleDribble)
			{
				return;
			}

			if (GameManager.Instance.State == GameState.SHOOTING)
			{
				GameEvent.SHOOT_UNSUCCESS.Raise();
				GameEvent.SHOOT_PHASE_FAILED.Raise();
			}
			else
			{
				GameEvent.PASS_PHASE_FAILED.Raise();
			}
		}
	}
}
