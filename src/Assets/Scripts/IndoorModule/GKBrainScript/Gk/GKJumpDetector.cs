/*
 * A trigger placed ahead of the goalkeeper at the start of each shoot phase; it raises
 * GK_START_JUMP when the ball enters it.
 */
using UnityEngine;

public class GKJumpDetector : MonoBehaviour {

    Collider myCollider;

    void Awake()
    {
        myCollider = GetComponent<Collider>();

        GameEvent.SHOOT_PHASE_START += OnShootPhaseStart;
    }

    void OnShootPhaseStart()
    {
        myCollider.enabled = true;
        Vector3 newPosition = transform.position;
        // Sits DistanceForGoalieToReact below the keeper on z, so a keeper at z 10 with a distance
        // of 3 puts it at z 7.
        newPosition.z = Goalkeeper.Instance.transform.position.z - StageManager.Instance.CurrentStage.DistanceForGoalieToReact;
        transform.position = newPosition;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            // Disabling the collider limits the jump signal to one per shoot phase.
            myCollider.enabled = false;
            GameEvent.GK_START_JUMP.Raise();
        }
    }
}
