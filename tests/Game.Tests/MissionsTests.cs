using System.Collections.Generic;
using System.Reflection;
using OSM;
using UserMessages;
using PrilaVan;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MissionsTests : TestWorld
{
    /// <summary>Sets a field the way the inspector does (private serialized ones too).</summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(target, value);
    }

    [Fact]
    public void CraneMagnetLiftsABoxAndDropsItOnSpace()
    {
        PickingCrane crane = null;
        GameObject magnet = null, box = null;
        EngineLoop.Build(() =>
        {
            crane = new GameObject("Crane").AddComponent<PickingCrane>();
            Transform shoulder = new GameObject("Shoulder").transform;
            shoulder.SetParent(crane.transform);
            Transform rope = new GameObject("Rope").transform;
            rope.SetParent(shoulder);
            magnet = new GameObject("Magnet");
            magnet.transform.SetParent(shoulder);
            magnet.transform.localPosition = new Vector3(0f, 5f, 0f);
            magnet.AddComponent<BoxCollider>().isTrigger = true;
            magnet.AddComponent<PickingCraneMagnet>();
            Set(crane, "shoulder", shoulder);
            Set(crane, "rope", rope);
            Set(crane, "magnet", magnet.transform);
            Set(crane, "mMesh", new Mesh());
            crane.upPos = 10f;

            box = new GameObject("Box");
            box.tag = "Box";
            box.transform.position = new Vector3(0f, 0f, 8f);
            box.AddComponent<BoxCollider>();
            box.AddComponent<Rigidbody>();
        });
        int picked = 0;
        crane.OnPickedUp += () => picked++;
        Frames(1);

        // Lowering the magnet with the down key.
        Input.SetKey(KeyCode.DownArrow, true);
        Frames(10);
        Input.SetKey(KeyCode.DownArrow, false);
        Assert.True(crane.MagnetHeight < 5f);

        magnet.SendMessage("OnTriggerEnter", box.GetComponent<Collider>());
        Frames(15);
        Assert.Equal(1, picked);
        FixedJoint link = magnet.GetComponent<FixedJoint>();
        Assert.NotNull(link);
        Assert.Same(box.GetComponent<Rigidbody>(), link.connectedBody);
        Assert.Equal(magnet.transform.position.z, box.transform.position.z, 3);

        // A second box while one hangs is not taken.
        GameObject other = new GameObject("Other");
        other.tag = "Box";
        other.AddComponent<BoxCollider>();
        other.AddComponent<Rigidbody>();
        magnet.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Frames(15);
        Assert.Equal(1, picked);

        Input.SetKey(KeyCode.Space, true);
        Frames(1);
        Input.SetKey(KeyCode.Space, false);
        Frames(1);
        Assert.Null(magnet.GetComponent<FixedJoint>());

        // Just after a drop the magnet does not grab again; a second later it does.
        magnet.SendMessage("OnTriggerEnter", box.GetComponent<Collider>());
        Frames(15);
        Assert.Equal(1, picked);
        Frames(30);
        magnet.SendMessage("OnTriggerEnter", box.GetComponent<Collider>());
        Frames(15);
        Assert.Equal(2, picked);
    }

    /// <summary>The city's dialog viewer (host/Scenes.Missions.cs) with its two panels.</summary>
    static DialogViewer Viewer(out UIPanelMacroDialog dialog, out UIPanelMiniDialog message)
    {
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        Frames(1);
        dialog = DialogViewer.I.GetComponentInChildren<UIPanelMacroDialog>(true);
        message = DialogViewer.I.GetComponentInChildren<UIPanelMiniDialog>(true);
        return DialogViewer.I;
    }

    [Fact]
    public void MessagesShowLineByLineThenReportTheDialogShown()
    {
        UIPanelMacroDialog dialog;
        UIPanelMiniDialog message;
        DialogViewer viewer = Viewer(out dialog, out message);
        int shown = 0;
        viewer.OnDialogWasShown += () => shown++;

        viewer.ShowMessages(new[] { "one", "two" }, false, 1f);
        Assert.True(viewer.IsDialogShow);
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal("one", message.Text.text);
        Frames(31);
        Assert.Equal("two", message.Text.text);

        // A second dialog waits for the first; DeepPaused holds the line on screen.
        viewer.AddDialog("three", false, 1f);
        viewer.DeepPaused = true;
        Frames(60);
        Assert.Equal("two", message.Text.text);
        viewer.DeepPaused = false;
        Frames(31);
        Assert.Equal(1, shown);
        Assert.Equal("three", message.Text.text);
        Frames(31);
        Assert.Equal(2, shown);
        Assert.False(viewer.IsDialogShow);
        Assert.False(message.gameObject.activeSelf);
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void StoryDialogPausesTheGameAndCanBeSkipped()
    {
        UIPanelMacroDialog dialog;
        UIPanelMiniDialog message;
        DialogViewer viewer = Viewer(out dialog, out message);
        int ended = 0, shown = 0;
        viewer.OnDialogWasShown += () => shown++;
        var lines = new[] { new DialogViewer.RecordDialog("Hi", 5f), new DialogViewer.RecordDialog("Bye", 5f) };

        viewer.Show(lines, false, true, () => ended++);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Hi", dialog.Text.text);
        dialog.SkipButton.DownTrigger(0);
        dialog.SkipButton.UpTrigger(0);
        Assert.Equal("Bye", dialog.Text.text);
        Frames(151);
        Assert.Equal(1, ended);
        Assert.Equal(1, shown);
        Assert.True(Time.timeScale > 0f);

        // An empty dialog still ends, one frame later, so handlers added after the call hear it.
        viewer.Show(new DialogViewer.RecordDialog[0], false, false, () => ended++);
        viewer.OnDialogWasShown += () => shown += 10;
        Assert.Equal(1, ended);
        Frames(1);
        Assert.Equal(2, ended);
        Assert.Equal(12, shown);

        // Hide drops what is shown and waiting without calling back.
        viewer.Show(lines, false, true, () => ended++);
        viewer.AddDialog("later", false, 1f);
        viewer.Hide();
        Frames(400);
        Assert.Equal(2, ended);
        Assert.True(Time.timeScale > 0f);
        Assert.False(viewer.IsDialogShow);
    }

    [Fact]
    public void MissionTooltipShowsItsLineAndHidesTheTextWhileADialogIsOpen()
    {
        UIPanelMacroDialog dialog;
        UIPanelMiniDialog message;
        DialogViewer viewer = Viewer(out dialog, out message);
        Text text = MissionTooltip.Instance.GetComponentInChildren<Text>(true);
        // The first mission's step is on it from the start; hidden, it goes.
        Assert.Equal("Get on the roof", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        MissionTooltip.Hide();
        Assert.False(MissionTooltip.Instance.gameObject.activeSelf);

        MissionTooltip.Show("Get in the truck");
        MissionTooltip.Show("");
        Assert.True(MissionTooltip.Instance.gameObject.activeSelf);
        Assert.Equal("Get in the truck", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());

        viewer.ShowMessages(new[] { "Hi" }, false, 1f);
        Frames(1);
        Assert.False(text.enabled);
        Frames(40);
        Assert.True(text.enabled);

        MissionTooltip.Hide();
        Assert.Equal(string.Empty, MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
    }

    /// <summary>A Destination step; its conditions, when given, read another step's IsActivated.</summary>
    static Destination Step(string name, Transform target, SimpleWaypoint condition, SimpleWaypoint failedCondition)
    {
        Destination step = new GameObject(name).AddComponent<Destination>();
        Set(step, "m_Target", target);
        Set(step, "m_Radius", 2f);
        if (condition != null) Bind(step.m_Condition, condition);
        if (failedCondition != null) Bind(step.m_ConditionFailed, failedCondition);
        return step;
    }

    static void Bind(FuncEvent condition, SimpleWaypoint step)
    {
        Set(condition, "Target", step.gameObject);
        Set(condition, "Script", "PrilaVan.SimpleWaypoint");
        Set(condition, "Event", "IsActivated");
    }

    [Fact]
    public void DestinationStepsActivateNearTheirTargetOnlyWhenTheirConditionHolds()
    {
        Destination first = null, second = null, third = null;
        Transform car = null;
        EngineLoop.Build(() =>
        {
            car = new GameObject("Car").transform;
            car.position = new Vector3(20f, 0f, 0f);
            first = Step("First", null, null, null);
            second = Step("Second", car, first, null);
            third = Step("Third", null, null, first);
        });
        Frames(1);
        int reached = 0, events = 0, failed = 0;
        first.m_OnActivation.AddListener(() => reached++);
        first.OnActivation += () => events++;
        third.OnFailed += () => failed++;

        // The second step waits for the first, even at its target.
        second.Check(new DestinationData(car.position));
        Assert.False(second.IsActivated());
        third.Check(new DestinationData(new Vector3(9f, 0f, 0f)));
        Assert.Equal(0, failed);

        first.Check(new DestinationData(new Vector3(3f, 0f, 0f)));
        Assert.False(first.IsActivated());
        first.Check(new DestinationData(new Vector3(1f, 0f, 1f)));
        first.Check(new DestinationData(Vector3.zero));
        Assert.True(first.IsActivated());
        Assert.Equal(1, reached);
        Assert.Equal(2, events);

        // A step with a target follows it.
        car.position = new Vector3(40f, 0f, 0f);
        second.Check(new DestinationData(new Vector3(40f, 0f, 1f)));
        Assert.True(second.IsActivated());
        Assert.Equal(car.position, second.transform.position);

        // The third fails once the first is done, wherever the hero is.
        third.Check(new DestinationData(Vector3.zero));
        Assert.Equal(1, failed);
        Assert.False(third.IsActivated());
    }

    [Fact]
    public void MissionSpawnerMakesItsEnemyOnceAndTheKillStepEndsWithItsLife()
    {
        SpawnAllSpawners part = null;
        SpawnerForWaypoint spawner = null;
        KillWithSpawner kill = null;
        GameObject enemy = EngineLoop.Prefab(() => new GameObject("Enemy", typeof(Life)));
        EngineLoop.Build(() =>
        {
            part = new GameObject("Part").AddComponent<SpawnAllSpawners>();
            spawner = new GameObject("Spawner").AddComponent<SpawnerForWaypoint>();
            spawner.transform.SetParent(part.transform);
            spawner.transform.position = new Vector3(5f, 0f, 5f);
            Set(spawner, "m_Prefab", enemy);
            kill = new GameObject("Kill").AddComponent<KillWithSpawner>();
            Set(kill, "m_Spawner", spawner);
        });
        Frames(1);
        GameObject made = spawner.Get();
        Assert.NotSame(enemy, made);
        Assert.Same(spawner.transform, made.transform.parent);
        Assert.Equal(new Vector3(5f, 0f, 5f), made.transform.position);
        Assert.Same(made.transform, kill.Target());
        part.Spawn();
        part.Spawn();
        Assert.Equal(1, spawner.transform.childCount);

        Life life = made.GetComponent<Life>();
        life.HealthPoints = new ValueInfo { Max = 100f, Value = 100f };
        kill.Check(null);
        Assert.False(kill.IsActivated());
        life.HealthPoints = new ValueInfo { Max = 100f, Value = 0f };
        kill.Check(null);
        Assert.True(kill.IsActivated());

        part.Despawn();
        Frames(1);
        Assert.True(made == null);
    }

    /// <summary>The city with its hero (host/Scenes.Hero.cs) at the city's centre.</summary>
    static MiniKostilMissionController CityWithHero(out CharacterInfo hero)
    {
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        // The traffic's spawner, while the traffic's builder waits on its classes (TRAFFIC_BUILT).
        if (TSTrafficSpawner.I == null)
            EngineLoop.Build(() => new GameObject("TSTrafficSpawner").AddComponent<TSTrafficSpawner>());
        Frames(2);
        hero = Player.Info;
        return MiniKostilMissionController.I;
    }

    /// <summary>Runs frames until the condition holds (at most n).</summary>
    static bool Until(System.Func<bool> condition, int n)
    {
        for (int i = 0; i < n && !condition(); i++) Frames(1);
        return condition();
    }

    [Fact]
    public void FirstMissionStartsWithTheCityAndItsStepTriggersOnTheRoof()
    {
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero);
        Assert.True(missions.HaveMission);
        WholeMissionControllerSpawner mission = Object.FindObjectOfType<WholeMissionControllerSpawner>();
        Assert.NotNull(mission);
        Destination roof = mission.GetComponentInChildren<Destination>();
        Assert.NotNull(roof);
        Frames(10);
        Assert.False(roof.IsActivated());

        hero.TF.position = Scenes.StoryRoof;
        Assert.True(Until(roof.IsActivated, 10));
    }

    [Fact]
    public void FinishingTheFirstMissionPaysSavesAndOffersTheNext()
    {
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero);
        int money = PlayerController.I.ControlCurrency.Money, completed = 0;
        missions.CompleteMission += id => completed = id;
        hero.TF.position = Scenes.StoryRoof;
        Assert.True(Until(() => completed != 0, 300));

        Assert.Equal(1, completed);
        Assert.Equal(money + 1000, PlayerController.I.ControlCurrency.Money);
        Assert.True(PlayerPrefs.HasKey("COMPLETE_MISSION1"));
        Assert.Equal("1000", missions.MissionUI.Completed.RewardCoinsText.text);
        Assert.False(missions.HaveMission);

        // Three seconds later the second mission is offered by a call.
        Assert.True(Until(() => MobilePhoneControl.I.State != MobilePhoneControl.MobileState.Empty, 400));
    }

    [Fact]
    public void AFailedMissionAsksToTryAgainAndThenStartsOver()
    {
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero);
        int failed = -1;
        missions.FailMission += id => failed = id;
        WholeMissionControllerSpawner mission = Object.FindObjectOfType<WholeMissionControllerSpawner>();
        mission.GetComponentInChildren<SubMission>().Mission.OnMissionFailed(hero.gameObject);

        // Two seconds later the loss dialog asks; "Try again" ends the mission as failed.
        UIUserDialogMessage dialog = null;
        Assert.True(Until(() => (dialog = Object.FindObjectOfType<UIUserDialogMessage>()) != null, 200));
        UIPointerDownUpElements buttons = (UIPointerDownUpElements)typeof(UIUserDialogMessage)
            .GetField("Buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        buttons.DownTrigger(0);
        buttons.UpTrigger(0);
        Frames(2);
        Assert.Equal(1, failed);
        Assert.True(mission == null);
        Assert.False(missions.HaveMission);
        Assert.False(PlayerPrefs.HasKey("COMPLETE_MISSION1"));

        // Three seconds later mission 1 starts over.
        Assert.True(Until(() => Object.FindObjectOfType<WholeMissionControllerSpawner>() != null, 400));
        Assert.True(missions.HaveMission);
    }

    [Fact]
    public void ASavedCompletionIsNotPlayedAgainAndASideMissionHoldsTheStoryBack()
    {
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1");
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero);
        Assert.Null(Object.FindObjectOfType<WholeMissionControllerSpawner>());
        Assert.False(missions.HaveMission);

        OSMMissionInfo side = OSMMissionGeneration.GetMissionFromInfo(OSMTypeMission.KillingPeople, 0);
        OSMMissionControl.StartMission(side);
        Assert.True(missions.HaveMission);
        missions.PlayMission(0);
        Assert.Null(Object.FindObjectOfType<WholeMissionControllerSpawner>());
        OSMMissionControl.CancelMission();
        Assert.False(missions.HaveMission);
        missions.PlayMission(0);
        Assert.NotNull(Object.FindObjectOfType<WholeMissionControllerSpawner>());
    }

    [Fact]
    public void GetInEndsOnlyInItsOwnCarAndGetOutInAnyThenTheHerosMissionIsDone()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        VehicleInfo car = VehiclesMiscStaticData.CreateGameVehicleByIDAtPosition((int)CategoryVehicle.CAR, (int)CarsKinds.GrandTur, new Vector3(3, 0, 0));
        VehicleInfo other = VehiclesMiscStaticData.CreateGameVehicleByIDAtPosition((int)CategoryVehicle.CAR, (int)CarsKinds.Blues, new Vector3(-3, 0, 0));
        BotPlayerMission mission = null;
        GetIn getIn = null;
        GetOut getOut = null;
        EngineLoop.Build(() =>
        {
            mission = new GameObject("Ride").AddComponent<BotPlayerMission>();
            getIn = new GameObject("GetIn").AddComponent<GetIn>();
            getOut = new GameObject("GetOut").AddComponent<GetOut>();
            Set(getIn, "m_Target", car);
            // The timed check steers a bot through its MissionAI, which the hero has not: he gets in himself.
            Set(getIn, "m_Timer", 600f);
            Set(getOut, "m_Timer", 600f);
            Set(mission, "m_Tasks", new List<SimpleWaypoint> { getIn, getOut });
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        Frames(1);
        bool? done = null;
        mission.OnCompleteMission += b => done = b;
        VehicleUserMover control = PlayerController.I.VehicleControl;

        control.SitInVehicle(other);
        Frames(1);
        Assert.True(control.IsCurrentVehicle(other));
        control.ExitVehicle();
        Frames(2);
        Assert.False(getIn.IsActivated());
        Assert.Same(getIn, mission.GetCurrentTask());

        control.SitInVehicle(car);
        Frames(1);
        Assert.True(getIn.IsActivated());
        Assert.Same(getOut, mission.GetCurrentTask());
        Assert.Null(done);

        control.ExitVehicle();
        Frames(2);
        Assert.True(getOut.IsActivated());
        Assert.True(done);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }
}
