using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TrafficTests : TestWorld
{
    static TSLaneInfo Lane(int i) { return TSMainManager.Instance.lanes[i]; }

    /// <summary>The first point of lane i's connector, the one its light holds.</summary>
    static TSPoints Entry(int i) { return Lane(i).connectors[0].points[0]; }

    static GroundVehicle[] Active()
    {
        return TSTrafficSpawner.I.AllVehs.Where(v => v.GO.activeSelf).ToArray();
    }

    /// <summary>
    /// The city with the hero at a place and no police cars on the lanes; the seed picks the
    /// traffic's vehicles.
    /// </summary>
    static void City(Vector3 hero, int seed = 1)
    {
        Random.InitState(seed);
        SceneManager.LoadScene(2);
        Object.FindObjectOfType<PrilaVan.FMPoliceTraffic>().SpawnStop = true;
        Player.CurrentObjectPlayerControl.position = hero;
        Frames(2);   // the spawner takes its vehicles in Start
    }

    [Fact]
    public void LightsCycleAndHoldTheirConnectors()
    {
        City(new Vector3(500, 0, 500));   // no cars near to take the points
        Assert.False(Lane(0).connectors[0].connectorReservedByTrafficLight);
        Assert.Equal(0, Entry(0).reservationID);
        Assert.True(Lane(2).connectors[0].connectorReservedByTrafficLight);
        Assert.NotEqual(0, Entry(2).reservationID);

        Frames(30 * 11);   // east turns yellow, which stops traffic too
        Assert.True(Lane(0).connectors[0].connectorReservedByTrafficLight);
        Frames(30 * 3);    // north turns green
        Assert.False(Lane(2).connectors[0].connectorReservedByTrafficLight);
        Assert.Equal(0, Entry(2).reservationID);
        Assert.NotEqual(0, Entry(0).reservationID);
        Frames(30 * 13);   // and back
        Assert.False(Lane(0).connectors[0].connectorReservedByTrafficLight);
        Assert.True(Lane(2).connectors[0].connectorReservedByTrafficLight);
    }

    [Fact]
    public void LightRendererOffFarFromHero()
    {
        City(new Vector3(-20, 0, 0));
        Renderer lamp = GameObject.Find("TrafficLightEast").GetComponent<Renderer>();
        Assert.True(lamp.enabled);
        Player.CurrentObjectPlayerControl.position = new Vector3(-20, 0, 300);
        Frames(1);
        Assert.False(lamp.enabled);
        Player.CurrentObjectPlayerControl.position = new Vector3(-20, 0, 50);
        Frames(1);
        Assert.True(lamp.enabled);
    }

    [Fact]
    public void SpawnsStayInTheRingAndGoWhenFar()
    {
        City(new Vector3(-60, 0, 0));
        TSTrafficSpawner spawner = TSTrafficSpawner.I;
        GroundVehicle[] cars = Active();
        Assert.NotEmpty(cars);
        Assert.True(cars.Length <= spawner.MaxObjects);
        foreach (GroundVehicle car in cars)
        {
            float d = Vector3.Distance(car.TF.position, new Vector3(-60, 0, 0));
            Assert.InRange(d, spawner.MinRadiusSpawn - 2f, spawner.MaxRadiusSpawn + 2f);
            Assert.Equal(car.Navigation.myID, car.Navigation.waypoints[car.Navigation.currentWaypointOnCar].reservationID);
        }

        Player.CurrentObjectPlayerControl.position = new Vector3(0, 0, 5000);
        spawner.IsSpawningOnDistance = false;
        Frames(40);
        Assert.Empty(Active());
        Assert.All(Lane(0).points, p => Assert.Equal(0, p.reservationID));
        Assert.Equal(0f, Lane(0).totalOcupation, 3);
    }

    [Fact]
    public void CarsSpawnedWithNoPassengerToSpareAlsoGoWhenFar()
    {
        Random.InitState(1);
        SceneManager.LoadScene(2);
        Object.FindObjectOfType<PrilaVan.FMPoliceTraffic>().SpawnStop = true;
        PeopleForCarController.Instance.MaxPassengers = 0;   // every passenger is taken
        Player.CurrentObjectPlayerControl.position = new Vector3(-60, 0, 0);
        Frames(2);
        Assert.NotEmpty(Active());

        Player.CurrentObjectPlayerControl.position = new Vector3(0, 0, 5000);
        TSTrafficSpawner.I.IsSpawningOnDistance = false;
        Frames(40);
        Assert.Empty(Active());
        Assert.All(Lane(0).points, p => Assert.Equal(0, p.reservationID));
    }

    /// <summary>
    /// Plays for frames the wheels' part that the stand-in leaves out, for the cars among these:
    /// each is turned toward its next point, its driven wheels' torque speeds its body up and the
    /// brakes slow it, and the body carries it. A motorbike's controller rides it by itself.
    /// </summary>
    static void Drive(int frames, params GroundVehicle[] cars)
    {
        for (int i = 0; i < frames; i++)
        {
            foreach (GroundVehicle car in cars)
            {
                GtaStyleCarController gta = car.GetComponent<GtaStyleCarController>();
                if (gta == null) continue;
                Vector3 to = car.Navigation.waypoints[car.Navigation.currentWaypoint].point;
                to.y = car.TF.position.y;
                if ((to - car.TF.position).sqrMagnitude > 0.01f)
                    car.TF.rotation = Quaternion.LookRotation(to - car.TF.position);
                float push = 0f, hold = 0f;
                foreach (GtaStyleCarController.MyWheel wheel in new[] { gta.p_FrontLeft, gta.p_FrontRight, gta.p_RearLeft, gta.p_RearRight })
                {
                    push += wheel.WC.motorTorque / wheel.WC.radius;
                    hold += wheel.WC.brakeTorque / wheel.WC.radius;
                }
                float speed = Mathf.Max(0f, Vector3.Dot(car.RB.velocity, car.TF.forward) + push / car.RB.mass * Time.deltaTime);
                car.RB.velocity = car.TF.forward * Mathf.MoveTowards(speed, 0f, hold / car.RB.mass * Time.deltaTime);
            }
            Frames(1);
        }
    }

    /// <summary>The front car on lane 0, the others taken away, no more spawns.</summary>
    static GroundVehicle FrontCar()
    {
        TSTrafficSpawner.I.IsSpawningOnDistance = false;
        GroundVehicle car = Active().OrderBy(c => c.TF.position.x).Last();
        foreach (GroundVehicle other in Active().Where(c => c != car))
            TSTrafficSpawner.I.DespawnVehicle(other);
        return car;
    }

    [Fact]
    public void TrafficGoesOverTheJunctionAtTheSpeedItReads()
    {
        City(new Vector3(-60, 0, 0), 22);
        TSTrafficSpawner.I.IsSpawningOnDistance = false;
        Player.CurrentObjectPlayerControl.position = new Vector3(-30, 0, 15);   // off the road, near enough to keep both
        GroundVehicle[] cars = Active().OrderByDescending(c => c.TF.position.x).ToArray();
        MotoInfo bike = Assert.IsType<MotoInfo>(cars[0]);   // FlashA at -26, a car behind it at -96
        Assert.Equal(MotoKinds.FlashA, bike.Kind);
        Assert.Equal(CategoryVehicle.MOTORCYCLE, bike.VehicleType);
        Assert.IsType<CarInfo>(cars[1]);

        int frames = 0;
        while (cars.Any(c => c.Navigation.currentLane == 0) && frames < 30 * 20)
        {
            Vector3[] from = cars.Select(c => c.TF.position).ToArray();
            Drive(3, cars);   // 0.1 s
            frames += 3;
            for (int i = 0; i < cars.Length; i++)
                if (cars[i].Navigation.currentLane == 0)
                    Assert.Equal(Vector3.Distance(from[i], cars[i].TF.position) * 36f, cars[i].AI.CarIOData.speed, 2f);
        }
        Assert.True(frames <= 30 * 15);   // both over the junction, the car 100 m behind at 25 km/h and more
        // Points left behind are free again.
        Assert.All(Lane(0).points, p => Assert.Equal(0, p.reservationID));
    }

    [Fact]
    public void CarWaitsAtRedAndGoesOnGreen()
    {
        // The hero comes for the spawner's second round (10 s), when east turns yellow; the front
        // car comes 16 m short of the junction.
        City(new Vector3(500, 0, 500));
        Frames(285);
        Player.CurrentObjectPlayerControl.position = new Vector3(-60, 0, 0);
        Frames(15);
        GroundVehicle car = FrontCar();
        Drive(30 * 15, car);   // east is red from 13 to 26 s: the car stays short of the junction
        Assert.Equal(0, car.Navigation.currentLane);
        Assert.False(car.Navigation.travelingOnConector);
        Assert.True(car.TF.position.x < -10f);
        Assert.Equal(0f, car.AI.CarIOData.gasInput);

        Drive(30 * 8, car);    // east green again from 26 s: it goes over the junction into lane 1
        Assert.Equal(1, car.Navigation.currentLane);
    }

    [Fact]
    public void CarStopsBehindAStandingCar()
    {
        City(new Vector3(-60, 0, 0));
        TSTrafficSpawner.I.IsSpawningOnDistance = false;
        GroundVehicle[] cars = Active().OrderBy(c => c.TF.position.x).ToArray();
        Assert.True(cars.Length >= 2);
        GroundVehicle rear = cars[0], front = cars[cars.Length - 1];
        front.RB.constraints = RigidbodyConstraints.FreezeAll;   // a motorbike would ride off by itself
        Drive(30 * 22, rear);   // the front one stands: nobody moves it; the rear slows as it nears
        Assert.Equal(0f, rear.AI.CarIOData.gasInput);
        Assert.InRange(front.TF.position.x - rear.TF.position.x, rear.AI.carDepth, 20f);
    }

    [Fact]
    public void CrossingConnectorTakenByACarIsRefused()
    {
        City(new Vector3(500, 0, 500));
        TSNavigation nav = new GameObject("Car").AddComponent<TSNavigation>();
        nav.lanes = TSMainManager.Instance.lanes;
        TSLaneConnector east = Lane(0).connectors[0];
        TSLaneConnector north = Lane(2).connectors[0];
        Assert.True(nav.LaneCollision(ref east, 0));

        north.carsReserved = 1;
        Assert.False(nav.LaneCollision(ref east, 0));
        north.carsReserved = 0;

        // A connector held by a red light is refused, one taken before the light turned is kept.
        TSPoints point = east.points[0];
        Assert.True(nav.ReserveTraficLane(ref point, ref east));
        nav.reservedConnectors.Enqueue(east);
        TSPoints northPoint = north.points[0];
        Assert.False(nav.ReserveTraficLane(ref northPoint, ref north));
        east.connectorReservedByTrafficLight = true;
        Assert.True(nav.ReserveTraficLane(ref point, ref east));
        nav.ReleaseReservations();
        Assert.Equal(0, east.carsReserved);
    }

    [Fact]
    public void LaterCarsStandOnNoPointAnotherCarHolds()
    {
        City(new Vector3(20, 0, 0));   // east of the junction, where new cars come in one behind another
        HashSet<GroundVehicle> came = new HashSet<GroundVehicle>(Active());
        int first = came.Count;
        for (int frame = 0; frame < 30 * 30; frame++)   // 30 s: the spawner brings cars in every 10 s
        {
            Drive(1, Active());
            GroundVehicle[] cars = Active();
            came.UnionWith(cars);
            foreach (GroundVehicle car in cars)
                foreach (GroundVehicle other in cars.Where(o => o != car))
                    foreach (TSNavigation.TSReservedPoints held in other.Navigation.reservedPoints.Where(r => r.point.reservationID == other.Navigation.myID))
                    {
                        Vector3 at = car.TF.InverseTransformPoint(held.point.point);
                        Assert.False(Mathf.Abs(at.z) < car.Details.SizeVeh.z / 2 && Mathf.Abs(at.x) < car.Details.SizeVeh.x / 2,
                            car.name + " stands on a point that " + other.name + " holds");
                    }
        }
        Assert.True(came.Count > first);
    }
}
