using System.Collections.Generic;
using UnityEngine;

public class WreckedVehiclesController : MonoBehaviour
{
    public static WreckedVehiclesController I;
    
    /// <summary>
    /// Both limits are measured from the time the wreck was placed, because hiding does not reset
    /// lifeTimer. For example, a wreck hidden at 30 s is destroyed once its age passes 60 s.
    /// </summary>
    public float timeToHideWrecks = 30;
    public float timeToDeleteWrecks = 60;
    /// <summary>
    /// Compared with squared distance: 3000 means about 54.8 units.
    /// </summary>
    public float sqrDistOff = 3000;
    
    // пока одинаковая матрица для разных категорий
    private Dictionary<int, Dictionary<int, List<Wreck>>> wrecksByCategory;
    
    private class Wreck
    {
        public GameObject hull;
        public Transform thisTrans;
        public float lifeTimer;
        /// <summary>
        /// Kept equal to hull's active state; only inactive wrecks are reused or destroyed.
        /// </summary>
        public bool isActive;
    }

    // оптимизация
    private const int WreckListCapacity = 3;

    /// <summary>
    /// For each category, holds the dictionary keys in order, so Update can walk them with index
    /// loops. It stays null for categories without identifiers, and those categories also get no
    /// dictionary entry.
    /// </summary>
    private int[][] vehicleIds;
    private int[] currentIds;
    private List<Wreck> currentList;
    private Wreck currentWreck;
    
    void Awake ()
    {
        // singleton
        I = this;
    }

    private void Start()
    {
        // пока одинаковая матрица для разных категорий
        var categoryCount = VehiclesMiscStaticData.CountCategoryVehicle;

        wrecksByCategory = new Dictionary<int, Dictionary<int, List<Wreck>>>(categoryCount);
        
        vehicleIds = new int[categoryCount][];

        for (var i = 0; i < categoryCount; i++)
        {
            // Categories with no identifiers are skipped; a repeated ID inside one category would
            // make Add throw.
            var vehicles = VehiclesMiscStaticData.GetIdentifiersCategory(i);
            if (vehicles == null)
            {
                continue;
            }
            var categoryWrecks = new Dictionary<int, List<Wreck>>(vehicles.Length);
            vehicleIds[i] = new int[vehicles.Length];
            for (int j = 0; j < vehicles.Length; j++)
            {
                vehicleIds[i][j] = vehicles[j].ID;
                categoryWrecks.Add(vehicles[j].ID, new List<Wreck>(WreckListCapacity));
            }

            wrecksByCategory.Add(i, categoryWrecks);
        }
    }

    void Update ()
    {
        if (Player.CurrentObjectPlayerControl == null)
        {
            return;
        }
        var playerPosition = Player.CurrentObjectPlayerControl.position;
        
        // пробегаемся по матрице
        for (int counterCategory = VehiclesMiscStaticData.CountCategoryVehicle, i = 0; i < counterCategory; i++)
        {
            // This check also keeps Update away from null vehicleIds entries.
            if (!wrecksByCategory.TryGetValue(i, out var categoryWrecks))
            {
                continue;
            }
            currentIds = vehicleIds[i];
            for (int j = 0; j < currentIds.Length; j++)
            {
                currentList = categoryWrecks[currentIds[j]];
                // Walks backwards so RemoveAt does not skip the next wreck.
                for (int k = currentList.Count - 1; k >= 0; k--)
                {
                    currentWreck = currentList[k];
                    currentWreck.lifeTimer += TimeManager.TimeDeltaTime;
                    if (currentWreck.isActive)
                    {
                        var wreckPosition = currentWreck.thisTrans.position;
                        if (currentWreck.lifeTimer > timeToHideWrecks || (wreckPosition.x - playerPosition.x) * (wreckPosition.x - playerPosition.x) + (wreckPosition.y - playerPosition.y) * (wreckPosition.y - playerPosition.y) + (wreckPosition.z - playerPosition.z) * (wreckPosition.z - playerPosition.z) > sqrDistOff)
                        {
                            currentWreck.hull.SetActive(false);
                            currentWreck.isActive = false;
                        }
                    }
                    else
                    {
                        // Also applies to wrecks hidden by distance or by HideAllWrecks.
                        if (currentWreck.lifeTimer > timeToDeleteWrecks)
                        {
                            Object.Destroy(currentWreck.hull);
                            currentList.RemoveAt(k);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only deactivates wrecks; their timers keep running, so Update destroys them later.
    /// </summary>
    public void HideAllWrecks()
    {
        // удаляем все обломки с карты
        if (wrecksByCategory == null || wrecksByCategory.Count == 0)
        {
            return;
        }
        
        foreach (var categoryWrecks in wrecksByCategory.Values)
        {
            foreach (var wrecks in categoryWrecks.Values)
            {
                Wreck wreck;
                for (var j = wrecks.Count - 1; j >= 0; j--)
                {
                    wreck = wrecks[j];
                    if (wreck.isActive)
                    {
                        wreck.hull.SetActive(false);
                        wreck.isActive = false;
                    }
                }
            }
        }
    }

    private GameObject GetWreckPrefab(int category, int id)
    {
        GameObject prefab;
        // Only cars and motorcycles have wreck prefabs; any other category returns null, so no
        // wreck is spawned.
        switch ((CategoryVehicle)category)
        {
            case CategoryVehicle.CAR:
                prefab = StaticDataObjects.Cars.GetPrefab(id, 1);
                break;
            case CategoryVehicle.MOTORCYCLE:
                prefab = StaticDataObjects.Moto.GetPrefab(id, 1);
                break;            
            default:
                prefab = null;
                break;
        }

        return prefab;
    }

    /// <summary>
    /// Returns false if the category or ID was never registered, or if no prefab or instance can be
    /// made. Otherwise it returns the last inactive wreck in the list, or a new one.
    /// </summary>
    private bool Get(int id, int category, out Wreck wreck)
    {
        wreck = null;
        if (!wrecksByCategory.TryGetValue(category, out Dictionary<int, List<Wreck>> categoryWrecks))
        {
            return false;
        }

        if (!categoryWrecks.TryGetValue(id, out List<Wreck> wrecks))
        {
            return false;
        }

        // пробегаем по листу, если есть deactive на сцене, значит его можно переиспользовать
        var found = false;
        for (int i = wrecks.Count - 1; i >= 0; i--)
        {
            if (!wrecks[i].isActive) // переиспользуем
            {
                wreck = wrecks[i];
                found = true;
                break;
            }
        }

        if (!found)
        {
            // instantiate
            var prefab = GetWreckPrefab(category, id);
            if (prefab == null)
            {
                return false;
            }

            // A new wreck joins the list at once; PlaceWreck marks it active.
            wreck = new Wreck();
            wreck.hull = Object.Instantiate(prefab);
            if (wreck.hull == null)
            {
                EditorDebugError.ErrorMore(GetType(), "Wreck vehicle is not Instantiate");
                return false;
            }
            
            wreck.thisTrans = wreck.hull.transform;
            wreck.lifeTimer = 0f;
            wrecks.Add(wreck);
        }

        return true;
    }

    public void SpawnWreck(VehicleInfo vehicle, MeshFilter[] meshFilters)
    {
        int vehicleId = vehicle.ID.ID;
        if (Get(vehicle.ID.ID, (int) vehicle.VehicleType, out var wreck))
        {
            // Passes on the vehicle's current velocity so the wreck keeps its momentum.
            PlaceWreck(vehicle.TF, meshFilters, wreck, vehicle.RB.velocity);
        }
    }

    private void PlaceWreck(Transform source, MeshFilter[] meshFilters, Wreck wreck, Vector3 velocity = default(Vector3))
    {
        wreck.thisTrans.position = source.position;
        wreck.thisTrans.rotation = source.rotation;

        // Hull meshes whose names match a source filter take that mesh; the first match wins, and
        // unmatched hull filters keep their own mesh.
        if (meshFilters != null && meshFilters.Length > 0) // замена меша
        {
            var hullFilters = wreck.hull.GetComponentsInChildren<MeshFilter>(true);
            for (int j = 0, j1 = hullFilters.Length; j < j1; j++)
            {
                for (int i = 0, i1 = meshFilters.Length; i < i1; i++)
                {
                    if (hullFilters[j].name == meshFilters[i].name)
                    {
                        hullFilters[j].mesh = meshFilters[i].mesh;
                        break;
                    }
                }
            }
        }
        // The hull prefab must have a Rigidbody.
        wreck.hull.GetComponent<Rigidbody>().velocity = velocity;
        wreck.hull.SetActive(true);
        wreck.isActive = true;
        // Resetting the timer gives a reused wreck its full hide and delete time again.
        wreck.lifeTimer = 0f;
    }
}
