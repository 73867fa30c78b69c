/*
 * Holds the settings and running state for spawning and despawning objects of type T1 at points of
 * type T2. It declares only fields and no methods, so other code must fill and update them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseSpawnObjects<T1, T2>
{
    [HideInInspector]
    public Transform Target;

    public int MaxObjects = 10;

    /// <summary>
    /// The defaults give a spawn band of 30 to 40, which lies inside the despawn radius of 85.
    /// </summary>
    public float MinRadiusSpawn = 30f;
    public float MaxRadiusSpawn = 40f;

    public float RadiusDespawn = 85f;

    public float DespawnTime = 1f;

    public float SpawnTime = 10;
    public bool IsSpawningOnDistance = true;
    public bool IsDespawningOnDistance = true;
    public bool IsMultiTimer = true;

    public float spawnTimer = 0f;
    public float despawnTimer = 1f;

    /// <summary>
    /// These are not set here, so they stay 0 until other code assigns them.
    /// </summary>
    public float sqrLowDist;
    public float sqrHighDist;
    public float sqrDespawnDist;
    public float invSqrDespawnDist;

    public int OptimizeCountPossiblePoints = 20;
    public int countPossiblePoints, objsMax, countActiveObjs, countDeactiveObjs;

    /// <summary>
    /// These lists start empty, and the count fields are separate values, not tied to their Count.
    /// </summary>
    public List<T2> possiblePoints = new List<T2> () ;
    public T1 t_obj;
    public List<T1> ActiveObjs   = new List<T1> ();
    public List<T1> DeactiveObjs = new List<T1> ();

    public Vector3 tmpV3;
    public Vector3 prevTargPos;
    public Vector3 targetPos;

}
