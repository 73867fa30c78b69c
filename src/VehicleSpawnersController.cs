/*
 * Spawns pooled cars and motorcycles at spawn points taken from this object's direct children when
 * the player-controlled object comes within range, and returns them to the pool once they are far
 * away. Awake records the points and builds two pools: vehicle instances keyed by category and
 * kind, created through factory with this class as the key comparer, and list nodes. Each frame
 * Update scans every point, calls TrySpawn when a point enters the spawn radius, then walks
 * activeVehicles to despawn distant ones. Passenger events flag occupied vehicles so that they are
 * kept. Start relies on spawnDatas filled in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VehicleSpawnersController : MonoBehaviour, IEqualityComparer<VehicleSpawnersController.Key>
{
    /// <summary>
    /// Both radii are compared squared in Update. A vehicle is placed within 100 units of the
    /// target but removed only beyond 200, so it stays after the target moves a little past its
    /// point.
    /// </summary>
    [SerializeField] private float distanceToSpawn = 100;
    [SerializeField] private float distanceToDespawn = 200;
    [SerializeField] private int spawnChancePercent = 60;
    /// <summary>
    /// Upper limit on entries in activeVehicles; once it is reached, TrySpawn does nothing.
    /// </summary>
    [SerializeField] private int maxCountSpawn = 5;
    [SerializeField] private bool randomRotate = true;

    [SerializeField] [Header("Установить вручную")]
    private CarInfo[] carPrefabs;

    [SerializeField] private MotoInfo[] motoPrefabs;
    /// <summary>
    /// Number of CategoryVehicle values. Awake lowers it by one for each empty prefab array to get
    /// curCategory.
    /// </summary>
    private static int countCategory = Enum.GetValues(typeof(CategoryVehicle)).Length;
    private VehicleSpawnData[] spawnDatas;
    /// <summary>
    /// Scratch buffer for OverlapBoxNonAlloc, which TrySpawn may replace with the array returned by
    /// OverlapBox.
    /// </summary>
    private Collider[] colliders = new Collider[100];
    /// <summary>
    /// Each node pairs a live vehicle with its occupancy state. Nodes come from poolNodes and go
    /// back there when removed.
    /// </summary>
    private List<VehicleNode> activeVehicles;

    private Vector3 targetPos; // точка спавна
    private Vector3 tmpV3;

    private VehicleSpawnData spawnPoint;
    private VehicleInfo tmpVeh;
    private VehicleNode tmpNode;
    /// <summary>
    /// Update's loop counter and its cached target coordinates x, y, z are fields. Methods with
    /// loops declare a local i, and TrySpawn uses none, so calls made from inside the scan do not
    /// disturb it.
    /// </summary>
    private int i;
    private float x, x1;
    private float y, y1;
    private float z, z1;
    /// <summary>
    /// Set in Start. The unrolled part of the scan starts at beginIndex and runs while i is above
    /// remainsSpawnDatas.
    /// </summary>
    private int remainsSpawnDatas;
    private int beginIndex;
    private int curCategory;
    private ObjectsPoolByKey<Key, VehicleInfo> pool;
    private ObjectsPool<VehicleNode> poolNodes;
    private static int countThisClassExemplars = 0;
    private static bool isInit = false;
    [SerializeField] private bool isLog = false;

    /// <summary>
    /// Reads the first child's activeSelf and applies the opposite to every child, so children in
    /// mixed states all end up the same.
    /// </summary>
    [ContextMenu("Включить - Выключить детей")]
    void ToggleChildren()
    {
        if (transform.childCount <= 0)
            return;

        bool isActive = transform.GetChild(0)
            .gameObject.activeSelf;

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i)
                .gameObject.SetActive(!isActive);
        }
    }

    /// <summary>
    /// Moves the direct children whose positions lie in this object's collider bounds under a new
    /// empty child, which is created even when none match. Awake reads only direct children, so
    /// afterwards the new object is read as one spawn point in their place.
    /// </summary>
    [ContextMenu("Выделить точки в боксе")]
    void GroupPointsInBox()
    {
        List<Transform> children = new List<Transform>();
        Collider box = GetComponent<Collider>();
        if (box == null)
            return;
        Bounds bounds = box.bounds;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (bounds.Contains(transform.GetChild(i).position))
            {
                children.Add(transform.GetChild(i));
            }
        }

        GameObject go = new GameObject();
        go.transform.SetParent(transform);

        for (int i = 0; i < children.Count; i++)
        {
            children[i].SetParent(go.transform);
        }
    }

    void Awake()
    {
        // Starting from the enum count, curCategory drops by one for each empty prefab array and
        // is floored at 0. GetRandomKey treats 0 as nothing to spawn.
        curCategory = countCategory;
        if (carPrefabs.Length <= 0)
            curCategory--;

        if (motoPrefabs.Length <= 0)
            curCategory--;

        if (curCategory < 0)
            curCategory = 0;

        countThisClassExemplars++;
        spawnChancePercent = Mathf.Clamp(spawnChancePercent, 0, 100);

        Transform transform = this.transform;
        int count = transform.childCount;

        // Запись расположения спавнеров в массив
        spawnDatas = new VehicleSpawnData[count];
        // Positions and forwards are copied once here, so moving a child later does not move its
        // spawn point.
        for (int i = 0; i < spawnDatas.Length; i++)
        {
            Transform child = transform.GetChild(i);
            spawnDatas[i] = new VehicleSpawnData
            {
                position = child.position,
                forward = child.forward
            };
        }

        activeVehicles = new List<VehicleNode>(100);
        InitPools();
    }


    /// <summary>
    /// Position of the player-controlled object, or Player.Info.TF's position when there is none.
    /// </summary>
    private Vector3 Target
    {
        get
        {
            return Player.CurrentObjectPlayerControl == null
                ? Player.Info.TF.position
                : Player.CurrentObjectPlayerControl.position;
        }
    }

    /// <summary>
    /// Returns Type -1 when no category is available. If only one prefab array is filled, that
    /// category is forced; otherwise rand.Next(0, curCategory) is cast to CategoryVehicle. Type is
    /// the Kind of a random prefab from the chosen array, so Get can later find a prefab of that
    /// Kind.
    /// </summary>
    private Key GetRandomKey()
    {
        Key key = new Key {Type = -1};
        if (curCategory <= 0)
            return key;

        if (carPrefabs.Length == 0)
            key.Category = CategoryVehicle.MOTORCYCLE;
        else if (motoPrefabs.Length == 0)
            key.Category = CategoryVehicle.CAR;
        else key.Category = (CategoryVehicle) MasterScript.rand.Next(0, curCategory); // Выбор категории ТС

        // Выбор типа ТС
        if (key.Category == CategoryVehicle.CAR)
            key.Type = (int) (carPrefabs[MasterScript.rand.Next(0, carPrefabs.Length)].Kind);
        else key.Type = (int) (motoPrefabs[MasterScript.rand.Next(0, motoPrefabs.Length)].Kind);

        return key;
    }

    /// <summary>
    /// Returns the first prefab in the key's category array whose Kind equals key.Type, or null if
    /// none matches. Any category other than CAR searches motoPrefabs.
    /// </summary>
    private GameObject Get(Key key)
    {
        if (isLog) Debug.LogError("Get prefab");
        if (key.Category == CategoryVehicle.CAR)
            for (int i = 0; i < carPrefabs.Length; i++)
            {
                CarInfo vehicle = carPrefabs[i];
                if ((int) vehicle.Kind != key.Type)
                    continue;

                return vehicle.gameObject;
            }
        else
            for (int i = 0; i < motoPrefabs.Length; i++)
            {
                MotoInfo vehicle = motoPrefabs[i];
                if (isLog) Debug.LogError(vehicle.Kind + " " + (MotoKinds) key.Type);
                if ((int) vehicle.Kind != key.Type)
                    continue;
                return vehicle.gameObject;
            }

        return null;
    }

    /// <summary>
    /// Factory for the keyed pool: it instantiates the prefab found by Get and returns its
    /// VehicleInfo. It returns false when no prefab matches or the clone has no VehicleInfo.
    /// </summary>
    private bool factory(Key key, out VehicleInfo value)
    {
        if (isLog) Debug.LogError("factory");
        GameObject go = Get(key);
        value = null;
        if (go != null)
            go = Instantiate(go);

        if (go != null)
            value = go.GetComponent<VehicleInfo>();

        return value != null;
    }

    /// <summary>
    /// Key equality for the pool requires both Category and Type to match. GetHashCode uses the
    /// struct's default hash, which gives equal hashes for equal field values.
    /// </summary>
    public bool Equals(Key x, Key y)
    {
        return x.Category == y.Category && x.Type == y.Type;
    }

    public int GetHashCode(Key obj)
    {
        return obj.GetHashCode();
    }

    private bool CreateNode(out VehicleNode node)
    {
        node = new VehicleNode();
        return true;
    }

    /// <summary>
    /// Builds both pools and gives this controller to the keyed pool as its
    /// IEqualityComparer&lt;Key&gt;.
    /// </summary>
    private void InitPools()
    {
        isInit = true;
        poolNodes = new ObjectsPool<VehicleNode>(CreateNode, 100);
        pool = new ObjectsPoolByKey<Key, VehicleInfo>(factory, 100, this);
    }

    void OnDestroy()
    {
        if (countThisClassExemplars == 0)
            pool.Clear();
    }
    /// <summary>
    /// Makes one spawn attempt at a point. It stops if the limit is reached or the chance roll
    /// fails, then checks that the space is clear before taking a vehicle from the pool.
    /// </summary>
    private void TrySpawn(VehicleSpawnData spawnData)
    {
        if (maxCountSpawn <= activeVehicles.Count) return;
        // A roll from rand.Next(0, 101) at or below spawnChancePercent passes, so a higher percent
        // passes more often.
        if (MasterScript.rand.Next(0, 101) <= spawnChancePercent)
        {
            Quaternion rotate;
            // With randomRotate, the vehicle faces either the point's forward or its reverse,
            // picked by a roll of 0 or 1.
            if (randomRotate == false)
                rotate = Quaternion.LookRotation(spawnData.forward, Vector3.up);
            else
                rotate = Quaternion.LookRotation(MasterScript.rand.Next(0, 2) == 0 ? spawnData.forward : -spawnData.forward, Vector3.up); // случайная сторона текущей машины (если спавн обоюдосторонний)

            // The box is centred 1.5 units above the point with half extents 1.5, 1 and 2.5, so it
            // is 3 wide, 2 tall and 5 long, turned like the vehicle. Any collider inside it blocks
            // the spawn.
            int countCollider = Physics.OverlapBoxNonAlloc(spawnData.position + new Vector3(0, 1.5f, 0), new Vector3(1.5f, 1, 2.5f), colliders,
                rotate);

            // A full buffer may mean there were more hits than it holds, so OverlapBox fetches all
            // of them and its array becomes the new buffer.
            if (countCollider == colliders.Length)
            {
                colliders = Physics.OverlapBox(spawnData.position + new Vector3(0, 1.5f, 0), new Vector3(1.5f, 1, 2.5f), rotate);
                countCollider = colliders.Length;
            }

            if (countCollider <= 0)
            {
                VehicleInfo veh;
                Key key = GetRandomKey();
                if (pool.TryGet(key, out veh))
                {
                    Transform transform = veh.transform;
                    transform.position = spawnData.position;
                    transform.rotation = rotate;
                    veh.gameObject.SetActive(true);

                    IPassengers driver = veh.GetComponent<IPassengers>();
                    if (driver != null)
                    {
                        // Removing each handler before adding it stops a reused pooled vehicle
                        // from holding the same handler twice.
                        driver.OnAddPassenger -= OnAddPassenger;
                        driver.OnAddPassenger += OnAddPassenger;

                        driver.OnRemovePassenger -= OnRemovePassenger;
                        driver.OnRemovePassenger += OnRemovePassenger;
                    }

                    // State 0 marks the new vehicle as unoccupied, so Update may despawn it.
                    activeVehicles.Add(poolNodes.Get()
                        .Set(veh, 0));
                }
            }
        }
    }
    /// <summary>
    /// Deactivates the vehicle and returns it under a key rebuilt from its VehicleType and ID.ID.
    /// These must equal the Category and Type it was spawned under for it to go back to the same
    /// key.
    /// </summary>
    private void ReturnToPool(VehicleInfo vehicle)
    {
        if (vehicle != null && vehicle.GO != null)
        {
            vehicle.GO.SetActive(false);
            pool.Return(new Key
            {
                Category = vehicle.VehicleType,
                Type = vehicle.ID.ID
            }, vehicle);
        }
    }
    private void Despawn(VehicleInfo vehicle)
    {
        ReturnToPool(vehicle);
        RemoveNode(vehicle);
    }
    private void RemoveNode(VehicleInfo vehicle)
    {
        if (vehicle == null || vehicle.GO == null)
            return;

        for (int i = activeVehicles.Count - 1; i >= 0; i--)
        {
            if (activeVehicles[i].veh.GO == vehicle.GO)
            {
                poolNodes.Return(activeVehicles[i].Set(null, 0));
                activeVehicles.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Splits the points for Update's scan. With 23 points, countLocalCircle is 2,
    /// remainsSpawnDatas is 23 - 20 - 1 = 2 and beginIndex is 22. The unrolled loop then handles 22
    /// down to 3, ten at a time, and the tail loop handles 2, 1 and 0. With 10 points
    /// remainsSpawnDatas is -1 and the tail loop is skipped. With fewer than 10, the tail loop
    /// handles them all. With none, beginIndex is -1 and Update returns.
    /// </summary>
    void Start()
    {
        int countLocalCircle = spawnDatas.Length / 10;
        remainsSpawnDatas = spawnDatas.Length - countLocalCircle * 10 - 1;
        beginIndex = spawnDatas.Length - 1;
    }

    void Update()
    {
        // No scan runs while there is no player-controlled object.
        if (Player.CurrentObjectPlayerControl == null)
            return;

        if (beginIndex == -1)
            return;
        // Squared radii let each point be tested without a square root.
        float sqrDistToSpawn = distanceToSpawn * distanceToSpawn;
        float sqrDistToDespawn = distanceToDespawn * distanceToDespawn;

        i = beginIndex;
        targetPos = Target;

        x = targetPos.x;
        y = targetPos.y;
        z = targetPos.z;
        
        // Each pass handles ten consecutive points, counting i down by ten. The length guard runs
        // it only when at least one full group of ten exists.
        if (spawnDatas.Length >= 10)
            while (i > remainsSpawnDatas)
            {
                spawnPoint = spawnDatas[i--];
                // A point out of range becomes INACTIVE. A point in range spawns only when it
                // switches from INACTIVE to ACTIVE, so there is one attempt per approach, and a
                // failed attempt is not retried until the target leaves and returns. The nine
                // blocks below repeat this test.
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) +
                    (spawnPoint.position.y - y) * (spawnPoint.position.y - y) +
                    (spawnPoint.position.z - z) * (spawnPoint.position.z - z) >
                    sqrDistToSpawn)
                {
                    if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                        spawnPoint.isActive = ObjectExistance.INACTIVE;
                }
                else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
                {
                    spawnPoint.isActive = ObjectExistance.ACTIVE;
                    TrySpawn(spawnPoint);
                }
            }

        // Tail loop for the remainsSpawnDatas + 1 points at the bottom of the array, using the
        // same test as above.
        i = remainsSpawnDatas;
        while (i >= 0)
        {
            spawnPoint = spawnDatas[i--];
            tmpV3 = spawnPoint.position;
            if ((x - tmpV3.x) * (x - tmpV3.x) +
                (y - tmpV3.y) * (y - tmpV3.y) +
                (z - tmpV3.z) * (z - tmpV3.z) >
                sqrDistToSpawn)
            {
                if (spawnPoint.isActive == ObjectExistance.ACTIVE)
                    spawnPoint.isActive = ObjectExistance.INACTIVE;
            }
            else if (spawnPoint.isActive == ObjectExistance.INACTIVE)
            {
                spawnPoint.isActive = ObjectExistance.ACTIVE;
                TrySpawn(spawnPoint);
            }
        }

        // Walks backwards so that RemoveAt does not shift entries not yet visited.
        i = activeVehicles.Count - 1;
        while (i >= 0)
        {
            tmpNode = activeVehicles[i];
            // Vehicles destroyed or deactivated elsewhere are dropped from the list, and their
            // nodes are returned, but the vehicles are not returned to the vehicle pool.
            if (tmpNode.veh == null || tmpNode.veh.GO == null || !tmpNode.veh.GO.activeSelf)
            {
                poolNodes.Return(tmpNode.Set(null, 0));
                activeVehicles.RemoveAt(i);
                i--;
                continue;
            }

            // State 1 means someone is aboard, so the vehicle is kept however far away it is.
            if (tmpNode.state == 1)
            {
                i--;
                continue;
            }

            tmpV3 = tmpNode.veh.TF.position;
            if ((x - tmpV3.x) * (x - tmpV3.x) +
                (y - tmpV3.y) * (y - tmpV3.y) +
                (z - tmpV3.z) * (z - tmpV3.z) >
                sqrDistToDespawn)
            {
                // Beyond the despawn radius, both the vehicle and its node go back to their pools.
                ReturnToPool(tmpNode.veh);
                poolNodes.Return(tmpNode.Set(null, 0));
                activeVehicles.RemoveAt(i);
            }

            i--;
        }
    }

    /// <summary>
    /// Detaches itself from this vehicle's add event, then flags the vehicle's node as occupied.
    /// TrySpawn attaches the handler again when the vehicle is next spawned.
    /// </summary>
    private void OnAddPassenger(GameObject passenger, GameObject vehicle)
    {
        IPassengers player = vehicle.GetComponent<IPassengers>();
        if (player != null)
            player.OnAddPassenger -= OnAddPassenger;

        for (int i = activeVehicles.Count - 1; i >= 0; i--)
        {
            if (activeVehicles[i].veh.GO == vehicle)
            {
                activeVehicles[i].state = 1; // на объект кто-то сел
                return; // нашли
            }
        }
    }

    /// <summary>
    /// Works like OnAddPassenger for the remove event, clearing the flag so that Update can despawn
    /// the vehicle again.
    /// </summary>
    private void OnRemovePassenger(GameObject passenger, GameObject vehicle)
    {
        IPassengers player = vehicle.GetComponent<IPassengers>();
        if (player != null)
            player.OnRemovePassenger -= OnRemovePassenger;
        for (int i = activeVehicles.Count - 1; i >= 0; i--)
        {
            if (activeVehicles[i].veh.GO == vehicle)
            {
                activeVehicles[i].state = 0; // на объекте нету водителя
                return; // нашли
            }
        }
    }

    /// <summary>
    /// Pool key made of a vehicle category and the int value of a prefab's Kind.
    /// </summary>
    public struct Key
    {
        public CategoryVehicle Category;
        public int Type;
    }

    /// <summary>
    /// Reusable list entry that Set(null, 0) clears before it goes back to poolNodes. state is 0
    /// when the vehicle may be despawned and 1 while it is occupied.
    /// </summary>
    private class VehicleNode
    {
        public VehicleInfo veh;
        public byte state;

        public VehicleNode Set(VehicleInfo vehicle, byte newState)
        {
            veh = vehicle;
            state = newState;
            return this;
        }
    }
}
