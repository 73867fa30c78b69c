/*
 * Drives an AI car in one of several modes by reading the car's state from its controller link
 * each Update, working out steer, gas and brake, and sending them back. In Traffic mode,
 * DriveTraffic steers at the navigation's current waypoint. It gets its brake from
 * AdjustSpeedToWaypoint, which walks forward through the planned lanes and connectors reserving
 * points (FilterNavigationPath, reserveNextWaypoint) and builds a brake amount from lane limits,
 * braking distances, cars ahead (AdjustLightSpeed) and players caught by the trigger sensor. In
 * FollowPath and Chaser modes the order is AvoidObstacles (sphere-cast steering), then Think, then
 * ApplyTorque. Think takes its steer from a NavMeshAgent that never moves the car and sets
 * throttle and brake from the distance to movementTarget. GoTarget wraps NextTarget in a one-point
 * path and switches to FollowPath.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// Awake takes the navigation, transform and rigidbody from the GroundVehicle on the same object,
/// so a GroundVehicle with those references set must be present before Awake runs.
/// </summary>
[RequireComponent(typeof(TSNavigation))]
public class TSTrafficAI : MonoBehaviour
{
    /// <summary>
    /// Update acts on Traffic, FollowPath, Chaser and GoTarget; PoliceBlock only does work in
    /// SetUpMode; Evader and None fall through to Update's default, which still sends CarIOData
    /// unchanged.
    /// </summary>
    public enum AIMode
    {
        Traffic,
        Chaser,
        Evader,
        FollowPath,
        None,
        PoliceBlock,
        GoTarget,
    }

    public delegate void GetOutputCar(ref OutputCar outputCar);

    public delegate void SetInputCar(InputCar inputCar);

    /// <summary>
    /// Assigning this field directly skips SetUpMode; use the Mode property when a mode needs its
    /// setup (target clearing, navigator, wheel locking).
    /// </summary>
    public AIMode behaviorSelector;
    /// <summary>
    /// Squared into _turnLimitDist and turnLimitDist2 in Awake, so changing it later does not
    /// update those.
    /// </summary>
    public float DistanceToAccelerate = 100f;
    /// <summary>
    /// In Think it is the smallest stop radius for Chaser and the radius for FollowPath points
    /// whose RadiusCheckPoint is not positive.
    /// </summary>
    public float stopDistance = 8f;

    // movement target
    public Transform movementTarget;

    /// <summary>
    /// Awake creates a helper object for this field and OnDestroy destroys it; the Vector3
    /// overloads of SetTarget and SetChaseTarget move this one transform and point movementTarget
    /// at it, so each new Vector3 target replaces the previous one.
    /// </summary>
    public Transform chaseTargetV3;

    /// <summary>
    /// Layer mask for the sphere casts in AvoidObstacles; ~0 sets every bit, so every layer is
    /// tested.
    /// </summary>
    public LayerMask obstacleLayers = ~0;
    public int wideRayLength = 20;
    public int tightRayLength = 20;
    public int sideRayLength = 3;

    [HideInInspector]
    public TSNavigation NavigateToWaypoints;

    /// <summary>
    /// Set by OnTriggerStay when a Player or Wreck collider comes close, recomputed by
    /// OnTriggerExit; while true, AdjustSpeedToWaypoint probes for that object and AdjustLightSpeed
    /// treats the point ahead as a full stop and may start a lane change.
    /// </summary>
    private bool sensorSurrondedByWaypoint;
    private bool _idleState;

    /// <summary>
    /// Racing cars cast only the four forward rays in AvoidObstacles, and in Think they keep full
    /// throttle near the target and get no proportional brake unless the next point is final.
    /// </summary>
    public bool Racing;

    /// <summary>
    /// Replaced from the controller link in Start and at the start of every Update, edited by the
    /// mode logic, then sent back with SetInput.
    /// </summary>
    public CarInputOutputData CarIOData;

    [HideInInspector]
    public WayPointsPathData waypoints;
    /// <summary>
    /// Index into waypoints.Path; FollowPath increments it before reading, and
    /// SetTarget(WayPointsPathData) and ResetWayPointList reset it to 0.
    /// </summary>
    private int _WhatPath;

    /// <summary>
    /// Steer from Think, clamped to [-1, 1]; ApplyTorque copies it, smoothed or not, into
    /// steerInput.
    /// </summary>
    private float _curSteerAngle;

    private float _curThrottle;
    /// <summary>
    /// Caches a successful NavigateToWaypoints.LaneCollision for the current connector, so the
    /// check stops repeating once it passes; FilterNavigationPath sets it back to false when the
    /// car enters a new connector.
    /// </summary>
    private bool lastLane;
    private bool obstacleDetected;
    private float reverseTimer;

    /// <summary>
    /// Yaw angles in degrees about the car's up axis for the sphere casts; indices 0 to 3 are
    /// forward rays cast at the speed-based length, 4 and 5 are side rays cast at 5 units.
    /// </summary>
    private static float[] raysAngle = new[] { 25f, -25f, 7f, -7f, 90f, -90f };
    private static float[] rayAngleTwo = new[] { 205f, -205f, 187f, -187f, 270, 270 };
    /// <summary>
    /// Steer weight per ray index, paired with raysAngle: rays at positive angles carry negative
    /// weights and the mirrored rays positive ones, so a hit on one side pushes the steer sum the
    /// other way, and the near-straight ±7° rays weigh twice as much as the ±25° ones.
    /// </summary>
    private static float[] rayScaleAngle = new[] { -.5f, .5f, -1f, 1f, -1f, 1f };
    /// <summary>
    /// -100 marks "not yet looked up"; being static, the first Awake resolves the "Ignore Raycast"
    /// layer once for all instances.
    /// </summary>
    private static int LAYER_IGNORE = -100;

    /// <summary>
    /// Speed at which ApplyTorque cuts gas to zero when limitSpeed is set; FollowPath and
    /// SetPathTargetSpeed overwrite it from path data.
    /// </summary>
    public float maximumSpeed = 100f;

    public bool smoothedSteer = true;

    public bool limitSpeed;

    /// <summary>
    /// Created lazily by SetUpNavigator; it never moves the car itself, Think feeds it the car
    /// position and reads desiredVelocity as a steering direction.
    /// </summary>
    private UnityEngine.AI.NavMeshAgent _navAgent;

    /// <summary>
    /// Holds the child "Navigator" object that carries the NavMeshAgent, not the object being
    /// chased; SetUpGhost reactivates it.
    /// </summary>
    private GameObject chaseTarget;
    private int _goLayer;
    private string _startTag;
    private Vector3 _moveTargetOld;
    private float evadeTimer;
    /// <summary>
    /// Sum of rayScaleAngle weights for this frame's sphere-cast hits, reset at the start of
    /// AvoidObstacles and added to (or, in reverse, subtracted from) the navmesh steer in Think.
    /// </summary>
    private float _curSteerFromRays;
    private float smoothTurnSpeed = 1f;
    private float autoThrotleMultiplier = 1f;
    private bool justStop;

    /// <summary>
    /// Set by AvoidObstacles when obstacleDetected is set and the ray steer exceeds 0.5 in either
    /// direction; Think then drops the navmesh steer term while going forward and steers from the
    /// rays alone.
    /// </summary>
    public bool ignoreWaypointNow;

    /// <summary>
    /// carDepth, carWidth and carHeight are copied from DetailsVehicle.SizeVeh in Start and size
    /// the player sensor and the gap calculations.
    /// </summary>
    [HideInInspector]
    public float carDepth;
    [HideInInspector]
    public float carWidth;
    [HideInInspector]
    public float carHeight;

    public event System.Action OnStoppedChasing;

    /// <summary>
    /// Raised by FollowPath with this car's GameObject each time the path index runs past the last
    /// point, whether or not the route restarts.
    /// </summary>
    public event System.Action<GameObject> OnCicleEnd;

    /// <summary>
    /// Raised by Think the first time the car stops at a final point; the _nextPointFinal guard
    /// keeps it from firing again.
    /// </summary>
    public event System.Action OnFinishedPath;

    [HideInInspector]
    public RaceController raceContr;

    /// <summary>
    /// Seconds accumulated in Think on every call, including calls with no movementTarget.
    /// </summary>
    [HideInInspector]
    public float timerToCheck;

    private GroundVehicle ground;

    private GtaStyleCarController _gta;

    /// <summary>
    /// Fetched on first use and cached; it can stay null, which the Update and Chaser branches
    /// check for.
    /// </summary>
    private GtaStyleCarController gta
    {
        get
        {
            if (_gta == null)
            {
                _gta = GetComponent<GtaStyleCarController>();
            }
            return _gta;
        }
    }

    public bool showDebug;
    /// <summary>
    /// Braking distance to the obstacle ahead plus lengthMargin, rebuilt by
    /// CalculateBrakingDistance on every AdjustSpeedToWaypoint call; maxLockaheadDistanceFullStop
    /// is the same to a full stop plus half the car depth.
    /// </summary>
    public float maxLockaheadDistance = 0.0f;
    public float maxLockaheadDistanceFullStop = 0.0f;

    /// <summary>
    /// Look-ahead is LOOKAHEAD_CONST + speed * LOOKAHEAD_FACTOR * Clamp(speed/150, 0.1, 1); at
    /// speed 60 that is 2 + 60 * 0.33 * 0.4 = 9.92, and from speed 150 up the clamp stays at 1,
    /// e.g. 2 + 49.5 = 51.5 at 150.
    /// </summary>
    private const float LOOKAHEAD_FACTOR = 0.33f;
    public const float LOOKAHEAD_CONST = 2f;

    [HideInInspector]
    public Rigidbody Rigid;

    [HideInInspector]
    public TSLaneConnector currentConnector;
    [HideInInspector]
    public TSLaneConnector nextConnectorInstance;
    /// <summary>
    /// Index into NavigateToWaypoints.nextTrackPath of the lane or connector that
    /// FilterNavigationPath is reading points from.
    /// </summary>
    [HideInInspector]
    public int nextPathIndex;
    [HideInInspector]
    public int lane;
    /// <summary>
    /// Index of the point being examined inside that lane or connector; reserveNextWaypoint moves
    /// it by one per reserved point and FilterNavigationPath resets it to 0 when it runs off the
    /// end.
    /// </summary>
    [HideInInspector]
    public int previousWaypointCurve;
    [HideInInspector]
    public float changeLaneTime = 0;
    /// <summary>
    /// Total distanceToNextPoint of the points reserved so far; AdjustSpeedToWaypoint clamps it at
    /// 0 and stops reserving once it passes activateDistance with more than one reservation queued.
    /// </summary>
    [HideInInspector]
    public float segDistance = 0;
    [HideInInspector]
    public bool forcedRespawn;

    /// <summary>
    /// Resized in Start into a forward box trigger; its bounds are also the shape swept by the
    /// BoxCast in CalculateIncomingFrontalObstacleProximity.
    /// </summary>
    public BoxCollider playerSensor;

    public bool isSpeedLimited;

    /// <summary>
    /// Rewritten by the steering helpers from the current speed before they read the waypoints.
    /// </summary>
    public float LookAheadDistance;

    public const float DistanceBetweenWaypoints = 2f;

    /// <summary>
    /// Updated only in Traffic mode from CarIOData.speed, so it keeps its last Traffic value while
    /// another mode runs.
    /// </summary>
    [HideInInspector]
    public float carSpeed;

    private Transform me_TF;
    private Transform myTF;

    /// <summary>
    /// Straight-line distance from the navigator to the current target, set by Think; it is 0 in
    /// modes other than FollowPath and Chaser.
    /// </summary>
    public float _dist { get; private set; }
    private float _distanceToMe;

    private float _timerSteer;
    public Vector3 NextTarget;
    private bool _nextPointFinal;

    private float _targetChangeTimer;
    private float _turnLimitDist;
    private float turnLimitDist2;
    private float _brakeDistance;
    /// <summary>
    /// Highest speed allowed through the upcoming turn, set by FollowPath from the turn angle;
    /// Think brakes inside _brakeDistance when speed exceeds it.
    /// </summary>
    private float Velocidad_Maxima_Giro;
    private float distanciaMinimaRotacion;
    /// <summary>
    /// Think fills this, and ApplyTorque writes it to brakeInput outside Chaser mode, so despite
    /// its name it acts as brake.
    /// </summary>
    private float _target_throttle;

    /// <summary>
    /// Squared speeds feed CalculateBrakingDistance; squareOfObstacleSpeed is set by
    /// AdjustLightSpeed from the car holding the point ahead and reset to 0 by each successful
    /// reservation.
    /// </summary>
    private float squareOfVehicleSpeed;
    private float squareOfObstacleSpeed;
    /// <summary>
    /// Deceleration used for braking distances, 0.4 times the gravity magnitude; with gravity -9.81
    /// that is 3.924.
    /// </summary>
    private float c_activacionPareada;
    /// <summary>
    /// Brake amount built up during AdjustSpeedToWaypoint; it starts at 0 each call, can grow past
    /// 1, and DriveTraffic clamps it to [0, 1].
    /// </summary>
    private float frontalObstacleDetected;
    /// <summary>
    /// Square of maxLockaheadDistanceFullStop, so it can be compared against squared distances
    /// without a square root.
    /// </summary>
    private float potentialMaxSpeedDistance;
    /// <summary>
    /// Seconds of caution after a player was seen ahead or left the sensor (set to 5); while above
    /// 0 it counts as the sensor being occupied, and AdjustLightSpeed counts it down.
    /// </summary>
    private float overTakingTime_;
    /// <summary>
    /// Speed limit of the lane being read, taken by TookNewestVehicleSpeedLimit; starts at
    /// float.MaxValue so no lane point is below it before the first update.
    /// </summary>
    private float currentLaneMaxSpeed = float.MaxValue;
    /// <summary>
    /// Seconds that must pass since changeLaneTime before a lane change is tried without a player
    /// or overtake timer forcing it.
    /// </summary>
    private float myChangeLaneRatio = 5f;

    private float _trafficSteer;
    private float _trafficThrottle;
    private float _trafficBrake;
    private bool isUpsideDown;
    private float upsideDownTimer;
    private InputCar inputCar = default(InputCar);

    // grab things
    private Rigidbody me_RB;
    /// <summary>
    /// Cached together with cachedTargetTransform so GetComponent only runs when movementTarget
    /// changes.
    /// </summary>
    private Rigidbody targetRB;

    private Transform cachedTargetTransform;
    /// <summary>
    /// speedLimit divided by c_activacionPareada, set in Start; with speedLimit 60 and gravity
    /// -9.81 that is 60 / 3.924 ≈ 15.3, used as the sensor box depth and the BoxCast length.
    /// </summary>
    private float _maxSpeedOnCurve;

    /// <summary>
    /// When FollowPath runs past the last point, true restarts at Path[0] and false marks the next
    /// point final.
    /// </summary>
    public bool cyclicRoute;

    private float carWidthHalf;
    private float carDepthHalf;

    /// <summary>
    /// When true and the car is inside the stop radius, Think brakes fully with the handbrake; in
    /// Chaser mode it is also set whenever the target's rigidbody moves at 0.3 or less.
    /// </summary>
    public bool isNextPointFinal = false;
    public bool doNotReset = false;




    [HideInInspector]
    public TSPoints currenPoint = new TSPoints();

    /// <summary>
    /// A point whose speed limit is below the lane limit, with its squared distance from the car.
    /// </summary>
    public struct TSBrakeSpeeds
    {
        public TSPoints point;
        public float distance;
    }

    [HideInInspector]
    public List<TSBrakeSpeeds> brakeSpeeds = new List<TSBrakeSpeeds>();


    public float playerSensorWidthMultiplier = 1.2f;

    /// <summary>
    /// Extra distance added to both braking distances, and the width of the band in
    /// AdjustLightSpeed over which the brake ramps from 0 to 1.
    /// </summary>
    public float lengthMargin = 5.0f;

    public TSLaneInfo.VehicleType myVehicleType = TSLaneInfo.VehicleType.Light;


    public float speedLimit = 60;

    /// <summary>
    /// Player or Wreck transforms inside the trigger, kept by OnTriggerStay and OnTriggerExit and
    /// pruned of destroyed or inactive entries during the proximity check.
    /// </summary>
    List<Transform> nearestPlayerTransformList = new List<Transform>(10);

    void Awake()
    {

        // Named from this GameObject's ToString plus "_Chase"; the object is created unparented
        // and destroyed in OnDestroy.
        chaseTargetV3 = new GameObject(this.gameObject + "_Chase").transform; 
        if (LAYER_IGNORE == -100)
        {
            LAYER_IGNORE = LayerMask.NameToLayer("Ignore Raycast");
        }
        ground = GetComponent<GroundVehicle>();
        _startTag = tag;
        _goLayer = gameObject.layer;
        // myTF and me_TF end up as the same transform.
        myTF = ground.TF;
        NavigateToWaypoints = ground.Navigation;
        me_TF = myTF;
        Rigid = ground.RB;

        // Stored squared so they can be compared with squared distances.
        _turnLimitDist = DistanceToAccelerate * DistanceToAccelerate;
        turnLimitDist2 = (DistanceToAccelerate / 4) * (DistanceToAccelerate / 4);
    }

    void OnDestroy()
    {
        // Destroy only the helper object created in Awake; it has no parent, so destroying this
        // car does not take it along.
        if (chaseTargetV3 != null)
        {
            GameObject targetGO = chaseTargetV3.gameObject;
            if (targetGO != null)
            {
                Destroy(targetGO, 0);
            }
        }
    }

    void Start()
    {
        carDepth = ground.DetailsVehicle.SizeVeh.z;
        carWidth = ground.DetailsVehicle.SizeVeh.x;
        carHeight = ground.DetailsVehicle.SizeVeh.y;
        // Read once here so the first Update has data before its own GetOutput call.
        CarIOData = ground.linkToController.GetOutput();

        // -gravity.y is positive under normal downward gravity, so the deceleration is positive.
        c_activacionPareada = 0.4f * -Physics.gravity.y;
        _maxSpeedOnCurve = speedLimit / c_activacionPareada;

        // The box starts at the car's origin and reaches _maxSpeedOnCurve forward (center at half
        // the depth), 1.2 car widths wide by default, and is moved to the Ignore Raycast layer.
        if (playerSensor)
        {
            playerSensor.isTrigger = true;
            Vector3 v3 = new Vector3(carWidth * playerSensorWidthMultiplier, carHeight, _maxSpeedOnCurve);
            playerSensor.size = v3;
            playerSensor.center = new Vector3(0f, carHeight * 0.5f, _maxSpeedOnCurve * 0.5f);
            playerSensor.gameObject.layer = LAYER_IGNORE;
        }

        carWidthHalf = carWidth / 2f;
        carDepthHalf = carDepth / 2f;

        // On death the car restores its tag and layer and tells its navigation to remove itself.
        CarLife carL = GetComponent<CarLife>();
        if (carL != null)
        {
            carL.OnDeath += OnDeath;
        }
        // The controller is told it is AI-driven before the first Update sends inputs.
        ground.linkToController.SetAIController(true);
        // Chaser mode reads _navAgent in Think, so a car that starts as a chaser gets its
        // navigator here.
        if (behaviorSelector == TSTrafficAI.AIMode.Chaser && _navAgent == null)
            SetUpNavigator();
    }


    /// <summary>
    /// Runs after the reservation loop, when currenPoint is the first point ahead that this car has
    /// not reserved. It measures the stopping distance to that point or to the car holding it, may
    /// trigger an overtaking lane change, and adds a brake ramp to frontalObstacleDetected.
    /// </summary>
    private void AdjustLightSpeed()
    {
        // Acts only when the point belongs to someone else, a player is near, or the overtake
        // timer is running.
        bool lightCheck = currenPoint.reservationID != NavigateToWaypoints.myID || sensorSurrondedByWaypoint || overTakingTime_ > 0;
        if (lightCheck)
        {
            // Forward distance to the point minus (half car depth - 2); a point 20 ahead of a
            // 6-deep car gives 20 - 1 = 19.
            float distStop = myTF.InverseTransformPoint(currenPoint.point).z - (carDepthHalf - 2);
            // When no car holds the point, a player is near, the timer runs, or a connector is
            // held by a traffic light, the obstacle counts as stopped (speed 0), which gives the
            // longest braking distance.
            if (sensorSurrondedByWaypoint || overTakingTime_ > 0 || !currenPoint.carwhoReserved || (currentConnector != null && (currentConnector == null || currentConnector.connectorReservedByTrafficLight)))
            {

                squareOfObstacleSpeed = 0.0f;
                if (overTakingTime_ > 0 && !sensorSurrondedByWaypoint)
                {
                    overTakingTime_ -= TimeManager.TimeDeltaTime;
                    if (overTakingTime_ < 0)
                    {
                        overTakingTime_ = 0;
                    }
                }
            }
            else
            {
                // Another car holds the point: its squared speed is stored for
                // CalculateBrakingDistance, so the braking distance on the next call is relative
                // to that car.
                squareOfObstacleSpeed = currenPoint.carwhoReserved.squareOfVehicleSpeed;
                // If this car is overtaking and at least a second has passed since the last
                // change, it calls over_Taking(false) and brakes fully for this frame.
                if (NavigateToWaypoints.overTaking && (Time.time - changeLaneTime > 1f))
                {
                    changeLaneTime = Time.time;
                    NavigateToWaypoints.over_Taking(false);
                    frontalObstacleDetected = 1f;
                    return;
                }
                else if (currenPoint.carwhoReserved.NavigateToWaypoints.overTaking)
                {
                    frontalObstacleDetected = 1f;
                    return;
                }
                else
                {
                    // Centre distance minus both half depths gives the bumper gap; 15 apart with
                    // depths 4 and 4 gives 11, and the smaller of that and the point distance is
                    // used.
                    Vector3 dif = (currenPoint.carwhoReserved.myTF.position - myTF.position);
                    float distLock = dif.magnitude - carDepthHalf - currenPoint.carwhoReserved.carDepth / 2;
                    if (distLock < distStop)
                    {
                        distStop = distLock;
                    }
                }
            }
            // Inside the braking band, or a player or timer is forcing caution.
            if (distStop < maxLockaheadDistance + lengthMargin || sensorSurrondedByWaypoint || overTakingTime_ > 0)
            {
                if (currenPoint.reservationID != 0 || sensorSurrondedByWaypoint || overTakingTime_ > 0)
                {
                    // By && precedence: forced by the sensor or timer, or the gap exceeds half the
                    // car depth while the car is off a connector and myChangeLaneRatio seconds
                    // have passed since the last change.
                    if (sensorSurrondedByWaypoint || overTakingTime_ > 0 || distStop > carDepthHalf && !NavigateToWaypoints.travelingOnConector && Time.time - changeLaneTime > myChangeLaneRatio)
                    {
                        changeLaneTime = Time.time;
                        // Bounds checks on lanes and currentWaypoint come first, as these indices
                        // come from navigation state.
                        if (NavigateToWaypoints.lanes.Length != 0 && NavigateToWaypoints.currentLane < NavigateToWaypoints.lanes.Length)
                        {
                            TSLaneInfo actualLane = NavigateToWaypoints.lanes[NavigateToWaypoints.currentLane];
                            if (actualLane.points.Length != 0 && NavigateToWaypoints.currentWaypoint < actualLane.points.Length)
                            {
                                TSPoints actualPoint = actualLane.points[NavigateToWaypoints.currentWaypoint];
                                // A left neighbour whose laneLinkRight points back at this lane
                                // gets over_Taking(true); one whose laneLinkLeft points back gets
                                // over_Taking_Lane(true), but only when not already overtaking,
                                // below the lane limit, and the car ahead is not overtaking.
                                if (actualPoint.leftParalelLaneIndex != -1)
                                {
                                    if (actualLane.laneLinkLeft > -1 && actualLane.laneLinkLeft < NavigateToWaypoints.lanes.Length)
                                    {
                                        if (NavigateToWaypoints.lanes[actualLane.laneLinkLeft].laneLinkRight == NavigateToWaypoints.currentLane)
                                        {
                                            NavigateToWaypoints.over_Taking(true);
                                        }
                                        else
                                        {
                                            if (!NavigateToWaypoints.overTaking && NavigateToWaypoints.lanes[actualLane.laneLinkLeft].laneLinkLeft == NavigateToWaypoints.currentLane && carSpeed < currentLaneMaxSpeed)
                                            {
                                                if (currenPoint.carwhoReserved == null || !currenPoint.carwhoReserved.NavigateToWaypoints.overTaking)
                                                {
                                                    NavigateToWaypoints.over_Taking_Lane(true);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Read again so the right-side check uses whatever currentLane holds
                            // after the left-side calls; it mirrors the left side with
                            // over_Taking(false) and over_Taking_Lane(false).
                            actualLane = NavigateToWaypoints.lanes[NavigateToWaypoints.currentLane];
                            if (actualLane.points.Length != 0 && NavigateToWaypoints.currentWaypoint < actualLane.points.Length)
                            {
                                TSPoints actualPoint = actualLane.points[NavigateToWaypoints.currentWaypoint];
                                if (actualPoint.rightParalelLaneIndex != -1)
                                {
                                    if (actualLane.laneLinkRight > -1 && actualLane.laneLinkRight < NavigateToWaypoints.lanes.Length)
                                    {
                                        if (NavigateToWaypoints.lanes[actualLane.laneLinkRight].laneLinkLeft == NavigateToWaypoints.currentLane)
                                        {
                                            NavigateToWaypoints.over_Taking(false);
                                        }
                                        else
                                        {
                                            if (!NavigateToWaypoints.overTaking && NavigateToWaypoints.lanes[actualLane.laneLinkRight].laneLinkRight == NavigateToWaypoints.currentLane && carSpeed < currentLaneMaxSpeed)
                                            {
                                                if (currenPoint.carwhoReserved == null || !currenPoint.carwhoReserved.NavigateToWaypoints.overTaking)
                                                {
                                                    NavigateToWaypoints.over_Taking_Lane(false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (currenPoint.reservationID != NavigateToWaypoints.myID)
                {
                    // Ramp is 1 - (gap - maxLockaheadDistance) / lengthMargin, with negative gaps
                    // taken as 0; with a limit of 10 and margin 5, a gap of 12 gives 0.6, and it
                    // is added as Max(ramp, current), so 0.5 already accumulated becomes 1.1.
                    frontalObstacleDetected += Mathf.Max((1f - (((distStop < 0 ? 0 : distStop) - maxLockaheadDistance) / lengthMargin)), frontalObstacleDetected);
                }
            }
        }
    }

    /// <summary>
    /// Keeps a reserved point whose speed limit is below the lane limit in brakeSpeeds, and if it
    /// is already within full-stop range while the car is faster than that limit, adds a full unit
    /// of brake.
    /// </summary>
    private void ApplyWayPointReservation()
    {
        float lane_MaxSpeed = currenPoint.maxSpeedLimit;
        if (lane_MaxSpeed < currentLaneMaxSpeed)
        {
            Vector3 dist = myTF.position;
            dist.x -= currenPoint.point.x;
            dist.y -= currenPoint.point.y;
            dist.z -= currenPoint.point.z;
            // The distance is kept squared to match potentialMaxSpeedDistance.
            TSBrakeSpeeds lastBreakSpeed = new TSBrakeSpeeds() { point = currenPoint, distance = dist.x * dist.x + dist.y * dist.y + dist.z * dist.z };
            if (lastBreakSpeed.distance < potentialMaxSpeedDistance)
            {
                if (lane_MaxSpeed < carSpeed)
                {
                    frontalObstacleDetected += 1;
                }
            }
            brakeSpeeds.Add(lastBreakSpeed);
        }
    }

    /// <summary>
    /// localEulerAngles.z is in [0, 360), so a roll of up to 60° either way (0–60 or 300–360)
    /// counts as upright; staying rolled past that for longer than the spawner's
    /// respawnUpSideDownTime applies 200 damage through CarLife.
    /// </summary>
    private void CheckUpsideDown()
    {
        float angle = myTF.localEulerAngles.z;
        if (showDebug)
        {
            Debug.Log("Angle:" + angle);
        }
        if (angle <= 60f || angle >= 300f)
        {
            isUpsideDown = false;
            forcedRespawn = false;
            upsideDownTimer = 0f;
        }
        else
        {
            isUpsideDown = true;
            upsideDownTimer += TimeManager.TimeDeltaTime;
            if (upsideDownTimer > TSTrafficSpawner.I.respawnUpSideDownTime)
            {
                GetComponent<CarLife>().SetDamage(200f);
            }
        }
    }

    private Vector3 GetLookAheadPoint(Vector3 target, Vector3 origin)
    {
        float speedFactor = Mathf.Clamp(carSpeed / 150f, 0.1f, 1f);
        LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * speedFactor;
        Vector3 currentPoint = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint].point;
        Vector3 previousPoint = NavigateToWaypoints.waypoints[NavigateToWaypoints.previousWaypointSteer].point;
        float segmentLength = Vector3.Distance(currentPoint, previousPoint);
        float factor = segmentLength > 0.001f ? (LookAheadDistance - NavigateToWaypoints.relativeWPosMagnitude) / segmentLength : 0f;
        target = origin + (target - origin) * factor;
        Vector3 localPoint = me_TF.InverseTransformPoint(target);
        if (localPoint.z < 2f)
        {
            localPoint.z = 2f;
        }
        localPoint.y = 0f;
        return localPoint;
    }

    /// <summary>
    /// Passes the factor to the GTA-style controller when one is attached; otherwise does nothing.
    /// </summary>
    public void SetSteerFactor(float factor)
    {
        if (gta != null)
        {
            gta.SetSteerFactor(factor);
        }
    }

    /// <summary>
    /// Returns the sideways component, in car space, of (unit direction to the current waypoint -
    /// car forward): 0 straight ahead, about 0.707 at 45° to the side, 1 at 90°. An invalid index
    /// or a waypoint at the car's position gives the x of the car's own backward direction, which
    /// is 0.
    /// </summary>
    private float SteerTowardsWaypoint()
    {
        float speedFactor = Mathf.Clamp(carSpeed / 150f, 0.1f, 1f);
        LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * speedFactor;
        if (NavigateToWaypoints.currentWaypoint < 0 || NavigateToWaypoints.currentWaypoint >= NavigateToWaypoints.waypoints.Length)
        {
            return myTF.InverseTransformDirection(-myTF.forward).x;
        }
        Vector3 toWaypoint = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint].point - myTF.position;
        float length = toWaypoint.magnitude;
        if (length < 0.001f)
        {
            return myTF.InverseTransformDirection(-myTF.forward).x;
        }
        Vector3 steerDir = toWaypoint / length - myTF.forward;
        return myTF.InverseTransformDirection(steerDir).x;
    }

    private float WaypointSteerOffset()
    {
        float speedFactor = Mathf.Clamp(carSpeed / 150f, 0.1f, 1f);
        LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * speedFactor;
        Vector3 toWaypoint = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint].point - myTF.position;
        float length = toWaypoint.magnitude;
        if (length < 0.001f)
        {
            return 0f;
        }
        Vector3 steerDir = toWaypoint / length - myTF.forward;
        return myTF.InverseTransformDirection(steerDir).x;
    }

    private float DebugWaypointSteer()
    {
        float speedFactor = Mathf.Clamp(carSpeed / 150f, 0.1f, 1f);
        LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * speedFactor;
        Vector3 forward = myTF.forward;
        Vector3 toWaypoint = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint].point - myTF.position;
        Debug.DrawRay(myTF.position, forward * 10f, Color.red);
        Debug.DrawRay(myTF.position, toWaypoint * 10f, Color.cyan);
        Vector3 steerDir = toWaypoint - forward;
        Debug.DrawRay(myTF.position, steerDir.normalized * 10f, Color.blue);
        float length = steerDir.magnitude;
        if (length < 0.001f)
        {
            return 0f;
        }
        steerDir /= length;
        return myTF.InverseTransformDirection(steerDir).x;
    }

    private float LookAheadSteer()
    {
        float speedFactor = Mathf.Clamp(carSpeed / 150f, 0.1f, 1f);
        LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * speedFactor;
        TSPoints currentPoint = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint];
        TSPoints previousPoint = NavigateToWaypoints.waypoints[NavigateToWaypoints.previousWaypointSteer];
        Vector3 lookPoint;
        float segmentLength = currentPoint.distanceToNextPoint;
        if (segmentLength < 0.001f)
        {
            lookPoint = currentPoint.point;
        }
        else
        {
            float factor = Mathf.Abs((LookAheadDistance - (NavigateToWaypoints.relativeWPosMagnitude - segmentLength)) / segmentLength);
            lookPoint = previousPoint.point + (currentPoint.point - previousPoint.point) * factor;
        }
        lookPoint = me_TF.InverseTransformPoint(lookPoint);
        if (lookPoint.z < 2f)
        {
            lookPoint.z = 2f;
        }
        float planarLength = Mathf.Sqrt(lookPoint.x * lookPoint.x + lookPoint.z * lookPoint.z);
        return planarLength < 0.001f ? 0f : lookPoint.x / planarLength;
    }

    /// <summary>
    /// Traffic-mode driving for one frame: steer from SteerTowardsWaypoint, brake from the
    /// reservation walk, throttle only when there is no brake, then inputs go straight to the
    /// controller.
    /// </summary>
    private void DriveTraffic()
    {
        if (NavigateToWaypoints.waypoints.Length == 0)
        {
            return;
        }
        _trafficSteer = SteerTowardsWaypoint();
        if (_trafficSteer < -1f)
        {
            _trafficSteer = -1f;
        }
        else if (_trafficSteer >= 1f)
        {
            _trafficSteer = 1f;
        }
        // Any brake at all zeroes the throttle, so braking and accelerating never mix in this
        // mode.
        float brake = Mathf.Clamp01(AdjustSpeedToWaypoint());
        if (brake != 0f)
        {
            _trafficThrottle = 0f;
            _trafficBrake = brake;
        }
        else
        {
            _trafficBrake = 0f;
            float targetSpeed = currentLaneMaxSpeed;
            if (isSpeedLimited)
            {
                targetSpeed = speedLimit;
            }
            // A zero or negative target speed means no throttle, which also prevents dividing by
            // it.
            if (targetSpeed <= 0f)
            {
                _trafficThrottle = 0f;
            }
            else
            {
                // Throttle falls off linearly with speed: 30 against a target of 60 gives 0.5, and
                // at or above the target it is 0.
                _trafficThrottle = Mathf.Clamp01(1f - carSpeed / targetSpeed);
            }
        }
        CheckUpsideDown();
        inputCar.throttle = _trafficThrottle;
        inputCar.brake = _trafficBrake;
        inputCar.steer = _trafficSteer;
        inputCar.isUpDown = isUpsideDown;
        if (showDebug)
        {
            Debug.Log(gameObject.name + " - S:" + _trafficSteer + " B:" + _trafficBrake + " Th:" + _trafficThrottle);
        }
        CarIOData.brakeInput = inputCar.brake;
        CarIOData.steerInput = inputCar.steer;
        CarIOData.gasInput = inputCar.throttle;
        ground.linkToController.SetInput(CarIOData);
    }

    /// <summary>
    /// Activating unfreezes the rigidbody and zeroes its velocity; deactivating sends zero inputs,
    /// freezes the body and releases the navigation's reservations before the object is disabled.
    /// </summary>
    public void SetVehicleActive(bool active)
    {
        if (active)
        {
            gameObject.SetActive(true);
            Rigid.constraints = RigidbodyConstraints.None;
            Rigid.velocity = Vector3.zero;
            return;
        }
        _trafficThrottle = 0f;
        _trafficSteer = 0f;
        _trafficBrake = 0f;
        inputCar.throttle = _trafficThrottle;
        inputCar.brake = _trafficBrake;
        inputCar.steer = _trafficSteer;
        inputCar.isUpDown = isUpsideDown;
        CarIOData.gasInput = inputCar.throttle;
        CarIOData.brakeInput = inputCar.brake;
        CarIOData.steerInput = inputCar.steer;
        if (ground.linkToController != null)
        {
            ground.linkToController.SetInput(CarIOData);
        }
        if (Rigid != null)
        {
            Rigid.constraints = RigidbodyConstraints.FreezeAll;
        }
        if (NavigateToWaypoints != null)
        {
            NavigateToWaypoints.ReleaseReservations();
        }
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the tag and layer that SetUpGhost may have changed to "Wreck" and 28, then removes
    /// the car from navigation.
    /// </summary>
    private void OnDeath(GameObject killer)
    {
        tag = _startTag;
        gameObject.layer = _goLayer;
        NavigateToWaypoints.killYourself(true);
    }

    /// <summary>
    /// Loop condition of AdjustSpeedToWaypoint, with its isFirstIteration passed in as adjustSeepd.
    /// It tries to claim currenPoint for this car's ID and, on a connector, also needs
    /// LaneCollision and ReserveTraficLane to succeed. On success it queues the reservation and
    /// moves previousWaypointCurve on; on failure it clears the flag and returns false, which ends
    /// the loop.
    /// </summary>
    private bool reserveNextWaypoint(ref bool adjustSeepd)
    {
        TSNavigation.TSReservedPoints reservedPoints = new TSNavigation.TSReservedPoints() { connector = null, point = currenPoint };
        // Fails without touching the point if another ID holds it or an earlier attempt already
        // failed.
        if (currenPoint.reservationID != 0 && currenPoint.reservationID != NavigateToWaypoints.myID || !adjustSeepd)
        {
            adjustSeepd = false;
            return false;
        }
        currenPoint.reservationID = NavigateToWaypoints.myID;
        currenPoint.carwhoReserved = this;

        if (currentConnector != null)
        {
            // The flag is always true here, so only the cached lastLane result decides whether
            // LaneCollision runs.
            bool connectorCanBeReserved = true;
            if (!lastLane)
            {
                if (connectorCanBeReserved)
                {
                    lastLane = NavigateToWaypoints.LaneCollision(ref currentConnector, lane);
                }
            }

            if (!lastLane)
            {
                // Roll back the claim when the lane collision check fails, so the point is not
                // left marked for this car.
                currenPoint.reservationID = 0;
                currenPoint.carwhoReserved = null;
                adjustSeepd = false;
            }
            else if (NavigateToWaypoints.ReserveTraficLane(ref currenPoint, ref currentConnector))
            {
                // The connector queue holds each connector once; FilterNavigationPath releases
                // from its front when the car leaves a connector.
                if (!NavigateToWaypoints.reservedConnectors.Contains(currentConnector))
                {
                    NavigateToWaypoints.reservedConnectors.Enqueue(currentConnector);
                }
                reservedPoints.connector = currentConnector;
            }
            else
            {
                currenPoint.reservationID = 0;
                currenPoint.carwhoReserved = null;
                adjustSeepd = false;
            }
        }
        if (currenPoint.reservationID != NavigateToWaypoints.myID)
        {
            adjustSeepd = false;
            return false;
        }
        // A successful reservation means nothing blocks this point, so the stored obstacle speed
        // goes back to 0.
        squareOfObstacleSpeed = 0;
        NavigateToWaypoints.reservedPoints.Enqueue(reservedPoints);
        segDistance += currenPoint.distanceToNextPoint;
        // The index steps forward by one normally and back by one while the navigation is
        // overtaking.
        if (!NavigateToWaypoints.overTaking)
        {
            previousWaypointCurve += 1;
        }
        else
        {
            previousWaypointCurve -= 1;
        }
        return true;
    }

    #region FAKEREFS

    public int GetWhatPath()
    {
        return _WhatPath;
    }

    public void SetWhatPath(int st)
    {
        _WhatPath = st;
    }

    #endregion

    private Rigidbody me
    {
        get
        {
            if (me_RB == null)
            {
                me_RB = GetComponent<Rigidbody>();
            }
            return me_RB;
        }
    }

    /// <summary>
    /// Chaser and FollowPath logic for one frame: steer from the navmesh direction plus the ray
    /// steer, then throttle and brake from the distance to the target.
    /// </summary>
    private void Think()
    {
        timerToCheck += TimeManager.TimeDeltaTime;

        // Without a target, only the timer advances and steer and throttle keep their last values.
        if (!movementTarget)
        {
            return;
        }

        Vector3 tSpeedToDir = Vector3.zero;

        if (behaviorSelector == TSTrafficAI.AIMode.Chaser)
        {
            if (cachedTargetTransform != movementTarget)
            {
                cachedTargetTransform = movementTarget;
                targetRB = movementTarget.GetComponent<Rigidbody>();
            }
            if (targetRB != null)
            {
                tSpeedToDir = targetRB.velocity;
                // A target moving at 0.3 or less (0.09 squared) is treated as a final stop point;
                // its velocity is then flattened so only the horizontal part offsets the target.
                isNextPointFinal = tSpeedToDir.sqrMagnitude <= 0.09f;
                tSpeedToDir.y = 0f;
            }
        }
        if (!_navAgent)
        {
            SetUpNavigator();
        }
        // The agent has updatePosition off, so it is moved to the car each frame before asking for
        // a path.
        _navAgent.nextPosition = ground.TF.position;
        _navAgent.SetDestination(movementTarget.position);
        // Sideways part of the agent's desired velocity in car space, used as the navmesh steer.
        float dir_direction = transform.InverseTransformDirection(_navAgent.desiredVelocity).x;

        if (!CarIOData.reverseGear)
        {
            float mul = ignoreWaypointNow ? 0f : 1f;
            _curSteerAngle = Mathf.Clamp(dir_direction * mul + _curSteerFromRays, -1f, 1f);
        }
        else
        {
            // In reverse both the navmesh and ray terms flip sign, because the car moves
            // backwards.
            _curSteerAngle = Mathf.Clamp(-dir_direction - _curSteerFromRays, -1f, 1f);

        }
        _dist = 0.0f;
        float cuvature = 0f;

        // distancia a vuelta de destino
        if (behaviorSelector == TSTrafficAI.AIMode.FollowPath)
        {
            // Past the end of the path it returns before any throttle work, so the previous
            // throttle and brake stay in effect.
            if (waypoints.Path.Length <= _WhatPath)
            {
                return;
            }
            _dist = Vector3.Distance(_navAgent.transform.position, waypoints.Path[_WhatPath].CenterCheckPoint);
            cuvature = waypoints.Path[_WhatPath].RadiusCheckPoint > 0 ? waypoints.Path[_WhatPath].RadiusCheckPoint : stopDistance;
            distanciaMinimaRotacion = cuvature;
            // Brake distance = radius + (speed² - turnSpeed²) * BrakeBeforeTurn / 254; speed 80,
            // turn speed 30, factor 1 and radius 10 give 10 + 5500/254 ≈ 31.7.
            _brakeDistance = cuvature + (CarIOData.speed * CarIOData.speed - Velocidad_Maxima_Giro * Velocidad_Maxima_Giro) * waypoints.Path[_WhatPath].BrakeBeforeTurn / 254f;
        }
        else if (behaviorSelector == TSTrafficAI.AIMode.Chaser)
        {
            _dist = Vector3.Distance(_navAgent.transform.position, movementTarget.position);
            // The stop radius grows with speed squared over 254 and never drops below
            // stopDistance; speed 60 gives 3600/254 ≈ 14.2.
            cuvature = CarIOData.speed * CarIOData.speed / 254f;

            if (cuvature < stopDistance)
            {
                cuvature = stopDistance;
            }
        }


        // Between the stop radius and the brake distance, a car faster than the turn speed cuts
        // gas and brakes fully.
        if (_dist <= _brakeDistance && _dist > cuvature)
        {
            if (CarIOData.speed > Velocidad_Maxima_Giro)
            {
                _curThrottle = 0;
                _target_throttle = 1f;
            }
        }
        else if (_dist >= cuvature || tSpeedToDir.sqrMagnitude > 1f)
        {
            // Forward component of the rigidbody velocity in car space.
            float curVel = ground.TF.InverseTransformDirection(Rigid.velocity).z;

            if (curVel > _dist)
            {
                // Mathf.Lerp clamps its factor, so these are Clamp01 of the ratios: forward
                // velocity 20 with the velocity-offset target 25 away gives throttle 0.2, and a
                // distance of 15 gives brake 1 - 15/20 = 0.25.
                _curThrottle = Mathf.Lerp(0, 1, 1 - curVel / Vector3.Distance(_navAgent.transform.position, movementTarget.position + tSpeedToDir));
                if (!Racing || isNextPointFinal)
                {
                    _target_throttle = Mathf.Lerp(0, 1, 1 - _dist / curVel);
                }
                else
                {
                    _target_throttle = 0;
                }
            }
            else
            {
                _target_throttle = 0;
                if (CarIOData.speed >= 10 && tSpeedToDir.magnitude < 1f)
                {
                    if (!Racing)
                    {
                        // Eases off for sharp turns: navmesh steer 0.3 and ray steer 0.4 give
                        // Clamp(0.7, 0.5, 1) - 0.2 = 0.5.
                        _curThrottle = Mathf.Clamp(1f - Mathf.Abs(dir_direction), 0.5f, 1f) - Mathf.Abs(_curSteerFromRays) * 0.5f;
                    }
                    else
                    {
                        _curThrottle = 1;
                    }
                }
                else
                {
                    _curThrottle = 1f;
                }
            }
            // Above 0.8 the throttle snaps to full, and a brake under 0.2 is dropped while the
            // throttle is above 0.2.
            if (_curThrottle > 0.8f)
            {
                _curThrottle = 1.0f;
            }
            if (_target_throttle < 0.2f && _curThrottle > 0.2f)
            {
                _target_throttle = 0f;
            }
        }

        else if (isNextPointFinal)
        {
            _target_throttle = 1f;
            _curThrottle = 0;
            // Inside the stop radius at a final point: full brake plus handbrake, and
            // OnFinishedPath fires the first time only.
            CarIOData.handbrakeInput = 1f;
            justStop = true;
            if (!_nextPointFinal)
            {
                _nextPointFinal = true;

                OnFinishedPath?.Invoke();
            }

        }
        else if (behaviorSelector == TSTrafficAI.AIMode.FollowPath)
        {
            // Inside the stop radius of a point that is not final, so the path moves on to its
            // next point.
            FollowPath();
        }
        else
        {
            _idleState = true;
        }
        _curThrottle *= autoThrotleMultiplier;
    }


    /// <summary>
    /// Moves to the next path point: works out the turn angle there to set the turn speed, then
    /// either targets the point with its speed limit or, past the end, restarts or marks the route
    /// finished.
    /// </summary>
    private void FollowPath()
    {
        if (waypoints != null)
        {
            _WhatPath++;

            if (_WhatPath == 0) //Al principio
            {
                _distanceToMe = 180 - Vector3.Angle(waypoints.Path[0].Position - transform.position, waypoints.Path[0].Position - waypoints.Path[1].Position);
            }
            else if (_WhatPath >= waypoints.Count - 1)
            {
                _distanceToMe = 0.0f;
            }
            else
            {

                // 180 minus the angle between the incoming and outgoing legs gives how much the
                // path bends here: 0 on a straight, 90 at a right angle.
                _distanceToMe = 180 - Vector3.Angle(waypoints.Path[_WhatPath].Position - waypoints.Path[_WhatPath - 1].Position, waypoints.Path[_WhatPath].Position - waypoints.Path[_WhatPath + 1].Position);
            }

            float distMin = 45f;
            float distMax = 80f;
            float velMin = 30f;
            float velMax = 80f;
            // Bends up to 45° leave the turn speed as it was; from 45° to 80° it falls linearly
            // from 80 to 30, e.g. 62.5° gives 30 + 50 * 0.5 = 55, and bends past 80° are capped
            // there, giving 30.
            if (_distanceToMe > distMin)
            {
                if (_distanceToMe > distMax)
                {
                    _distanceToMe = distMax;
                }
                Velocidad_Maxima_Giro = velMin + (velMax - velMin) * (1f - (_distanceToMe - distMin) / (distMax - distMin));
            }
            // check if we've reached the target waypoint... or went past it.
            if (_WhatPath >= waypoints.Count)
            {
                if (cyclicRoute)
                {
                    _WhatPath = 0;
                    SetTarget(waypoints.Path[_WhatPath].Position);
                }
                else
                {
                    isNextPointFinal = true;
                }

                if (OnCicleEnd != null)
                {
                    OnCicleEnd(gameObject);
                }
            }
            else
            {
                WayPointsData dataFollow = waypoints.Path[_WhatPath];
                SetTarget(dataFollow.Position);
                // A negative MaxSpeed means no limit, and 250 stands in for it, as in
                // SetPathTargetSpeed.
                if (dataFollow.MaxSpeed < 0f)
                {
                    isSpeedLimited = false;
                    limitSpeed = false;
                    maximumSpeed = 250;
                    speedLimit = 250f;
                }
                else
                {
                    limitSpeed = true;
                    isSpeedLimited = true;
                    maximumSpeed = dataFollow.MaxSpeed;
                    speedLimit = dataFollow.MaxSpeed;
                }
            }
        }
    }

    /// <summary>
    /// Only sets CarIOData.brakeInput; no SetInput call is made here, and Update reloads CarIOData
    /// from GetOutput at its start.
    /// </summary>
    public void EmergencyBrake(float brakeInput)
    {
        CarIOData.brakeInput = brakeInput;
    }

    public void BreakChase()
    {

    }

    /// <summary>
    /// Creates the child "Navigator" object at the car's origin with a small NavMeshAgent; with
    /// updatePosition and updateRotation off, the agent only plans, and Think syncs its
    /// nextPosition.
    /// </summary>
    private void SetUpNavigator()
    {
        chaseTarget = new GameObject("Navigator");
        chaseTarget.transform.SetParent(transform);
        chaseTarget.transform.localPosition = Vector3.zero;

        _navAgent = chaseTarget.AddComponent<UnityEngine.AI.NavMeshAgent>();
        _navAgent.radius = 1f;
        _navAgent.speed = 1f;
        _navAgent.height = 1f;
        // In NavMeshAgent avoidance, 99 is the lowest-importance priority, so other agents are not
        // made to give way to this one.
        _navAgent.avoidancePriority = 99;
        _navAgent.updatePosition = false;
        _navAgent.updateRotation = false;
    }

    /// <summary>
    /// Switches to reverse once the engine has been above its minimum RPM at a speed under 2, while
    /// not reversing, for more than a second in total; passing reset clears the count first.
    /// </summary>
    private void AlertReverseGear(bool reset = false)
    {
        if (reset)
        {
            reverseTimer = 0.0f;
        }
        if (CarIOData.engineRPM > CarIOData.minEngineRPM && CarIOData.speed < 2f && !CarIOData.reverseGear)
        {
            reverseTimer += Time.deltaTime;
        }
        if (reverseTimer > 1f)
        {
            CarIOData.reverseGear = true;
        }
    }

    /// <summary>
    /// Casts radius-1 spheres along the angles in raysAngle and adds each hit's weighted closeness
    /// to _curSteerFromRays. Forward-ray hits feed the reverse timer, and reverse ends once the
    /// forward rays are clear.
    /// </summary>
    private void AvoidObstacles()
    {
        Vector3 rayDir = me_TF.forward;
        Vector3 pos = me_TF.localPosition;

        if (ground.VehicleType == CategoryVehicle.MOTORCYCLE)
        {
            // Motorcycles tilt the rays by their pitch, clamped to ±2°, about the bike's right
            // axis.
            rayDir = Quaternion.AngleAxis(Mathf.Clamp(-me_TF.rotation.eulerAngles.x, -2f, 2f), me_TF.right) * me_TF.forward;
        }
        pos.y = CarIOData.forPivot;

        RaycastHit hitInfo;
        // Forward ray length grows with squared speed: at 20 speed, 400 * 0.051 = 20.4, then times
        // 1.2 = 24.5; below about 11.7 the floor of 7 gives 8.4.
        float speedLenghtFactor = Rigid.velocity.sqrMagnitude * 0.051f;

        if (speedLenghtFactor < 7)
        {
            speedLenghtFactor = 7;
        }
        _curSteerFromRays = 0f;
        float[] myRayAngle = raysAngle;
        float farRayLenght = speedLenghtFactor * 1.2f;
        float smallRayLenght = 5f;
        float _invFarRayLenght = 1f / farRayLenght;
        Vector3 myRotation = me_TF.up;
        bool hitLeftOrRight = false;

        int rayCount = 0;
        if (Racing)
        {
            // Racing starts the loop at index 3, so only the four forward rays are cast; otherwise
            // all six are.
            rayCount = myRayAngle.Length - 3;
        }
        else
        {
            rayCount = myRayAngle.Length - 1;
        }

        for (int i = rayCount; i >= 0; i--)
        {
            if (Physics.SphereCast(pos, 1, Quaternion.AngleAxis(myRayAngle[i], myRotation) * rayDir, out hitInfo, i <= 3 ? farRayLenght : smallRayLenght, obstacleLayers, QueryTriggerInteraction.Ignore))
            {
                // Hits on this car's own hierarchy or on the player-controlled object are ignored.
                if (hitInfo.transform.root != transform && hitInfo.collider.gameObject != Player.CurrentObjectPlayerControl)
                {
                    // Weight times (1 - distance / forward length): a hit on the 7° ray at half
                    // the forward length adds -0.5; side rays use the same divisor.
                    _curSteerFromRays += rayScaleAngle[i] * (1f - hitInfo.distance * _invFarRayLenght);
                    obstacleDetected = true;
                    if (i <= 3)
                    {
                        hitLeftOrRight = true;
                    }
                }
            }
        }
        ignoreWaypointNow = obstacleDetected && (_curSteerFromRays > 0.5f || _curSteerFromRays < -0.5f);
        if (!CarIOData.reverseGear && hitLeftOrRight)
        {
            AlertReverseGear();
        }
        else
        {
            AlertReverseGear(true);
        }
        if (CarIOData.reverseGear && !hitLeftOrRight)
        {
            CarIOData.reverseGear = false;
        }
    }

    public void SetTarget(GameObject target)
    {
        movementTarget = target.transform;
    }

    public void SetTarget(Transform target)
    {
        movementTarget = target;
    }

    /// <summary>
    /// Moves the shared helper transform and makes it the target, so a Vector3 target can be used
    /// wherever a Transform is expected.
    /// </summary>
    public void SetTarget(Vector3 target)
    {
        chaseTargetV3.position = target;
        movementTarget = chaseTargetV3;
    }

    /// <summary>
    /// Goes back to the first path point without changing isNextPointFinal; an empty or null path
    /// is left untouched.
    /// </summary>
    public void ResetWayPointList()
    {
        if (waypoints == null || waypoints.Path.Length == 0)
        {
            return;
        }
        _WhatPath = 0;
        if (waypoints.Path != null && waypoints.Path.Length > 0)
        {
            SetTarget(waypoints.Path[_WhatPath].Position);
        }
    }

    /// <summary>
    /// Starts the path at Path[0], leaves reverse gear and clears the final-point flag, so the car
    /// sets off forward toward the new route.
    /// </summary>
    public void SetTarget(WayPointsPathData dataWay)
    {
        waypoints = dataWay;
        _WhatPath = 0;

        if (waypoints.Path != null && waypoints.Path.Length > 0)
        {
            SetTarget(waypoints.Path[_WhatPath].Position);
        }
        if (ground.linkToController != null)
        {
            if (CarIOData.reverseGear)
            {
                CarIOData.reverseGear = false;
            }
        }

        isNextPointFinal = false;
    }

    public int NumWays()
    {
        return waypoints.Count;
    }

    /// <summary>
    /// Same as the SetTarget overloads: only the target changes, not the mode.
    /// </summary>
    public void SetChaseTarget(GameObject target)
    {
        movementTarget = target.transform;
    }

    public void SetChaseTarget(Transform target)
    {
        movementTarget = target;
    }

    public void SetChaseTarget(Vector3 target)
    {
        chaseTargetV3.position = target;
        movementTarget = chaseTargetV3;
    }

    private void ApplyTorque()
    {
        // With limitSpeed, the gas factor is Clamp01(Lerp(10, 0, speed/max)): full up to 90% of
        // maximumSpeed, half at 95%, zero at or above it.
        CarIOData.gasInput = limitSpeed ? _curThrottle * Mathf.Clamp01(Mathf.Lerp(10, 0, CarIOData.speed / maximumSpeed)) : _curThrottle;

        // Smoothing closes TimeDeltaTime * 15 of the gap each frame, about a quarter of it per
        // frame at 60 fps.
        CarIOData.steerInput = smoothedSteer ? Mathf.Lerp(CarIOData.steerInput, _curSteerAngle, TimeManager.TimeDeltaTime * 15.0f) : _curSteerAngle;
        // In Chaser mode brakeInput is left as GetOutput returned it and _target_throttle is not
        // applied.
        if (behaviorSelector != AIMode.Chaser)
        {
            CarIOData.brakeInput = _target_throttle;
        }

    }

    /// <summary>
    /// The first call only creates the navigator. Later calls, if its object is inactive,
    /// reactivate it, remove and disable the waypoint navigation, and retag the car "Wreck" on
    /// layer 28; OnDeath restores the tag and layer.
    /// </summary>
    void SetUpGhost()
    {
        if (_navAgent == null)
        {
            SetUpNavigator();
        }
        else
        {
            if (!chaseTarget.activeSelf)
            {
                chaseTarget.SetActive(true);
                if (NavigateToWaypoints)
                {
                    if (NavigateToWaypoints.enabled)
                    {
                        NavigateToWaypoints.killYourself(true);
                        NavigateToWaypoints.enabled = false;
                    }
                    tag = "Wreck";
                    gameObject.layer = 28;
                }
            }
        }
    }

    void Update()
    {
        // Fresh controller state every frame; every branch edits this copy before it is sent back
        // at the end.
        CarIOData = ground.linkToController.GetOutput();
        switch (behaviorSelector)
        {
            case TSTrafficAI.AIMode.Traffic:
                carSpeed = CarIOData.speed;
                squareOfVehicleSpeed = carSpeed * carSpeed;
                DriveTraffic();
                break;
            case TSTrafficAI.AIMode.FollowPath:
            case TSTrafficAI.AIMode.Chaser:
                // Without control the method returns before SetInput, so nothing is sent this
                // frame.
                if (!CarIOData.canControl)
                {
                    return;
                }
                if (gta != null)
                {
                    // These four steering angles are forced to 70 on every frame that a chaser or
                    // path follower has control.
                    gta.steerAngle = 70f;
                    gta.minspeedMaxSteerAngle = 70f;
                    gta.highspeedsteerAngle = 70f;
                    gta.highspeedsteerAngleAtspeed = 70f;
                }
                // Order matters: Think reads the ray steer and ignoreWaypointNow set by
                // AvoidObstacles, and ApplyTorque writes what Think produced.
                AvoidObstacles();
                Think();
                ApplyTorque();
                break;
            case TSTrafficAI.AIMode.GoTarget:
                if (!_navAgent)
                {
                    SetUpNavigator();
                }
                // Needs waypoints to be non-null; its Path is replaced by one point at NextTarget
                // with a 5-unit radius and speed limit 60.
                waypoints.Path = new WayPointsData[]
                {
                    new WayPointsData
                    {
                        BrakeBeforeTurn = 0f,
                        CenterCheckPoint = NextTarget,
                        MaxSpeed = 60f,
                        Position = NextTarget,
                        RadiusCheckPoint = 5f,
                        forFind = true
                    }
                };
                SetTarget(waypoints);
                _WhatPath = 0;
                // Set directly, not through Mode, so SetUpMode's FollowPath setup does not run;
                // the next Update drives the new path.
                behaviorSelector = TSTrafficAI.AIMode.FollowPath;
                break;
            default:
                break;
        }
        ground.linkToController.SetInput(CarIOData);
    }

    /// <summary>
    /// Brake amount for Traffic mode. It refreshes the braking distances and lane limit, re-checks
    /// stored slow points, checks a nearby player, then reserves points ahead one by one, adding
    /// brake for slow or over-limit points, and finally applies the car-ahead check in
    /// AdjustLightSpeed.
    /// </summary>
    private float AdjustSpeedToWaypoint()
    {
        frontalObstacleDetected = 0f;
        CalculateBrakingDistance();
        potentialMaxSpeedDistance = maxLockaheadDistanceFullStop * maxLockaheadDistanceFullStop;
        TookNewestVehicleSpeedLimit();
        segDistance = segDistance < 0 ? 0 : segDistance;
        UpdateBrakeSpeed();
        bool isFirstIteration = true;
        bool canAccelerate_2 = true;
        if (sensorSurrondedByWaypoint || overTakingTime_ > 0)
        {
            float playerDistance = CalculateIncomingFrontalObstacleProximity();
            // Ramp over 2 units past full-stop range: at distance = range it adds 1, at range + 2
            // it adds 0, and with range 12 a distance of 13 adds 0.5.
            if (playerDistance < maxLockaheadDistanceFullStop + 2f)
            {
                frontalObstacleDetected += 1f - (playerDistance - maxLockaheadDistanceFullStop) / 2f;
            }
        }
        // Reserve at least 5 units ahead even at low speed.
        float activateDistance = 5f > maxLockaheadDistance ? 5f : maxLockaheadDistance;
        do
        {
            // After the first pass, reservation stops once more than activateDistance is reserved
            // across more than one point; on the first pass it continues while the current point
            // is unreserved.
            if ((segDistance > activateDistance && NavigateToWaypoints.reservedPoints.Count > 1 || !isFirstIteration) && (!canAccelerate_2 || currenPoint.reservationID != 0))
            {
                break;
            }
            canAccelerate_2 = false;
            if (NavigateToWaypoints.overTaking)
            {
                if ((Time.time - changeLaneTime) > 1f)
                {
                    changeLaneTime = Time.time;
                    NavigateToWaypoints.over_Taking(false);
                }
            }
            if (NavigateToWaypoints.nextTrackPath.Count == 0)
            {
                // Without a planned track it reads lastWaypoints; an out-of-range index returns no
                // brake and skips AdjustLightSpeed.
                if (previousWaypointCurve < 0 || previousWaypointCurve >= NavigateToWaypoints.lastWaypoints.Length)
                {
                    return 0f;
                }
                currenPoint = NavigateToWaypoints.lastWaypoints[previousWaypointCurve];
            }
            else if (!FilterNavigationPath())
            {
                // A failed path lookup returns the brake so far without AdjustLightSpeed.
                return frontalObstacleDetected;
            }
            ApplyWayPointReservation();
            if (currentLaneMaxSpeed == 0)
            {
                frontalObstacleDetected++;
            }
            // Over the lane limit, 0.2 brake per unit of excess is added (limit 50, speed 55 gives
            // +1); while overtaking, this starts only at 1.2 times the limit.
            if (carSpeed >= (NavigateToWaypoints.overTaking ? currentLaneMaxSpeed * 1.2f : currentLaneMaxSpeed))
            {
                frontalObstacleDetected += (carSpeed - currentLaneMaxSpeed) * 0.2f;
            }

        } while (reserveNextWaypoint(ref isFirstIteration));
        AdjustLightSpeed();
        return frontalObstacleDetected;
    }

    /// <summary>
    /// Refreshes each stored point's squared distance; one within full-stop range adds (speed -
    /// limit) / 5 of brake, e.g. 2 at speed 50 against a limit of 40, and entries not reserved by
    /// this car are removed.
    /// </summary>
    private void UpdateBrakeSpeed()
    {
        if (brakeSpeeds.Count > 0)
        {
            for (int i = 0; i < brakeSpeeds.Count; i++)
            {
                TSBrakeSpeeds supportBrakePoint = new TSBrakeSpeeds() { point = brakeSpeeds[i].point };
                supportBrakePoint.distance = (myTF.position - supportBrakePoint.point.point).sqrMagnitude;
                brakeSpeeds[i] = supportBrakePoint;
                TSBrakeSpeeds actuallyBrakePoint = brakeSpeeds[i];
                if (actuallyBrakePoint.distance < potentialMaxSpeedDistance)
                {
                    if (carSpeed > brakeSpeeds[i].point.maxSpeedLimit)
                    {
                        frontalObstacleDetected += (carSpeed - brakeSpeeds[i].point.maxSpeedLimit) / 5f;
                    }
                }
                if (brakeSpeeds[i].point.reservationID != NavigateToWaypoints.myID)
                {
                    brakeSpeeds.Remove(brakeSpeeds[i]);
                }
            }
        }
    }

    /// <summary>
    /// Sets currenPoint from nextTrackPath[nextPathIndex] at index previousWaypointCurve, moving on
    /// to the next entry when the index runs off the end. Leaving a lane enters a connector and
    /// clears lastLane; leaving a connector enters a lane and releases the oldest reserved
    /// connector. It returns false on any bad index or the end of the track.
    /// </summary>
    private bool FilterNavigationPath()
    {
        if (nextPathIndex < 0 || nextPathIndex >= NavigateToWaypoints.nextTrackPath.Count)
        {
            return false;
        }
        TSNavigation.TSNextLaneSelection nextLaneSelection = NavigateToWaypoints.nextTrackPath[nextPathIndex];
        TSLaneInfo[] lanes = NavigateToWaypoints.lanes;
        if (nextLaneSelection.nextLane < 0 || nextLaneSelection.nextLane >= lanes.Length)
        {
            return false;
        }

        if (!nextLaneSelection.isConnector)
        {
            bool incrementIndex = false;
            if (previousWaypointCurve >= lanes[nextLaneSelection.nextLane].points.Length)
            {
                if (nextPathIndex + 1 >= NavigateToWaypoints.nextTrackPath.Count)
                {
                    return false;
                }
                incrementIndex = true;
                previousWaypointCurve = 0;
                nextPathIndex++;
            }
            if (incrementIndex)
            {
                lane = nextLaneSelection.nextLane;
                if (lane < 0 || lane >= lanes.Length)
                {
                    return false;
                }
                if (nextLaneSelection.nextConnector < 0 || nextLaneSelection.nextConnector >= lanes[lane].connectors.Length)
                {
                    return false;
                }
                // The connector comes from the entry read before nextPathIndex was advanced, at
                // that entry's nextConnector index.
                currentConnector = lanes[lane].connectors[nextLaneSelection.nextConnector];
                if (previousWaypointCurve < 0 || previousWaypointCurve >= currentConnector.points.Length)
                {
                    return false;
                }
                currenPoint = currentConnector.points[previousWaypointCurve];
                lastLane = false;
                nextConnectorInstance = null;
            }
            else
            {
                lane = nextLaneSelection.nextLane;
                if (lane < 0 || lane >= lanes.Length)
                {
                    return false;
                }
                if (previousWaypointCurve < 0 || previousWaypointCurve >= lanes[lane].points.Length)
                {
                    return false;
                }
                currenPoint = lanes[lane].points[previousWaypointCurve];
                currentConnector = null;
                if (nextPathIndex + 1 < NavigateToWaypoints.nextTrackPath.Count)
                {
                    try
                    {
                        // Looks up the connector after the next track entry in advance; any
                        // failure ends the lookup for this frame.
                        nextConnectorInstance = lanes[NavigateToWaypoints.nextTrackPath[nextPathIndex + 1].nextLane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex + 1].nextConnector];
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }
        else
        {
            bool incrementIndex = false;
            if (nextLaneSelection.nextLane < 0 || nextLaneSelection.nextLane >= lanes.Length)
            {
                return false;
            }
            if (nextLaneSelection.nextConnector < 0 || nextLaneSelection.nextConnector >= lanes[nextLaneSelection.nextLane].connectors.Length)
            {
                return false;
            }
            if (previousWaypointCurve >= lanes[nextLaneSelection.nextLane].connectors[nextLaneSelection.nextConnector].points.Length)
            {
                if (nextPathIndex + 1 >= NavigateToWaypoints.nextTrackPath.Count)
                {
                    return false;
                }
                incrementIndex = true;
                previousWaypointCurve = 0;
                nextPathIndex++;
            }
            if (incrementIndex)
            {
                lane = NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane;
                if (lane < 0 || lane >= lanes.Length)
                {
                    return false;
                }
                if (previousWaypointCurve < 0 || previousWaypointCurve >= lanes[lane].points.Length)
                {
                    return false;
                }
                currenPoint = lanes[lane].points[previousWaypointCurve];
                currentConnector = null;
                if (NavigateToWaypoints.reservedConnectors.Count != 0)
                {
                    // The connector just left is the oldest in the queue, so it is released from
                    // the front.
                    NavigateToWaypoints.ReleaseTraficLane(NavigateToWaypoints.reservedConnectors.Peek());
                    NavigateToWaypoints.reservedConnectors.Dequeue();
                    if (nextPathIndex + 1 < NavigateToWaypoints.nextTrackPath.Count)
                    {
                        try
                        {
                            nextConnectorInstance = lanes[NavigateToWaypoints.nextTrackPath[nextPathIndex + 1].nextLane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex + 1].nextConnector];
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                lane = nextLaneSelection.nextLane;
                try
                {
                    currenPoint = lanes[lane].connectors[nextLaneSelection.nextConnector].points[previousWaypointCurve];
                    currentConnector = lanes[lane].connectors[nextLaneSelection.nextConnector];
                    nextConnectorInstance = null;
                }
                catch
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Braking distance is (v² - u²) / (2a) with a = 0.4g: speed 20 and a stopped obstacle give 400
    /// / 7.848 ≈ 51 plus lengthMargin 5 = 56, and the full-stop value also adds half the car depth.
    /// </summary>
    private void CalculateBrakingDistance()
    {
        maxLockaheadDistance = (squareOfVehicleSpeed - squareOfObstacleSpeed) / (2 * c_activacionPareada);
        maxLockaheadDistanceFullStop = squareOfVehicleSpeed / (2 * c_activacionPareada);
        if (maxLockaheadDistance < 0)
        {
            maxLockaheadDistance = 0;
        }
        if (maxLockaheadDistanceFullStop < 0)
        {
            maxLockaheadDistanceFullStop = 0;
        }
        maxLockaheadDistance += lengthMargin;
        maxLockaheadDistanceFullStop += carDepthHalf + lengthMargin;
    }

    /// <summary>
    /// Uses the lane of the planned track entry when one exists, otherwise the lane the navigation
    /// reports as current.
    /// </summary>
    private void TookNewestVehicleSpeedLimit()
    {
        if (NavigateToWaypoints.nextTrackPath.Count > 0 && nextPathIndex != -1)
        {
            currentLaneMaxSpeed = NavigateToWaypoints.lanes[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane].maxSpeed;
        }
        else
        {
            currentLaneMaxSpeed = NavigateToWaypoints.lanes[NavigateToWaypoints.currentLane].maxSpeed;
        }
    }

    /// <summary>
    /// Finds the nearest tracked Player or Wreck by squared distance, dropping destroyed or
    /// inactive entries. It then box-casts the sensor forward on that object's layer; a hit on that
    /// object returns the hit distance and starts the 5-second overtake timer. Anything else
    /// returns float.MaxValue, or 2 while the timer runs with the player within 10.
    /// </summary>
    private float CalculateIncomingFrontalObstacleProximity()
    {
        RaycastHit hitInfo;
        Transform t;
        GameObject go;
        float nearestPlayerDist = float.MaxValue;
        int nearestPlayerIndex = -1;
        for (int i = nearestPlayerTransformList.Count - 1; i >= 0; i--)
        {
            t = nearestPlayerTransformList[i];
            if (t == null)
            {
                nearestPlayerTransformList.RemoveAt(i);
                nearestPlayerIndex--;
                continue;
            }

            go = t.gameObject;
            if (go == null || !go.activeSelf)
            {
                nearestPlayerTransformList.RemoveAt(i);
                nearestPlayerIndex--;
                continue;
            }

            Vector3 d = me_TF.position - t.position;
            float lengthSqrt = d.sqrMagnitude;
            if (lengthSqrt < nearestPlayerDist)
            {
                nearestPlayerDist = lengthSqrt;
                nearestPlayerIndex = i;
            }
        }
        if (nearestPlayerIndex >= nearestPlayerTransformList.Count)
        {
            EditorDebugError.ErrorMore(GetType(), "GetNearestPlayerDistance num >= count", true);
            nearestPlayerIndex = -1;
        }

        if (Player.Info.TF == null || playerSensor == null || me_TF == null || myTF == null)
        {
            EditorDebugError.ErrorMore(GetType(), "GetNearestPlayerDistance WHERE IS NULL", true);
            return nearestPlayerDist;
        }

        if (nearestPlayerIndex < 0)
        {
            if (overTakingTime_ > 0 && Vector3.SqrMagnitude(Player.Info.TF.position - myTF.position) <= 100f)
            {
                nearestPlayerDist = 2f;
            }
            else
            {
                nearestPlayerDist = float.MaxValue;
            }
        }
        else if (!Physics.BoxCast(playerSensor.transform.position, playerSensor.bounds.extents, me_TF.forward, out hitInfo, playerSensor.transform.rotation, _maxSpeedOnCurve, 1 << (nearestPlayerTransformList[nearestPlayerIndex].gameObject.layer & 31)))
        {
            nearestPlayerDist = float.MaxValue;
        }
        else
        {
            if (hitInfo.transform == null)
            {
                EditorDebugError.ErrorMore(GetType(), "GetNearestPlayerDistance raycastHit.transform IS NULL", true);
                return nearestPlayerDist;
            }
            if (hitInfo.transform == nearestPlayerTransformList[nearestPlayerIndex])
            {
                nearestPlayerDist = hitInfo.distance;
                overTakingTime_ = 5f;
            }
            else
            {
                nearestPlayerDist = float.MaxValue;
            }
        }
        return nearestPlayerDist;
    }

    /// <summary>
    /// Tracks a Player or Wreck inside the trigger once it is closer than max(6, full-stop
    /// distance), compared squared against 36 or the squared full-stop distance.
    /// </summary>
    private void OnTriggerStay(Collider colInfo)
    {
        if (colInfo.CompareTag("Player") || colInfo.CompareTag("Wreck"))
        {
            Vector3 dif = myTF.position;
            Vector3 dif2 = colInfo.transform.position;
            dif.x -= dif2.x;
            dif.y -= dif2.y;
            dif.z -= dif2.z;
            float dist = dif.x * dif.x + dif.y * dif.y + dif.z * dif.z;
            if (dist < Mathf.Max(36, maxLockaheadDistanceFullStop * maxLockaheadDistanceFullStop))
            {
                if (!nearestPlayerTransformList.Contains(colInfo.transform))
                {
                    nearestPlayerTransformList.Add(colInfo.transform);
                    sensorSurrondedByWaypoint = true;

                }
            }
        }
    }

    /// <summary>
    /// The 5-second timer keeps the car cautious for a while after the object leaves the sensor.
    /// </summary>
    private void OnTriggerExit(Collider colInfo)
    {
        if (colInfo.CompareTag("Player") || colInfo.CompareTag("Wreck"))
        {
            int index = nearestPlayerTransformList.IndexOf(colInfo.transform);
            if (index != -1)
            {
                nearestPlayerTransformList.RemoveAt(index);
            }
            sensorSurrondedByWaypoint = nearestPlayerTransformList.Count > 0;
            overTakingTime_ = 5f;
        }
    }

    /// <summary>
    /// Positive when the point is to the car's right, negative to its left: in Unity,
    /// Cross(forward, right) points along up. The size grows with distance and angle, and only the
    /// sign is used.
    /// </summary>
    private float DotProductAngle(Transform face, Vector3 posOtherAgent)
    {
        Vector3 lateralMagnitude = posOtherAgent - face.position;
        return AngleDir(face.forward, lateralMagnitude, face.up);
    }

    private float AngleDir(Vector3 fwd, Vector3 lateralMagnitude, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(fwd, lateralMagnitude);
        return Vector3.Dot(perp, up);
    }

    public AIMode Mode
    {
        get
        {
            return behaviorSelector;
        }
        set
        {
            SetUpMode(value);
        }
    }

    /// <summary>
    /// Traffic clears the target; Chaser hands steering back to the controller and sets up the
    /// navigator; PoliceBlock locks the front-left wheel at 40° toward the target's side;
    /// FollowPath sets up the navigator and advances _WhatPath by one, so straight after
    /// SetTarget(WayPointsPathData) it aims at Path[1].
    /// </summary>
    private void SetUpMode(AIMode newMode)
    {
        behaviorSelector = newMode;
        switch (newMode)
        {
            case TSTrafficAI.AIMode.Traffic:
                movementTarget = null;
                break;
            case TSTrafficAI.AIMode.Chaser:
                if (gta != null)
                {
                    gta.DontTouchCurSteerAngle = false;
                }
                SetUpGhost();
                break;
            case TSTrafficAI.AIMode.PoliceBlock:
                if (movementTarget != null)
                {
                    if (DotProductAngle(transform, movementTarget.position) > 0f)
                    {
                        gta.p_FrontLeft.WC.steerAngle = 40f;
                        gta.DontTouchCurSteerAngle = true;
                    }
                    else
                    {
                        gta.p_FrontLeft.WC.steerAngle = -40f;
                        gta.DontTouchCurSteerAngle = true;
                    }
                }
                break;
            case TSTrafficAI.AIMode.FollowPath:
                SetUpGhost();
                FollowPath();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A new driver takes over: the car goes back to driving in traffic.
    /// </summary>
    public void ResetDriver()
    {
        // Goes through Mode, so SetUpMode also clears movementTarget.
        Mode = AIMode.Traffic;
    }

    /// <summary>
    /// Speed for the path the car follows, as a path point's MaxSpeed sets it: a negative speed
    /// means no limit.
    /// </summary>
    public void SetPathTargetSpeed(int speed)
    {
        // Zero is a real limit: it gives maximumSpeed 0, which ApplyTorque turns into no gas.
        limitSpeed = speed >= 0;
        isSpeedLimited = limitSpeed;
        maximumSpeed = limitSpeed ? speed : 250f;
        speedLimit = maximumSpeed;
    }

    /// <summary>
    /// The car makes for destination and stops there instead of driving its route round again.
    /// </summary>
    public void SetStopByDistanceToDest(Transform destination)
    {
        // cyclicRoute only matters when FollowPath runs past the end of its path.
        SetTarget(destination);
        cyclicRoute = false;
    }

    public void DisableAI()
    {
        // Zero inputs are sent once before the component is disabled, since Update stops running
        // after that.
        CarIOData.gasInput = 0f;
        CarIOData.brakeInput = 0f;
        CarIOData.steerInput = 0f;
        ground.linkToController.SetInput(CarIOData);
        enabled = false;
    }
}
