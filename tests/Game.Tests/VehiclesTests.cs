using System.Reflection;
using UnityEngine;
using Xunit;

public class VehiclesTests : TestWorld
{
    /// <summary>What a tank's spawner leaves on it: the tank's built instance.</summary>
    public class Spawned : MonoBehaviour, IInstanceGetObject<GameObject>
    {
        public GameObject Instance;
        public GameObject Get() { return Instance; }
    }

    static RMCRealisticMotorcycleController Bike()
    {
        GameObject go = new GameObject("Bike", typeof(Rigidbody), typeof(RMCRealisticMotorcycleController));
        Frames(1);
        return go.GetComponent<RMCRealisticMotorcycleController>();
    }

    [Fact]
    public void Gas_drives_the_ridden_bike_forward_and_a_big_crash_lays_it_down_until_aligned()
    {
        RMCRealisticMotorcycleController bike = Bike();
        bike.SetPassIn(true);
        bike.SetInput(new CarInputOutputData { gasInput = 1f });
        Frames(60);
        Assert.True(bike.transform.position.z > 1f);
        Assert.True(bike.GetOutput().speed > 0f && bike.IsCarRiding());

        bike.BigCrash();
        Vector3 lying = bike.transform.position;
        Frames(10);
        Assert.True(bike.GetFall());
        Assert.Equal(lying, bike.transform.position);
        Assert.True(Vector3.Dot(bike.transform.up, Vector3.up) < 0.1f);

        bike.AlignMoto();
        Assert.False(bike.GetFall());
        Assert.True(Vector3.Dot(bike.transform.up, Vector3.up) > 0.99f);
    }

    [Fact]
    public void A_bike_with_no_rider_or_braked_does_not_go()
    {
        RMCRealisticMotorcycleController bike = Bike();
        bike.SetInput(new CarInputOutputData { gasInput = 1f });
        Frames(30);
        Assert.Equal(0f, bike.transform.position.z);

        bike.SetPassIn(true);
        Frames(30);
        float moving = bike.Speed;
        bike.SetInput(new CarInputOutputData { brakeInput = 1f });
        Frames(60);
        Assert.True(moving > 0f);
        Assert.Equal(0f, bike.Speed);

        // Negative gas from a standstill puts it in reverse.
        float stopped = bike.transform.position.z;
        bike.SetInput(new CarInputOutputData { gasInput = -1f });
        Frames(30);
        Assert.True(bike.ReverseGear && bike.transform.position.z < stopped);
    }

    [Fact]
    public void A_car_left_on_its_side_is_reported_after_the_delay_and_flips_upright()
    {
        GameObject car = new GameObject("Car", typeof(Rigidbody));
        car.transform.rotation = Quaternion.Euler(0f, 30f, 90f);
        CarFliper fliper = car.AddComponent<CarFliper>();
        int falls = 0;
        fliper.OnFall.AddListener(() => falls++);
        Frames(1);
        Frames(Mathf.CeilToInt(4f / EngineLoop.FrameTime));
        Assert.Equal(0, falls);
        Frames(Mathf.CeilToInt(1.5f / EngineLoop.FrameTime));
        Assert.Equal(1, falls);

        fliper.FlipUpright();
        Assert.True(Vector3.Dot(car.transform.up, Vector3.up) > 0.99f);
        Frames(Mathf.CeilToInt(6f / EngineLoop.FrameTime));
        Assert.Equal(1, falls);
    }

    [Fact]
    public void A_moving_car_on_its_side_is_not_reported()
    {
        GameObject car = new GameObject("Car", typeof(Rigidbody));
        car.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        car.GetComponent<Rigidbody>().velocity = Vector3.forward;
        CarFliper fliper = car.AddComponent<CarFliper>();
        int falls = 0;
        fliper.OnFall.AddListener(() => falls++);
        Frames(Mathf.CeilToInt(6f / EngineLoop.FrameTime));
        Assert.Equal(0, falls);
    }

    [Fact]
    public void The_start_grid_places_one_rival_a_place_behind_the_player_facing_the_track()
    {
        GameObject rival = new GameObject("Rival");
        StartPositionsInfo start = new StartPositionsInfo
        {
            Grid = new StartPositionsInfo.StartGrid
            {
                Positions = new[]
                {
                    new WayPointsData { Position = new Vector3(0f, 0f, 0f) },
                    new WayPointsData { Position = new Vector3(3f, 0f, 0f) },
                    new WayPointsData { Position = new Vector3(6f, 0f, 0f) }
                }
            },
            Rotation = new Vector3(0f, 90f, 0f),
            RivalPrefabs = new[] { rival, rival, rival }
        };
        start.AAAAAAAAAAAAAAAAAAAp();
        Assert.Equal(2, start.Cars.Length);
        Assert.Equal(new Vector3(3f, 0f, 0f), start.Cars[0].transform.position);
        Assert.Equal(new Vector3(6f, 0f, 0f), start.Cars[1].transform.position);
        Assert.True(Vector3.Dot(start.Cars[1].transform.forward, Vector3.right) > 0.99f);
    }

    [Fact]
    public void A_tank_spawned_with_a_turret_turn_turns_its_pivot_so()
    {
        GameObject tank = new GameObject("Tank", typeof(Spawned));
        GameObject hull = new GameObject("Hull");
        hull.transform.SetParent(tank.transform);
        GameObject pivot = new GameObject("Pivot");
        pivot.transform.SetParent(new GameObject("Turret").transform);
        pivot.transform.parent.SetParent(hull.transform);
        Transform reference = new GameObject("Reference").transform;
        reference.localRotation = Quaternion.Euler(0f, 45f, 0f);
        tank.GetComponent<Spawned>().Instance = hull;
        TankConstructor constructor = tank.AddComponent<TankConstructor>();
        BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(TankConstructor).GetField("m_RotationTower", own).SetValue(constructor, reference);
        typeof(TankConstructor).GetField("m_SetRotationTowerOnSpawn", own).SetValue(constructor, true);
        Frames(1);
        Assert.Equal(reference.localRotation, pivot.transform.localRotation);
    }
}
