using UnityEngine;

// The shot, on the ball: BallController enables it at SHOOT_PHASE_START and disables it once the ball meets something.
// While enabled, the first touch shoots (INPUT_SHOOT: the main player kicks toward the frozen reticle).
public class ShotController : MonoBehaviour
{
	private bool hasShot;

	private void OnEnable()
	{
		hasShot = false;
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
}
