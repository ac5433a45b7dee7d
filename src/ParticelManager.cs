/*
 * Pools particle effects with PoolManager. Init creates the pool under this object, and
 * GetParticle spawns an instance, adding a prefab pool for an effect the first time. Each frame,
 * inactive instances are despawned back into the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticelManager : PCompSingleTon<ParticelManager>
{
  

    SpawnPool mPool;
    
  
    public string poolName = "ParticelPoll";
    public int spawnAmount = 50;
    public float spawnInterval = 0.9f;
   

    public void Init() {
        SwawnPollInit();
    }

    void SwawnPollInit() {
        mPool = PoolManager.Pools.Create(poolName);
        mPool.group.parent = transform;
        mPool.group.localPosition = new Vector3(1.5f, 0, 0);
        mPool.group.localRotation = Quaternion.identity;
    }

    public void SwawnPollAddPrefab(string name) {
        Transform cuberb = PResMgr.GetObj(name).transform;
        // Each prefab pool preloads one instance, caps live instances at 100, and culls despawned
        // ones above 3, at most 30 per pass after a 1-second delay.
        PrefabPool cubepool = new PrefabPool(cuberb);
        cubepool.preloadAmount = 1;
        cubepool.cullDespawned = true;
        cubepool.cullAbove = 3;
        cubepool.cullDelay = 1;
        cubepool.cullMaxPerPass = 30;
        cubepool.limitInstances = true;
        cubepool.limitAmount = 100;
        mPool.CreatePrefabPool(cubepool);
    }

    public GameObject GetParticle(string name) {
        if (!mPool.prefabs.ContainsKey(name))
        {
            string tempnamestr = "particle__" + name;
            SwawnPollAddPrefab(tempnamestr);
        }
        Transform cubetr = mPool.prefabs[name];
        Transform instance = mPool.Spawn(cubetr);
        return instance.gameObject;
    }

    /// <summary>
    /// Starts a coroutine every frame while the pool holds any instance. Each one checks every
    /// listed instance and despawns those that are inactive; the wait that follows
    /// delays nothing.
    /// </summary>
    protected override void UpdateCallback()
    {
        if (mPool.Count > 0)
        {
            StartCoroutine(Despawner());
        }
    }

    IEnumerator Despawner()
    {
        // Going from the end keeps the remaining indices valid as Despawn takes instances out of
        // the pool's active list.
        for (int i = mPool.Count - 1; i >= 0; i--)
        {
            Transform instance = mPool[i];
            if (!instance.gameObject.activeSelf)
            {
                mPool.Despawn(instance);
            }
        }
        yield return new WaitForSeconds(0.5f);
    }
}
