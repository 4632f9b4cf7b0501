using UnityEngine;

// Puts this object where a UI element is (e.g. the flying coins' start on the reward popup's coin).
public class SnapWithUIPosition : MonoBehaviour
{
    [SerializeField] private Transform target;

    public void UpdatePosition()
    {
        if (target != null)
        {
            transform.position = target.position;
        }
    }
}
