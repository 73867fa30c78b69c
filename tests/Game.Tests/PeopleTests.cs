using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PeopleTests : TestWorld
{
    /// <summary>
    /// The city's footpaths come joined end to start once MetaLanesController wakes, walkers and
    /// the foot patrol come out on them round the hero where he starts, and a walker standing
    /// anywhere finds the lane point nearest to it, the one it walks on from.
    /// </summary>
    [Fact]
    public void CityLanesAreJoinedAndAWalkerFindsItsNearestLanePoint()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        Assert.Equal(Vector3.zero, Player.CurrentObjectPlayerControl.position);
        WalkerController[] people = Object.FindObjectsOfType<WalkerController>();
        Assert.Contains(people, w => !w.GetComponent<NPC_HumanAI_Townspeople>().IsCop);
        Assert.Contains(people, w => w.GetComponent<NPC_HumanAI_Townspeople>().IsCop);
        MetaLanesController net = MetaLanesController.I;
        Assert.Same(net.lanes[1], net.lanes[0].lanesFromEnd[0].targetLane);
        Assert.Same(net.lanes[3], net.lanes[0].lanesFromStart[0].targetLane);

        LaneController lane;
        int point = net.GetPointPosition(new Vector3(38, 0, 3), out lane);
        Assert.Same(net.lanes[1], lane);
        Assert.Equal(1, point);
    }

    /// <summary>
    /// A lane with no links at one end is left so (the walker turns back there); where two lanes
    /// share a point, the nearest search keeps the first found from the end of the list.
    /// </summary>
    [Fact]
    public void LaneWithoutLinksWakesAndASharedPointGoesToTheLaterLane()
    {
        LaneController a = new LaneController { points = new[] { Vector3.zero, new Vector3(10, 0, 0) }, CountPoints = 2 };
        LaneController b = new LaneController { points = new[] { new Vector3(10, 0, 0), new Vector3(10, 0, 10) }, CountPoints = 2 };
        a.lanesFromEnd = new[] { new LaneController.LaneToLane { NumTargetLane = 1 } };
        GameObject go = new GameObject("Lanes");
        go.SetActive(false);
        MetaLanesController net = go.AddComponent<MetaLanesController>();
        net.lanes = new[] { a, b };
        go.SetActive(true);
        Frames(1);

        Assert.Same(b, a.lanesFromEnd[0].targetLane);
        Assert.Null(b.lanesFromEnd);
        LaneController lane;
        Assert.Equal(0, net.GetPointPosition(new Vector3(10, 0, 0), out lane));
        Assert.Same(b, lane);
    }

    /// <summary>
    /// The city as it starts, the walkers spawned round the hero at its centre (the seed picks
    /// their places and tempers).
    /// </summary>
    static WalkerController[] Walkers()
    {
        Random.InitState(1);
        SceneManager.LoadScene(2);
        Frames(2);
        return Object.FindObjectsOfType<WalkerController>().Where(w => !w.GetComponent<NPC_HumanAI_Townspeople>().IsCop).ToArray();
    }

    /// <summary>
    /// A walker with the walk clip's motion (1.5 m/s), set 3 m before the point of its lane and
    /// facing it as the spawner sets it on its way, walks there, counts it reached at its stopping
    /// distance (0.5 m) short of it, and heads on for the next point, of its lane or of the next.
    /// </summary>
    [Fact]
    public void WalkerWalksToItsLanePointAndHeadsOnForTheNext()
    {
        WalkerController walker = Walkers().First();
        LaneController lane = walker.Info.lane;
        int index = walker.Info.curPoint;
        Vector3 point = lane.points[index];
        walker.AI.SetPosition(point + (walker.transform.position - point).normalized * 3);
        walker.AI.SetDestination(point);
        walker.transform.rotation = Quaternion.LookRotation(point - walker.transform.position);
        walker.Character.Anim.SetRootMotion(new Vector3(0, 0, 1.5f));
        Vector3 start = walker.transform.position;
        for (int n = 0; n < 90 && walker.Info.lane == lane && walker.Info.curPoint == index; n++)
            Frames(1);
        Assert.False(walker.Info.lane == lane && walker.Info.curPoint == index);
        Assert.Equal(1, walker.GetComponent<ThirdPersonCharacter>().Input.LinearMove);
        Vector3 at = walker.transform.position;
        Assert.InRange(Vector3.Distance(point, at), 0.3f, 0.5f);
        Assert.True(Vector3.Dot(point - at, point - start) > 0);

        Frames(30);
        Vector3 next = walker.Info.lane.points[walker.Info.curPoint];
        Assert.True(Vector3.Distance(next, walker.transform.position) < Vector3.Distance(next, at) - 1);
        Assert.True(Vector3.Dot(walker.transform.forward, (next - walker.transform.position).normalized) > 0.99f);
    }

    [Fact]
    public void ShotDeadNearAWalkerPutsItInFear()
    {
        WalkerController walker = Walkers().First(w => w.GetComponent<NPC_HumanAI_Controller>().currState == AI_NPC_States.FreedomState);
        NPC_HumanAI_Controller npc = walker.GetComponent<NPC_HumanAI_Controller>();
        // Another on foot (a cop on his round) is shot dead 3 m from it.
        WalkerController other = Object.FindObjectsOfType<WalkerController>().First(w => w != walker && w.GetComponent<NPC_HumanAI_Controller>().currState == AI_NPC_States.FreedomState);
        other.transform.position = walker.transform.position + new Vector3(3, 0, 0);
        other.Character.LifeControl.setDamage(1000, true, Player.Info.GO, Player.Info);
        Frames(2);
        Assert.Equal(AI_NPC_States.FearState, npc.currState);
        Assert.Same(Player.Info.transform, npc.fearHandler.dangerTF);
    }

    /// <summary>The hit that kills a walker frightens it first; its voice still gives its death cry.</summary>
    [Fact]
    public void AWalkerShotDeadCriesItsDeathCry()
    {
        WalkerController walker = Walkers().First();
        AudioSource voice = walker.GetComponent<AudioSource>();

        walker.Character.LifeControl.setDamage(1000, true, Player.Info.GO, Player.Info);
        Frames(2);

        NPC_AI_Main main = walker.GetComponent<NPC_AI_Main>();
        Assert.Same(NPC_HumanSoundsData.GetSoundClip((int)main.npc_AI_Gender, (int)main.npc_AI_VoiceSelect, (int)NPC_HumanSoundList.death), voice.clip);
    }

    static WalkerController[] Cops()
    {
        return Object.FindObjectsOfType<WalkerController>().Where(w => w.GetComponent<NPC_HumanAI_Townspeople>().IsCop).ToArray();
    }

    /// <summary>Two walkers killed by the hero, a transaction window apart: one star.</summary>
    static ControllerMiscPolice KillTwo(WalkerController[] walkers)
    {
        ControllerMiscPolice police = Object.FindObjectOfType<ControllerMiscPolice>();
        Assert.Equal(0, police.Stars);
        for (int i = 0; i < 2; i++)
        {
            walkers[i].Character.LifeControl.setDamage(1000, true, Player.Info.GO, Player.Info);
            Frames(15);
        }
        Assert.Equal(1, police.Stars);
        return police;
    }

    /// <summary>
    /// Two walkers killed: one star, and the foot patrol chases the hero, those who came with the
    /// star too; the hero walks up to one of them, 8 m off, who shoots him.
    /// </summary>
    [Fact]
    public void KillingWalkersGivesAStarAndPoliceChaseAndShoot()
    {
        WalkerController[] walkers = Walkers();
        ControllerMiscPolice police = KillTwo(walkers);
        Frames(60);
        WalkerController[] cops = Cops();
        Assert.NotEmpty(cops);
        Assert.Contains(cops, c => c.Character.NPC_AI.fightHandler.points.agroSomething > 0);
        Assert.True(police.YOU_SEE);

        WalkerController cop = cops.First(c => c.Character.NPC_AI.currState == AI_NPC_States.FightingState);
        Player.Info.TF.position = cop.transform.position + new Vector3(0, 0, 8);
        Frames(30 * 5);
        Assert.Same(Player.Info.TF, cop.Character.CombatControl.Target);
        Assert.True(Player.Info.LifeControl.HP < 100);
    }

    /// <summary>
    /// The hero hides 70 m from a cop who chases him, away from the city's centre (past the cops'
    /// sight of 50 m, short of their leaving at 85 m): unseen, the rating falls by the stars every
    /// 10 s; the star itself goes only when the rating is spent, after 100 s, and then the cop lets
    /// him be and goes back to his round.
    /// </summary>
    [Fact]
    public void WhenTheRatingIsSpentTheStarGoesAndTheCopsLetTheHeroBe()
    {
        ControllerMiscPolice police = KillTwo(Walkers());
        Frames(60);
        WalkerController[] cops = Cops().Where(c => c.GetComponent<NPC_HumanAI_Controller>().currState == AI_NPC_States.FightingState).Take(1).ToArray();
        Assert.NotEmpty(cops);
        int rating = police.CrimeRating.CurrentRating;
        Vector3 at = cops[0].transform.position;
        Player.CurrentObjectPlayerControl.position = at + at.normalized * 70;
        Frames(30 * 12);
        Assert.False(police.YOU_SEE);
        Assert.Equal(rating - 1, police.CrimeRating.CurrentRating);
        Frames(30 * 83);
        Assert.Equal(1, police.Stars);
        Frames(30 * 15);
        Assert.Equal(0, police.Stars);
        Assert.All(cops, c => Assert.True(c.gameObject.activeSelf && c.Character.CombatControl.Target == null));
        Assert.All(cops, c => Assert.Equal(AI_NPC_States.FreedomState, c.GetComponent<NPC_HumanAI_Controller>().currState));
    }

    /// <summary>
    /// A cop on his round, hit hard by the hero 8 m from him, turns on him at once by his own
    /// anger (a neutral temper: the first hit and half the damage reach 35): he fights with his
    /// gun, aims at the hero and, once his gun is loaded, shoots him (the hero's hurt flash runs
    /// without a fault).
    /// </summary>
    [Fact]
    public void ACopHitByTheHeroTurnsOnHimAndShootsHim()
    {
        Walkers();
        WalkerController cop = Cops().First();
        NPC_HumanAI_Controller npc = cop.GetComponent<NPC_HumanAI_Controller>();
        cop.AI.SetPosition(Player.Info.TF.position + new Vector3(0, 0, 8));
        cop.Character.LifeControl.setDamage(40, true, Player.Info.GO, Player.Info);
        Assert.Equal(AI_NPC_States.FightingState, npc.currState);
        Assert.IsType<NPC_AI_FightShooting>(npc.fightHandler.fightCtrl.mode);

        Frames(30 * 5);   // his pistol loads first
        Assert.Same(Player.Info.TF, cop.Character.CombatControl.Target);
        Assert.True(Player.Info.LifeControl.HP < 100);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>
    /// A cop who fights the hero keeps on him through a car: while the hero sits in it the car is
    /// the cop's target, and once he gets out with the seat button the hero is again.
    /// </summary>
    [Fact]
    public void ACopFightingTheHeroKeepsOnHimInACarAndOutOfIt()
    {
        Walkers();
        WalkerController cop = Cops().First();
        NPC_HumanAI_Controller npc = cop.GetComponent<NPC_HumanAI_Controller>();
        cop.AI.SetPosition(Player.Info.TF.position + new Vector3(0, 0, 8));
        cop.Character.LifeControl.setDamage(40, true, Player.Info.GO, Player.Info);
        CarInfo car = StaticDataObjects.Cars.CreateGameVehicleByIDAtPosition((int)CarsKinds.GrandTur, new Vector3(3, 0, 0), Quaternion.identity);
        Frames(1);
        PlayerController.I.VehicleControl.SitInVehicle(car);
        Frames(2);
        Assert.Equal(AI_NPC_States.FightingState, npc.currState);
        Assert.Same(car.TF, npc.fightHandler.targetTF);

        UIGamePanel.I.VehicleSeatButton.DownTrigger(0);
        UIGamePanel.I.VehicleSeatButton.UpTrigger(0);
        Frames(2);
        Assert.Equal(AI_NPC_States.FightingState, npc.currState);
        Assert.Same(Player.Info.TF, npc.fightHandler.targetTF);
    }

    /// <summary>
    /// A light hit leaves a cop below his anger; a walker without a gun, hit as hard, gets no anger
    /// at all.
    /// </summary>
    [Fact]
    public void OnlyAnArmedNpcAngryEnoughFightsBack()
    {
        WalkerController walker = Walkers().First();
        WalkerController cop = Cops().First();
        cop.Character.LifeControl.setDamage(10, true, Player.Info.GO, Player.Info);
        Assert.Equal(AI_NPC_States.FreedomState, cop.GetComponent<NPC_HumanAI_Controller>().currState);

        walker.Character.LifeControl.setDamage(40, true, Player.Info.GO, Player.Info);
        NPC_HumanAI_Controller npc = walker.GetComponent<NPC_HumanAI_Controller>();
        Assert.Equal(0, npc.fightHandler.points.agroCurrentLevel);
        Assert.Equal(AI_NPC_States.FreedomState, npc.currState);
    }

    /// <summary>
    /// The police cars that drive round the hero (cops inside) leave the foot patrol its full three
    /// at no star. The hero kills a cop: two stars. The cars turn their flashers on and chase him;
    /// the one he stands by on foot stops and lets its cops out, who go for him.
    /// </summary>
    [Fact]
    public void AtTwoStarsPoliceCarsChaseAndTheNearOneLetsItsCopsOut()
    {
        Walkers();
        Player.Info.TF.position = new Vector3(-60, 0, 5);
        Frames(30 * 3);
        GroundVehicle[] cars = Object.FindObjectsOfType<GroundVehicle>().Where(v => v.Details.Police).ToArray();
        Assert.NotEmpty(cars);
        Assert.All(cars, c => Assert.True(c.Details.IsAnyPassenger() && c.AI.Mode == TSTrafficAI.AIMode.Traffic));
        Assert.Equal(3, Cops().Count(c => !c.Character.GetCarControl.CharInVehicle));

        Cops().First(c => !c.Character.GetCarControl.CharInVehicle).Character.LifeControl.setDamage(1000, true, Player.Info.GO, Player.Info);
        Frames(40);
        Assert.Equal(2, Object.FindObjectOfType<ControllerMiscPolice>().Stars);
        Assert.All(cars, c => Assert.True(c.AI.Mode == TSTrafficAI.AIMode.Chaser && c.Details.PoliceFlasher.IsActive));

        GroundVehicle car = cars[0];
        WalkerController inside = car.GetComponentsInChildren<WalkerController>(true).First();
        Player.Info.TF.position = car.TF.position + new Vector3(0, 0, 10);
        Frames(60);
        Assert.Equal(TSTrafficAI.AIMode.None, car.AI.Mode);
        Assert.False(car.Details.IsAnyPassenger());
        Assert.False(inside.Character.GetCarControl.CharInVehicle);
        Assert.True(inside.gameObject.activeSelf && inside.enabled);
        Assert.Equal(AI_NPC_States.FightingState, inside.GetComponent<NPC_HumanAI_Controller>().currState);
    }

    /// <summary>
    /// Traffic cars take walkers as passengers; cars left far behind go with their passengers
    /// hidden back to the passengers' pool, and the next car that comes takes one of them (no
    /// police cars here to take the places on the lanes).
    /// </summary>
    [Fact]
    public void PassengersOfCarsLeftFarAreTakenByTheNextCar()
    {
        Walkers();
        Object.FindObjectOfType<PrilaVan.FMPoliceTraffic>().SpawnStop = true;
        GroundVehicle[] cars = Object.FindObjectsOfType<GroundVehicle>().Where(v => v.Details.IsAnyPassenger()).ToArray();
        WalkerController[] passengers = cars.SelectMany(c => c.GetComponentsInChildren<WalkerController>(true)).ToArray();
        Assert.NotEmpty(passengers);
        Assert.All(passengers, p => Assert.True(p.Character.GetCarControl.CharInVehicle && !p.enabled));

        Player.Info.TF.position = new Vector3(0, 0, 300);
        Frames(30 * 2);
        Assert.All(cars, c => Assert.False(c.GO.activeSelf));
        Assert.All(passengers, p => Assert.False(p.gameObject.activeSelf || p.Character.GetCarControl.CharInVehicle || p.transform.parent != null));

        Player.Info.TF.position = new Vector3(0, 0, -5);
        Frames(30 * 8);   // the spawner's next round
        Assert.Contains(passengers, p => p.Character.GetCarControl.CharInVehicle && p.GetComponentInParent<GroundVehicle>().GO.activeSelf);
    }

    [Fact]
    public void AKilledWalkerDropsItsMoneyWhereItFell()
    {
        WalkerController walker = Walkers().First();
        Vector3 at = walker.transform.position;
        walker.Character.LifeControl.setDamage(1000, true, Player.Info.GO, Player.Info);
        Frames(1);
        MoneyCash money = Assert.Single(Object.FindObjectsOfType<MoneyCash>());
        Assert.Equal(at, money.transform.position);
        Assert.Equal(20, money.Count);
    }
    /// <summary>
    /// A story mission's alarm: the police cars its spawners made get their flashers on, then it
    /// tells the mission's cut scene (the electronics mission's analytics hear it).
    /// </summary>
    [Fact]
    public void TheAlarmSwitchesItsPoliceCarsFlashersOnAndTellsItsCutScene()
    {
        Walkers();
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        PrilaVan.FMPoliceTraffic traffic = Object.FindObjectOfType<PrilaVan.FMPoliceTraffic>();
        GameObject police = ((System.Collections.Generic.List<GameObject>)typeof(PrilaVan.FMPoliceTraffic).GetField("m_PolicePrefabs", flags).GetValue(traffic))[0];
        PrilaVan.SpawnerForWaypoint[] cars = new PrilaVan.SpawnerForWaypoint[2];
        int told = 0;
        System.Action tell = () => told++;
        PoliceActivateAlarm.CutsceneAfterExitToElectro += tell;
        EngineLoop.Build(() =>
        {
            for (int i = 0; i < cars.Length; i++)
            {
                cars[i] = new GameObject("AlarmCar" + i).AddComponent<PrilaVan.SpawnerForWaypoint>();
                typeof(PrilaVan.SpawnerForWaypoint).GetField("m_Prefab", flags).SetValue(cars[i], police);
            }
            PoliceActivateAlarm alarm = new GameObject("Alarm").AddComponent<PoliceActivateAlarm>();
            typeof(PoliceActivateAlarm).GetField("m_Cars", flags).SetValue(alarm, cars);
        });
        Frames(1);
        PoliceActivateAlarm.CutsceneAfterExitToElectro -= tell;
        Assert.Equal(1, told);
        Assert.All(cars, c => Assert.True(c.Get().GetComponent<GroundVehicle>().Details.PoliceFlasher.IsActive));
    }
    /// <summary>
    /// A walker at liberty reacts now and then (a random draw) to the hero coming within its
    /// personal space: it may turn its head to look at him while he stands in front of it, and it
    /// stops looking once he is away again.
    /// </summary>
    [Fact]
    public void AWalkerTheHeroComesNearMayLookAtHimUntilHeLeaves()
    {
        WalkerController walker = Walkers().First(w => w.GetComponent<NPC_HumanAI_Controller>().currState == AI_NPC_States.FreedomState);
        IKController.UnitLookIK look = walker.Character.IK.tl;
        Transform hero = Player.CurrentObjectPlayerControl;
        for (int n = 0; n < 60 && !look.LookOn; n++)
        {
            hero.position = walker.transform.position + walker.transform.forward * 2;
            Frames(3);
            if (look.LookOn) break;
            hero.position = walker.transform.position + walker.transform.forward * 20;
            Frames(3);
        }
        Assert.True(look.LookOn);
        Assert.Equal(AI_NPC_States.FreedomState, walker.GetComponent<NPC_HumanAI_Controller>().currState);

        hero.position = walker.transform.position + walker.transform.forward * 20;
        Frames(3);
        Assert.False(look.LookOn);
    }
}
