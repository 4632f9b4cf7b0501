/*
 * Recycles prefab copies through two static maps shared by all callers: Spawn pops a pooled copy
 * or instantiates one and records its prefab, and Kill looks that prefab up to push the copy back,
 * destroying any object Spawn never made.
 */
using System.Collections.Generic;
using UnityEngine;

// The pool behind GameObjectExtensions: Kill deactivates an instance and keeps it for its prefab; Spawn reuses one
// or instantiates the prefab asleep; either is placed, then activated, so OnEnable sees its new place.
public static class PoolManager
{
    /// <summary>
    /// Inactive copies waiting for reuse, keyed by prefab; a stack is created on the first Kill for
    /// that prefab.
    /// </summary>
    private static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
    /// <summary>
    /// Maps each copy to its source prefab; it is filled only on instantiation, since a reused copy
    /// keeps its entry.
    /// </summary>
    private static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        return Spawn(prefab, position, rotation, scale, null, false, false);
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Vector3 scale,
                                   Transform parent, bool useLocalPosition, bool useLocalRotation)
    {
        GameObject instance = null;
        Stack<GameObject> pool;
        if (pools.TryGetValue(prefab, out pool))
        {
            // Pops past destroyed copies, which are dropped; an emptied or missing stack falls
            // through to a new instance.
            while (instance == null && pool.Count > 0)
            {
                instance = pool.Pop();   // a destroyed instance is null here
            }
        }

        if (instance != null)
        {
            Place(instance.transform, position, rotation, scale, parent, useLocalPosition, useLocalRotation);
            instance.SetActive(true);
        }
        else
        {
            bool prefabActive = prefab.activeSelf;
            prefab.SetActive(false);    // the copy comes inactive
            instance = Object.Instantiate(prefab, position, rotation);
            // Restores the prefab's own active flag, which the copy does not share.
            prefab.SetActive(prefabActive);
            Place(instance.transform, position, rotation, scale, parent, useLocalPosition, useLocalRotation);
            instance.SetActive(true);
            prefabOf[instance] = prefab;
        }
        return instance;
    }

    private static void Place(Transform t, Vector3 position, Quaternion rotation, Vector3 scale,
                              Transform parent, bool useLocalPosition, bool useLocalRotation)
    {
        // A null parent moves the copy to the scene root; the local flags only apply when a parent
        // is given.
        t.parent = parent;
        if (parent != null && useLocalPosition)
            t.localPosition = position;
        else
            t.position = position;
        if (parent != null && useLocalRotation)
            t.localRotation = rotation;
        else
            t.rotation = rotation;
        t.localScale = scale;
    }

    public static void Kill(GameObject instance, bool surpassWarning)
    {
        // An inactive object, such as one already in its pool, is ignored, so a double Kill cannot
        // push a copy twice.
        if (instance == null || !instance.activeSelf)
            return;

        GameObject prefab;
        if (!prefabOf.TryGetValue(instance, out prefab))
        {
            if (!surpassWarning)
                Debug.LogWarning("PoolManager.Kill: " + instance.name + " was not spawned by the pool; destroyed");
            Object.Destroy(instance);
            return;
        }

        instance.SetActive(false);
        Stack<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            pools[prefab] = pool;
        }
        pool.Push(instance);
    }
}
