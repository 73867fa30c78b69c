// The traffic's part of the city: the lane network in its plainest form (TSMainManager), a
// junction with two crossing connectors and a traffic light for each way, the light controller,
// the spawner that takes the traffic's vehicles (VehiclesMiscStaticData.GetDefaultPopulation,
// whose game prefabs are built here) round the hero, and the renderers hidden far from the hero
// (DisableRenderOnDistance). Blank art.
// Lane 0 runs east along z = 0 up to the junction at the origin, its connector leads over it into
// lane 1; lane 2 runs north along x = 0, its connector leads into lane 3; the two connectors cross.
using OptimizeOnDistance;
using TrafficLightSpace;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Points of a lane every TrafficStep metres; the junction spans -10..10 on each axis.</summary>
    public const float TrafficStep = 5f;

    static partial void CityTraffic()
    {
        GameObject network = new GameObject("TSMainManager");
        TSMainManager manager = network.AddComponent<TSMainManager>();
        manager.lanes = new TSLaneInfo[]
        {
            TrafficLane(new Vector3(-120, 0, 0), new Vector3(-10, 0, 0)),
            TrafficLane(new Vector3(10, 0, 0), new Vector3(120, 0, 0)),
            TrafficLane(new Vector3(0, 0, -120), new Vector3(0, 0, -10)),
            TrafficLane(new Vector3(0, 0, 10), new Vector3(0, 0, 120)),
        };
        manager.lanes[0].connectors = new[] { TrafficConnector(manager.lanes[0], 1, 2) };
        manager.lanes[2].connectors = new[] { TrafficConnector(manager.lanes[2], 3, 0) };

        new GameObject("TSTrafficLightController").AddComponent<TSTrafficLightController>();
        // East-west goes first: green while north-south stands at red, then the other way round.
        TrafficLight(manager, "TrafficLightEast", 0, new Vector3(-12, 3, -4), TrafficLightType.Green, TrafficLightType.Yellow, TrafficLightType.Red);
        TrafficLight(manager, "TrafficLightNorth", 2, new Vector3(4, 3, -12), TrafficLightType.Red, TrafficLightType.Green, TrafficLightType.Yellow);
        new GameObject("DisableRenderOnDistance").AddComponent<DisableRenderOnDistance>();

        TrafficVehicles();
        GameObject spawner = new GameObject("TSTrafficSpawner");
        spawner.AddComponent<TSTrafficSpawner>().manager = manager;
    }

    /// <summary>
    /// The game prefabs of the vehicles that go in traffic (flag 1 in Vehicles/*/TrafficInfo):
    /// Vehicles/Cars/Game/&lt;name&gt; and Vehicles/Bikes/Game/&lt;name&gt; as TrafficVehicle builds them.
    /// The names come from fresh copies of the game's data: the shared one loads its cached
    /// models when first used, which must come after the shop registers them.
    /// </summary>
    static void TrafficVehicles()
    {
        VehiclesMiscStaticData.Prefabs();
        CarStaticData cars = new CarStaticData();
        MotoStaticData bikes = new MotoStaticData();
        Resources.RegisterPrefab("Vehicles/Cars/VisualEffects/WheelSlipAsphalt", () => new GameObject("WheelSlipAsphalt", typeof(ParticleSystem)));
        foreach (VehiclesMiscStaticData.MiscInformationVehicle car in VehiclesMiscStaticData.GetIdentifiersCategory((int)CategoryVehicle.CAR))
            if (car.UsedInDefaultTraffic)
            {
                CarsKinds kind = (CarsKinds)car.ID;
                Resources.RegisterPrefab("Vehicles/Cars/Game/" + cars.GetInfo(car.ID).Name, () => TrafficVehicle(kind, null));
            }
        foreach (VehiclesMiscStaticData.MiscInformationVehicle bike in VehiclesMiscStaticData.GetIdentifiersCategory((int)CategoryVehicle.MOTORCYCLE))
            if (bike.UsedInDefaultTraffic)
            {
                MotoKinds kind = (MotoKinds)bike.ID;
                Resources.RegisterPrefab("Vehicles/Bikes/Game/" + bikes.GetInfo(bike.ID).Name, () => TrafficVehicle(0, kind));
            }
    }

    /// <summary>
    /// A vehicle of the traffic (the police's car too): its body's collider (its size is the
    /// vehicle's size), the model's renderer, the car with a door a seat and four wheels or the
    /// motorbike with its seats and handles, its life, and the traffic AI with its navigation.
    /// </summary>
    static GameObject TrafficVehicle(CarsKinds car, MotoKinds? bike)
    {
        GameObject go = new GameObject(bike == null ? car.ToString() : bike.ToString(), typeof(Rigidbody));
        go.layer = 28; // the vehicles' layer the game itself sets (VehicleUserMover, TSTrafficAI), in ExplosionDamage.DamageMask
        go.AddComponent<BoxCollider>().size = bike == null ? new Vector3(2f, 1.5f, 4.5f) : new Vector3(0.8f, 1.4f, 2.2f);
        MeshRenderer model = new GameObject("Model", typeof(MeshFilter)).AddComponent<MeshRenderer>();
        model.sharedMaterial = new Material(Shader.Find("Vehicle"));
        model.transform.SetParent(go.transform, false);
        Transform doors = new GameObject("Doors").transform;
        doors.SetParent(go.transform, false);
        if (bike == null)
        {
            go.AddComponent<CarInfo>().Kind = car;
            CarDetails details = go.AddComponent<CarDetails>();
            details.ModelRenderer = model;
            details.RootDoors = doors;
            details.Doors = new Transform[details.Seats];
            for (int i = 0; i < details.Seats; i++)
                details.Doors[i] = TrafficPoint(doors, "Door" + i, i % 2 == 0 ? -1.1f : 1.1f, i < 2 ? 0.5f : -0.7f);
            GtaStyleCarController gta = go.AddComponent<GtaStyleCarController>();
            gta.gearSpeed = new[] { 20f, 40f, 60f, 90f, 120f, 160f };
            gta.engineTorqueCurve = new AnimationCurve[gta.totalGears];
            for (int i = 0; i < gta.totalGears; i++)
                gta.engineTorqueCurve[i] = AnimationCurve.Linear(0f, 1f, gta.gearSpeed[i], 0.5f);
            foreach (string wheel in new[] { "FrontLeft", "FrontRight", "RearLeft", "RearRight" })
            {
                WheelCollider wc = new GameObject(wheel).AddComponent<WheelCollider>();
                wc.transform.SetParent(go.transform, false);
                wc.transform.localPosition = new Vector3(wheel.EndsWith("Left") ? -0.8f : 0.8f, 0.3f, wheel.StartsWith("Front") ? 1.4f : -1.4f);
                ShopSet(gta, wheel, new GtaStyleCarController.MyWheel { WC = wc, WCTransform = wc.transform, VisualModelTransform = wc.transform, Radius = 0.3f, motorWheel = wheel.StartsWith("Rear") });
            }
        }
        else
        {
            go.AddComponent<MotoInfo>().Kind = bike.Value;
            MotoDetails details = go.AddComponent<MotoDetails>();
            details.ModelRenderer = model;
            details.RootDoors = doors;
            details.Doors = new[] { TrafficPoint(doors, "Door0", -0.8f, 0f), TrafficPoint(doors, "Door1", 0.8f, 0f) };
            details.SeatF = TrafficPoint(go.transform, "SeatF", 0f, 0f);
            details.SeatR = TrafficPoint(go.transform, "SeatR", 0f, -0.6f);
            details.SteerL = TrafficPoint(go.transform, "SteerL", -0.3f, 0.6f);
            details.SteerR = TrafficPoint(go.transform, "SteerR", 0.3f, 0.6f);
            details.IKPointRearL = TrafficPoint(go.transform, "IKPointRearL", -0.3f, -0.6f);
            details.IKPointRearR = TrafficPoint(go.transform, "IKPointRearR", 0.3f, -0.6f);
            go.AddComponent<RMCRealisticMotorcycleController>();
        }
        go.AddComponent<CarLife>();
        go.AddComponent<TSNavigation>();
        go.AddComponent<TSTrafficAI>();
        return go;
    }

    /// <summary>A straight lane from start to end, its points TrafficStep apart.</summary>
    static TSLaneInfo TrafficLane(Vector3 start, Vector3 end)
    {
        TSLaneInfo lane = new TSLaneInfo { maxSpeed = 50f, trafficDensity = 0.5f };
        lane.points = TrafficPoints(start, end);
        foreach (TSPoints point in lane.points)
            lane.totalDistance += point.distanceToNextPoint;
        return lane;
    }

    static TSPoints[] TrafficPoints(Vector3 start, Vector3 end)
    {
        int count = Mathf.RoundToInt(Vector3.Distance(start, end) / TrafficStep) + 1;
        TSPoints[] points = new TSPoints[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = new TSPoints { point = Vector3.Lerp(start, end, i / (count - 1f)) };
            if (i > 0)
                points[i - 1].distanceToNextPoint = Vector3.Distance(points[i - 1].point, points[i].point);
        }
        return points;
    }

    /// <summary>The way over the junction from the end of lane into nextLane, crossing crossingLane's connector.</summary>
    static TSLaneConnector TrafficConnector(TSLaneInfo lane, int nextLane, int crossingLane)
    {
        Vector3 from = lane.points[lane.points.Length - 1].point;
        Vector3 direction = (from - lane.points[0].point).normalized;
        return new TSLaneConnector
        {
            points = TrafficPoints(from, from + direction * 20f),
            nextLane = nextLane,
            crossingLanes = new[] { crossingLane },
            crossingConnectors = new[] { 0 }
        };
    }

    /// <summary>A light that holds the first point of lane's connector: 10 s green, 3 s yellow, 13 s red, from first.</summary>
    static void TrafficLight(TSMainManager manager, string name, int lane, Vector3 position, params TrafficLightType[] phases)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("TrafficLight"));
        go.AddComponent<RenderOnDistance>();
        TSTrafficLight light = go.AddComponent<TSTrafficLight>();
        light.manager = manager;
        foreach (TrafficLightType type in phases)
            light.lights.Add(new TSLight { lightType = type, lightTime = type == TrafficLightType.Green ? 10f : type == TrafficLightType.Yellow ? 3f : 13f });
        light.pointsNormalLight.Add(new TSPointReference { lane = lane, connector = 0, isConnector = 0, point = 0 });
    }

    /// <summary>A point of a vehicle (door, seat, handle) x to the right and z ahead of its centre, 0.8 m up.</summary>
    static Transform TrafficPoint(Transform parent, string name, float x, float z)
    {
        Transform point = new GameObject(name).transform;
        point.SetParent(parent, false);
        point.localPosition = new Vector3(x, 0.8f, z);
        return point;
    }
}
