/*
 * Turns this object every frame to face the Goal-tagged object, which is looked up on each enable.
 */
using UnityEngine;

public class CameraPoint : MonoBehaviour
{
	Transform goalCenter;

	private void OnEnable()
	{
		goalCenter = GameObject.FindGameObjectWithTag("Goal").transform;
	}

	private void Update()
	{
		if (!goalCenter)
		{
			return;
		}

		transform.LookAt(goalCenter);
	}
}
