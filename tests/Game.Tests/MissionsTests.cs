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
        MiniKostilMissionController.BlockStartMission = true;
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
        // Hidden, it goes.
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

    /// <summary>
    /// The city with its hero (host/Scenes.Hero.cs) at the city's centre; without
    /// <paramref name="story"/> no story mission starts (the first one, a lesson, holds the city).
    /// </summary>
    static MiniKostilMissionController CityWithHero(out CharacterInfo hero, bool story = false)
    {
        MiniKostilMissionController.BlockStartMission = !story;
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

    /// <summary>Taps the lessons' panel where its page closes (its background, or its car-seat or plus button) once it takes taps.</summary>
    static void Tap(string where, int id = 0)
    {
        Frames(46);
        UIPointerDownUpElements buttons = (UIPointerDownUpElements)typeof(SplashTutorial)
            .GetField(where, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SplashTutorial.I);
        buttons.DownTrigger(id);
        buttons.UpTrigger(id);
        Frames(1);
    }

    static T Field<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// The hero takes the first mission's lesson (NewRunDriveTutorial_GameScene1) to its end: he
    /// closes the moving page, walks into the car's zone, takes the car-seat page's button and
    /// closes the driving page, breaks a fence with the car and drives it into the target zone.
    /// After each of these steps (0 to 4) <paramref name="step"/> is told.
    /// </summary>
    static void PlayLesson(CharacterInfo hero, System.Action<NewRunDriveTutorial_GameScene1, int> step)
    {
        NewRunDriveTutorial_GameScene1 lesson = null;
        Assert.True(Until(() => (lesson = Object.FindObjectOfType<NewRunDriveTutorial_GameScene1>()) != null, 10));
        Frames(1);
        step(lesson, 0);
        Tap("m_BackGround");
        TriggerZone carZone = Field<TriggerZone>(lesson, "m_CarTriggerZone");
        hero.TF.position = carZone.transform.position;
        carZone.gameObject.SendMessage("OnTriggerEnter", hero.GetComponent<Collider>());
        step(lesson, 1);
        Tap("m_InteractiveButtons");
        Frames(10);
        Tap("m_BackGround");
        Collider car = Field<SpawnerForWaypoint>(lesson, "m_CarSpawner").Get().GetComponent<Collider>();
        step(lesson, 2);
        GameObject fence = Field<SpawnerForWaypoint>(lesson, "m_Zabor2").Get();
        car.transform.position = fence.transform.position;
        fence.SendMessage("OnCollisionEnter", new Collision(car, new Vector3(0, 0, 10), Vector3.zero));
        Frames(1);
        step(lesson, 3);
        TriggerZone target = Field<TriggerZone>(lesson, "m_CarTargetTriggerZone");
        car.transform.position = target.transform.position;
        target.gameObject.SendMessage("OnTriggerEnter", car);
        Frames(1);
        step(lesson, 4);
    }

    /// <summary>
    /// The city starts mission 1, the run-and-drive lesson: its start takes the black screen away
    /// and shows the moving page (the game stands paused); its steps follow the hero into the car,
    /// through a fence and into the target zone, the analytics that mission 1 set up report the
    /// seat, the checkpoint and the end, and the mission is gone.
    /// </summary>
    [Fact]
    public void FirstMissionIsTheRunAndDriveLessonWhoseStepsFollowTheHero()
    {
        // The analytics of earlier tests' cities stay on the lesson's static events (nothing takes them off when a city goes).
        foreach (string e in new[] { "PlayerSeatInVehicle", "PlayerGoToCheckpoint", "End" })
            typeof(NewRunDriveTutorial_GameScene1).GetField(e, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero, true);
        Assert.True(missions.HaveMission);
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            PlayLesson(hero, (lesson, step) =>
            {
                string task = lesson.GetCurrentTask() == null ? null : lesson.GetCurrentTask().name;
                switch (step)
                {
                    case 0:
                        Assert.False(BlackScreen.Instance.Image.enabled);
                        Assert.True(GameController.Paused);
                        Assert.Equal("GoToCar_Condition", task);
                        break;
                    case 2:
                        Assert.True(PlayerController.I.VehicleControl.IsCurrentVehicle(Field<VehicleInfo>(lesson, "m_VehicleInfo")));
                        Assert.False(GameController.Paused);
                        Assert.Equal("OnTrigger_DestroyedZabor", task);
                        break;
                    case 3:
                        Assert.Equal("DriveToHome_Condition", task);
                        break;
                }
            });
        }
        finally
        {
            System.Console.SetOut(console);
        }
        const string tag = "[Log] AppMetrica event: <Mission NewTutorial> ";
        Assert.Equal(new[] { "Игрок сел в транспорт", "Игрок доехал до точки", "Миссия завершена" },
            System.Array.ConvertAll(System.Array.FindAll(log.ToString().Split('\n'), l => l.StartsWith(tag)), l => l.Substring(tag.Length).TrimEnd()));
        Assert.True(Until(() => Object.FindObjectOfType<WholeMissionControllerSpawner>() == null, 10));
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void FinishingTheFirstMissionPaysSavesAndOffersTheNext()
    {
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero, true);
        int money = PlayerController.I.ControlCurrency.Money, completed = 0;
        missions.CompleteMission += id => completed = id;
        PlayLesson(hero, (lesson, step) => { });

        Assert.Equal(1, completed);
        Assert.Equal(money + 1000, PlayerController.I.ControlCurrency.Money);
        Assert.True(PlayerPrefs.HasKey("COMPLETE_MISSION1"));
        Assert.Equal("1000", missions.MissionUI.Completed.RewardCoinsText.text);
        Assert.False(missions.HaveMission);

        // Three seconds later the second mission is offered by a call; at five the lessons' panel
        // points at the plus button (hidden meanwhile) and pauses the game.
        Assert.True(Until(() => MobilePhoneControl.I.State != MobilePhoneControl.MobileState.Empty, 400));
        Assert.True(Until(() => GameController.Paused, 200));
        Assert.True(GameObject.Find("SplashTutorial").transform.Find("PlusButton").gameObject.activeSelf);
        Assert.False(BonusesController.Instance.PlusButton.gameObject.activeSelf);

        // The page's plus button opens the bonuses in its place; their cancel button closes them,
        // the game runs on and the call rings.
        Tap("m_InteractiveButtons", 1);
        UIBonusesPanel bonuses = BonusesController.Instance.UIPanel;
        Assert.True(bonuses.gameObject.activeSelf);
        Assert.True(BonusesController.Instance.PlusButton.gameObject.activeSelf);
        bonuses.transform.Find("Cancel").GetComponent<Button>().onClick.Invoke();
        Assert.False(bonuses.gameObject.activeSelf);
        Assert.False(GameController.Paused);
        Assert.True(Until(() => GameObject.Find("MobilePhoneUI").transform.Find("MobilePhonePanel").gameObject.activeSelf, 20 * 30));
    }

    /// <summary>
    /// With mission 1 done, the call offering mission 2 rings on the call panel; its reject button
    /// ends it, mission 2's analytics hear the call skipped and no mission starts.
    /// </summary>
    [Fact]
    public void TheCallOfferingMissionTwoIsRejectedWithItsButton()
    {
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1");
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero, true);
        GameObject panel = GameObject.Find("MobilePhoneUI").transform.Find("MobilePhonePanel").gameObject;
        Assert.True(Until(() => panel.activeSelf, 20 * 30));
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            UIPointerDownUpElements buttons = panel.GetComponentInChildren<UIPointerDownUpElements>();
            buttons.DownTrigger(1);
            buttons.UpTrigger(1);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Contains("AppMetrica event: <Mission Jimmy> Игрок скипнул звонок", log.ToString());
        Assert.False(panel.activeSelf);
        Assert.False(missions.HaveMission);
    }

    /// <summary>
    /// GoToHouseMission (a step of a later mission, with a door and a place inside) and the
    /// CutScene1_3 after it, as one sub-mission: the door fades the screen and moves the hero
    /// inside, where the step waiting for it ends the step; the cut scene's end completes mission 1.
    /// </summary>
    [Fact]
    public void TheDoorStepMovesTheHeroInsideAndTheCutSceneAfterItCompletesMissionOne()
    {
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero);
        int completed = 0;
        missions.CompleteMission += id => completed = id;
        Transform inside = null;
        GameObject part = EngineLoop.Prefab(() =>
        {
            SubMission sub = new GameObject("SubMission").AddComponent<SubMission>();
            GameObject go = new GameObject("Mission");
            go.transform.SetParent(sub.transform);
            go.SetActive(false);
            GoToHouseMission mission = go.AddComponent<GoToHouseMission>();
            Set(mission, "targetTeleport", inside = new GameObject("Inside").transform);
            inside.SetParent(go.transform);
            inside.position = new Vector3(0, 0, 40);
            Set(mission, "gotoInTrigger", go.AddComponent<TriggerZone>());
            Set(mission, "looooooooook", inside);
            Destination step = Step("Step", inside, null, null);
            step.transform.SetParent(go.transform);
            Set(step.m_Condition, "Target", go);
            Set(step.m_Condition, "Script", "PrilaVan.GoToHouseMission");
            Set(step.m_Condition, "Event", "CheckGotoInTrigger");
            Set(mission, "m_Tasks", new List<SimpleWaypoint> { step });
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
            sub.Mission = mission;
            GameObject after = new GameObject("After");
            after.transform.SetParent(sub.transform);
            after.SetActive(false);
            CutScene1_3 scene = after.AddComponent<CutScene1_3>();
            Set(scene, "m_PlayerPos", inside);
            CameraControlPoint point = new CameraControlPoint { Position = inside, OnEnd = new UnityEngine.Events.UnityEvent() };
            point.OnEnd.AddListener(scene.End);
            sub.After = after.AddComponent<CameraEffectCutScene>();
            Set(sub.After, "m_ControlPoints", new List<CameraControlPoint> { point });
            return sub.gameObject;
        });
        EngineLoop.Build(() => Set(new GameObject("Whole").AddComponent<WholeMissionControllerSpawner>(), "m_SubMissions", new List<SubMission> { part.GetComponent<SubMission>() }));
        Frames(2);
        Object.FindObjectOfType<GoToHouseMission>().gameObject.SendMessage("OnTriggerEnter", hero.GetComponent<Collider>());
        Assert.True(Until(() => hero.TF.position == new Vector3(0, 0, 40), 100));
        Assert.Equal(0, completed);
        Assert.True(Until(() => completed == 1, 400));
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void AFailedMissionAsksToTryAgainAndThenStartsOver()
    {
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero, true);
        int failed = -1;
        missions.FailMission += id => failed = id;
        WholeMissionControllerSpawner mission = Object.FindObjectOfType<WholeMissionControllerSpawner>();
        // The lesson has no failure of its own: its sub-mission fails as any other, through the mission's OnMissionFailed.
        Tap("m_BackGround");
        mission.GetComponentInChildren<SubMission>().Mission.OnMissionFailed(hero.gameObject);

        // Two seconds later the loss dialog asks; "Try again" ends the mission as failed.
        Answer(0);
        Assert.Equal(1, failed);
        Assert.True(mission == null);
        Assert.False(missions.HaveMission);
        Assert.False(PlayerPrefs.HasKey("COMPLETE_MISSION1"));

        // Three seconds later mission 1 starts over.
        Assert.True(Until(() => Object.FindObjectOfType<WholeMissionControllerSpawner>() != null, 400));
        Assert.True(missions.HaveMission);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void ASavedCompletionIsNotPlayedAgainAndASideMissionHoldsTheStoryBack()
    {
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1");
        CharacterInfo hero;
        MiniKostilMissionController missions = CityWithHero(out hero, true);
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
            // A short timed check would seat the hero in the car itself (GetInBehaviour): he gets in himself.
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

    /// <summary>A mission's character: the city's body with its combat parts and MissionAI.</summary>
    static GameObject Zed(Vector3 position)
    {
        GameObject go = Scenes.HeroBody("Zed", position);
        Scenes.CharacterWeapons(go);
        go.GetComponent<Healther>().Health = 100;
        go.AddComponent<MissionAI>();
        return go;
    }

    /// <summary>
    /// A bot's mission as a mission prefab holds one: IBotMission beside the spawner that makes its
    /// bot (Zed), with its steps; built inside a Build.
    /// </summary>
    static IBotMission BotMission(Vector3 position, params SimpleWaypoint[] steps)
    {
        SpawnerForWaypoint spawner = new GameObject("BotMission").AddComponent<SpawnerForWaypoint>();
        spawner.transform.position = position;
        Set(spawner, "m_Prefab", EngineLoop.Prefab(() => Zed(Vector3.zero)));
        IBotMission mission = spawner.gameObject.AddComponent<IBotMission>();
        Set(mission, "m_PrefabCharacter", spawner);
        foreach (SimpleWaypoint step in steps) Set(step, "m_Timer", 0.1f);
        Set(mission, "m_Tasks", new List<SimpleWaypoint>(steps));
        Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        return mission;
    }

    static CharacterInfo Bot(IBotMission mission)
    {
        return mission.GetComponent<SpawnerForWaypoint>().Get().GetComponent<CharacterInfo>();
    }

    /// <summary>
    /// The hero's own mission (BotPlayerMission, which paces him through his MissionAI) waits for him
    /// at a meeting point; a bot's mission sends the bot after him (ChasePlayer) until then, and
    /// afterwards to its place (Destination), where the bot's mission ends. Its steps are shown
    /// (MapMissionObject) only while current.
    /// </summary>
    [Fact]
    public void BotMissionSendsItsBotAfterTheHeroUntilTheyMeetThenToItsPlace()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        BotPlayerMission heroMission = null;
        IBotMission botMission = null;
        Destination meet = null, place = null;
        ChasePlayer follow = null;
        EngineLoop.Build(() =>
        {
            meet = Step("Meet", null, null, null);
            meet.transform.position = new Vector3(0f, 0f, -30f);
            Set(meet, "m_Timer", 0.1f);
            heroMission = new GameObject("HeroMission").AddComponent<BotPlayerMission>();
            Set(heroMission, "m_Tasks", new List<SimpleWaypoint> { meet });
            Set(heroMission, "m_HiddenTasks", new List<SimpleWaypoint>());

            follow = new GameObject("Follow").AddComponent<ChasePlayer>();
            Bind(follow.m_Condition, meet);
            place = Step("Place", null, null, null);
            place.transform.position = new Vector3(-20f, 0f, 0f);
            botMission = BotMission(new Vector3(10f, 0f, 0f), follow, place);
            // Its steps are on the map only while current.
            typeof(IMission).GetField("m_HideInactiveWaipoints", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(botMission, true);
            follow.gameObject.AddComponent<MapMissionObject>();
            place.gameObject.AddComponent<MapMissionObject>();
        });
        Frames(1);
        bool? heroDone = null, botDone = null;
        heroMission.OnCompleteMission += b => heroDone = b;
        botMission.OnCompleteMission += b => botDone = b;
        CharacterInfo bot = Bot(botMission);

        Frames(10);
        Assert.Same(hero.TF, bot.AI.GetTarget);
        Assert.Equal(TypeLinearMove.Run, bot.AI.TypeMove);
        Assert.Same(follow, botMission.GetCurrentTask());
        Assert.False(place.gameObject.activeSelf);

        hero.TF.position = meet.transform.position;
        Assert.True(Until(() => heroDone == true, 10));
        Assert.True(Until(() => botMission.GetCurrentTask() == place, 10));
        Frames(10);
        Assert.Same(place.transform, bot.AI.GetTarget);
        Assert.True(place.gameObject.activeSelf);
        Assert.False(follow.gameObject.activeSelf);
        Assert.Null(botDone);

        bot.TF.position = place.transform.position;
        Assert.True(Until(() => botDone == true, 10));
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>A bot that chased the hero goes after its next chase step's target once the first step ends.</summary>
    [Fact]
    public void BotChasingTheHeroTurnsToTheNextChaseStepsTarget()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        Destination meet = null;
        GameObject other = null;
        IBotMission mission = null;
        EngineLoop.Build(() =>
        {
            meet = Step("Meet", null, null, null);
            ChasePlayer follow = new GameObject("Follow").AddComponent<ChasePlayer>();
            Bind(follow.m_Condition, meet);
            other = Zed(new Vector3(-20f, 0f, 0f));
            ChaseTarget chase = new GameObject("Chase").AddComponent<ChaseTarget>();
            Set(chase, "m_Target", other.transform);
            Bind(chase.m_Condition, Step("Never", null, null, null));
            mission = BotMission(new Vector3(10f, 0f, 0f), follow, chase);
        });
        Frames(10);
        CharacterInfo bot = Bot(mission);
        Assert.Same(hero.TF, bot.AI.GetTarget);

        meet.Check(new DestinationData(meet.transform.position));
        Assert.True(Until(() => bot.AI.GetTarget == other.transform, 10));
    }

    /// <summary>A Kill step has the bot attack its target; once the target dies the step ends and the bot stops.</summary>
    [Fact]
    public void KillStepSetsTheBotOnItsTargetUntilTheTargetDies()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        GameObject enemy = null;
        IBotMission mission = null;
        EngineLoop.Build(() =>
        {
            enemy = Scenes.HeroBody("Enemy", new Vector3(0f, 0f, 15f));
            Scenes.CharacterWeapons(enemy);
            enemy.GetComponent<Healther>().Health = 100;
            Kill kill = new GameObject("Kill").AddComponent<Kill>();
            Set(kill, "m_Target", enemy.transform);
            mission = BotMission(new Vector3(10f, 0f, 0f), kill);
        });
        Frames(1);
        bool? done = null;
        mission.OnCompleteMission += b => done = b;
        CharacterInfo bot = Bot(mission);

        Frames(10);
        Assert.Same(enemy.transform, bot.CombatControl.Target);
        Assert.Null(done);

        enemy.GetComponent<Healther>().setDamage(1000, true, bot.GO, bot);
        Assert.True(Until(() => done == true, 10));
        Assert.Null(bot.CombatControl.Target);
    }

    static House.ShopWeapon OnSale(WeaponsKinds kind)
    {
        foreach (House.ShopWeaponCategory category in Object.FindObjectOfType<ControllerShopWeapons>().GetCategoriesList())
            foreach (House.ShopWeapon weapon in category.Models)
                if (weapon.Kind == kind)
                    return weapon;
        return null;
    }

    /// <summary>
    /// The shop steps: GetRiffleMission's step (its condition reads CheckBuyWeapon) ends only once a
    /// sniper rifle is bought, and the mission goes with its tooltip; a second GetRiffleMission then
    /// shows no tooltip and its step ends at once; GetWeaponMission finds a rifle already owned, and
    /// a failure removes it.
    /// </summary>
    [Fact]
    public void RifleStepEndsOnASniperBoughtAndTheWeaponMissionFindsOneOwned()
    {
        StaticData.LoadAllAsset();
        CharacterInfo hero;
        CityWithHero(out hero);
        PlayerController.I.ControlCurrency.Money = 100000;
        GetRiffleMission rifle = null;
        Trigger bought = null;
        void BuildRifle() => EngineLoop.Build(() =>
        {
            rifle = new GameObject("GetRiffle").AddComponent<GetRiffleMission>();
            bought = When(rifle, "CheckBuyWeapon");
            Set(rifle, "m_Tasks", new List<SimpleWaypoint> { bought });
            Set(rifle, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        BuildRifle();
        Frames(10);
        Assert.Equal("Buy Sniper Riffle!", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        Assert.True(OnSale(WeaponsKinds.Stack_1798).Buy(CurrencyType.MONEY));
        Frames(10);
        Assert.False(bought.IsActivated());

        Assert.True(OnSale(WeaponsKinds.SV_106).Buy(CurrencyType.MONEY));
        Assert.True(Until(bought.IsActivated, 10));
        Frames(1);
        Assert.True(rifle == null);
        Assert.Equal(string.Empty, MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());

        BuildRifle();
        Frames(1);
        Assert.Equal(string.Empty, MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        Assert.True(Until(bought.IsActivated, 10));

        GetWeaponMission weapon = null;
        EngineLoop.Build(() =>
        {
            weapon = new GameObject("GetWeapon").AddComponent<GetWeaponMission>();
            Set(weapon, "m_Category", WeaponsSubTypes.SNIPER);
            Set(weapon, "m_Count", 1);
            Set(weapon, "m_Tasks", new List<SimpleWaypoint>());
            Set(weapon, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        Frames(1);
        Assert.True(weapon.CheckBuyWeapon());
        weapon.OnMissionFailed(hero.GO);
        Frames(1);
        Assert.True(weapon == null);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>
    /// GetTruckMission: reaching Zed starts the way to the truck; while the hero rides without Zed
    /// the tooltip asks to pick him up and Zed's marker shows, until Zed is in the same car; Zed's
    /// death, once a step lets him die, fails the mission, which takes him along.
    /// </summary>
    [Fact]
    public void TruckMissionAsksToPickUpZedWhileTheHeroRidesWithoutHim()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        VehicleInfo truck = VehiclesMiscStaticData.CreateGameVehicleByIDAtPosition((int)CategoryVehicle.CAR, (int)CarsKinds.GrandTur, new Vector3(5, 0, 0));
        GetTruckMission mission = null;
        CharacterInfo zed = null;
        Destination toZed = null;
        GetIn getIn = null;
        GameObject marker = null;
        EngineLoop.Build(() =>
        {
            zed = Zed(new Vector3(0f, 0f, -20f)).GetComponent<CharacterInfo>();
            toZed = Step("ToZed", zed.transform, null, null);
            Set(toZed, "m_Timer", 0.1f);
            getIn = new GameObject("Truck").AddComponent<GetIn>();
            Set(getIn, "m_Target", truck);
            marker = new GameObject("ZedMarker");
            mission = new GameObject("GetTruck").AddComponent<GetTruckMission>();
            Set(mission, "m_Zed", zed);
            Set(mission, "zedMappedObject", marker);
            Set(mission, "m_Tasks", new List<SimpleWaypoint> { toZed, getIn, Step("Storage", null, null, null) });
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
            toZed.m_OnActivation.AddListener(mission.GoToZed_OnActivation);
            toZed.m_OnActivation.AddListener(() => mission.ZedCarCheck(true));
        });
        Frames(2);
        Assert.Equal("Go to Zed!", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        Assert.True(zed.GetComponent<Healther>().Immortal);

        hero.TF.position = zed.TF.position;
        Assert.True(Until(toZed.IsActivated, 10));
        Assert.True(mission.GetZed());
        Assert.Same(getIn, mission.GetCurrentTask());

        PlayerController.I.VehicleControl.SitInVehicle(truck);
        Frames(2);
        Assert.True(getIn.IsActivated());
        Assert.Equal("Pick up Zed!", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        Assert.True(marker.activeSelf);

        zed.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoj(truck, TypeOfPassengers.Passenger);
        Frames(2);
        Assert.Equal("Get to the truck", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        Assert.False(marker.activeSelf);

        zed.LifeControl.setDamage(100000, true);
        Frames(1);
        Assert.False(mission == null);
        mission.MakeZedImmortal(false);
        zed.LifeControl.setDamage(100000, true);
        Frames(1);
        Assert.True(mission == null);
        Assert.True(zed == null);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>A step that ends when a mission's own check (a method with no arguments returning bool) holds.</summary>
    static Trigger When(MonoBehaviour mission, string check)
    {
        Trigger step = new GameObject(check).AddComponent<Trigger>();
        Set(step, "m_Timer", 0.1f);
        Set(step.m_Condition, "Target", mission.gameObject);
        Set(step.m_Condition, "Script", mission.GetType().FullName);
        Set(step.m_Condition, "Event", check);
        return step;
    }

    /// <summary>
    /// PersuitMission: four stars and four cops armed and set on the hero; its steps end once the
    /// hero sits in the mission's car (not another), once the stars are gone, then once Zed is home,
    /// which completes story mission 4 and takes Zed away; the hero dying later leaves it be. A second
    /// chase failed with Zed seated in the car no longer takes him out when the hero leaves it, nor
    /// fails again when the hero dies.
    /// </summary>
    [Fact]
    public void ChaseMissionSetsCopsOnTheHeroAndEndsWithZedHomeAfterTheStarsAreGone()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        VehicleInfo other = VehiclesMiscStaticData.CreateGameVehicleByIDAtPosition((int)CategoryVehicle.CAR, (int)CarsKinds.Blues, new Vector3(-5, 0, 0));
        PersuitMission mission = null;
        CharacterInfo zed = null;
        SpawnerForWaypoint car = null;
        IObjectForWaypoint[] cops = new IObjectForWaypoint[4];
        Trigger inCar = null, escaped = null, home = null;
        EngineLoop.Build(() =>
        {
            zed = Zed(new Vector3(3f, 0f, 0f)).GetComponent<CharacterInfo>();
            car = new GameObject("Car").AddComponent<SpawnerForWaypoint>();
            car.transform.position = new Vector3(5f, 0f, 0f);
            Set(car, "m_Prefab", EngineLoop.Prefab(() => Scenes.Car(CarsKinds.GrandTur)));
            GameObject cop = EngineLoop.Prefab(() => Zed(Vector3.zero));
            for (int i = 0; i < cops.Length; i++)
            {
                cops[i] = new GameObject("Cop" + i).AddComponent<SpawnerForWaypoint>();
                cops[i].transform.position = new Vector3(10f * i, 0f, 20f);
                Set(cops[i], "m_Prefab", cop);
            }
            mission = new GameObject("Persuit").AddComponent<PersuitMission>();
            Set(mission, "m_Zed", zed);
            Set(mission, "CarSpawner", car);
            Set(mission, "m_Policemans", cops);
            inCar = When(mission, "PlayerSitInVehicle");
            escaped = When(mission, "LeaveMeAlone");
            home = When(mission, "ZedInHome");
            Set(mission, "m_Tasks", new List<SimpleWaypoint> { inCar, escaped, home });
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        Frames(2);
        Assert.Equal(4, ControllerMiscPolice.I.Stars);
        Assert.False(zed.GO.activeSelf);
        CharacterInfo first = cops[0].Get().GetComponent<CharacterInfo>(), last = cops[3].Get().GetComponent<CharacterInfo>();
        Assert.Same(hero.TF, last.CombatControl.Target);
        Assert.Equal((int)WeaponsKinds.G_17, first.Inventory.Weapons.CurrentWeapon.TYPE);

        PlayerController.I.VehicleControl.SitInVehicle(other);
        Frames(10);
        Assert.False(inCar.IsActivated());
        PlayerController.I.VehicleControl.ExitVehicle();
        Frames(2);
        PlayerController.I.VehicleControl.SitInVehicle(car.Get().GetComponent<VehicleInfo>());
        Assert.True(Until(inCar.IsActivated, 10));

        Frames(10);
        Assert.False(escaped.IsActivated());
        ControllerMiscPolice.I.Stars = 0;
        Assert.True(Until(escaped.IsActivated, 10));

        mission.LastCheckPoint();
        Assert.True(Until(home.IsActivated, 10));
        Frames(1);
        Assert.True(PlayerPrefs.HasKey("COMPLETE_MISSION4"));
        Assert.True(zed == null);

        PersuitMission failed = null;
        EngineLoop.Build(() =>
        {
            zed = Zed(new Vector3(3f, 0f, 0f)).GetComponent<CharacterInfo>();
            failed = new GameObject("Persuit").AddComponent<PersuitMission>();
            Set(failed, "m_Zed", zed);
            Set(failed, "CarSpawner", car);
            Set(failed, "m_Policemans", cops);
            Set(failed, "m_Tasks", new List<SimpleWaypoint> { When(failed, "ZedInHome") });
            Set(failed, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        Frames(2);
        failed.FirstSeatInVehAXAXAXAX();
        int failures = 0;
        failed.OnMissionFailed += o => failures++;
        failed.OnMissionFailed(hero.GO);
        Frames(1);
        Assert.True(failed == null);
        PlayerController.I.VehicleControl.ExitVehicle();
        Frames(2);
        Assert.True(zed.GetCarControl.CharInVehicle);

        hero.LifeControl.setDamage(100000, true);
        Frames(2);
        Assert.True(mission != null);
        Assert.Equal(1, failures);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>
    /// BotCarMission: the car its spawner makes is sent to its Destination step (the traffic AI's
    /// one-point path there); the car reaching it ends the step and, with no step left, the car is
    /// held on its brakes.
    /// </summary>
    [Fact]
    public void CarMissionDrivesItsCarToItsStepThenHoldsIt()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        BotCarMission mission = null;
        SpawnerForWaypoint spawner = null;
        Destination stop = null;
        EngineLoop.Build(() =>
        {
            spawner = new GameObject("Car").AddComponent<SpawnerForWaypoint>();
            spawner.transform.position = new Vector3(10f, 0f, 0f);
            Set(spawner, "m_Prefab", EngineLoop.Prefab(() => Scenes.Car(CarsKinds.GrandTur)));
            stop = Step("Stop", null, null, null);
            stop.transform.position = new Vector3(10f, 0f, 60f);
            mission = spawner.gameObject.AddComponent<BotCarMission>();
            Set(mission, "m_Prefab", spawner);
            Set(mission, "m_Tasks", new List<SimpleWaypoint> { stop });
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        Frames(2);
        bool? done = null;
        mission.OnCompleteMission += b => done = b;
        VehicleInfo car = spawner.Get().GetComponent<VehicleInfo>();
        TSTrafficAI ai = car.GetComponent<TSTrafficAI>();
        GtaStyleCarController gta = car.GetComponent<GtaStyleCarController>();
        Assert.Equal(TSTrafficAI.AIMode.FollowPath, ai.behaviorSelector);
        Assert.Equal(stop.transform.position, ai.NextTarget);

        car.TF.position = stop.transform.position;
        Assert.True(Until(() => done == true, 5));
        Frames(1);
        Assert.Equal(999999f, gta.accelarationBrake);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    static DefendZedMission DefendZed(out CharacterInfo zed)
    {
        DefendZedMission mission = null;
        CharacterInfo made = null;
        EngineLoop.Build(() =>
        {
            made = Zed(Vector3.zero).GetComponent<CharacterInfo>();
            Transform start = new GameObject("ZedStart").transform;
            start.position = new Vector3(30f, 0f, 30f);
            GameObject bar = EngineLoop.Prefab(() =>
            {
                GameObject go = new GameObject("HPBar", typeof(RectTransform));
                NPCHPBar hp = go.AddComponent<NPCHPBar>();
                Set(hp, "barIMG", go.AddComponent<Image>());
                GameObject back = new GameObject("Back", typeof(RectTransform));
                back.transform.SetParent(go.transform, false);
                Set(hp, "backgroundIMG", back.AddComponent<Image>());
                return go;
            });
            mission = new GameObject("DefendZed").AddComponent<DefendZedMission>();
            Set(mission, "originalZed", made);
            Set(mission, "zedStartPoint", start);
            Set(mission, "m_NPCHPBar", bar);
            Set(mission, "tpBack", new GameObject("Back").transform);
            Set(mission, "m_Tasks", new List<SimpleWaypoint> { When(mission, "HaveISeenZed"), When(mission, "ZedEscaped") });
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        zed = made;
        return mission;
    }

    /// <summary>
    /// DefendZedMission: Zed waits mortal and crouching at his start point and the stars are held at
    /// none; seeing him through the sniper scope ends the first step, his escape the mission (the
    /// police come back and he is immortal); in a second run his health bar shows his wounds and his
    /// death fails the mission after the black screen and the hero is taken back.
    /// </summary>
    [Fact]
    public void CoverMissionWatchesZedThroughTheScopeUntilHeEscapesOrDies()
    {
        CharacterInfo hero, zed;
        CityWithHero(out hero);
        DefendZedMission mission = DefendZed(out zed);
        Frames(5);
        Assert.Equal(new Vector3(30f, 0f, 30f), zed.TF.position);
        Assert.True(zed.MoveControl.IsCrouch);
        Assert.False(zed.GetComponent<Healther>().Immortal);
        Assert.Equal(0, ControllerMiscPolice.I.MaxStar);
        Assert.False(mission.HaveISeenZed());

        Weapons.SniperRifleControl.I.OnTarget(Physics.RaycastAll(new Vector3(30f, 1f, 0f), Vector3.forward, 1000f));
        Assert.True(mission.HaveISeenZed());
        Assert.Equal(string.Empty, MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        mission.ZedEscapedYay();
        Assert.True(Until(() => mission == null, 20));
        Assert.Equal(5, ControllerMiscPolice.I.MaxStar);
        Assert.True(zed.GetComponent<Healther>().Immortal);

        Object.Destroy(zed.gameObject);
        mission = DefendZed(out zed);
        hero.TF.position = new Vector3(0f, 0f, -50f);
        Frames(5);
        // His health bar, over him on the screen, shows what is left of his health.
        Image bar = Object.FindObjectOfType<NPCHPBar>().GetComponent<Image>();
        Healther life = zed.GetComponent<Healther>();
        life.setDamage(life.Health / 4, true);
        Assert.Equal(0.75f, bar.fillAmount, 2);
        zed.LifeControl.setDamage(100000, true);
        Frames(30);
        Assert.False(mission == null);
        Assert.True(Until(() => mission == null, 60));
        Assert.Equal(Vector3.zero, hero.TF.position);
        Assert.False(zed.GO.activeSelf);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>
    /// ZedShootCops: Zed on his seat takes a police car in sight (not another car) as his target,
    /// and the next one when it is wrecked; three police cars wrecked are counted.
    /// </summary>
    [Fact]
    public void ZedOnHisSeatTargetsPoliceCarsOneAfterAnotherAndCountsThree()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        // Only the police cars: the foot patrol that walks round the centre stays home.
        PrilaVan.FMPoliceController.SetSpawnStopAll(true);
        PrilaVan.FMPoliceController.DespawnAllControllers();
        ZedShootCops shooter = null;
        CarLife[] police = new CarLife[3];
        EngineLoop.Build(() =>
        {
            Transform seat = new GameObject("Seat").transform;
            GameObject zed = Zed(Vector3.zero);
            zed.transform.SetParent(seat, false);
            shooter = zed.AddComponent<ZedShootCops>();
            Scenes.Car(CarsKinds.GrandTur).transform.position = new Vector3(0f, 0f, 10f);
            for (int i = 0; i < police.Length; i++)
            {
                GameObject car = Scenes.Car(CarsKinds.Police1);
                car.transform.position = new Vector3(10f * i, 0f, 20f);
                car.GetComponent<CarDetails>().Police = true;
                police[i] = car.GetComponent<CarLife>();
            }
        });
        Frames(20);
        for (int i = 0; i < police.Length; i++)
        {
            Transform target = shooter.FightTarget;
            Assert.Contains(target, System.Array.ConvertAll(police, p => p.transform));
            target.GetComponent<CarLife>().HealthPoints = 0f;
            Frames(20);
            Assert.NotSame(target, shooter.FightTarget);
        }
        Assert.Equal(3, shooter.Killed);
        Assert.Null(shooter.FightTarget);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>Mission1_1 without a Zed to shoot the cops still ends once its time on the run is up.</summary>
    [Fact]
    public void ChaseWithoutZedEndsWhenItsTimeIsUp()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        Mission1_1 mission = null;
        EngineLoop.Build(() =>
        {
            mission = new GameObject("Mission1_1").AddComponent<Mission1_1>();
            SwitchTrigger enough = new GameObject("Enough").AddComponent<SwitchTrigger>();
            Set(mission, "Enough", enough);
            Set(mission, "PokatyshkyInSec", 1f);
            Set(mission, "m_Police", new IObjectForWaypoint[0]);
            Set(mission, "m_Tasks", new List<SimpleWaypoint> { When(enough, "IsActive") });
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        Frames(10);
        Assert.Equal(4, ControllerMiscPolice.I.Stars);
        // The driving lesson's page that it opens closes on a tap.
        Tap("m_BackGround");
        Assert.True(Until(() => mission == null, 90));
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>Answers the open dialog message with its button (0 cancel, 1 accept).</summary>
    static void Answer(int button)
    {
        UIUserDialogMessage dialog = null;
        Assert.True(Until(() => (dialog = Object.FindObjectOfType<UIUserDialogMessage>()) != null, 200));
        UIPointerDownUpElements buttons = (UIPointerDownUpElements)typeof(UIUserDialogMessage)
            .GetField("Buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        buttons.DownTrigger(button);
        buttons.UpTrigger(button);
        Frames(2);
    }

    /// <summary>
    /// ElectroMission: offers are held back while it runs; asked to enter the shop, "cancel" leaves
    /// the hero outside and "go" takes him in (the shop and its light on, the sun off, a shotgun with
    /// 14 rounds in hand); the step after it ends once all the shop's equipment is wrecked, which
    /// ends the mission and lets offers come again.
    /// </summary>
    [Fact]
    public void ElectronicsMissionTakesTheHeroInOnYesAndEndsWhenAllTheEquipmentIsWrecked()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        ElectroMission mission = null;
        CarLife[] equipment = new CarLife[2];
        GameObject shop = null, light = null;
        Trigger inside = null, wrecked = null;
        EngineLoop.Build(() =>
        {
            GameObject zed = Zed(new Vector3(3f, 0f, 0f));
            for (int i = 0; i < equipment.Length; i++)
            {
                equipment[i] = Scenes.Car(CarsKinds.GrandTur).GetComponent<CarLife>();
                equipment[i].transform.position = new Vector3(10f * i, 0f, 100f);
            }
            shop = new GameObject("Shop");
            shop.SetActive(false);
            light = new GameObject("LightIn");
            light.SetActive(false);
            mission = new GameObject("Electro").AddComponent<ElectroMission>();
            Set(mission, "m_Zed", zed.GetComponent<CharacterInfo>());
            Set(mission, "m_Objects", equipment);
            Set(mission, "m_ObjectCount", equipment.Length);
            Set(mission, "m_Shop", shop);
            Set(mission, "LightIn", light);
            Set(mission, "playerExitZone", new GameObject("Exit"));
            Set(mission, "signaling", new AudioClip());
            Transform outside = new GameObject("Outside").transform, inShop = new GameObject("InShop").transform;
            outside.position = new Vector3(0f, 0f, -20f);
            inShop.position = new Vector3(0f, 0f, 95f);
            Set(mission, "m_TeleportIfFalse", outside);
            Set(mission, "m_TeleportIfTrue", inShop);
            Set(mission, "m_TeleportIfTrueZed", inShop);
            inside = When(mission, "IsEnterInShop");
            wrecked = When(mission, "ConditionTechnoIsDestroyed");
            Set(mission, "m_Tasks", new List<SimpleWaypoint> { inside, wrecked });
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        Frames(2);
        Assert.True(ControllerOfferEvents.IsBlock);
        Assert.Equal("Go to weapon shop", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());

        mission.InitDialog();
        Answer(0);
        Assert.Equal(new Vector3(0f, 0f, -20f), hero.TF.position);
        Assert.False(mission.IsEnterInShop());

        mission.InitDialog();
        Answer(1);
        Assert.Equal(new Vector3(0f, 0f, 95f), hero.TF.position);
        Assert.True(shop.activeSelf && light.activeSelf);
        Assert.False(SunLight.I.gameObject.activeSelf);
        Assert.True(PlayerController.I.ControlWeapon.GetByType(WeaponsKinds.Stack_1798).Ammo.FullAmmo >= 14);
        Assert.Equal((int)WeaponsSubTypes.SHOTGUN, hero.Inventory.Weapons.CurrentWeapon.SUBTYPE);
        Assert.True(Until(inside.IsActivated, 10));

        equipment[0].SetDamage(100000f);
        Frames(10);
        Assert.False(wrecked.IsActivated());
        equipment[1].SetDamage(100000f);
        Assert.True(Until(() => mission == null, 20));
        Assert.True(wrecked.IsActivated());
        Assert.False(ControllerOfferEvents.IsBlock);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>One block of the hijack mission (its Block by number), with its steps (checks of its own).</summary>
    static HiJackMissionPrototype HiJackBlock(int block, CharacterInfo[] guards, bool spawners, params string[] checks)
    {
        HiJackMissionPrototype mission = null;
        EngineLoop.Build(() =>
        {
            mission = new GameObject("HiJack" + block).AddComponent<HiJackMissionPrototype>();
            FieldInfo type = typeof(HiJackMissionPrototype).GetField("m_BlockType", BindingFlags.Instance | BindingFlags.NonPublic);
            type.SetValue(mission, System.Enum.ToObject(type.FieldType, block));
            Set(mission, "Security", guards);
            if (spawners)
            {
                for (int i = 1; i <= 2; i++)
                {
                    PrefabSpawnerForGetin van = new GameObject("Van" + i).AddComponent<PrefabSpawnerForGetin>();
                    van.transform.position = new Vector3(5f * i, 0f, 30f);
                    Set(van, "m_Prefab", EngineLoop.Prefab(() => Scenes.Car(CarsKinds.GrandTur)));
                    Set(mission, "Car" + i, van);
                }
                SpawnerForWaypoint zed = new GameObject("ZedSpawner").AddComponent<SpawnerForWaypoint>();
                Set(zed, "m_Prefab", EngineLoop.Prefab(() => Zed(Vector3.zero)));
                Set(mission, "m_ZedSpawner", zed);
            }
            Set(mission, "m_Tasks", new List<SimpleWaypoint>(System.Array.ConvertAll(checks, c => (SimpleWaypoint)When(mission, c))));
            Set(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        });
        Frames(2);
        return mission;
    }

    /// <summary>
    /// The hijack mission's blocks share the vans and Zed: in the guards' block the guards are set
    /// to fight the hero (the NPC task manager's fighting state) and the vans can be neither hurt
    /// nor boarded until the last guard dies, then the hero boarding the first van
    /// brings three stars; the next block (losing the police) takes the same vans, seats Zed in the
    /// second and ends once the stars are gone, after which the hero leaving the van brings no
    /// objective back. The shop block, started with the hero in a van, hides the stars until the
    /// hero's death fails it.
    /// </summary>
    [Fact]
    public void HijackBlocksKeepTheirVansTheGuardsBlockThemUntilDeadAndTheNextEndsWithoutStars()
    {
        CharacterInfo hero;
        CityWithHero(out hero);
        GameObject walker = ((GameObject[])typeof(WalkerMetaController).GetField("walkerPrefabs", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(Object.FindObjectOfType<WalkerMetaController>()))[0];
        CharacterInfo[] guards = new CharacterInfo[2];
        for (int i = 0; i < guards.Length; i++)
        {
            // The city's walker, armed as a guard is.
            guards[i] = Object.Instantiate(walker, new Vector3(5f * i, 0f, 25f), Quaternion.identity).GetComponent<CharacterInfo>();
            guards[i].NPC_AI.haveWeapon = true;
        }
        HiJackMissionPrototype fight = HiJackBlock(3, guards, true, "CheckKillSecurity", "CheckPlayerInVeh1");
        VehicleInfo[] vans = System.Array.ConvertAll(new[] { 1, 2 }, i => GameObject.Find("Van" + i).GetComponent<PrefabSpawnerForGetin>().Get());
        Frames(5);
        Assert.Equal("Kill them!", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        Assert.True(fight.Stage2());
        Assert.Same(hero.TF, guards[1].CombatControl.Target);
        Assert.Equal(AI_NPC_States.FightingState, guards[0].NPC_AI.currState);
        Assert.True(vans[0].DetailsVehicle.BlockSeat && vans[1].GetComponent<CarLife>().Immortal);

        foreach (CharacterInfo guard in guards)
            guard.LifeControl.setDamage(1000, true, hero.GO, hero);
        Frames(5);
        Assert.False(vans[0].DetailsVehicle.BlockSeat || vans[1].GetComponent<CarLife>().Immortal);
        Assert.Equal("Steal the van!", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());

        PlayerController.I.VehicleControl.SitInVehicle(vans[0]);
        Assert.Equal(3, ControllerMiscPolice.I.Stars);
        Assert.Equal("Get away from the police", MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());
        Assert.True(Until(() => fight == null, 20));
        Assert.False(vans[0] == null);

        HiJackMissionPrototype escape = HiJackBlock(4, new CharacterInfo[0], false, "CheckStars");
        GameObject zed;
        Assert.True(((IGetObjectByKey<int, GameObject>)escape).Get(1, out zed));
        Assert.Same(vans[1], zed.GetComponent<CharacterInfo>().GetCarControl.AAAAAAAAAAAAAApo());
        Frames(10);
        Assert.False(escape == null);
        ControllerMiscPolice.I.Stars = 0;
        Assert.True(Until(() => escape == null, 20));
        PlayerController.I.VehicleControl.ExitVehicle();
        Frames(2);
        Assert.Equal(string.Empty, MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde());

        PlayerController.I.VehicleControl.SitInVehicle(vans[0]);
        HiJackMissionPrototype shop = HiJackBlock(1, new CharacterInfo[0], false, "CheckBuyCloth");
        Assert.False(UIGamePanel.I.Stars.activeSelf);
        hero.LifeControl.setDamage(100000, true);
        Assert.True(Until(() => shop == null, 20));
        Assert.True(UIGamePanel.I.Stars.activeSelf);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }
}
