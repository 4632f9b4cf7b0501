using UnityEngine;

// A blob shadow: keeps its object on the ground under the character it belongs to (its parent).
public class ShadowComponent : MonoBehaviour
{
    [SerializeField] private float groundHeight = 0.01f;

    private void LateUpdate()
    {
        Transform owner = transform.parent;
        if (owner != null)
        {
            transform.position = new Vector3(owner.position.x, groundHeight, owner.position.z);
        }
    }
}
