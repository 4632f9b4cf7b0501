/*
 * A component whose Start and public method both have empty bodies.
 */
using UnityEngine;

public class DummyAnimEvent : MonoBehaviour {

	void Start () {
	}
	
    public void TriggerScreenShotWhenCelebratation()
    {
    }

}
