/*
 * Hides its GameObject each time the BEGIN_STAGE event is raised.
 */
using UnityEngine;

public class DummyTeamMember : MonoBehaviour {

    void Awake()
    {
        GameEvent.BEGIN_STAGE += () => gameObject.SetActive(false);
    }

}
