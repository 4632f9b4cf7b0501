/*
 * Extension methods that send GameObject spawning and despawning through PoolManager, so callers
 * can write prefab.Spawn() or instance.Kill(). The short overloads fill in identity rotation and
 * the prefab's own local scale.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static GameObject Spawn(this GameObject prefab, Vector3 worldPosition)
    {
        return PoolManager.Spawn(prefab, worldPosition, Quaternion.identity, prefab.transform.localScale);
    }
    public static GameObject Spawn(this GameObject prefab)
    {
        return PoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity, prefab.transform.localScale);
    }
    public static GameObject Spawn(this GameObject prefab, Transform parent)
    {
        // Both local flags are passed as true, so PoolManager receives the zero position and
        // identity rotation as local values under the given parent.
        return PoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity, prefab.transform.localScale, parent, true, true);
    }
    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation, Vector3 scale, Transform parent = null, bool useLocalPosition = false, bool useLocalRotation = false)
    {
        return PoolManager.Spawn(prefab, position, rotation, scale, parent, useLocalPosition, useLocalRotation);
    }

    public static void Kill(this GameObject instance, bool surpassWarning = false)
    {
        PoolManager.Kill(instance, surpassWarning);
    }
}
