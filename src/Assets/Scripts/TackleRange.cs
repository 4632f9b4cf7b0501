/*
 * Makes the parent Enemy tackle whenever a collider tagged Ball enters this trigger.
 */
using UnityEngine;

public class TackleRange : MonoBehaviour {

	private Enemy controller;

	private void Awake ()
	{
		controller = GetComponentInParent <Enemy> ();
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Ball")) {
			controller.Tackle ();
			return;
		}
	}
}
