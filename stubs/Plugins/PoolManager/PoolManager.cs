// Stands in for the PoolManager plug-in (PoolManager, SpawnPool, PrefabPool, PrefabsDict, SpawnPoolsDict): the
// members the game calls, as a small working pool. Global namespace, since the calling file imports no pool namespace.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class SpawnPoolsDict
{
    /// <summary>
    /// Makes a new object "&lt;poolName&gt;Pool" holding the pool; its transform is the pool's group.
    /// </summary>
    public SpawnPool Create(string poolName)
    {
        GameObject owner = new GameObject(poolName + "Pool");
        return owner.AddComponent<SpawnPool>();
    }
}

/// <summary>
/// The prefabs of a pool, by prefab name.
/// </summary>
public class PrefabsDict
{
    private readonly Dictionary<string, Transform> mPrefabs = new Dictionary<string, Transform>();

    public bool ContainsKey(string prefabName)
    {
        return mPrefabs.ContainsKey(prefabName);
    }

    public Transform this[string prefabName]
    {
        get { return mPrefabs[prefabName]; }
    }

    internal void Add(string prefabName, Transform prefab)
    {
        mPrefabs[prefabName] = prefab;
    }
}

/// <summary>
/// The settings and instances of one prefab in a pool.
/// </summary>
public class PrefabPool
{
    public Transform prefab;
    // Instances made (inactive) when the prefab pool is created.
    public int preloadAmount = 1;
    // With limitInstances, no more than limitAmount instances exist; Spawn past it gives null.
    public bool limitInstances;
    public int limitAmount = 100;
    // With cullDespawned, despawned instances above cullAbove are destroyed cullDelay seconds later, at most
    // cullMaxPerPass at a time.
    public bool cullDespawned;
    public int cullAbove = 50;
    public int cullDelay = 60;
    public int cullMaxPerPass = 5;

    internal readonly List<Transform> mSpawned = new List<Transform>();
    internal readonly List<Transform> mDespawned = new List<Transform>();
    internal bool mCulling;

    public PrefabPool(Transform prefab)
    {
        this.prefab = prefab;
    }
}

/// <summary>
/// Spawn hands out a despawned instance of the prefab or makes a new one under group; Despawn deactivates an
/// instance and keeps it for the next Spawn. Count and the indexer go over the spawned instances.
/// </summary>
public class SpawnPool : MonoBehaviour
{
    public PrefabsDict prefabs = new PrefabsDict();

    private readonly List<PrefabPool> mPrefabPools = new List<PrefabPool>();
    private readonly List<Transform> mSpawned = new List<Transform>();

    public Transform group
    {
        get { return transform; }
    }

    public int Count
    {
        get { return mSpawned.Count; }
    }

    public Transform this[int index]
    {
        get { return mSpawned[index]; }
    }

    public PrefabPool CreatePrefabPool(PrefabPool prefabPool)
    {
        mPrefabPools.Add(prefabPool);
        prefabs.Add(prefabPool.prefab.name, prefabPool.prefab);
        for (int i = 0; i < prefabPool.preloadAmount; i++)
        {
            Transform instance = NewInstance(prefabPool);
            instance.gameObject.SetActive(false);
            prefabPool.mDespawned.Add(instance);
        }
        return prefabPool;
    }

    public Transform Spawn(Transform prefab)
    {
        PrefabPool prefabPool = mPrefabPools.Find(pool => pool.prefab == prefab);
        if (prefabPool == null)
        {
            prefabPool = CreatePrefabPool(new PrefabPool(prefab));
        }
        Transform instance;
        if (prefabPool.mDespawned.Count > 0)
        {
            instance = prefabPool.mDespawned[0];
            prefabPool.mDespawned.RemoveAt(0);
        }
        else
        {
            if (prefabPool.limitInstances && prefabPool.mSpawned.Count >= prefabPool.limitAmount)
            {
                return null;
            }
            instance = NewInstance(prefabPool);
        }
        prefabPool.mSpawned.Add(instance);
        mSpawned.Add(instance);
        instance.position = Vector3.zero;
        instance.rotation = Quaternion.identity;
        instance.gameObject.SetActive(true);
        return instance;
    }

    public void Despawn(Transform instance)
    {
        PrefabPool prefabPool = mPrefabPools.Find(pool => pool.mSpawned.Contains(instance));
        if (prefabPool == null)
        {
            return;
        }
        prefabPool.mSpawned.Remove(instance);
        prefabPool.mDespawned.Add(instance);
        mSpawned.Remove(instance);
        instance.gameObject.SetActive(false);
        if (prefabPool.cullDespawned && !prefabPool.mCulling && prefabPool.mDespawned.Count > prefabPool.cullAbove)
        {
            StartCoroutine(Cull(prefabPool));
        }
    }

    private Transform NewInstance(PrefabPool prefabPool)
    {
        Transform instance = Object.Instantiate(prefabPool.prefab.gameObject).transform;
        instance.name = prefabPool.prefab.name + (prefabPool.mSpawned.Count + prefabPool.mDespawned.Count + 1).ToString("000");
        instance.SetParent(group, false);
        return instance;
    }

    private IEnumerator Cull(PrefabPool prefabPool)
    {
        prefabPool.mCulling = true;
        while (prefabPool.mDespawned.Count > prefabPool.cullAbove)
        {
            yield return new WaitForSeconds(prefabPool.cullDelay);
            for (int i = 0; i < prefabPool.cullMaxPerPass && prefabPool.mDespawned.Count > prefabPool.cullAbove; i++)
            {
                Transform instance = prefabPool.mDespawned[0];
                prefabPool.mDespawned.RemoveAt(0);
                Destroy(instance.gameObject);
            }
        }
        prefabPool.mCulling = false;
    }
}
