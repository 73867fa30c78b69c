/*
 * Runs a race. Setup instantiates the chosen track prefab, puts the player's vehicle on the first
 * grid slot, fills rival cars with pooled walkers, spawns the first checkpoint effect and adds a
 * RaceState. Update then counts down five seconds and releases the cars onto the path. During the
 * race, rival laps are tracked through their cycle-end events, and the player's progress through
 * the RacePlayerVeh attached to the player's car. One teardown method ends the race; it is reached
 * on the player's finish, all rivals finishing, vehicle or player death, or ten seconds out of the
 * vehicle. Because it only acts while RaceNow is true, repeated calls do nothing.
 */
using UnityEngine;
using System;

public class RaceController : MonoBehaviour
{
    public static RaceController I;
    /// <summary>
    /// Cicles is the lap count. SecsToStart is set to 5 at race setup and counts down to 0.
    /// </summary>
    public int Cicles = 1, SecsToStart;
    [HideInInspector]
    public bool TeleportIsPossible = true;
    public GameObject[] Tracks;
    public WayPointsPathInfo path;
    public ParticleSystem CheckPointPrefab;
    public RacePlayerVeh RPV;
    [HideInInspector]
    public ParticleSystem CheckPoint;
    [HideInInspector]
    public bool RaceNow, RaceIsSteady;
    [HideInInspector]
    public float[] DistanceBetweenDots, DistancesToCheckPoint;
    [HideInInspector]
    public GroundVehicle PlayerVeh;
    public GameObject[] NPCVehicles;
    [HideInInspector]
    public int[] NpcCicles;
    [HideInInspector]
    public TSTrafficAI[] NpcAIs;

    RaceState raceState;
    GameObject track;
    float teleportTimer;
    float countdownTimer;
    float outOfVehicleTimer;
    Vector3 returnPosition;
    float teleportCooldown = 2f;
    bool playerInVehicle;
    bool returnPlayerOnEnd;

    public event Action<int> TimeToStart;
    public event Action OnStartRace;

    void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Starts the teleport cooldown: TeleportIsPossible stays false for teleportCooldown seconds.
    /// The timer only runs while RaceNow is true.
    /// </summary>
    public void AAAAAAAAAAAAAAAAvg()
    {
        TeleportIsPossible = false;
        teleportTimer = teleportCooldown;
    }

    // Update is called once per frame
    void Update()
    {
        // Each second of TimeManager time lowers SecsToStart and raises TimeToStart. Starting from
        // 5, the event fires with 4, 3, 2, 1 and 0, and the race begins on the fifth tick.
        if (RaceIsSteady && countdownTimer > 0)
        {
            countdownTimer -= TimeManager.TimeDeltaTime;

            if (countdownTimer <= 0)
            {
                SecsToStart--;
                if (TimeToStart != null)
                    TimeToStart(SecsToStart);
                if (SecsToStart == 0)
                    BeginRace();
                else
                    countdownTimer = 1;
            }
        }

        if (RaceNow && !TeleportIsPossible)
        {
            teleportTimer -= TimeManager.TimeDeltaTime;
            if (teleportTimer <= 0)
            {
                teleportTimer = 0;
                TeleportIsPossible = true;
            }
        }

        // Leaving the race vehicle starts a 10-second timer. It pauses while the player is back
        // inside, and the race is interrupted if it reaches zero.
        if (RaceNow && !playerInVehicle && outOfVehicleTimer > 0f)
        {
            outOfVehicleTimer -= TimeManager.TimeDeltaTime;
            if (outOfVehicleTimer <= 0f)
                InterruptRace();
        }
    }

    /// <summary>
    /// Only runs during a race, after SetupRivals has sized the arrays to match NPCVehicles.
    /// </summary>
    public void AAAAAAAAAAAAAAAAAvn()
    {
        if(RaceNow)
        {
            for (int i = 0; i < NPCVehicles.Length; i ++)
            {
                int waypoint = NpcAIs[i].NavigateToWaypoints.currentWaypoint;
                float distance = (NpcAIs[i].waypoints.Path[waypoint].Position - NPCVehicles[i].transform.position).magnitude;
                DistancesToCheckPoint[i] = distance;
            }
        }
    }

    void Start()
    {
    }

    [ContextMenu ("ForStart 0")]
    public void AAAAAAAAAAAAAAAAAAAAuw()
    {
        AAAAAAAAAAAAAAAAAAAAux(0);
    }

    [ContextMenu("ForStart 1")]
    public void AAAAAAAAAAAAAAAwj()
    {
        AAAAAAAAAAAAAAAAAAAAux(1);
    }

    /// <summary>
    /// The order matters: the track and its path must exist before the player and rivals are
    /// placed, and the checkpoint uses the path's first point. The return spot is the player's
    /// current position moved 2 units along x.
    /// </summary>
    public void AAAAAAAAAAAAAAAAAAAAux(int trackIndex)
    {
        returnPosition = Player.Info.TF.position;
        returnPosition.x += 2f;
        track = Instantiate(Tracks[trackIndex]) as GameObject;
        path = track.GetComponentInChildren<WayPointsPathInfo>();
        path.StartPositions.AAAAAAAAAAAAAAAAAAAp();
        SecsToStart = 5;
        countdownTimer = 1f;
        // One entry per segment, so a path of 10 points gives 9 squared lengths.
        DistanceBetweenDots = new float[path.DataPath.Count - 1];
        for (int i = path.DataPath.Count - 2; i >= 0; i--)
        {
            DistanceBetweenDots[i] = (path.DataPath.Path[i].Position - path.DataPath.Path[i + 1].Position).sqrMagnitude;
        }

        SetupPlayer();
        SetupRivals();
        SpawnCheckPoint();

        raceState = gameObject.AddComponent<RaceState>();
        raceState.AAAAAAAAAAAAAAAAAbf();

        // This flag only starts the countdown in Update; RaceNow stays false until BeginRace.
        RaceIsSteady = true;

        if (OnStartRace != null)
            OnStartRace();
    }

    private void SetupPlayer()
    {
        // The player must already be inside a GroundVehicle, which is found as a parent of the
        // player's transform. The car is made immortal through CarLife, and the car UI stays
        // hidden until BeginRace.
        PlayerVeh = Player.Info.TF.GetComponentInParent<GroundVehicle>();
        PlayerVeh.LifeControlVehicle.OnDeath += OnVehicleDeath;
        PlayerVeh.transform.position = path.StartPositions.Grid.Positions[0].Position;
        PlayerVeh.transform.rotation = Quaternion.Euler(path.StartPositions.Rotation);
        RPV = PlayerVeh.GO.AddComponent<RacePlayerVeh>();
        RPV.End += AAAAAAAAAAAAAAAAAvo;
        UIGamePanel.I.switchCarUI(false);
        UIGamePanel.I.CEB.Active(false);
        PlayerVeh.GetComponent<CarLife>().OnDeath += OnVehicleDeath;
        PlayerVeh.GetComponent<CarLife>().Immortal = true;
        PlayerController.I.VehicleControl.OutVeh += OnPlayerExitVehicle;
        Player.Info.LifeControl.OnDeath += OnPlayerDeath;
        playerInVehicle = true;
        returnPlayerOnEnd = true;
        PlayerVeh.DetailsVehicle.BlockEnterToGarage = true;
    }

    private void SetupRivals()
    {
        // Rival cars come from the track's start positions. A rival gets a driver only if the pool
        // supplies one; a car without a driver still races.
        NPCVehicles = path.StartPositions.Cars;
        NpcCicles = new int[NPCVehicles.Length];
        DistancesToCheckPoint = new float[NPCVehicles.Length];
        NpcAIs = new TSTrafficAI[NPCVehicles.Length];
        for (int i = 0; i < NPCVehicles.Length; i++)
        {
            NpcAIs[i] = NPCVehicles[i].GetComponent<TSTrafficAI>();
            NPCVehicles[i].GetComponent<VehicleDetails>().BlockMotoFall = true;

            GameObject NPC;

            if (PeopleForCarController.Instance.AAAAAAAAAAAAAAAAAAAAki(out NPC))
            {
                NPC.GetComponent<WalkerController>().enabled = false;
                // The walker's movement controller is switched off before the walker is put in the
                // car.
                NPC.GetComponent<VisualGetInCar>().AAAAAAAAAAAAAAAAAAAAAoj(NPCVehicles[i].GetComponent<VehicleInfo>(), TypeOfPassengers.NoMatter);
                NPC.GetComponent<Healther>().Immortal = true;
            }
        }
    }

    private void SpawnCheckPoint()
    {
        CheckPoint = Instantiate(CheckPointPrefab, path.DataPath.Path[0].CenterCheckPoint + new Vector3(0f, -1f, 0f), Quaternion.Euler(new Vector3(-90f, 0f, 0f))) as ParticleSystem;
        ParticleSystem.ShapeModule SM = CheckPoint.shape;
        // A negative radius on the first point falls back to 8.
        SM.radius = path.DataPath.Path[0].RadiusCheckPoint < 0 ? 8 : path.DataPath.Path[0].RadiusCheckPoint;
        CheckPoint.Play();
    }

    [ContextMenu("Start Race")]
    public void AAAAAAAAAAAAAAAAAAAtv()
    {
        BeginRace();
    }

    private void BeginRace()
    {
        for (int i = 0; i < NPCVehicles.Length; i++)
        {
            NpcAIs[i].SetTarget(path.DataPath);
            // Spreads the rivals' check timers evenly over one unit: with 4 rivals they are 0,
            // 0.25, 0.5 and 0.75.
            NpcAIs[i].timerToCheck = (1F / NPCVehicles.Length) * i;
            NPCVehicles[i].GetComponent<CarLife>().Immortal = true;
            NpcAIs[i].Racing = true;
            NpcAIs[i].Mode = TSTrafficAI.AIMode.FollowPath;
            NpcAIs[i].OnCicleEnd += OnRivalCycleEnd;

            // In races of more than one lap, rivals follow a cyclic route; OnRivalCycleEnd turns
            // it off for the last lap.
            if (Cicles > 1)
                NpcAIs[i].cyclicRoute = true;
        }

        if (PlayerVeh != null)
        {
            PlayerVeh.AI.SetTarget(path.DataPath);
            RPV.RaceNow = true;
            UIGamePanel.I.CEB.Active(true);
            UIGamePanel.I.switchCarUI(true);
        }

        RaceNow = true;
    }

    /// <summary>
    /// Tears down the checkpoint, track, player vehicle and every rival, and unsubscribes the
    /// player handlers. The player goes back to the saved spot unless they died. OnWin fires only
    /// when RaceState reports rank 1.
    /// </summary>
    public void AAAAAAAAAAAAAAAAAvo()
    {
        if (RaceNow)
        {
            Destroy(CheckPoint.gameObject);
            Destroy(track);
            PlayerController.I.VehicleControl.OutVeh -= OnPlayerExitVehicle;
            PlayerController.I.VehicleControl.InVeh -= OnPlayerEnterVehicle;
            Player.Info.LifeControl.OnDeath -= OnPlayerDeath;
            RaceNow = false;
            RaceIsSteady = false;
            // The exit is forced before the vehicle is destroyed, because the player's transform
            // sits under that vehicle during the race.
            PlayerController.I.VehicleControl.ForceExitVehicle(false);
            if (returnPlayerOnEnd)
                Player.Info.TF.position = returnPosition;
            
            Destroy(PlayerVeh.gameObject);

            for (int i = 0; i < NPCVehicles.Length; i++)
            {
                NpcAIs[i].OnCicleEnd -= OnRivalCycleEnd;
                Destroy(NPCVehicles[i]);
            }

            if (raceState.curPosition.Rank == 1 && OnWin != null)
                OnWin();
        }
    }

    public event Action OnInterruptRace, OnEndRace, OnWin;

    /// <summary>
    /// Counts a lap for the rival that raised the event. With Cicles 3, its first two cycles
    /// restart the path, the second also ends the cyclic route, and the third sets AIMode.None.
    /// Once every rival has reached Cicles, the race is interrupted even if the player has not
    /// finished.
    /// </summary>
    void OnRivalCycleEnd(GameObject rival)
    {
        bool allFinished = true;
        for (int i = 0; i < NPCVehicles.Length; i++)
        {
            if (NPCVehicles[i] == rival)
            {
                NpcCicles[i]++;
                if (NpcCicles[i] < Cicles)
                {
                    rival.GetComponent<TSTrafficAI>().SetTarget(path.DataPath);
                    if (NpcCicles[i] == Cicles - 1)
                    {
                        rival.GetComponent<TSTrafficAI>().cyclicRoute = false;
                    }
                }
                else
                {
                    rival.GetComponent<TSTrafficAI>().Mode = TSTrafficAI.AIMode.None;
                    Debug.Log("End rival");
                }
            }
            if (NpcCicles[i] < Cicles)
                allFinished = false;
        }

        if (allFinished)
            InterruptRace();
    }

    void OnPlayerExitVehicle(VehicleInfo vehicle)
    {
        // The handler is removed before it is added, so repeated exits leave exactly one
        // subscription.
        if (vehicle == PlayerVeh)
        {
            PlayerController.I.VehicleControl.InVeh -= OnPlayerEnterVehicle;
            PlayerController.I.VehicleControl.InVeh += OnPlayerEnterVehicle;
            playerInVehicle = false;
            outOfVehicleTimer = 10f;
        }
    }

    void OnPlayerEnterVehicle(VehicleInfo vehicle)
    {
        if (vehicle == PlayerVeh)
        {
            playerInVehicle = true;
        }
    }

    void OnVehicleDeath(GameObject vehicle)
    {
        InterruptRace();
    }

    void OnPlayerDeath(GameObject player)
    {
        // After the player dies, they are not moved back to the return spot.
        returnPlayerOnEnd = false;
        InterruptRace();
    }

    /// <summary>
    /// OnInterruptRace fires before teardown, even when teardown does nothing because no race is
    /// running.
    /// </summary>
    void InterruptRace()
    {
        if (OnInterruptRace != null)
            OnInterruptRace();
        AAAAAAAAAAAAAAAAAvo();
    }
}
