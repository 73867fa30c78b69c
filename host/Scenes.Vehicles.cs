// The vehicles' part of the city: the controllers the scripts reach as X.I (the wrecks left by
// destroyed vehicles, the races on two tracks, for cars and bikes, the mediator that hands the
// vehicle buttons to the driven car, the bike riders' clips), the spawner of parked vehicles (one
// spawn point that always fills), a pay-and-spray zone, and the car and bike prefabs the static
// data loads by path ("Vehicles/Cars/Game/" + the car's name, "Vehicles/Bikes/Game/"...) with their
// wrecks and effects, as the vehicle scripts read them. No level geometry; blank art. The garage is
// the house's (Scenes.Shop.cs).
using UnityEngine;

public static partial class Scenes
{
    static partial void CityVehicles()
    {
        CarPrefabs();
        BikePrefabs();
        foreach (string effect in new[] { "WheelSlipAsphalt", "CarEngineFire", "CarEngineSmoke" })
            Resources.RegisterPrefab("Vehicles/Cars/VisualEffects/" + effect, () => new GameObject(effect, typeof(ParticleSystem)));
        new GameObject("WreckedVehiclesController").AddComponent<WreckedVehiclesController>();
        RaceController race = new GameObject("RaceController").AddComponent<RaceController>();
        race.Tracks = new[]
        {
            RaceTrack("CarTrack", Resources.Load<GameObject>("Vehicles/Cars/Game/Discharge")),
            RaceTrack("BikeTrack", Resources.Load<GameObject>("Vehicles/Bikes/Game/Jumper"))
        };
        race.CheckPointPrefab = EngineLoop.Prefab(() => new GameObject("CheckPoint", typeof(ParticleSystem))).GetComponent<ParticleSystem>();
        new GameObject("VehicleControlMediator").AddComponent<VehicleControlMediator>();
        MotoRiderClips();

        VehicleSpawnersController spawner = new GameObject("VehicleSpawnersController").AddComponent<VehicleSpawnersController>();
        VehicleChild(spawner.gameObject, "SpawnPoint", new Vector3(10, 0, 10));
        ShopSet(spawner, "spawnChancePercent", 100);
        ShopSet(spawner, "carPrefabs", new[] { Resources.Load<GameObject>("Vehicles/Cars/Game/Motor X").GetComponent<CarInfo>() });
        ShopSet(spawner, "motoPrefabs", new[] { Resources.Load<GameObject>("Vehicles/Bikes/Game/Jumper").GetComponent<MotoInfo>() });

        GameObject spray = new GameObject("PayAndSpray");
        spray.transform.position = new Vector3(30, 0, 30);
        spray.AddComponent<BoxCollider>().size = new Vector3(8, 4, 8);
        spray.AddComponent<TriggerZone>();
        spray.AddComponent<PayAndSpray>();
    }

    /// <summary>
    /// "MotoAnimationClips": the riders' clips of each kind of bike (CategoryMoto 1 to 3, in that
    /// order), six a kind (blank clips, each put in place of the clip its Awake names).
    /// </summary>
    static void MotoRiderClips()
    {
        GameObject go = new GameObject("MotoAnimationClips");
        go.SetActive(false);
        MotoAnimationClips clips = go.AddComponent<MotoAnimationClips>();
        clips.AnimationArrays = new MotoAnimationClips.AnimationArray[3];
        for (int i = 0; i < clips.AnimationArrays.Length; i++)
        {
            clips.AnimationArrays[i].Name = ((CategoryMoto)(i + 1)).ToString();
            clips.AnimationArrays[i].AnimationClips = new AnimationInfo[6];
            for (int j = 0; j < 6; j++)
                clips.AnimationArrays[i].AnimationClips[j].Clip = new AnimationClip();
        }
        go.SetActive(true);
    }

    /// <summary>The lap of RaceSteps checkpoints 40 apart along +z from z 100; the start grid at z 60 (the player's place, one rival's).</summary>
    public const int RaceSteps = 3;

    static GameObject RaceTrack(string name, GameObject rival)
    {
        return EngineLoop.Prefab(() =>
        {
            GameObject track = new GameObject(name);
            WayPointsPathInfo info = VehicleChild(track, "Path", Vector3.zero).gameObject.AddComponent<WayPointsPathInfo>();
            WayPointsData[] points = new WayPointsData[RaceSteps];
            for (int i = 0; i < points.Length; i++)
                points[i] = new WayPointsData { Position = new Vector3(0, 0, 100 + 40 * i), CenterCheckPoint = new Vector3(0, 0, 100 + 40 * i), RadiusCheckPoint = 8, MaxSpeed = 100 };
            info.DataPath = new WayPointsPathData { Path = points, Count = points.Length };
            info.StartPositions = new StartPositionsInfo
            {
                Grid = new StartPositionsInfo.StartGrid { Positions = new[] { new WayPointsData { Position = new Vector3(0, 0, 60) }, new WayPointsData { Position = new Vector3(4, 0, 60) } } },
                RivalPrefabs = new[] { rival }
            };
            return track;
        });
    }

    static Transform VehicleChild(GameObject parent, string name, Vector3 local)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent.transform, false);
        t.localPosition = local;
        return t;
    }

    /// <summary>Registers the game and wreck prefabs of each car the car data names.</summary>
    public static void CarPrefabs()
    {
        // A catalogue of its own: the shared one loads the shop's cached prefabs when first used.
        CarStaticData cars = new CarStaticData();
        foreach (CarsKinds kind in System.Enum.GetValues(typeof(CarsKinds)))
        {
            CarStatsInfo info = cars.GetInfo((int)kind);
            if (info == null) continue;
            CarsKinds k = kind;
            Resources.RegisterPrefab("Vehicles/Cars/Game/" + info.Name, () => Car(k));
            Resources.RegisterPrefab("Vehicles/Cars/Wrecked/W_" + info.Name, () => Wreck("W_" + info.Name));
        }
    }

    /// <summary>Registers the game and wreck prefabs of each motorbike the bike data names.</summary>
    public static void BikePrefabs()
    {
        MotoStaticData bikes = new MotoStaticData();
        foreach (MotoKinds kind in System.Enum.GetValues(typeof(MotoKinds)))
        {
            MotoStatsInfo info = bikes.GetInfo((int)kind);
            MotoKinds k = kind;
            Resources.RegisterPrefab("Vehicles/Bikes/Game/" + info.Name, () => Bike(k));
            Resources.RegisterPrefab("Vehicles/Bikes/Wrecked/W_" + info.Name, () => Wreck("W_" + info.Name));
        }
    }

    /// <summary>A motorbike: body collider, model, the riders' doors, seats and grips, and the bike's scripts.</summary>
    public static GameObject Bike(MotoKinds kind)
    {
        GameObject bike = new GameObject(kind.ToString());
        bike.layer = 28; // the vehicles' layer the game itself sets (VehicleUserMover, TSTrafficAI), in ExplosionDamage.DamageMask
        bike.AddComponent<Rigidbody>().mass = 250;
        bike.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.2f, 2.2f);
        Transform model = VehicleChild(bike, "Model", Vector3.zero);
        model.gameObject.AddComponent<MeshFilter>();
        MotoInfo info = bike.AddComponent<MotoInfo>();
        info.Kind = kind;
        info.VehicleType = CategoryVehicle.MOTORCYCLE;
        bike.AddComponent<CarLife>();
        MotoDetails details = bike.AddComponent<MotoDetails>();
        details.ModelRenderer = model.gameObject.AddComponent<MeshRenderer>();
        details.ModelRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        details.Seats = 2;
        details.SeatF = VehicleChild(bike, "SeatF", new Vector3(0, 0.8f, 0));
        details.SeatR = VehicleChild(bike, "SeatR", new Vector3(0, 0.85f, -0.5f));
        details.SteerL = VehicleChild(bike, "SteerL", new Vector3(-0.35f, 1.1f, 0.6f));
        details.SteerR = VehicleChild(bike, "SteerR", new Vector3(0.35f, 1.1f, 0.6f));
        details.IKPointRearL = VehicleChild(bike, "RearL", new Vector3(-0.2f, 0.9f, -0.8f));
        details.IKPointRearR = VehicleChild(bike, "RearR", new Vector3(0.2f, 0.9f, -0.8f));
        details.Doors = new[] { VehicleChild(bike, "Door0", new Vector3(-0.8f, 0, 0)), VehicleChild(bike, "Door1", new Vector3(0.8f, 0, -0.4f)) };
        bike.AddComponent<TSNavigation>();
        bike.AddComponent<TSTrafficAI>().carDepth = bike.GetComponent<BoxCollider>().size.z;
        bike.AddComponent<RMCRealisticMotorcycleController>();
        bike.AddComponent<VehicleEffectReceiver>();
        return bike;
    }

    /// <summary>A wreck: a body that keeps the car's speed, and its model.</summary>
    static GameObject Wreck(string name)
    {
        GameObject wreck = new GameObject(name);
        wreck.AddComponent<Rigidbody>();
        wreck.AddComponent<BoxCollider>().size = new Vector3(2, 1.2f, 4.5f);
        VehicleChild(wreck, "Model", Vector3.zero).gameObject.AddComponent<MeshFilter>();
        return wreck;
    }

    /// <summary>A car: body collider, model, four wheels (the rear ones driven), engine point, and the car's scripts.</summary>
    public static GameObject Car(CarsKinds kind)
    {
        GameObject car = new GameObject(kind.ToString());
        car.layer = 28; // the vehicles' layer the game itself sets (VehicleUserMover, TSTrafficAI), in ExplosionDamage.DamageMask
        car.AddComponent<Rigidbody>().mass = 1500;
        car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
        Transform model = VehicleChild(car, "Model", Vector3.zero);
        model.gameObject.AddComponent<MeshFilter>();
        MeshRenderer renderer = model.gameObject.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        CarInfo info = car.AddComponent<CarInfo>();
        info.Kind = kind;
        CarLife life = car.AddComponent<CarLife>();
        ShopSet(life, "VisualEngineEffect", VehicleChild(car, "Engine", new Vector3(0, 0.8f, 1.8f)));
        CarDetails details = car.AddComponent<CarDetails>();
        details.ModelRenderer = renderer;
        details.Doors = new Transform[details.Seats];
        for (int i = 0; i < details.Seats; i++)
            details.Doors[i] = VehicleChild(car, "Door" + i, new Vector3(i % 2 == 0 ? -1.2f : 1.2f, 0, i < 2 ? 0.5f : -0.7f));
        car.AddComponent<TSNavigation>();
        car.AddComponent<TSTrafficAI>().carDepth = car.GetComponent<BoxCollider>().size.z;
        GtaStyleCarController controller = car.AddComponent<GtaStyleCarController>();
        controller.gearSpeed = new float[] { 40, 70, 100, 130, 150, 170 };
        controller.engineTorqueCurve = new AnimationCurve[controller.gearSpeed.Length];
        for (int i = 0; i < controller.gearSpeed.Length; i++)
            controller.engineTorqueCurve[i] = AnimationCurve.Linear(0, 1, controller.gearSpeed[i], 0.5f);
        string[] wheels = { "FrontLeft", "FrontRight", "RearLeft", "RearRight" };
        for (int i = 0; i < wheels.Length; i++)
        {
            Transform wheel = VehicleChild(car, wheels[i], new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.35f, i < 2 ? 1.4f : -1.4f));
            GtaStyleCarController.MyWheel my = (GtaStyleCarController.MyWheel)typeof(GtaStyleCarController).GetField(wheels[i],
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(controller);
            my.WC = wheel.gameObject.AddComponent<WheelCollider>();
            my.WC.radius = my.Radius = 0.35f;
            my.WCTransform = wheel;
            my.VisualModelTransform = VehicleChild(wheel.gameObject, "Model", Vector3.zero);
            my.motorWheel = i >= 2;
        }
        car.AddComponent<VehicleEffectReceiver>();
        car.AddComponent<CarFliper>();
        if (kind == CarsKinds.Tank) TankTurret(car);
        return car;
    }

    /// <summary>
    /// The tank's turret (PrilaVan.MoveTowerTank): the tower, under it the "Pivot" that a tank's
    /// spawner turns (TankConstructor), the gun (PropertiesWeapon, with the view it fires through,
    /// which the weapon attaches at the fire point) and its fire point.
    /// </summary>
    static void TankTurret(GameObject tank)
    {
        Transform tower = VehicleChild(tank, "Tower", new Vector3(0, 1.5f, 0));
        Transform pivot = VehicleChild(tower.gameObject, "Pivot", Vector3.zero);
        PrilaVan.MoveTowerTank turret = tank.AddComponent<PrilaVan.MoveTowerTank>();
        ShopSet(turret, "m_Tower", tower);
        ShopSet(turret, "m_TowerPivot", pivot);
        GameObject gun = VehicleChild(pivot.gameObject, "Gun", new Vector3(0, 0, 1)).gameObject;
        gun.AddComponent<ViewFireArm>();
        ShopSet(turret, "m_Weapon", gun.AddComponent<PropertiesWeapon>());
        ShopSet(turret, "m_FirePivot", VehicleChild(pivot.gameObject, "FirePivot", new Vector3(0, 0, 3)));
        ShopSet(turret, "m_VI", tank.GetComponent<CarInfo>());
    }
}
