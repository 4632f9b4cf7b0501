using UnityEngine;

// A blob shadow of the character it belongs to (its parent).
public class ShadowComponent : MonoBehaviour
{
}
