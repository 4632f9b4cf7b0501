/*
 * Destroys its game object once it has stayed enabled for longer than the configured number of
 * seconds.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{

    [SerializeField]
    private float timer = 0;

    [SerializeField]
    private float time = 0.5f;

    void OnEnable()
    {
        // Restarts the count on each enable.
        timer = 0;
    }
    void OnDisable()
    {

    }

    void Update()
    {
        if (gameObject.activeSelf)
        {
            timer += Time.deltaTime;
            if (timer > time)
                Destroy(gameObject);
        }
    }
}
