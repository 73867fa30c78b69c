/*
 * Tracks a player's crime rating as a star level and drives police vehicles around the player from
 * it. PoliceCrimeRating maps an accumulated rating onto star indices through a threshold array
 * indexed by star, while StarLevel clamps the star count between a minimum and a maximum.
 * PoliceMiscEventArgs carries change flags and values; SoundPolice reacts to them by starting or
 * stopping its sound when the level changes. On timers, FMPoliceTraffic reads the rating from its
 * ControllerMiscPolice, despawns far vehicles, spawns new ones on free lane points in a ring
 * around the player, and switches their AI between traffic, chase and block modes by star level.
 * UIPolice and UIPoliceStars forward values to sliders and sprite counters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using PrilaVan;

/// <summary>
/// Keeps a rating total and a star level, where index i of the threshold array is the minimum
/// rating for i stars.
/// </summary>
public class PoliceCrimeRating
{
    /// <summary>
    /// The default StarLevel starts at zero stars with bounds 0 to 5; Levels then installs the
    /// thresholds.
    /// </summary>
    public PoliceCrimeRating(int[] levels)
    {
        starLevel = new StarLevel();
        Levels(levels);
    }

    /// <summary>
    /// Текущая звездность преступлений
    /// </summary>
    public StarLevel CrimeLevel 
    {
        // StarLevel converts implicitly to int, so callers can use this value directly as a
        // number, as RatingForNextStar does.
        get { return starLevel; }
    }


    /// <summary>
    /// Установите уровень преступления
    /// </summary>
    public void CrimeRating(int stars, int freezemin, int freezemax)
    {
        // Replaces the star object with new bounds; the rating and the thresholds are left
        // unchanged.
        starLevel = new StarLevel(stars, freezemin, freezemax);
    }

    /// <summary>
    /// установить уровни оценок преступлений
    /// </summary>
    public void Levels(int[] levels)
    {
        // A null array becomes a single zero threshold, which leaves star 0 as the only reachable
        // level.
        ratingLevels = levels == null ? new int[1] : levels;
        // Reassigning the current stars clamps them to the new array; if the clamp changes the
        // count, the Level setter also moves the rating to that star's threshold.
        Level = starLevel.Stars;
    }

    /// <summary>
    /// Уменьшить или увеличить рейтинг преступников для следующих звезд
    /// </summary>
    public void Add(int value)
    {
        // The rating is floored at zero, so negative additions cannot take it below nothing.
        rating += value;
        if (rating < 0)
        {
            rating = 0;
        }
        UpdateLevel();
    }

    /// <summary>
    /// обновить рейтинг
    /// </summary>
    public int AddAndUpdate(int value)
    {
        Add(value);
        return rating;
    }


    /// <summary>
    /// Рейтинг преступления
    /// </summary>
    public int CurrentRating
    {
        get
        {
            return rating;
        }
    }



    /// <summary>
    /// получить минимальный рейтинг для звезд
    /// </summary>
    public int MinRatingFor(int level)
    {
        // Out-of-range levels are clamped into the array: with thresholds {0, 10, 30},
        // MinRatingFor(-1) gives 0 and MinRatingFor(7) gives 30.
        return ratingLevels[level < 0 ? 0 : level >= ratingLevels.Length ? ratingLevels.Length - 1 : level];
    }


    /// <summary>
    /// следующая звезда
    /// </summary>
    public int RatingForNextStar()
    {
        // At the top star this asks for a level past the end, which clamps to the last threshold,
        // so the result equals the current star's own threshold.
        return MinRatingFor(CrimeLevel + 1);
    }


    private void UpdateLevel()
    {
        // A rating of exactly zero requests zero stars (subject to the StarLevel bounds), because
        // the loop below never checks index 0.
        if (rating == 0 && (int)starLevel != 0)
        {
            starLevel.Stars = 0;
        }
        // Scans from the highest threshold down and takes the first one the rating reaches: with
        // thresholds {0, 10, 30, 60}, a rating of 35 fails 60 and matches 30, giving 2 stars. A
        // positive rating below index 1's threshold matches nothing and leaves the stars
        // unchanged.
        for (var i = ratingLevels.Length - 1; i > 0; i--)
        {
            if (rating >= ratingLevels[i])
            {
                if ((int)starLevel != i)
                {
                    starLevel.Stars = i;
                }
                break;
            }
        }
    }


    /// <summary>
    /// An assigned level is clamped first to the threshold array and then to the StarLevel bounds;
    /// the rating moves to that star's threshold only when the star count actually changes.
    /// </summary>
    public int Level
    {
        get
        {
            return (int)starLevel;
        }
        set
        {
            var prev = starLevel.Stars;
            value = value < 0 ? 0 : value >= ratingLevels.Length ? ratingLevels.Length - 1 : value;
            starLevel.Stars = value;
            if (prev != starLevel.Stars)
            {
                // Example: with thresholds {0, 10, 30} and 1 star, setting Level to 5 clamps to 2
                // and sets the rating to 30.
                rating = ratingLevels[starLevel.Stars];
            }
        }
    }


    private StarLevel starLevel;
    private int[] ratingLevels;
    private int rating;
}

/// <summary>
/// Reports which parts of the police state changed: each setter method raises its own flag
/// alongside the values, and Reset clears only the flags.
/// </summary>
public class PoliceMiscEventArgs : System.EventArgs
{

    /// <summary>
    /// изменение в арестованном рейтинге
    /// </summary>
    public bool ChangeBustedRating;

    /// <summary>
    /// уровень преследования 0-1
    /// </summary>
    public float BustedRating;

    /// <summary>
    /// игрок или транспорт арестован
    /// </summary>
    public bool Busted;

    /// <summary>
    /// Изменить рейтинг преступления
    /// </summary>
    public bool ChangeCrimeRating;

    /// <summary>
    /// текущий рейтинг преступления
    /// </summary>
    public int CurrentCrimeRating;

    /// <summary>
    /// максимальный рейтинг для следующей звезды
    /// </summary>
    public int MaxCrimeRatingForNextStar;

    /// <summary>
    /// уровень преступности изменен
    /// </summary>
    public bool ChangeLevel;

    /// <summary>
    /// новый уровень
    /// </summary>
    public int CrimeLevel;

    /// <summary>
    /// Арестован
    /// </summary>
    public void Busted1(float BustedRating, bool busted)
    {
        this.ChangeBustedRating = true;
        this.BustedRating = BustedRating;
        this.Busted = busted;
    }

    /// <summary>
    /// Рейтинге преступления
    /// </summary>
    public void CurrentCrimeRating1(int CurrentCrimeLevels, int MaxCrimeLevels)
    {
        ChangeCrimeRating = true;
        CurrentCrimeRating = CurrentCrimeLevels;
        MaxCrimeRatingForNextStar = MaxCrimeLevels;
    }

    /// <summary>
    /// Уровень преступности изменен
    /// </summary>
    public void CrimeLevel1(int CurrendLevel)
    {
        ChangeLevel = true;
        CrimeLevel = CurrendLevel;
    }
    /// <summary>
    /// Сбросить
    /// </summary>
    public void Reset()
    {
        // The values are kept, so a stale value can remain while its flag is false.
        ChangeBustedRating = false;
        ChangeCrimeRating = false;
        ChangeLevel = false;
    }
}

public class RatingEventArgs : System.EventArgs
{

    public RatingEventArgs(int rating)
    {
        Rating = rating;
    }

    public int Rating {get;set;}
}

/// <summary>
/// Plays its AudioSource while the crime level is above zero and stops it when the level returns to
/// zero, listening to the Change event of the assigned ControllerMiscPolice.
/// </summary>
public class SoundPolice : MonoBehaviour
{

	private ControllerMiscPolice miscV;
	public ControllerMiscPolice Misc
	{
		set
		{
			// Assigning the controller does not subscribe by itself; subscription happens in
			// OnEnable or Start, so Misc has to be set before either runs.
			miscV = value;
		}
	}

	[SerializeField]
	private AudioSource source;
    /// <summary>
    /// Stays -1 until Start registers the source with AudioController.
    /// </summary>
    private int id = -1;

    private void Start()
    {

		// Without a source, Start neither registers nor subscribes, although OnEnable may already
		// have subscribed.
		if (source == null)
			return;

        id = AudioController.Register(source, false);
		if (miscV != null)
		{
			// OnEnable runs before Start and may already have subscribed; removing the handler
			// first leaves a single subscription.
			miscV.Change -= Misc_Change;
			miscV.Change += Misc_Change;
		}
    }

    private void OnEnable()
    {
		if (miscV != null)
		{
			miscV.Change += Misc_Change;
		}
    }

    private void OnDisable()
    {
		// The gameObject check uses Unity's null comparison, so unsubscribing is skipped once the
		// controller's object has been destroyed.
		if (miscV != null && miscV.gameObject != null)
		{
			miscV.Change -= Misc_Change;
		}
    }

	private void Misc_Change(object sender, PoliceMiscEventArgs e)
	{
		// Only level changes matter here; rating and busted updates carried in the same args are
		// ignored.
		if (e.ChangeLevel)
		{
			if (e.CrimeLevel > 0)
			{
				if (!source.isPlaying)
				{
					source.Play();
				}
			}
			else
			{
				// The pause check lets Stop run even when isPlaying reads false.
				if (source.isPlaying || AudioController.IsPause)
				{
					source.Stop();
				}
			}
		}
	}
}

/// <summary>
/// An integer star count held between MinStar and MaxStar; every write through Stars and every
/// change of either bound re-clamps the stored value.
/// </summary>
public class StarLevel
{
    public const int DefaultStars = 5;
    public const int DefaultMin = 0;
    public const int DefaultMax = 5;

    public StarLevel (): this(DefaultMin)
    {
    }

    public StarLevel(int stars, int freezemin = DefaultMin, int freezemax = DefaultMax)
    {
        // The bounds are set before Stars, so the first value is clamped against them: new
        // StarLevel(7) stores 5.
        freezeGMax = freezemax;
        freezeGMin = freezemin;
        Stars = stars;
    }

    public int MinStar
    {
        get
        {
            return freezeGMin;
        }
        set
        {
            if (freezeGMin == value)
            {
                return;
            }
            freezeGMin = value;
            // Reapplying the current value clamps it to the new bound: raising MinStar from 0 to 2
            // turns 0 stars into 2.
            Stars = freeze;
        }
    }

    public int MaxStar
    {
        get
        {
            return freezeGMax;
        }
        set
        {
            if (freezeGMax == value)
            {
                return;
            }
            freezeGMax = value;
            // Lowering MaxStar from 5 to 2 turns 4 stars into 2.
            Stars = freeze;
        }
    }

    public int Stars
    {
        get
        {
            return freeze;
        }
        set
        {
            // Mathf.Clamp keeps the value inside the bounds, so Stars++ at the maximum leaves it
            // unchanged.
            freeze = Mathf.Clamp(value,freezeGMin,freezeGMax);
        }
    }
    public static StarLevel operator ++(StarLevel star)
    {
        // Changes the given instance in place and returns it, so ++ on a shared StarLevel affects
        // every holder of that reference.
        star.Stars++;
        return star;
    }
    public static StarLevel operator --(StarLevel star)
    {
        star.Stars--;
        return star;
    }
    public static implicit operator int(StarLevel star)
    {
        return star.freeze;
    }

    private int freeze;
    private int freezeGMin;
    private int freezeGMax;
}

namespace PrilaVan
{
    /// <summary>
    /// Keeps a pool of police vehicles around the player. On one timer it despawns distant cars and
    /// spawns at most one new car; each frame it may switch nearby chasers to blocking. On a second
    /// timer it retargets the whole pool by star level. Every instance sits in a static registry,
    /// so spawning can be stopped for all of them at once.
    /// </summary>
    public class FMPoliceTraffic : MonoBehaviour
    {

        /// <summary>
        /// Per-instance spawn switch, which StopPoliceEvent writes on every registered instance.
        /// </summary>
        public bool SpawnStop;

        [SerializeField]
        private List<GameObject> m_PolicePrefabs;

        [SerializeField]
        private int m_MaxPolicemansNumber = 3;

        [SerializeField]
        private float m_DeviderByStars = 1;

        [SerializeField]
        private int m_PassCount = 1;

        /// <summary>
        /// Target size of the active pool, recomputed from the star level on each spawn pass.
        /// </summary>
        private  int m_PoliceCount = 50;

        [SerializeField]
        private float m_MinRadiusSpawn = 30;

        [SerializeField]
        private float m_MaxRadiusSpawn = 40;

        [SerializeField]
        private float m_RadiusDespawn = 85;

        [SerializeField]
        private float m_BustedSpeed = 0.01f;

        [SerializeField]
        private float m_PoliceSpeedChill = 0.1f;

        [SerializeField]
        private float m_PoliceSpeedUnChill = 0.1f;
        public int m_SpeedPoliceStar = 5;

        /// <summary>
		/// Остановить или возобновить спавн полиции во всех трафиках
		/// </summary>
		/// <param name="v">true - остановить спавн</param>
        public static void StopPoliceEvent(bool v = true)
        {
            // The global flag also stops instances registered later, because Update checks it
            // alongside each instance's SpawnStop.
            GlobalStopSpawn = v;
            if (traffics == null)
            {
                return;
            }
            for (int i = traffics.Count - 1; i >= 0; i--)
            {
                traffics[i].SpawnStop = v;
            }
        }

        public ControllerMiscPolice PoliceCntrl
        {
            get
            {
                // Start reads CrimeRating from this controller, so it has to be assigned before
                // Start runs.
                return m_PoliceController;
            }
            set
            {
                m_PoliceController = value;
            }
        }

        /// <summary>
        /// цель
        /// </summary>
        public Transform MainTarget
        {
            get
            {
                // Spawn and despawn distances and chase targets are all measured from this
                // transform.
                return Player.CurrentObjectPlayerControl;
            }
        }

        public FMPoliceController Passangers
        {
            get
            {
                return m_Passangers;
            }
            set
            {
                m_Passangers = value;
            }
        }

        public static void DestroyAll()
        {
            if (traffics == null)
            {
                return;
            }
            for (int i = traffics.Count - 1; i >= 0; i--)
            {
                // Only returns vehicles to each pool; the instances stay registered and keep
                // spawning unless stopped.
                traffics[i].m_Pool.DespawnAll();
            }
        }

        //КОГДА ЭТОТ ТРАФФИК УДАЛЯЕТСЯ
        private void OnDestroy()
        {
            traffics.Remove(this);
        }

        //СРАЗУ КАК СОЗДАН ТРАФФИК
        private void Awake()
        {
            // Registering here and removing in OnDestroy keep the static list equal to the live
            // instances that StopPoliceEvent and DestroyAll walk.
            traffics.Add(this);
        }

        //ПЕРВЫЙ КАДР
        private void Start()
        {

            // The pool must be initialised before the first Update spawns from it; lanes stay
            // unset when no TSMainManager instance exists.
            m_Pool.Init(m_PolicePrefabs);
            m_Crime = m_PoliceController.CrimeRating;

            if (TSMainManager.Instance)
            {
                lanes = TSMainManager.Instance.lanes;
            }
        }

        //ВСЕ ПОСЛЕ ПЕРВОГО КАДРА
        private void Update()
        {
            // A stopped traffic also skips the per-frame blocking and the star checks, not only
            // spawning.
            if (SpawnStop || GlobalStopSpawn)
            {
                return;
            }

            if (mtSpawnDespawn.UpdateAndCheckEnd())
            {
                // Despawning first frees the slots of cars that left the radius before Spawn
                // compares the active count against the target.
                DeSpawn(m_Pool);
                Spawn(m_Pool);
                mtSpawnDespawn.Reset();
            }

            UpdateCars(m_Pool);

            if (mtCheckStar.UpdateAndCheckEnd())
            {
                mtCheckStar.Reset();
                Star(m_Pool, m_ActionStar);
            }

        }

        TSLaneInfo[] lanes;
        /// <summary>
        /// Each timer is polled in Update and reset once it reports its end.
        /// </summary>
        MasterTimer mtCheckStar = new MasterTimer(1, 1, 1);
        MasterTimer mtSpawnDespawn = new MasterTimer(1, 1, 1);
        /// <summary>
        /// Candidate spawn points written by FindCreatingLane and consumed by TryCreatePolicemen.
        /// </summary>
        List<TSTrafficSpawner.PointsIndex> possiblePoints = new List<TSTrafficSpawner.PointsIndex>();

        /// <summary>
        /// поиск подходящих точек создания
        /// </summary>
        private void FindCreatingLane()
        {
            possiblePoints.Clear();
            TSPoints point2;
            Vector3 mainTargetPos = MainTarget.position;
            for (int lane2 = lanes.Length - 1; lane2 >= 0; lane2--)
            {
                TSLaneInfo lane = lanes[lane2];
                // Distances are compared squared to avoid square roots; radii 30 and 40 give a
                // band of 900 to 1600.
                float minRadius = m_MinRadiusSpawn * m_MinRadiusSpawn;
                float maxRadius = m_MaxRadiusSpawn * m_MaxRadiusSpawn;

                // Lanes with fewer than 4 points, or already above their traffic density, are not
                // used.
                if (lane.CountPoints < 4 || lane.totalOcupation > lane.trafficDensity)
                {
                    continue;
                }

                //пробегаемся по точкам
                for (int point = 1; point < lane.CountPoints - 3; point++)
                {
                    // The loop's upper bound keeps point + 3 below CountPoints, so the look-ahead
                    // reads below stay in range.
                    point2 = lane.points[point];

                    bool isPointUsed = point2.reservationID != 0;
                    int nextPoint = point;
                    int startPoint = point;

                    // Looks up to three points ahead and jumps to the farthest reserved one: with
                    // point 5 and point 7 reserved, point becomes 7 and the loop's increment
                    // resumes at 8, which skips points beside another vehicle.
                    if (lane.points[point + 3].reservationID != 0)
                    {
                        nextPoint = point + 3;
                    }
                    else if (lane.points[point + 2].reservationID != 0)
                    {
                        nextPoint = point + 2;
                    }
                    else if (lane.points[point + 1].reservationID != 0)
                    {
                        nextPoint = point + 1;
                    }

                    point = nextPoint;

                    // The used check applies to the original point, after the jump has already
                    // been taken.
                    if (isPointUsed)
                    {
                        continue;
                    }

                    //ищем в диапазоне спавна
                    float d = (mainTargetPos.x - point2.point.x) * (mainTargetPos.x - point2.point.x) + (mainTargetPos.y - point2.point.y) * (mainTargetPos.y - point2.point.y) + (mainTargetPos.z - point2.point.z) * (mainTargetPos.z - point2.point.z);
                    // Strict comparisons exclude points exactly on either radius; a point 35 units
                    // away gives 1225 and is accepted.
                    if ((d > minRadius) && (d < maxRadius))
                    {
                        // point keeps the index from before the jump, matching point2; lane holds
                        // the lane's index and lane2 the lane itself.
                        possiblePoints.Add(new TSTrafficSpawner.PointsIndex()
                        {
                            lane2 = lane,
                            point2 = point2,
                            lane = lane2,
                            point = startPoint
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Обновить количество полисменов
        /// </summary>
        private void UpdateCountPolice()
        {
            // Within [m_ActionStar, m_EndActionStar) the count grows with stars: base 3, divider 2
            // and 3 stars give 3 + (int)1.5 = 4. Outside that range only the base count is used.
            // Star treats m_EndActionStar as inclusive, so at that level cars still chase while
            // the count stays at the base.
            if (m_Crime.Level >= m_ActionStar && m_Crime.Level < m_EndActionStar)
            {    
                m_PoliceCount = m_MaxPolicemansNumber + (int)(m_Crime.Level / m_DeviderByStars);
            }

            else
            {
                m_PoliceCount = m_MaxPolicemansNumber;
            }
        }

        /// <summary>
        /// Заспавнить полицейских по игроку в случае если их меньше чем нужно по возможно найденным точкам спавна
        /// </summary>
        private void Spawn(ObjectPoolGeneric<GroundVehicle> pool)
        {
            // Dropped entries are cleared before ActiveCount is compared, so destroyed cars do not
            // hold places.
            pool.ClearNulls(true);

            UpdateCountPolice();

            // At most one vehicle is added per pass, so the pool reaches its target over several
            // timer ticks.
            if (pool.ActiveCount < m_PoliceCount)
            {
                FindCreatingLane();
                // Searching before taking a vehicle from the pool avoids spawning one that has
                // nowhere to go.
                if (possiblePoints.Count == 0)
                {
                    return;
                }

                GroundVehicle gc = pool.Spawn(true);
                if (!TryCreatePolicemen(gc))
                {
                    // A failed placement returns the vehicle straight to the pool.
                    pool.Despawn(gc);
                }
            }
        }

        /// <summary>
        /// Удаление полицейских, вышедших за радиус удаления
        /// </summary>
        private void DeSpawn(ObjectPoolGeneric<GroundVehicle> pool)
        {
            Vector3 mainTargetPos = MainTarget.position;
            float rad_1 = m_RadiusDespawn * m_RadiusDespawn;
            pool.ClearNulls(true);
            // Iterates backwards, so removing or despawning entry i does not shift the entries
            // still to be visited.
            for (int i = pool.ActiveCount - 1; i >= 0; i--)
            {
                GroundVehicle gc = pool.Index(i);

                if (!gc)
                {
                    pool.ActiveRemoveAt(i);
                    continue;
                }

                Vector3 gpos = gc.TF.position;
                float d = (gpos.x - mainTargetPos.x) * (gpos.x - mainTargetPos.x) + (gpos.y - mainTargetPos.y) * (gpos.y - mainTargetPos.y) + (gpos.z - mainTargetPos.z) * (gpos.z - mainTargetPos.z);

                // Vehicles marked for forced respawn are kept regardless of distance.
                if (!gc.AI.forcedRespawn && d > rad_1)
                {
                    gc.AI.NavigateToWaypoints.SetCanControl(true);
                    gc.AI.SetVehicleActive(false);
                    gc.AI.forcedRespawn = false;

                    // Reset1 keeps the controller's current canControl value.
                    gc.linkToController.Reset1(gc.linkToController.GetOutput().canControl, false);

                    // Passengers are removed before the car goes back to the pool.
                    gc.Details.KickAllPassengers(true, false);
                    pool.Despawn(gc);
                }
            }
        }

        /// <summary>
        /// Filled with the prefab list in Start.
        /// </summary>
        private ObjectPoolGeneric<GroundVehicle> m_Pool = new ObjectPoolGeneric<GroundVehicle>(null, 5);

        /// <summary>
        /// Создание полицейских ТС
        /// </summary>
        /// <returns><c>true</c>, если полицейский создан, иначе <c>false</c>.</returns>
        /// <param name="CarControllerGTA">Транспорт полиции.</param>
        private bool TryCreatePolicemen(GroundVehicle CarControllerGTA)
        {
            // Spawn normally fills the list first; this re-search covers a call made while the
            // list is empty.
            if (possiblePoints.Count <= 0)
            {
                FindCreatingLane();
                if (possiblePoints.Count <= 0)
                {
                    return false;
                }
            }

            int rand = UnityEngine.Random.Range(0, possiblePoints.Count);
            TSTrafficSpawner.PointsIndex pointsIndex = possiblePoints[rand];
            int point = pointsIndex.point;
            int lane = pointsIndex.lane;
            TSLaneInfo lane2 = pointsIndex.lane2;
            // A lane needs at least two points to compute a heading.
            if (lane2.points.Length < 2)
            {
                return false;
            }
            // Starting distance for the walk: the previous point's distanceToNextPoint minus this
            // point's for any point after the first, and zero otherwise.
            float usedDistance = point > 0 ? lane2.points[point - 1].distanceToNextPoint - lane2.points[point].distanceToNextPoint : 0;
            int numberpoints = 0;


            AI = CarControllerGTA.AI;
            nav = CarControllerGTA.Navigation;
            float carDepth = AI.carDepth;
            // Walks forward, adding each point's distanceToNextPoint, until the length covers the
            // car's depth: with depth 4 and 2.5 between points it stops after 2 points at 5.
            // Reaching the lane's last point, or any reserved point, abandons the spawn.
            while (usedDistance < carDepth)
            {
                if (point + numberpoints >= lane2.CountPoints - 1)
                {
                    return false;
                }

                TSPoints TS = lane2.points[point + numberpoints];

                if (TS.reservationID != 0)
                {
                    return false;
                }
                usedDistance += TS.distanceToNextPoint;
                numberpoints++;
            }

            // The car sits near the middle of the walked span: with 2 points walked, prev is point
            // + 1 and next is point + 2, and both are clamped into the array.
            int next = point + numberpoints / 2 + 1;
            int prev = point + numberpoints / 2;

            if (next >= lane2.points.Length)
            {
                next = lane2.points.Length - 1;
            }
            else if (next < 0)
            {
                next = 0;
            }

            if (prev >= lane2.points.Length)
            {
                prev = lane2.points.Length - 1;
            }
            else if (prev < 0)
            {
                prev = 0;
            }

            Quaternion r;
            Vector3 v;

            if (lane2.points.Length == 0)
            {
                r = TransEx.RotZero;
                v = TransEx.V3Zero;
            }
            else
            {
                // The car faces from prev towards next and is placed at prev, 0.1 units lower and
                // one unit back along that heading.
                r = Quaternion.LookRotation(lane2.points[next].point - lane2.points[prev].point);
                v = lanes[lane].points[prev].point - TransEx.V3Up * 0.1f - (r * TransEx.V3Forward);
            }

            // Velocities are cleared so a reused pooled vehicle does not carry motion from its
            // previous use.
            AI.Rigid.velocity = TransEx.V3Zero;
            AI.Rigid.angularVelocity = TransEx.V3Zero;
            CarControllerGTA.TF.position = v;
            CarControllerGTA.TF.rotation = r;

            AI.enabled = true;
            nav.enabled = true;
            CarControllerGTA.AI.CarIOData.reverseGear = false;
            CarControllerGTA.AI.CarIOData.repairNow = true;
            CarControllerGTA.linkToController.SetInput(CarControllerGTA.AI.CarIOData);

            //резервный массив точек + пробег
            for (int j = 0; j <= numberpoints; j++)
            {
                // Reserves numberpoints + 1 points under this car's navigation ID; the walk's
                // bound keeps point + numberpoints within CountPoints - 1. FindCreatingLane and
                // the walk above treat reserved points as taken.
                TSPoints TS2 = lane2.points[point + j];
                TS2.reservationID = nav.myID;

                TSNavigation.TSReservedPoints pp = new TSNavigation.TSReservedPoints
                {
                    point = TS2,
                    connector = null
                };

                nav.reservedPoints.Enqueue(pp);
            }

            // Navigation starts from the end of the reserved span on the chosen lane, while the
            // car itself counts as being at the first reserved point.
            nav.currentWaypoint = point + numberpoints;
            nav.currentLane = lane;
            nav.currentWaypointOnCar = point;
            nav.previousWaypointSteer = point;
            nav.waypoints = lane2.points;
            nav.lastWaypoints = nav.waypoints;
            nav.currentMaxSpeed = lanes[lane].maxSpeed;
            AI.brakeSpeeds.Clear();
            AI.currentConnector = null;
            AI.lane = 0;
            AI.previousWaypointCurve = point + numberpoints;
            AI.currenPoint = nav.lastWaypoints[AI.previousWaypointCurve];
            AI.nextPathIndex = 0;
            AI.segDistance = 0.0f;
            AI.Mode = TSTrafficAI.AIMode.Traffic;

            nav.lanes = TSMainManager.Instance.lanes;
            nav.RefreshWaypoints();
            TSLaneInfo lane3 = nav.lanes[nav.currentLane];
            float totalDistance = nav.lanes[nav.currentLane].totalDistance;
            // Lane occupation grows by the car's depth plus 3, as a fraction of the lane length,
            // or not at all when that length is zero; FindCreatingLane compares this total against
            // trafficDensity.
            lane3.totalOcupation += totalDistance != 0 ? (AI.carDepth + 3) / totalDistance : 0;

            AI.SetVehicleActive(true);

            CarControllerGTA.Details.ChangeRandomColor();

            possiblePoints.RemoveAt(rand);

            //если мотик
            if (CarControllerGTA.VehicleType == CategoryVehicle.MOTORCYCLE)
            {
                // Assigning replaces every existing constraint with only the Z rotation freeze.
                CarControllerGTA.RB.constraints = RigidbodyConstraints.FreezeRotationZ;
            }

            //Добавить полицеских
            for (int i = 0; i < m_PassCount; i++)
            {
                // Each of m_PassCount policemen comes from m_Passangers; null results are skipped,
                // so a car can end up with fewer passengers.
                WalkerController w = m_Passangers.SpawnPoliceman();
                if (w != null)
                {
                    // The walker's controller is disabled before the walker is handed to the
                    // car-entry component.
                    w.enabled = false;
                    w.GetComponent<VisualGetInCar>().AAAAAAAAAAAAAAAAAAAAAoj(CarControllerGTA, TypeOfPassengers.NoMatter);
                }
            }

            return true;
        }

        /// <summary>
        /// Изменения в контроллере полиции
        /// </summary>
        /// <param name="sender">Источник.</param>
        /// <param name="e">PoliceMiscEventArgs.</param>
        private void ChangeMisc(object sender, PoliceMiscEventArgs e)
        {
            if (e.Busted)
            {
				UnityEngine.Debug.LogError("GG + отписка");
                // Once a bust is reported, the handler unsubscribes, so later controller changes
                // no longer reach this traffic.
                m_PoliceController.Change -= ChangeMisc;
            }
        }

        /// <summary>
        /// Изменяем в случае попадания игрока в радиус нарушения
        /// </summary>
        private void UpdateCars(ObjectPoolGeneric<GroundVehicle> pool)
        {
            // Runs only while the player is in a vehicle and has at least one star.
            if (PlayerController.I.VehicleControl.IsInVehicle() && m_Crime.Level > 0)
            {
                Vector3 mainTargetPos = MainTarget.position;

                for (int i = 0; i < pool.ActiveCount; i++)
                {
                    GroundVehicle gc = pool.Index(i);

                    if (!gc)
                    {
                        continue;
                    }

                    // The player's own car, stored by Star, is skipped.
                    if (m_CI_MaintTarget != gc)
                    {
                        float d = Vector3.SqrMagnitude(mainTargetPos - gc.TF.position);

                        // Only even pool indices switch to blocking, so about half of the nearby
                        // chasers keep chasing; 25 units is compared squared as 625.
                        if (i % 2 == 0)
                        {
                            //ЕСЛИ ПОЛИЦЕЙСКИЙ БЛИЗКО К ИГРОКУ - БЛОКИРУЕМ
                            if (d < (25 * 25) && gc.AI.Mode == TSTrafficAI.AIMode.Chaser)
                            {
                                gc.AI.Mode = TSTrafficAI.AIMode.PoliceBlock;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// некоторые уровни полиции
        /// </summary>
        private void Star(ObjectPoolGeneric<GroundVehicle> pool, int actionStar)
        {
            // Both ends of [actionStar, m_EndActionStar] are inclusive here.
            if (m_Crime.Level >= actionStar && m_Crime.Level <= m_EndActionStar)
            {
                m_LastStars = m_Crime.Level;
                bool isInCar = PlayerController.I.VehicleControl.IsInVehicle();
                // The target is chosen again when the player enters or leaves a vehicle, on the
                // first check while m_LastInCar is null, or when the target compares equal to null
                // under Unity's rules, as after destruction.
                if (this.m_LastInCar != isInCar || m_LastInCar == null || m_ChaseTarget == null)
                {
                    if (isInCar == false)
                    {
                        m_ChaseTarget = MainTarget;
                    }
                    else
                    {
                        // The player's car is also kept as m_CI_MaintTarget so that UpdateCars
                        // leaves it out.
                        m_CI_MaintTarget = PlayerController.I.PlayerTarget.GetCarControl.AAAAAAAAAAAAAApo() as GroundVehicle;
                        m_ChaseTarget = m_CI_MaintTarget.transform;
                    }
                    this.m_LastInCar = new bool?(isInCar);
                }
                Vector3 mainTargetPos = MainTarget.position;
                for (int i = 0; i < pool.ActiveCount; i++)
                {
                    GroundVehicle gc = pool.Index(i);
                    if (!gc)
                    {
                        continue;
                    }

                    gc.Details.ActivePoliceFlasher(m_Crime.Level > 0);

                    float d = Vector3.SqrMagnitude(mainTargetPos - gc.transform.position);

                    // Every car gets the target; cars beyond 25 units are switched to chasing it.
                    gc.AI.SetTarget(m_ChaseTarget);
                    if (d > (25 * 25))
                    {
                        gc.AI.Mode = TSTrafficAI.AIMode.Chaser;
                        gc.AI.SetTarget(m_ChaseTarget);
                    }
                    else if ((gc.AI.Mode != TSTrafficAI.AIMode.None && !isInCar) || m_ForceKick)
                    {
                        // A nearby car stops and unloads its police when the player is on foot and
                        // the car is not already idle, or whenever m_ForceKick is set.
                        gc.AI.Mode = TSTrafficAI.AIMode.None;
                        gc.GetComponent<GtaStyleCarController>().StopEngine();
                        if (gc.Details.IsAnyPassenger())
                        {
                            gc.Details.KickAllPassengers(false, false);
                        }
                    }
                }
            }
            else if (m_LastStars != m_Crime.Level)
            {
                // Outside the active range this reset runs once per star change, because
                // m_LastStars then matches until the level moves again.
                m_LastStars = m_Crime.Level;

                for (int i = 0; i < pool.ActiveCount; i++)
                {
                    GroundVehicle gc = pool.Index(i);

                    if (!gc)
                    {
                        continue;
                    }
                    gc.Details.ActivePoliceFlasher(m_Crime.Level > 0);
                    gc.GetComponent<GtaStyleCarController>().DontTouchCurSteerAngle = false;
                    // Returns each car to ordinary traffic with its steering released.
                    gc.AI.Mode = TSTrafficAI.AIMode.Traffic;
                }
            }
        }

        #region ПОЛИЦИЯ
        [SerializeField]
        private int m_ActionStar;

        [SerializeField]
        private int m_EndActionStar;

        [SerializeField]
        private FMPoliceController m_Passangers;

        [SerializeField]
        private bool m_ForceKick;

        private PoliceCrimeRating m_Crime;
        private TSTrafficAI AI;
        private TSNavigation nav;
        /// <summary>
        /// Shared by all instances; added to in Awake and removed from in OnDestroy.
        /// </summary>
        private static List<FMPoliceTraffic> traffics = new List<FMPoliceTraffic>();
        private static bool GlobalStopSpawn = false;
        /// <summary>
        /// Null until the first active star check, which forces a target choice.
        /// </summary>
        private bool? m_LastInCar;
        private Transform m_ChaseTarget;
        private GroundVehicle m_CI_MaintTarget;
        /// <summary>
        /// Last star level handled by Star, so the out-of-range reset runs only once per change.
        /// </summary>
        private int m_LastStars;
        [SerializeField]
        private ControllerMiscPolice m_PoliceController;
        #endregion //ПОЛИЦИЯ
    }
}

/// <summary>
/// UI звездочек в верху
/// </summary>
public sealed class UIPoliceStars : UISpritesDraw
{
    /// <summary>
    /// набор звезд
    /// </summary>
    public void SetStars(int value)
    {
        Set(value);
    }
}

namespace PrilaVan
{
    /// <summary>
    /// UI преследования полицейскими
    /// </summary>
    public class UIPolice : MonoBehaviour
    {
        /// <summary>
        /// Полоса очищения
        /// </summary>
        public UISlider StarInc;

        /// <summary>
        /// количество звезд
        /// </summary>
        public UISpritesDraw Stars;

        /// <summary>
        /// шкала полученного рейтинга преступления
        /// </summary>
        public UISlider Busted;

        /// <summary>
        /// текст на экране
        /// </summary>
        public UnityEngine.UI.Text BustedMessage;

        /// <summary>
        /// показать или скрыть текст
        /// </summary>
        public void EnabledBustedTextMessage(bool value)
        {
            BustedMessage.gameObject.SetActive(value);
        }

        /// <summary>
        /// заполненность полосы звезд
        /// </summary>
        public void Busted1(float fillAmount, float maxFillAmount)
        {
            StarInc.Set(fillAmount, maxFillAmount);
        }

        /// <summary>
        /// шкала ареста
        /// </summary>
        public void Busted2(float fillAmount, float maxFillAmount)
        {
            Busted.Set(fillAmount, maxFillAmount);
            // The slider is shown only while its value is above zero, read after Set has applied
            // the new fill.
            Busted.Active(Busted.Slider.value > 0);
        }

        /// <summary>
        /// количество звезд
        /// </summary>
        public void ConsiderStars(int CrimeLevel)
        {
            Stars.Set(CrimeLevel);
        }

    }
}
