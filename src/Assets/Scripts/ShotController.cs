using UnityEngine;

// The shot, on the ball: BallController enables it at SHOOT_PHASE_START and disables it once the ball meets something.
// While enabled, the first touch shoots (INPUT_SHOOT: the main player kicks toward the frozen reticle); a shot whose
// line misses the goal mouth is told at once (SHOOTING_OUTSIDE_GOAl), so the shooter reacts as soon as it ends.
public class ShotController : MonoBehaviour
{
	private bool hasShot;

	private void OnEnable()
	{
		hasShot = false;
		GameEvent.SHOOT_BEGIN += CheckShot;
	}

	private void OnDisable()
	{
		GameEvent.SHOOT_BEGIN -= CheckShot;
	}

	private void Update()
	{
		if (hasShot || GameManager.Instance.State != GameState.SHOOTING || !GameManager.Instance.CanTouch())
			return;

		if (Input.GetMouseButtonDown(0))
		{
			hasShot = true;
			GameEvent.INPUT_SHOOT.Raise();
		}
	}

	private void CheckShot()
	{
		Vector3 reticlePosition = GameObject.FindGameObjectWithTag("Reticle").transform.position;
		RaycastHit[] hits = Physics.RaycastAll(transform.position, (reticlePosition - transform.position).normalized, 300f);
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider.CompareTag("InsideGoal"))
				return;
		}
		GameEvent.SHOOTING_OUTSIDE_GOAl.Raise();
	}
}
