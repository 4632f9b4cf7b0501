/*
 * Passes enemy contacts from a child trigger to the parent player. In super mode the enemy is
 * knocked out with a tackle effect. Otherwise, during the passing state, the player tries to
 * dribble and receives the enemy's EnemyHeavy component, or null if it has none.
 */
using UnityEngine;

public class PlayerEnemyDetector : MonoBehaviour {
	
	private PlayerController playerController;
	private PlayerAppearance playerAppearance;

	private void Awake ()
	{
		playerController = GetComponentInParent <PlayerController> ();
		playerAppearance = playerController.GetComponent<PlayerAppearance> ();
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Enemy")) {
			if (GameManager.Instance.IsInSuperMode) {
				playerAppearance.ShowSuperTackleVFX(other.transform);
				other.GetComponent <Enemy> ().KnockedOut ();
			} else {
				if (GameManager.Instance.State == GameState.PASSING) {
					playerController.Dribble (other.GetComponent <EnemyHeavy> ());
				}
			}
		}
	}
}
