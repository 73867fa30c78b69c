/*
 * Keeps a crowd of walkers around the player. Each frame it reads the player's position and, on
 * two separate timers, parks walkers that wandered beyond the despawn radius in an inactive pool,
 * then fills the gap up to an FPS-dependent limit at lane points inside a spawn ring. Spawning
 * reuses pooled walkers first and only then creates new ones from random prefabs. Both timers run
 * down faster while the player moves quickly, and the first instance is kept in the static I.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class WalkerMetaController : MonoBehaviour
{
    /// <summary>
    /// Maps the measured frame rate to a crowd size. The first range with MinRange &lt; fps &lt;
    /// MaxRange wins and the bounds are excluded, so with one range 20..40 giving 8, fps 30 yields
    /// 8 while fps 40 falls through to DefaultCount.
    /// </summary>
    [Serializable]
    class CountPeopleOnFPS
    {
        [System.Serializable]
        public struct CountOnRange
        {
            public int MinRange;
            public int MaxRange;
            public int Count;
        }

        [SerializeField]
        CountOnRange[] Ranges;
        [SerializeField]
        int DefaultCount = 5;

        public int GetCount(int fps)
        {
            for(int i = 0; i < Ranges.Length; i++)
            {
                CountOnRange cRange = Ranges[i];
                if(fps > cRange.MinRange && fps < cRange.MaxRange)
                {
                    return cRange.Count;
                }
            }
            return DefaultCount;
        }
    }
    
    [SerializeField]
    CountPeopleOnFPS PeopleOnFPSForAdnroid;
    [SerializeField]
    CountPeopleOnFPS PeopleOnFPSForIOS;

    /// <summary>
    /// Chosen per platform in Awake; every platform other than iOS uses the Android table.
    /// </summary>
    CountPeopleOnFPS m_TargetPeopleOnFPS;
    public static WalkerMetaController I;
    public bool IsSpawningOnDistance = true;
    public bool IsDespawningOnDistance = true;
    public bool UseMultiTime = true;
    // инициализация переменных
    int OptimizeCountPossiblePoints = 20; // Оптимизировать счетчик возможных точек
    /// <summary>
    /// Filled by SearchPossiblePoint and consumed by CheckApdateSpawn, which removes each entry as
    /// it is used, so no two walkers start at the same point in one pass.
    /// </summary>
    List<WalkerDirectionInfo> possiblePoints = new List<WalkerDirectionInfo>();
    public int LocalMaxPeople = 10;
    public float MinRadiusSpawn = 30.0f;
    public float MaxRadiusSpawn = 40.0f;
    public float RadiusDespawn = 85.0f;
    public float DespawnTime = 1.0f;
    public float SpawnTime = 10.0f;
    /// <summary>
    /// Starts at zero, so the first spawn check runs on the first frame that has a player;
    /// despawnTimer starts at one second.
    /// </summary>
    float spawnTimer;
    float despawnTimer = 1.0f;
    int peopleMax;
    float sqrLowDist;
    float sqrHighDist;
    float sqrDespawnDist;
    float invSqrDespawnDist;
    [SerializeField]
    GameObject[] walkerPrefabs;
    /// <summary>
    /// The despawn paths move a walker from ActivePeople to DeactivePeople and hide its GameObject,
    /// while ActiveWalkers and DeactiveWalkers drop it from both lists and hand its GameObject to
    /// Recycle.
    /// </summary>
    List<WalkerController> ActivePeople = new List<WalkerController>();
    List<WalkerController> DeactivePeople = new List<WalkerController>();
    WalkerController wc;
    WalkerDirectionInfo pp;
    LaneController lc;
    MetaLanesController mlc;
    Vector3 tmpV3;
    Vector3 prevTargPos;
    Vector3 targPos;

    public void ActiveWalkers(GameObject person)
    {
        if (person == null) { return; }
        ActiveWalkers(person.GetComponent<WalkerController>());
    }

    public void ActiveWalkers(WalkerController wc)
    {
        if (wc == null) { return; }

        // Removes the walker from the active list and recycles its GameObject; it does not go into
        // the inactive pool.
        ActivePeople.Remove(wc);
        // Delete
        wc.Character.GO.Recycle();

    }

    /// <summary>
    /// Deactive walkers.
    /// Деактивация толпы персонажей.
    /// </summary>
    public void DeactiveWalkers()
    {
        WalkerController wc;
        // Walkers here are recycled, not pooled, so after Clear the inactive pool is unchanged and
        // the next spawn pass may create fresh instances.
        for(int i = ActivePeople.Count - 1; i >= 0; i--)
        {
            wc = ActivePeople[i];
            if(wc != null)
            {
                wc.Character.GO.Recycle();
            }
        }

        ActivePeople.Clear();
    }


    // деактивация по индекс ==== пулы

    public void DespawnDeactivateWalker(GameObject person)
    {
        if (person == null) { return; }
        DespawnDeactivateWalker(person.GetComponent<WalkerController>());
    }

    public void DespawnDeactivateWalker(WalkerController wc)
    {
        if (wc == null) { return; }

        ActivePeople.Remove(wc);
        DeactivePeople.Add(wc);
        wc.Character.GO.SetActive(false);
    }

    // деактивация толпы =========== пулы

    public void DespawnDeativateWalkers()
    {
        WalkerController wc;
        // Iterating from the end keeps the remaining indices valid while the list shrinks.
        for (int i = ActivePeople.Count - 1; i >= 0; i--)
        {
            wc = ActivePeople[i];
            ActivePeople.Remove(wc);
            DeactivePeople.Add(wc);
            wc.Character.GO.SetActive(false);
        }
    }

    public GameObject GetWalker()
    {
        // Picks one of walkerPrefabs uniformly, so the array must not be empty.
        return walkerPrefabs[UnityEngine.Random.Range(0, walkerPrefabs.Length)].Spawn(null);
    }

    // Активация объекта

    public void AddPerson(GameObject person)
    {
        if (person == null) { return; }
        AddPerson(person.GetComponent<WalkerController>());
    }

    public void AddPerson(WalkerController person)
    {
        if (person == null) { return; }
        
        var npcController = person.GetComponent<NPC_HumanAI_Townspeople>();
        // Walkers whose NPC_HumanAI_Townspeople reports IsCop are never added here, so the spawn
        // and despawn passes leave them alone.
        if (npcController.IsCop)
        {
            return;
        }

        ActivePeople.Add(person);
    }

    // поиск возможных путей
    int SearchPossiblePoint(Vector3 _position)
    {
        // Collects every lane point whose squared distance from the player lies strictly inside
        // the spawn ring; with the default radii 30 and 40, that means between 900 and 1600. Each
        // hit stores its lane, index and a direction, and the number of hits is returned.
        possiblePoints.Clear();
        int countActivePoints = 0;
        float sqrCheckDist;

        for(int i = mlc.CountLanes - 1; i >= 0; i--)
        {
            lc = mlc.lanes[i];

            int random = MasterScript.rand.Next() % lc.CountPoints;
            for (int o = lc.CountPoints - 1; o >= 0; o--)
            {
                tmpV3 = lc.points[o];
                sqrCheckDist = (_position.x - tmpV3.x) * (_position.x - tmpV3.x) +
                                (_position.y - tmpV3.y) * (_position.y - tmpV3.y) +
                                (_position.z - tmpV3.z) * (_position.z - tmpV3.z);
                if (sqrCheckDist > sqrLowDist && sqrCheckDist < sqrHighDist)
                {
                    pp.lane = lc;
                    pp.curPoint = o;

                    // The neighbour is the next point for index 0 and the previous point
                    // otherwise, so a lane needs at least two points. The direction starts
                    // reversed except at index 0, and it flips when the vectors from the player to
                    // the point and to its neighbour give a negative dot product.
                    Vector3 tmpV32 = (o == 0) ? lc.points[o + 1] : lc.points[o - 1];
                    pp.inverseDirection = !(o == 0);

                    float scalar = (tmpV3.x - _position.x) * (tmpV32.x - _position.x) +
                                   (tmpV3.y - _position.y) * (tmpV32.y - _position.y) +
                                   (tmpV3.z - _position.z) * (tmpV32.z - _position.z);

                    if (scalar < 0.0f)
                    {
                        pp.inverseDirection = !pp.inverseDirection; //если не вышло, то реверс
                    }
                    possiblePoints.Add(pp);
                    countActivePoints++;
                }
            }
        }

        return countActivePoints;
    }

    void DetectTargets()
    {
        // Falls back to the Android table if Awake's choice is missing, and the result never
        // exceeds LocalMaxPeople.
        peopleMax = (m_TargetPeopleOnFPS != null? m_TargetPeopleOnFPS : PeopleOnFPSForAdnroid).GetCount(TimeManager.FPS);
        if (peopleMax > LocalMaxPeople)
        {
            peopleMax = LocalMaxPeople;
        }
    }

    void CheckApdateDistance(float timeMulti, float TimeDeltaTime)
    {
        // timeMulti is 1 when the player stands still and smaller as the player moves faster, so
        // the countdown is scaled down as well as reduced by frame time; a negative multiplier
        // makes the timer negative and triggers the check at once.
        despawnTimer = despawnTimer * timeMulti;
        if (despawnTimer <= 0.0f)
        {
            despawnTimer = DespawnTime;

            for (int i = ActivePeople.Count - 1; i >= 0; i--)
            {
                wc = ActivePeople[i];
                // Destroyed walkers show up as null entries and are pruned here.
                if (wc == null)
                {
                    ActivePeople.RemoveAt(i);
                    continue;
                }
                tmpV3 = wc.Character.TF.position;

                var checkSqrDist = (tmpV3.x - targPos.x) * (tmpV3.x - targPos.x) +
                                    (tmpV3.y - targPos.y) * (tmpV3.y - targPos.y) +
                                    (tmpV3.z - targPos.z) * (tmpV3.z - targPos.z);

                // Squared distances avoid a square root; with RadiusDespawn 85, a walker further
                // than 85 units (7225 squared) is parked in the pool.
                if (checkSqrDist > sqrDespawnDist)
                {
                    ActivePeople.RemoveAt(i);
                    DeactivePeople.Add(wc);
                    wc.Character.GO.SetActive(false);
                }
            }
        }
        else
        {
            despawnTimer = despawnTimer - TimeDeltaTime;
        }
    }
    void CheckApdateSpawn(float timeMulti, float TimeDeltaTime)
    {
        spawnTimer = spawnTimer * timeMulti;
        if (spawnTimer <= 0.0f)
        {
            spawnTimer = SpawnTime;

            DetectTargets();

            int nowPeople = ActivePeople.Count;
            // DetectTargets runs before this comparison, so the limit follows the current FPS; the
            // timer has already been reset, so a full crowd waits a whole SpawnTime before the
            // next try.
            if (nowPeople >= peopleMax)
            {
                return;
            }

            int countPossiblePoints = SearchPossiblePoint(targPos);

            if (countPossiblePoints == 0)
            {
                return;
            }

            // For example, with peopleMax 10, 6 active, 3 pooled and 5 possible points, all 3
            // pooled walkers are reused, which leaves 2 points, and then 1 new walker is created,
            // making 10.
            int countPersonForActive = peopleMax - nowPeople;

            int countMeanPersonInPool = DeactivePeople.Count;
            int countForUsingPool = countMeanPersonInPool > countPersonForActive ? countPersonForActive : countMeanPersonInPool;

            for (int i = countForUsingPool - 1; i >= 0 && countPossiblePoints > 0; i--)
            {
                // The index is drawn from the shrinking pool count, so a random pooled walker is
                // reused each time.
                int getNum = UnityEngine.Random.Range(0, countMeanPersonInPool);
                wc = DeactivePeople[getNum];
                DeactivePeople.RemoveAt(getNum);
                ActivePeople.Add(wc);
                countMeanPersonInPool--;

                int getPoint = UnityEngine.Random.Range(0, countPossiblePoints);
                pp = possiblePoints[getPoint];
                wc.Activate(pp);
                possiblePoints.RemoveAt(getPoint);
                countPossiblePoints--;

                countPersonForActive--;
            }

            // Each pass consumes one point, so creation stops when either the shortfall or the
            // points run out.
            for (int i = 0; i < countPersonForActive && countPossiblePoints > 0; countPossiblePoints--, i++)
            {
                wc = GetWalker().GetComponent<WalkerController>();
                ActivePeople.Add(wc);

                int getPoint = UnityEngine.Random.Range(0, countPossiblePoints);
                pp = possiblePoints[getPoint];
                wc.Activate(pp);
                possiblePoints.RemoveAt(getPoint);
            }
        }
        else
        {
            spawnTimer -= TimeDeltaTime;
        }
    }

    void SetupSqrDist()
    {
        // Recomputed every frame so that radius edits take effect immediately; invSqrDespawnDist
        // feeds CalculateTimeMulti.
        sqrLowDist = MinRadiusSpawn * MinRadiusSpawn;
        sqrHighDist = MaxRadiusSpawn * MaxRadiusSpawn;
        sqrDespawnDist = RadiusDespawn * RadiusDespawn;
        invSqrDespawnDist = 1.0f / sqrDespawnDist;
    }

    /// <summary>
    /// The parameter receives the frame time. The method returns 1 minus the player's squared speed
    /// over the squared despawn radius. For example, 0.5 units in 0.02 s is 25 units/s, and 625
    /// over 7225 gives about 0.913. A frame time near zero yields 1.
    /// </summary>
    float CalculateTimeMulti(float TargetFrameRate)
    {
        float sqrLen = (targPos.x - prevTargPos.x) * (targPos.x - prevTargPos.x) +
                          (targPos.y - prevTargPos.y) * (targPos.y - prevTargPos.y) +
                          (targPos.z - prevTargPos.z) * (targPos.z - prevTargPos.z);

        prevTargPos.x = targPos.x;
        prevTargPos.y = targPos.y;
        prevTargPos.z = targPos.z;

        TargetFrameRate = TargetFrameRate * TargetFrameRate;
        sqrLen = TargetFrameRate <= 0.00001f ? 0.0f : sqrLen / TargetFrameRate;

        return 1.0f - sqrLen * invSqrDespawnDist;
    }

    void SetupTargetProvider()
    {
        RuntimePlatform platform = Application.platform;
        if(platform == RuntimePlatform.Android)
            m_TargetPeopleOnFPS = PeopleOnFPSForAdnroid;
        else if(platform == RuntimePlatform.IPhonePlayer)
            m_TargetPeopleOnFPS = PeopleOnFPSForIOS;
        else
            m_TargetPeopleOnFPS = PeopleOnFPSForAdnroid;
    }

    void Awake()
    {
      // Only the first instance becomes I; any later one reports the duplicate and destroys its
      // own component before choosing a platform table.
      if (I==null)
      {
         I = this;
      }else
      {
         EditorDebugError._Dublicate(this.GetType(), I.gameObject, this.gameObject);
         Destroy(this);
         return;
      }

      SetupTargetProvider();
    }

   void Start ()
    {
        // mlc is read in Start, after Awake calls, so MetaLanesController.I can be set;
        // SearchPossiblePoint depends on it.
        mlc = MetaLanesController.I;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (IsDespawningOnDistance || IsSpawningOnDistance)
        {
            SetupSqrDist();
            //target position setup
            if (Player.CurrentObjectPlayerControl == null)
            {
                // Without a player, no timer advances, so spawning and despawning pause entirely.
                return;
            }
            targPos = Player.CurrentObjectPlayerControl.position;
            float TimeDeltaTime = TimeManager.TimeDeltaTime;
            float timeMulti = UseMultiTime ? CalculateTimeMulti(TimeDeltaTime) : 1.0f;

            if (IsDespawningOnDistance)
            {
                // Despawning runs before spawning, so walkers parked in this frame free their
                // slots and can be reused at once.
                CheckApdateDistance(timeMulti, TimeDeltaTime);
            }
            if (IsSpawningOnDistance)
            {
                CheckApdateSpawn(timeMulti, TimeDeltaTime);
            }
        }
    }

}
