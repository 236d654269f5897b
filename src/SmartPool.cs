using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the despawned instances of one prefab.
/// </summary>
public class Pool
{
    public Stack<GameObject> despawned = new Stack<GameObject>();
}

/// <summary>
/// Reuses despawned instances of a prefab instead of instantiating new ones.
/// </summary>
public static class SmartPool
{
    private static Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        Pool pool;

        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new Pool();
            pools.Add(prefab, pool);
        }

        GameObject obj = null;

        // An instance destroyed while despawned (a scene load) is skipped.
        while (obj == null && pool.despawned.Count > 0)
        {
            obj = pool.despawned.Pop();
        }

        if (obj == null)
        {
            obj = Object.Instantiate(prefab, position, rotation);
            obj.AddComponent<PoolIdentify>().pool = pool;
        }

        // The position is set before the object is activated, so OnEnable reads it.
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);

        return obj;
    }

    public static void Despawn(GameObject obj)
    {
        PoolIdentify identify = obj.GetComponent<PoolIdentify>();

        if (identify == null)
        {
            Object.Destroy(obj);
            return;
        }

        obj.SetActive(false);
        identify.pool.despawned.Push(obj);
    }
}
