// A small stand-in for the SimplePool object pool, written from its callers in the game's scripts.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a pool of inactive instances for each prefab and hands them out again.
/// </summary>
public static class SimplePool
{
    /// <summary>
    /// Inactive instances waiting in the pool of each prefab.
    /// </summary>
    private static readonly Dictionary<GameObject, Stack<GameObject>> pools =
        new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);

    /// <summary>
    /// The pool that made each instance.
    /// </summary>
    private static readonly Dictionary<GameObject, Stack<GameObject>> owners =
        new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);

    /// <summary>
    /// Instances that are out of their pool.
    /// </summary>
    private static readonly HashSet<GameObject> spawned = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

    /// <summary>
    /// The number of spawned objects that are out of their pool now; destroyed ones are dropped.
    /// </summary>
    public static int totalObjects
    {
        get
        {
            spawned.RemoveWhere((obj) => obj == null);
            return spawned.Count;
        }
    }

    /// <summary>
    /// Reuses an inactive instance of the prefab or makes a new one, places it and activates it,
    /// so OnEnable runs on every spawn.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        Stack<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            pools[prefab] = pool;
        }

        GameObject obj = null;
        while (obj == null && pool.Count > 0)
        {
            GameObject pooled = pool.Pop();
            if (pooled != null)
            {
                obj = pooled;
            }
            else
            {
                owners.Remove(pooled);
            }
        }

        if (obj == null)
        {
            obj = Object.Instantiate(prefab, position, rotation);
            owners[obj] = pool;
        }
        else
        {
            obj.transform.position = position;
            obj.transform.rotation = rotation;
        }
        spawned.Add(obj);
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Deactivates a pooled object and returns it to its pool once; one that no pool made is
    /// destroyed.
    /// </summary>
    public static void Despawn(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        Stack<GameObject> pool;
        if (!owners.TryGetValue(obj, out pool))
        {
            Object.Destroy(obj);
            return;
        }
        if (!spawned.Remove(obj))
        {
            return;
        }
        obj.SetActive(false);
        pool.Push(obj);
    }
}
