/*
 * Schedules Destruct for delay seconds after each enable, and cancels that pending call if the
 * object is disabled first.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
    [SerializeField]
    private float delay = 2f;

    void OnEnable() {
        Invoke("Destruct", delay);
    }

    void OnDisable() {
        CancelInvoke("Destruct");
    }

    private void Destruct() {
        gameObject.Kill();
    }
}
