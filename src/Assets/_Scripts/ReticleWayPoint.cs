/*
 * Keeps the stored point in sync with the editor position, flattened to the parent's depth and
 * held at or above y zero.
 */
using UnityEngine;

public class ReticleWayPoint : MonoBehaviour
{
    public Vector3 point;
    public bool isStatic;

    [ExecuteInEditMode]
    private void OnValidate()
    {
        float z = transform.parent ? transform.parent.position.z : transform.position.z;
        Vector3 p = transform.position;
        p.z = z;
        p.y = Mathf.Max(0, p.y);
        transform.position = p;
        point = p;
    }

    private void OnDrawGizmos()
    {
    }

}
