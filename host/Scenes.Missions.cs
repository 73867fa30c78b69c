// Story missions: the mission controller with its result labels and the first mission's prefab
// (the run-and-drive lesson), the arrow toward the mission's step, the mission tooltip, the dialog
// viewer with its two panels, the cut-scene camera and the sun that missions switch off indoors,
// and the missions' AI on the hero. Blank art; UI under the city's UIRoot (Scenes.Startup.cs).
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityMissions()
    {
        GameObject ui = MissionScenery();
        MissionController(ui);
        MissionArrow(ui);
        // The hero's body carries the missions' AI as the missions' characters do: the player's own
        // missions (BotPlayerMission) set their character's pace through it.
        GameObject.FindWithTag("Player").AddComponent<MissionAI>();
    }

    /// <summary>What the tutorial shares with the city's missions: tooltip, dialogs, sun and cut-scene camera.</summary>
    static GameObject MissionScenery()
    {
        GameObject ui = GameObject.Find("UIRoot") ?? new GameObject("UIRoot", typeof(RectTransform));

        GameObject tooltip = StartupChild(ui, "MissionTooltip");
        StartupChild(tooltip, "Text").AddComponent<Text>();
        tooltip.AddComponent<MissionTooltip>();

        MissionDialogs(ui);

        new GameObject("SunLight").AddComponent<SunLight>();
        GameObject cutCamera = new GameObject("CutSceneCamera");
        cutCamera.AddComponent<Camera>();
        cutCamera.AddComponent<PrilaVan.CutSceneCamera>();
        return ui;
    }

    /// <summary>The story missions by number (MiniKostilMissionController.MissionPath); the host makes the first.</summary>
    public static readonly string[] StoryMissionPaths = { "Missions/Mission1", "Missions/Mission2", "Missions/Mission3", "Missions/Mission4" };

    /// <summary>
    /// "MissionController" (MiniKostilMissionController) with its labels of a mission's end under
    /// "MissionUI", and the first mission: one sub-mission, the run-and-drive lesson.
    /// </summary>
    static void MissionController(GameObject ui)
    {
        GameObject labels = StartupChild(ui, "MissionUI");
        ControllerMissionUI missionUI = labels.AddComponent<ControllerMissionUI>();
        GameObject done = StartupChild(labels, "Completed");
        missionUI.Completed = done.AddComponent<UIMissionCompletedInfo>();
        missionUI.Completed.RewardCoinsText = StartupChild(done, "Coins").AddComponent<Text>();
        missionUI.Completed.RewardCoinsImage = StartupChild(done, "CoinsIcon").AddComponent<Image>();
        missionUI.Completed.RewardAmmoText = StartupChild(done, "Ammo").AddComponent<Text>();
        missionUI.Completed.RewardAmmoImage = StartupChild(done, "AmmoIcon").AddComponent<Image>();
        GameObject failed = StartupChild(labels, "Failed");
        missionUI.Failed = failed.AddComponent<UIMissionFailedInfo>();
        missionUI.Failed.FailedText = StartupChild(failed, "Text").AddComponent<Text>();

        MiniKostilMissionController controller = new GameObject("MissionController").AddComponent<MiniKostilMissionController>();
        controller.MissionUI = missionUI;
        ShopSet(controller, "MissionPath", StoryMissionPaths);
        ShopSet(controller, "skipMiss", new int[0]);
        ShopSet(controller, "m_AudioClip", new AudioClip());

        Resources.RegisterPrefab(StoryMissionPaths[0], () =>
        {
            WholeMissionControllerSpawner mission = new GameObject("Mission1").AddComponent<WholeMissionControllerSpawner>();
            ShopSet(mission, "m_SubMissions", new List<SubMission> { EngineLoop.Prefab(RunDriveLesson).GetComponent<SubMission>() });
            return mission.gameObject;
        });
    }

    /// <summary>
    /// The first mission's sub-mission, "Mission" (NewRunDriveTutorial_GameScene1): the hero's place
    /// at the centre, the car's zone 5 m aside with the car's spawner, two fences' spawners 20 m
    /// ahead and the target zone 40 m ahead; its steps (Destination) wait on the lesson: in the car
    /// (a step the hero goes back to on leaving the car), a fence down, the target reached.
    /// </summary>
    static GameObject RunDriveLesson()
    {
        SubMission part = new GameObject("SubMission1").AddComponent<SubMission>();
        GameObject go = WeaponChild(part.gameObject, "Mission");
        go.SetActive(false);
        PrilaVan.NewRunDriveTutorial_GameScene1 lesson = go.AddComponent<PrilaVan.NewRunDriveTutorial_GameScene1>();
        ShopSet(lesson, "m_PlayerPos", WeaponChild(go, "PlayerPos").transform);
        TriggerZone carZone = LessonPlace(go, "CarZone", new Vector3(5, 0, 0)).AddComponent<TriggerZone>();
        TriggerZone target = LessonPlace(go, "TargetZone", new Vector3(5, 0, 40)).AddComponent<TriggerZone>();
        ShopSet(lesson, "m_CarTriggerZone", carZone);
        ShopSet(lesson, "m_CarTargetTriggerZone", target);
        SpawnerForWaypoint car = LessonSpawner(go, "Car", new Vector3(5, 0, 3), () => Car(CarsKinds.GrandTur));
        ShopSet(lesson, "m_CarSpawner", car);
        System.Func<GameObject> fence = () =>
        {
            GameObject one = new GameObject("Fence");
            one.AddComponent<BoxCollider>().size = new Vector3(3, 2, 0.2f);
            one.AddComponent<DestructibleObjectOnCollision>();
            return one;
        };
        ShopSet(lesson, "m_Zabor1", LessonSpawner(go, "Fence1", new Vector3(3, 0, 20), fence));
        ShopSet(lesson, "m_Zabor2", LessonSpawner(go, "Fence2", new Vector3(7, 0, 20), fence));
        GameObject fences = WeaponChild(go, "Fences");
        fences.transform.localPosition = new Vector3(5, 0, 20);
        ShopSet(lesson, "m_Tasks", new List<SimpleWaypoint>
        {
            LessonStep(lesson, carZone.transform, "GoToCar_Condition", true),
            LessonStep(lesson, fences.transform, "OnTrigger_DestroyedZabor", false),
            LessonStep(lesson, target.transform, "DriveToHome_Condition", false)
        });
        ShopSet(lesson, "m_HiddenTasks", new List<SimpleWaypoint>());
        part.Mission = lesson;
        return part.gameObject;
    }

    static GameObject LessonPlace(GameObject lesson, string name, Vector3 position)
    {
        GameObject place = WeaponChild(lesson, name);
        place.transform.localPosition = position;
        BoxCollider box = place.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 3, 4);
        return place;
    }

    static SpawnerForWaypoint LessonSpawner(GameObject lesson, string name, Vector3 position, System.Func<GameObject> prefab)
    {
        SpawnerForWaypoint spawner = WeaponChild(lesson, name).AddComponent<SpawnerForWaypoint>();
        spawner.transform.localPosition = position;
        ShopSet(spawner, "m_Prefab", EngineLoop.Prefab(prefab));
        return spawner;
    }

    /// <summary>A step of the lesson, done anywhere once the lesson's check (a [DoNotRename] method) holds.</summary>
    static Destination LessonStep(PrilaVan.NewRunDriveTutorial_GameScene1 lesson, Transform place, string check, bool important)
    {
        Destination step = WeaponChild(lesson.gameObject, check).AddComponent<Destination>();
        ShopSet(step, "m_Target", place);
        MapMark(place.gameObject, "Mission", GameMaps.PriorityMapIcon.Mission, false);
        ShopSet(step, "m_Radius", -1f);
        ShopSet(step, "m_ImportantTask", important);
        ShopSet(step.m_Condition, "Target", lesson.gameObject);
        ShopSet(step.m_Condition, "Script", typeof(PrilaVan.NewRunDriveTutorial_GameScene1).FullName);
        ShopSet(step.m_Condition, "Event", check);
        return step;
    }

    /// <summary>
    /// The arrow on the screen toward the mission's step (the tutorial's checkpoint too), from a
    /// pool of arrows (each an image with its distance label) under "Arrows".
    /// </summary>
    static CheckPointArrow MissionArrow(GameObject ui)
    {
        Resources.RegisterPrefab("Prefab/CheckPointArrow", () =>
        {
            GameObject one = new GameObject("CheckPointArrow", typeof(RectTransform));
            ((RectTransform)one.transform).sizeDelta = new Vector2(60, 60);
            one.AddComponent<Image>();
            StartupChild(one, "Distance").AddComponent<Text>();
            return one;
        });
        GameObject arrows = StartupChild(ui, "CheckPointArrow");
        Transform pool = StartupChild(arrows, "Arrows").transform;
        ShopSet(arrows.AddComponent<MiniPullCheckArrow>(), "ParentArrows", pool);
        CheckPointArrow arrow = arrows.AddComponent<CheckPointArrow>();
        arrow.ViewCam = Camera.main;
        ShopSet(arrow, "parentUnique", pool);
        ShopSet(arrow, "blockZones", new List<RectTransform>());
        return arrow;
    }

    /// <summary>
    /// "Dialogs" (DialogViewer): "Dialog" (UIPanelMacroDialog: speaker icon, text and a skip
    /// button, id 0) for story dialogs and "Message" (UIPanelMiniDialog) for short lines.
    /// </summary>
    static void MissionDialogs(GameObject ui)
    {
        GameObject viewer = StartupChild(ui, "Dialogs");
        GameObject dialog = StartupChild(viewer, "Dialog");
        UIPanelMacroDialog macro = dialog.AddComponent<UIPanelMacroDialog>();
        macro.Icon = StartupChild(dialog, "Icon").AddComponent<Image>();
        macro.Text = StartupChild(dialog, "Text").AddComponent<Text>();
        macro.SkipButton = StartupChild(dialog, "Skip").AddComponent<UIPointerDownUpElements>();
        macro.SkipButton.Elements = new[] { new UIPointerDownUpElements.Element { ID = 0, Image = macro.SkipButton.gameObject.AddComponent<Image>() } };
        GameObject message = StartupChild(viewer, "Message");
        UIPanelMiniDialog mini = message.AddComponent<UIPanelMiniDialog>();
        mini.Text = StartupChild(message, "Text").AddComponent<Text>();

        DialogViewer dialogs = viewer.AddComponent<DialogViewer>();
        ShopSet(dialogs, "m_DialogPanel", macro);
        ShopSet(dialogs, "m_MessagePanel", mini);
    }
}
