using System.Collections.Generic;
using UnityEngine;

// The pool behind GameObjectExtensions: Kill deactivates an instance and keeps it for its prefab; Spawn reuses one
// or instantiates the prefab asleep; either is placed, then activated, so OnEnable sees its new place.
public static class PoolManager
{
    private static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        return Spawn(prefab, position, rotation, scale, null, false, false);
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Vector3 scale,
                                   Transform parent, bool useLocalPosition, bool useLocalRotation)
    {
        GameObject obj = null;
        Stack<GameObject> pool;
        if (pools.TryGetValue(prefab, out pool))
        {
            while (obj == null && pool.Count > 0)
            {
                obj = pool.Pop();   // a destroyed instance is null here
            }
        }

        if (obj != null)
        {
            Place(obj.transform, position, rotation, scale, parent, useLocalPosition, useLocalRotation);
            obj.SetActive(true);
        }
        else
        {
            bool prefabActive = prefab.activeSelf;
            prefab.SetActive(false);    // the copy comes inactive
            obj = Object.Instantiate(prefab, position, rotation);
            prefab.SetActive(prefabActive);
            Place(obj.transform, position, rotation, scale, parent, useLocalPosition, useLocalRotation);
            obj.SetActive(true);
            prefabOf[obj] = prefab;
        }
        return obj;
    }

    private static void Place(Transform t, Vector3 position, Quaternion rotation, Vector3 scale,
                              Transform parent, bool useLocalPosition, bool useLocalRotation)
    {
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

    public static void Kill(GameObject obj, bool surpassWarning)
    {
        if (obj == null || !obj.activeSelf)
            return;

        GameObject prefab;
        if (!prefabOf.TryGetValue(obj, out prefab))
        {
            if (!surpassWarning)
                Debug.LogWarning("PoolManager.Kill: " + obj.name + " was not spawned by the pool; destroyed");
            Object.Destroy(obj);
            return;
        }

        obj.SetActive(false);
        Stack<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            pools[prefab] = pool;
        }
        pool.Push(obj);
    }
}
