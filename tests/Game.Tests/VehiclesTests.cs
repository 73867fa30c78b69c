/*
 * Integration tests that run vehicles inside the live engine loop inherited from TestWorld. Each
 * test either builds bare GameObjects or loads scene 2, then moves the simulation forward with
 * Frames and checks positions, inputs, wheel torques, life, mission state and UI state. The
 * helpers build on each other: CityCar loads the city and spawns a car from the static data,
 * HeroInCar seats the hero in that car, and PayForSpray builds on HeroInCar. Timed checks turn
 * seconds into frame counts through EngineLoop.FrameTime. Private fields are reached by
 * reflection, so renaming them breaks these tests at run time, not at compile time.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Tests that only need physics build plain GameObjects and skip the scene load. Tests that need
/// the hero, the UI or the city load scene 2 first, directly or through CityCar.
/// </summary>
public class VehiclesTests : TestWorld
{
    /// <summary>What a tank's spawner leaves on it: the tank's built instance.</summary>
    public class Spawned : MonoBehaviour, IInstanceGetObject<GameObject>
    {
        /// <summary>
        /// Must be assigned before a TankConstructor is added next to this component, because the
        /// tank test expects that constructor to reach the tank through Get.
        /// </summary>
        public GameObject Instance;
        public GameObject Get() { return Instance; }
    }

    static RMCRealisticMotorcycleController Bike()
    {
        // Components are added in the order given, so the Rigidbody already exists when the
        // controller is attached.
        GameObject go = new GameObject("Bike", typeof(Rigidbody), typeof(RMCRealisticMotorcycleController));
        // One frame lets the new components run their start-up callbacks before any input is set.
        Frames(1);
        return go.GetComponent<RMCRealisticMotorcycleController>();
    }

    [Fact]
    public void Gas_drives_the_ridden_bike_forward_and_a_big_crash_lays_it_down_until_aligned()
    {
        RMCRealisticMotorcycleController bike = Bike();
        // The next test shows that gas has no effect without this rider flag.
        bike.SetPassIn(true);
        bike.SetInput(new CarInputOutputData { gasInput = 1f });
        // At identity rotation the bike's forward axis is world +z, so 60 frames of full gas must
        // carry it past z = 1.
        Frames(60);
        Assert.True(bike.transform.position.z > 1f);
        Assert.True(bike.GetOutput().speed > 0f && bike.IsCarRiding());

        // The position is read right after the crash, and must stay exactly the same through the
        // next 10 frames.
        bike.BigCrash();
        Vector3 lying = bike.transform.position;
        Frames(10);
        Assert.True(bike.GetFall());
        Assert.Equal(lying, bike.transform.position);
        // A dot product below 0.1 means the bike's up axis is tilted past roughly 84 degrees, so
        // it is lying down.
        Assert.True(Vector3.Dot(bike.transform.up, Vector3.up) < 0.1f);

        // Aligning takes effect at once with no frame in between: the fall flag clears and up
        // comes back within about 8 degrees of vertical (dot > 0.99).
        bike.AlignMoto();
        Assert.False(bike.GetFall());
        Assert.True(Vector3.Dot(bike.transform.up, Vector3.up) > 0.99f);
    }

    [Fact]
    public void A_bike_with_no_rider_or_braked_does_not_go()
    {
        RMCRealisticMotorcycleController bike = Bike();
        // No SetPassIn here, so full gas must leave the bike exactly at z = 0.
        bike.SetInput(new CarInputOutputData { gasInput = 1f });
        Frames(30);
        Assert.Equal(0f, bike.transform.position.z);

        bike.SetPassIn(true);
        Frames(30);
        // Speed is captured after 30 ridden frames so the test can show it was moving before the
        // brake.
        float moving = bike.Speed;
        // This input has only brakeInput set, so gas drops to its default of 0 while braking.
        bike.SetInput(new CarInputOutputData { brakeInput = 1f });
        Frames(60);
        Assert.True(moving > 0f);
        Assert.Equal(0f, bike.Speed);

        // Negative gas from a standstill puts it in reverse.
        float stopped = bike.transform.position.z;
        // The negative gas starts from a Speed of exactly 0, which was asserted just above.
        bike.SetInput(new CarInputOutputData { gasInput = -1f });
        Frames(30);
        Assert.True(bike.ReverseGear && bike.transform.position.z < stopped);
    }

    [Fact]
    public void A_car_left_on_its_side_is_reported_after_the_delay_and_flips_upright()
    {
        GameObject car = new GameObject("Car", typeof(Rigidbody));
        // A 90 degree roll lays the car on its side, and the 30 degree yaw keeps its heading off
        // the world axes.
        car.transform.rotation = Quaternion.Euler(0f, 30f, 90f);
        CarFliper fliper = car.AddComponent<CarFliper>();
        int falls = 0;
        fliper.OnFall.AddListener(() => falls++);
        // The first frame lets CarFliper start up. The two waits that follow put the report
        // somewhere between 4 and 5.5 seconds on its side.
        Frames(1);
        Frames(Mathf.CeilToInt(4f / EngineLoop.FrameTime));
        Assert.Equal(0, falls);
        Frames(Mathf.CeilToInt(1.5f / EngineLoop.FrameTime));
        Assert.Equal(1, falls);

        // The flip is checked at once, and the six-second wait that follows must bring no second
        // report.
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
        // A car moving at 1 m/s while on its side must go six seconds without a report.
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
        // The same object serves as all three rival prefabs, so only placement is checked here,
        // not which prefab is chosen.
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
        // Three grid positions go in and two cars are expected back, at the second and third
        // positions. The first position is the one the test's name leaves for the player.
        start.AAAAAAAAAAAAAAAAAAAp();
        Assert.Equal(2, start.Cars.Length);
        Assert.Equal(new Vector3(3f, 0f, 0f), start.Cars[0].transform.position);
        Assert.Equal(new Vector3(6f, 0f, 0f), start.Cars[1].transform.position);
        // The yaw of 90 degrees turns forward from +z to +x, which is why the rear car's forward
        // is compared with Vector3.right.
        Assert.True(Vector3.Dot(start.Cars[1].transform.forward, Vector3.right) > 0.99f);
    }

    [Fact]
    public void A_tank_spawned_with_a_turret_turn_turns_its_pivot_so()
    {
        CarInfo tank = CityCar(CarsKinds.Tank, new Vector3(0, 0, 10));
        GameObject spawner = new GameObject("TankSpawner", typeof(Spawned));
        // Set before the constructor is added, so the constructor can reach the tank through the
        // spawner.
        spawner.GetComponent<Spawned>().Instance = tank.GO;
        Transform reference = new GameObject("Reference").transform;
        reference.localRotation = Quaternion.Euler(0f, 45f, 0f);
        TankConstructor constructor = spawner.AddComponent<TankConstructor>();
        BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
        // Both private fields are written before the next frame, so they are already in place when
        // the constructor first updates.
        typeof(TankConstructor).GetField("m_RotationTower", own).SetValue(constructor, reference);
        typeof(TankConstructor).GetField("m_SetRotationTowerOnSpawn", own).SetValue(constructor, true);
        Frames(1);
        // The pivot must copy the reference's local 45 degree yaw.
        Assert.Equal(reference.localRotation, tank.TF.Find("Pivot", true).localRotation);
    }

    /// <summary>The city, the hero at its centre, and a car of the data spawned in it.</summary>
    static CarInfo CityCar(CarsKinds kind, Vector3 at)
    {
        // A non-async scene load finishes on the next frame, which is why one frame passes before
        // spawning.
        SceneManager.LoadScene(2);
        Frames(1);
        // The kind enum is cast to the integer ID that the static vehicle data is keyed by.
        CarInfo car = StaticDataObjects.Cars.CreateGameVehicleByIDAtPosition((int)kind, at, Quaternion.identity);
        Frames(1);
        return car;
    }

    /// <summary>
    /// Rounds up so that at least s seconds pass. For example, with a frame time of 0.5, 1.2 s
    /// gives 2.4, which rounds up to 3 frames.
    /// </summary>
    static int Seconds(float s) { return Mathf.CeilToInt(s / EngineLoop.FrameTime); }

    [Fact]
    public void Gas_drives_the_cars_rear_wheels_and_the_brake_holds_all_four()
    {
        CarInfo car = CityCar(CarsKinds.GrandTur, new Vector3(0, 0, 20));
        car.Controller.SetInput(new CarInputOutputData { gasInput = 1f });
        Frames(2);
        // With full gas only the rear wheels get motor torque, and the front-left wheel must get
        // exactly none.
        Assert.True(car.Controller.p_RearLeft.WC.motorTorque > 0f && car.Controller.p_RearRight.WC.motorTorque > 0f);
        Assert.Equal(0f, car.Controller.p_FrontLeft.WC.motorTorque);

        // With gas and brake both held, the brake wins: rear motor torque drops to 0 and the front
        // wheels get brake torque.
        car.Controller.SetInput(new CarInputOutputData { gasInput = 1f, brakeInput = 1f });
        Frames(2);
        Assert.Equal(0f, car.Controller.p_RearLeft.WC.motorTorque);
        Assert.True(car.Controller.p_FrontLeft.WC.brakeTorque > 0f);
    }

    [Fact]
    public void A_car_shot_to_pieces_explodes_once_into_one_wreck_where_it_stood()
    {
        CarInfo car = CityCar(CarsKinds.Dominator, new Vector3(5, 0, 5));
        int deaths = 0;
        car.LifeControl.OnDeath += go => deaths++;
        // 40 damage must leave the car active and not burning.
        car.LifeControl.SetDamage(40f);
        Assert.True(car.GO.activeSelf && !car.LifeControl.IsFire);
        car.LifeControl.SetDamage(70f);
        // Two further hits make sure the car's life runs out; a count of one shows OnDeath fires
        // once however much damage lands.
        car.LifeControl.SetDamage(70f);
        Frames(1);
        Assert.Equal(1, deaths);
        Assert.False(car.GO.activeSelf);
        // The wreck is found by name: W_ plus the prefab's name plus Unity's (Clone) suffix. It
        // must stand exactly where the car stood.
        GameObject wreck = GameObject.Find("W_Dominator(Clone)");
        Assert.True(wreck.activeSelf);
        Assert.Equal(new Vector3(5, 0, 5), wreck.transform.position);
    }

    [Fact]
    public void A_car_hit_below_its_burn_line_catches_fire_and_burns_out_by_itself()
    {
        CarInfo car = CityCar(CarsKinds.StormRider, new Vector3(0, 0, 10));
        // 55 damage on its own is enough to start the fire.
        car.LifeControl.SetDamage(55f);
        Assert.True(car.LifeControl.IsFire);
        Frames(Seconds(5f));
        // After five seconds the car is still active, but its life has dropped below 45 with no
        // further hits.
        Assert.True(car.GO.activeSelf && car.LifeControl.Life < 45f);
        Frames(Seconds(6f));
        Assert.False(car.GO.activeSelf);
        // The wreck name uses the prefab's name, which contains a space, not the enum's spelling.
        Assert.NotNull(GameObject.Find("W_Storm Rider(Clone)"));
    }

    [Fact]
    public void A_wreck_hides_when_the_hero_goes_far_and_is_gone_after_a_minute()
    {
        CarInfo car = CityCar(CarsKinds.Blues, new Vector3(5, 0, 5));
        car.LifeControl.SetDamage(1000f);
        Frames(2);
        GameObject wreck = GameObject.Find("W_Blues(Clone)");
        Assert.True(wreck.activeSelf);
        // Moving the hero 100 m away must hide the wreck within a single frame.
        Player.Info.TF.position = new Vector3(100, 0, 0);
        Frames(1);
        Assert.False(wreck.activeSelf);
        Frames(Seconds(61f));
        // This uses Unity's overloaded ==, which is true for a destroyed object. Assert.Null would
        // still see the managed reference.
        Assert.True(wreck == null);
    }

    [Fact]
    public void A_parked_vehicle_appears_at_a_spawn_point_the_hero_comes_near_and_goes_when_he_leaves()
    {
        SceneManager.LoadScene(2);
        Transform hero = Player.Info.TF;
        Vector3 point = new Vector3(10, 0, 10);
        // With the hero 500 m away, nothing may stand at the spawn point.
        hero.position = new Vector3(0, 0, -500);
        Frames(2);
        Assert.DoesNotContain(Object.FindObjectsOfType<VehicleInfo>(), v => v.TF.position == point);

        hero.position = Vector3.zero;
        Frames(2);
        // Positions are compared exactly, so the parked vehicle has to sit precisely on the point,
        // and only once.
        VehicleInfo parked = Assert.Single(Object.FindObjectsOfType<VehicleInfo>(), v => v.TF.position == point);

        hero.position = new Vector3(0, 0, 500);
        Frames(2);
        // Leaving deactivates the vehicle rather than destroying it, since parked.GO is still
        // reachable.
        Assert.False(parked.GO.activeSelf);
    }

    /// <summary>The hero seated in a car of the data in the city.</summary>
    static CarInfo HeroInCar(CarsKinds kind, Vector3 at)
    {
        CarInfo car = CityCar(kind, at);
        // Seats the hero directly, without the get-in button or the walk to the door.
        PlayerController.I.VehicleControl.SitInVehicle(car);
        Frames(1);
        return car;
    }

    [Fact]
    public void The_hero_sits_in_a_car_drives_it_with_the_gas_button_and_gets_out_with_the_seat_button()
    {
        CarInfo car = HeroInCar(CarsKinds.GrandTur, new Vector3(3, 0, 0));
        VehicleUserMover control = PlayerController.I.VehicleControl;
        Assert.True(control.IsInVehicle() && control.IsCurrentVehicle(car));
        // When seated, the hero's transform is parented to the car and the car becomes the
        // controlled object.
        Assert.Equal(car.TF, Player.Info.TF.parent);
        Assert.Equal(car.TF, Player.CurrentObjectPlayerControl);
        Assert.True(UIGamePanel.I.VehiclePanel.activeSelf && !car.AI.enabled);

        // Trigger 0 of the vehicle button group acts as gas; it is released again after the check.
        UIGamePanel.I.ButtonsVehicleControl.DownTrigger(0);
        Frames(3);
        Assert.True(car.Controller.gasInput > 0f && car.Controller.p_RearLeft.WC.motorTorque > 0f);
        UIGamePanel.I.ButtonsVehicleControl.UpTrigger(0);

        // A full down-and-up tap of the seat button gets the hero out.
        UIGamePanel.I.VehicleSeatButton.DownTrigger(0);
        UIGamePanel.I.VehicleSeatButton.UpTrigger(0);
        Frames(2);
        Assert.False(control.IsInVehicle());
        Assert.Null(Player.Info.TF.parent);
        Assert.Equal(Player.Info.TF, Player.CurrentObjectPlayerControl);
        // After getting out, the hero must stand within 3 m of the car, and the car's gas must be
        // reset to 0.
        Assert.True(Vector3.Distance(Player.Info.TF.position, car.TF.position) < 3f);
        Assert.Equal(0f, car.Controller.gasInput);
    }

    /// <summary>The hero beside a parked vehicle: its get-in button shows; he taps it and walks to the door, and gets in.</summary>
    static void GetInWithTheButton()
    {
        // One second for the get-in button to show once the hero is near the vehicle.
        Frames(Seconds(1f));
        Assert.True(UIGamePanel.I.CEB.gameObject.activeSelf);
        UIPointerDownUpElements buttons = GameObject.Find("ButtonsCharControl").GetComponent<UIPointerDownUpElements>();
        // Root motion gives the hero forward movement so the walk to the door can happen.
        Player.Info.Anim.SetRootMotion(new Vector3(0, 0, 2));
        buttons.DownTrigger(1);
        buttons.UpTrigger(1);
        // Three seconds covers both the walk and the getting in.
        Frames(Seconds(3f));
    }

    [Fact]
    public void The_hero_gets_in_a_parked_tank_with_the_get_in_button_and_its_turret_sets_five_stars()
    {
        CarInfo tank = CityCar(CarsKinds.Tank, new Vector3(2.5f, 0, 0));
        GetInWithTheButton();
        Assert.True(PlayerController.I.VehicleControl.IsCurrentVehicle(tank));
        // Getting into the tank sets five stars and leaves IsTakeRating false.
        Assert.Equal(5, ControllerMiscPolice.I.Stars);
        Assert.False(ControllerMiscPolice.I.IsTakeRating);

        // Its fire button shows and fires the turret's gun from its fire point, hurting a walker 15 m ahead.
        PropertiesWeapon gun = tank.TF.Find("Gun", true).GetComponent<PropertiesWeapon>();
        Transform fire = tank.TF.Find("FirePivot", true);
        // The private walker prefab list is read by reflection, and its first entry is used.
        GameObject walker = ((GameObject[])typeof(WalkerMetaController).GetField("walkerPrefabs", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(Object.FindObjectOfType<WalkerMetaController>()))[0];
        // Subtracting the fire point's height puts the walker on the ground when the barrel is
        // level.
        CharacterInfo ahead = Object.Instantiate(walker, fire.position + fire.forward * 15 - Vector3.up * fire.position.y, fire.rotation).GetComponent<CharacterInfo>();
        // The ammo count before firing; a lower count three frames after the press shows the gun
        // fired.
        int rounds = gun.Ammo.Ammo.FullAmmo;
        Assert.True(UIGamePanel.I.VehicleButtonAttack.gameObject.activeInHierarchy);
        GameObject.Find("VehicleAttack").GetComponent<UIPointerDownUpElements>().DownTrigger(2);
        Frames(3);
        Assert.True(gun.Ammo.Ammo.FullAmmo < rounds);
        Frames(Seconds(1f));
        Assert.True(ahead.LifeControl.HP < 100);
    }

    [Fact]
    public void The_hero_gets_on_a_parked_motorbike_with_the_get_in_button_rides_it_with_the_gas_button_and_gets_off()
    {
        // This car is not used. Calling CityCar here only loads the city.
        CityCar(CarsKinds.GrandTur, new Vector3(0, 0, -50));
        // The motorcycle is spawned by category and kind ID, and the result is cast to MotoInfo.
        MotoInfo bike = (MotoInfo)VehiclesMiscStaticData.CreateGameVehicleByIDAtPosition((int)CategoryVehicle.MOTORCYCLE, (int)MotoKinds.Jumper, new Vector3(2, 0, 0));
        GetInWithTheButton();
        VehicleUserMover control = PlayerController.I.VehicleControl;
        Assert.True(control.IsCurrentVehicle(bike) && control.IsMotoKind(MotoKinds.Jumper));

        UIGamePanel.I.ButtonsVehicleControl.DownTrigger(0);
        Frames(60);
        UIGamePanel.I.ButtonsVehicleControl.UpTrigger(0);
        Assert.True(bike.TF.position.z > 1f);

        UIGamePanel.I.VehicleSeatButton.DownTrigger(0);
        UIGamePanel.I.VehicleSeatButton.UpTrigger(0);
        // Getting off is given three seconds, as getting on was.
        Frames(Seconds(3f));
        Assert.False(control.IsInVehicle());
        Assert.Null(Player.Info.TF.parent);
    }

    [Fact]
    public void A_car_bought_with_the_car_shops_buy_button_stands_beside_the_shop_with_the_hero_in_it()
    {
        SceneManager.LoadScene(2);
        Frames(2);
        // Money is set high enough that the first shop item can be bought.
        PlayerController.I.ControlCurrency.Money = 100000;
        EnterThroughTheDoor("CarShopEntrance");
        UIShopAndHouse shop = ControllerShopVehicles.I.UI;
        Assert.True(shop.gameObject.activeInHierarchy);
        // The price is read from the button's label. int.Parse throws if the label holds anything
        // but digits, which fails the test.
        int price = int.Parse(shop.ButtonsStore.Buttons[0].PriceText.text);
        shop.ButtonsStore.BuyButtonsTrigger.DownTrigger(0);
        shop.ButtonsStore.BuyButtonsTrigger.UpTrigger(0);
        Frames(2);
        VehicleInfo car = PlayerController.I.VehicleControl.GetVehicle();
        // The bought car must appear at (6, 0, 40) with the hero already seated in it.
        Assert.Equal(new Vector3(6, 0, 40), car.TF.position);
        Assert.Equal(100000 - price, PlayerController.I.ControlCurrency.Money);
        Assert.False(shop.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// The hero with this money has a damaged car in the pay-and-spray and, once it stands,
    /// answers the repaint dialog by paying money; the number of repaints made.
    /// </summary>
    static int PayForSpray(int money, out CarInfo car)
    {
        car = HeroInCar(CarsKinds.GrandTur, new Vector3(30, 0, 30));
        PlayerController.I.ControlCurrency.Money = money;
        // 30 damage leaves the car below full life, so a repair can be seen afterwards.
        car.LifeControl.SetDamage(30f);
        int sprayed = 0;
        PayAndSpray.SprayVehicle += (s, e) => sprayed++;
        // SendMessage calls the trigger handler directly with the car's collider, so no physics
        // contact is needed.
        GameObject.Find("PayAndSpray").SendMessage("OnTriggerEnter", car.GetComponent<BoxCollider>());
        Frames(2);
        // Transform.Find also finds inactive children, so the dialog is found first and its active
        // state is then asserted.
        Transform dialog = GameObject.Find("UserMessages").transform.Find("DialogMessage");
        Assert.True(dialog.gameObject.activeSelf);
        UIPointerDownUpElements buttons = dialog.Find("Buttons").GetComponent<UIPointerDownUpElements>();
        // Per the summary, button 0 answers the dialog by paying.
        buttons.DownTrigger(0);
        buttons.UpTrigger(0);
        Frames(1);
        return sprayed;
    }

    [Fact]
    public void Pay_and_spray_repaints_and_repairs_the_heros_stopped_car_for_5000()
    {
        CarInfo car;
        Assert.Equal(1, PayForSpray(6000, out car));
        // 6000 minus the 1000 left shows that the repaint cost 5000.
        Assert.Equal(1000, PlayerController.I.ControlCurrency.Money);
        Assert.Equal(car.LifeControl.MaxLifes, car.LifeControl.Life);
    }

    [Fact]
    public void Pay_and_spray_refuses_a_repaint_without_5000()
    {
        CarInfo car;
        // 4999 is one short of the 5000 price.
        Assert.Equal(0, PayForSpray(4999, out car));
        Assert.Equal(4999, PlayerController.I.ControlCurrency.Money);
        // 70 is what remains after the helper's 30 damage, so no repair happened.
        Assert.Equal(70f, car.LifeControl.Life);
    }

    [Fact]
    public void A_car_race_the_hero_finishes_first_pays_the_missions_money()
    {
        CarInfo car = HeroInCar(CarsKinds.GrandTur, new Vector3(0, 0, 20));
        int money = PlayerController.I.ControlCurrency.Money;
        OSM.OSMMissionInfo race = OSM.OSMMissionControl.GetRandom(3, new[] { OSM.OSMTypeMission.AutoRace });
        OSM.OSMMissionControl.StartMission(race);
        Frames(1);
        // Starting the mission moves the hero's car to (0, 0, 60) within one frame.
        Assert.Equal(new Vector3(0, 0, 60), car.TF.position);
        Assert.True(RaceController.I.RaceIsSteady && !RaceController.I.RaceNow);
        // A 5.2 second wait covers the countdown between the steady state and the running race.
        Frames(Seconds(5.2f));
        Assert.True(RaceController.I.RaceNow);

        for (int lap = 0; lap < race.TargetCount; lap++)
            for (int i = 0; i < Scenes.RaceSteps; i++)
            {
                // The car is placed at each step along +z (100, 140, 180, ...) for every lap, and
                // two frames each let the checkpoints register.
                car.TF.position = new Vector3(0, 0, 100 + 40 * i);
                Frames(2);
            }
        Assert.False(RaceController.I.RaceNow);
        Assert.False(PlayerController.I.VehicleControl.IsInVehicle());
        // Finishing the race takes the hero out of the car and adds the reward's money entry to
        // what he had.
        Assert.Equal(money + race.Reward.Rewards["money"], PlayerController.I.ControlCurrency.Money);
    }

    [Fact]
    public void A_race_the_hero_walks_out_of_ends_leaving_no_track_and_his_later_death_interrupts_nothing()
    {
        HeroInCar(CarsKinds.GrandTur, new Vector3(0, 0, 20));
        OSM.OSMMissionControl.StartMission(OSM.OSMMissionControl.GetRandom(3, new[] { OSM.OSMTypeMission.AutoRace }));
        Frames(Seconds(5.2f));
        Assert.True(RaceController.I.RaceNow);
        // The track object, named with the (Clone) suffix, exists while the race runs.
        Assert.NotNull(GameObject.Find("CarTrack(Clone)"));

        PlayerController.I.VehicleControl.ExitVehicle();
        // Eleven seconds out of the car ends the race and removes the track.
        Frames(Seconds(11f));
        Assert.False(RaceController.I.RaceNow);
        Assert.Null(GameObject.Find("CarTrack(Clone)"));

        int interrupts = 0;
        // Subscribed only after the race has ended, so the lethal damage below must not raise an
        // interrupt.
        RaceController.I.OnInterruptRace += () => interrupts++;
        Player.Info.LifeControl.SetDamage(100000f, true, null, null);
        Frames(1);
        Assert.Equal(0, interrupts);
    }

    [Fact]
    public void The_garage_door_opens_to_the_heros_car_the_garage_keeps_it_across_a_save_and_gives_it_back_with_him_in_it()
    {
        CarInfo car = HeroInCar(CarsKinds.GrandTur, new Vector3(12, 0, -36));
        // The color is saved now because the car itself is destroyed when it is packed into the
        // garage.
        Color color = car.Details.ModelRenderer.material.color;
        int opened = 0;
        GarageController.I.carDoor.OnOpenEnd += () => opened++;
        GameObject.Find("GarageTZ").SendMessage("OnTriggerEnter", car.GetComponent<BoxCollider>());
        // In 5.5 seconds the door must finish opening, and must report the end of opening exactly
        // once.
        Frames(Seconds(5.5f));
        Assert.True(GarageController.I.carDoor.isOpen);
        Assert.Equal(1, opened);

        // The car is moved inside before the inner trigger fires, and this is the spot it is
        // expected back at.
        car.TF.position = new Vector3(12, 0, -26);
        GameObject.Find("InnerGarageTZ").SendMessage("OnTriggerEnter", car.GetComponent<BoxCollider>());
        Frames(1);
        UIPointerDownUpElements buttons = GameObject.Find("UserMessages").transform.Find("DialogMessage/Buttons").GetComponent<UIPointerDownUpElements>();
        buttons.DownTrigger(1);
        buttons.UpTrigger(1);
        Frames(1);
        // Unity's overloaded == is true here because packing destroyed the car.
        Assert.True(car == null);
        Assert.False(PlayerController.I.VehicleControl.IsInVehicle());

        // The save has to happen before the reload so the garage contents survive it.
        StaticData.SavePD();
        SceneManager.LoadScene(2);
        int slot = -1;
        // Subscribed after LoadScene but before the frame in which the load completes, so the
        // packed GrandTur's slot is caught.
        GarageController.I.VehicleActionWithGarage += (id, s, packed) => { if (packed && id.ID == (int)CarsKinds.GrandTur) slot = s; };
        Frames(1);
        Assert.NotEqual(-1, slot);

        GarageController.I.UnpackVehicle(slot);
        Frames(1);
        VehicleInfo back = PlayerController.I.VehicleControl.GetVehicle();
        Assert.Equal((int)CarsKinds.GrandTur, back.ID.ID);
        Assert.Equal(new Vector3(12, 0, -26), back.TF.position);
        // The unpacked car must keep its place, must have the hero in it, and must keep the color
        // saved before packing.
        Assert.Equal(color, back.DetailsVehicle.ModelMaterial.color);
    }
}
