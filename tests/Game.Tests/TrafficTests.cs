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
    /// The city with the hero at a place, no police cars on the lanes and cars only in the
    /// traffic (the stand-in's motorbike rides by itself); the test plays the physics, moving
    /// the cars, and the seed picks them.
    /// </summary>
    static void City(Vector3 hero)
    {
        VehiclesMiscStaticData.Prefabs();
        VehiclesMiscStaticData.MiscInformationVehicle[] bikes = VehiclesMiscStaticData.GetIdentifiersCategory((int)CategoryVehicle.MOTORCYCLE);
        bool[] inTraffic = bikes.Select(b => b.UsedInDefaultTraffic).ToArray();
        foreach (VehiclesMiscStaticData.MiscInformationVehicle bike in bikes)
            bike.UsedInDefaultTraffic = false;
        Random.InitState(1);
        SceneManager.LoadScene(2);
        Object.FindObjectOfType<PrilaVan.FMPoliceTraffic>().SpawnStop = true;
        Player.CurrentObjectPlayerControl.position = hero;
        Frames(1);   // the spawner takes its cars in Start
        for (int i = 0; i < bikes.Length; i++)
            bikes[i].UsedInDefaultTraffic = inTraffic[i];
        Frames(1);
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

    /// <summary>
    /// Moves a car along its heading by the speed its inputs ask for, as the engine would; its
    /// body is held so that only this moves it (a motorbike's controller would ride it too).
    /// </summary>
    static void Drive(GroundVehicle car, int frames)
    {
        car.RB.constraints = RigidbodyConstraints.FreezeAll;
        for (int i = 0; i < frames; i++)
        {
            Frames(1);
            CarInputOutputData io = car.AI.CarIOData;
            Vector3 to = car.Navigation.waypoints[car.Navigation.currentWaypoint].point;
            to.y = car.TF.position.y;
            if (io.gasInput > 0f && (to - car.TF.position).sqrMagnitude > 0.01f)
            {
                car.TF.rotation = Quaternion.LookRotation(to - car.TF.position);
                car.TF.position = Vector3.MoveTowards(car.TF.position, to, 10f * io.gasInput / 30f);
            }
        }
    }

    /// <summary>The rear car on lane 0, the others taken away, no more spawns.</summary>
    static GroundVehicle RearCar()
    {
        TSTrafficSpawner.I.IsSpawningOnDistance = false;
        GroundVehicle car = Active().OrderBy(c => c.TF.position.x).First();
        foreach (GroundVehicle other in Active().Where(c => c != car))
            TSTrafficSpawner.I.DespawnVehicle(other);
        return car;
    }

    [Fact]
    public void CarFollowsItsLane()
    {
        City(new Vector3(-60, 0, 0));
        GroundVehicle car = RearCar();
        int start = car.Navigation.currentWaypointOnCar;
        Drive(car, 60);
        Assert.True(car.AI.CarIOData.gasInput > 0f);
        Assert.Equal(0, car.Navigation.currentLane);
        Assert.True(car.Navigation.currentWaypointOnCar > start);
        // Points left behind are free again.
        Assert.Equal(0, Lane(0).points[start].reservationID);
    }

    [Fact]
    public void CarWaitsAtRedAndGoesOnGreen()
    {
        // The hero comes for the spawner's second round (10 s), when east turns yellow.
        City(new Vector3(500, 0, 500));
        Frames(285);
        Player.CurrentObjectPlayerControl.position = new Vector3(-60, 0, 0);
        Frames(15);
        GroundVehicle car = RearCar();
        Drive(car, 30 * 15);   // east is red from 13 to 26 s: the car stays short of the junction
        Assert.Equal(0, car.Navigation.currentLane);
        Assert.False(car.Navigation.travelingOnConector);
        Assert.True(car.TF.position.x < -10f);
        Assert.Equal(0f, car.AI.CarIOData.gasInput);

        Drive(car, 30 * 8);    // east green again from 26 s: it goes over the junction into lane 1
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
        Drive(rear, 30 * 9);   // the front one stands: nobody moves it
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
}
