// Side missions and quest givers in the city: the mission timer (OSMTimeController), the mission
// and quest-giver controls, four quest givers (IDs 0 to 3, as StaticData.QuestGiverIDs) each with
// its entry zone, the places of the car steal (WaypointsCars) and of the checkpoints route
// (CheckpointsCars), the giver's panel, the task panel, the running mission's progress
// (OSMMissionUI), and the task events reaching OSMAnalytics.
using UnityEngine;
using UnityEngine.UI;
using OSM;

public static partial class Scenes
{
    /// <summary>The missions each giver offers, by giver ID.</summary>
    public static readonly OSMTypeMission[][] SideMissionLists =
    {
        new[] { OSMTypeMission.KillingPeople, OSMTypeMission.Rampage },
        new[] { OSMTypeMission.Courier, OSMTypeMission.StealingCars },
        new[] { OSMTypeMission.Survival, OSMTypeMission.CrushTruck },
        new[] { OSMTypeMission.AutoRace, OSMTypeMission.MotoRace },
    };

    /// <summary>The checkpoints route: a point every 20 metres along +z from the city's centre.</summary>
    public const int SideCheckpoints = 4;

    static partial void CitySideMissions()
    {
        GameObject root = new GameObject("SideMissions");
        root.AddComponent<OSMTimeController>();
        root.AddComponent<OSMMissionControl>();
        root.AddComponent<OSMQuestGiverControl>();

        for (int id = 0; id < SideMissionLists.Length; id++)
        {
            GameObject giver = new GameObject("QuestGiver" + id);
            giver.transform.position = new Vector3(-30 + 20 * id, 0, -30);
            SideZone(giver, "View");
            ShopSet(giver.AddComponent<OSMQuestGiver>(), "info", new OSMQuestGiverInfo
            {
                ID = id, SecondsDelay = 60f, OSMMiniMissionList = SideMissionLists[id],
            });
        }

        WaypointsCars cars = new GameObject("WaypointsCars").AddComponent<WaypointsCars>();
        cars.MainCheckPoint = SideZone(cars.gameObject, "MainCheckPoint");
        cars.FinalCheckpoint = new GameObject("FinalCheckpoint").transform;
        cars.FinalCheckpoint.SetParent(cars.transform, false);
        cars.FinalCheckpoint.position = new Vector3(40, 0, 40);

        // The mark over a mission's car on the map.
        Resources.RegisterPrefab("Map/Icon", () => MapMark(new GameObject("Icon").AddComponent<IconFollower>().gameObject, "Car", GameMaps.PriorityMapIcon.Default, true).gameObject);

        CheckpointsCars route = new GameObject("CheckpointsCars").AddComponent<CheckpointsCars>();
        route.MainCheckPoint = SideZone(route.gameObject, "MainCheckPoint");
        route.Points = new Transform[SideCheckpoints];
        for (int i = 0; i < SideCheckpoints; i++)
        {
            route.Points[i] = new GameObject("Point" + i).transform;
            route.Points[i].SetParent(route.transform, false);
            route.Points[i].position = new Vector3(0, 0, 20 * (i + 1));
        }

        GameObject canvas = new GameObject("SideMissionsCanvas", typeof(RectTransform), typeof(Canvas));
        GameObject giverPanel = StartupChild(canvas, "QuestGiverUI");
        OSMQuestGiverUI giverUI = giverPanel.AddComponent<OSMQuestGiverUI>();
        foreach (string panel in new[] { "PanelOSMQuestGiverUI", "PanelAvailable", "PanelNotAvailable" })
            ShopSet(giverUI, panel, StartupChild(giverPanel, panel));
        giverUI.Name = SideUI<Text>(giverPanel, "Name");
        giverUI.Description = SideUI<Text>(giverPanel, "Description");
        giverUI.Timer = SideUI<Text>(giverPanel, "Timer");
        giverUI.Count = SideUI<Text>(giverPanel, "Count");
        giverUI.TimerWait = SideUI<Text>(giverPanel, "TimerWait");
        giverUI.RewardText = new[] { SideUI<Text>(giverPanel, "Reward0"), SideUI<Text>(giverPanel, "Reward1") };
        giverUI.CurrentFaceQuestGiver = SideUI<Image>(giverPanel, "Face");
        giverUI.MissionIcon = SideUI<Image>(giverPanel, "MissionIcon");
        giverUI.MissionIcon1 = SideUI<Image>(giverPanel, "MissionIcon1");
        giverUI.MissionIcon2 = SideUI<Image>(giverPanel, "MissionIcon2");
        // Accept on the offer, Cancel on either page (offer or wait), as the scene wires them.
        Transform pages = giverPanel.transform.Find("PanelOSMQuestGiverUI");
        UIRect("Accept", giverPanel.transform.Find("PanelAvailable"), new Vector2(1060, 200), new Vector2(180, 90))
            .gameObject.AddComponent<Button>().onClick.AddListener(giverUI.AcceptMission);
        UIRect("Cancel", pages, new Vector2(860, 200), new Vector2(180, 90)).gameObject.AddComponent<Button>().onClick.AddListener(giverUI.CancelMission);

        // The task panel; the info tabs' right panel (Scenes.UI.cs) takes it in and its tab opens it.
        GameObject tasks = StartupChild(canvas, "TasksPanel");
        tasks.SetActive(false);
        GameObject card = StartupChild(tasks, "Task");
        MissionTaskPanel task = tasks.AddComponent<TasksPanelUI>().Task = card.AddComponent<MissionTaskPanel>();
        task.Name = SideUI<Text>(card, "Name");
        task.Description = SideUI<Text>(card, "Description");
        task.Timer = SideUI<Text>(card, "Timer");
        task.PercentProgress = SideUI<Text>(card, "PercentProgress");
        task.Giver = SideUI<Text>(card, "Giver");
        task.MissionIcon = SideUI<Image>(card, "MissionIcon");
        task.RewardText = new[] { SideUI<Text>(card, "Reward0"), SideUI<Text>(card, "Reward1") };
        task.RewardElements = new[] { StartupChild(card, "RewardElement0"), StartupChild(card, "RewardElement1") };
        task.ProgressCount = SideUI<Slider>(card, "ProgressCount");
        task.ProgressTimer = SideUI<Slider>(card, "ProgressTimer");
        task.TimerPanel = StartupChild(card, "TimerPanel");
        UIRect("SkipButton", card.transform, new Vector2(1700, 200), new Vector2(180, 90)).gameObject.AddComponent<Button>().onClick.AddListener(task.ClickSkipButton);
        SideMissionUI(canvas);

        GameObject events = new GameObject("TaskEvents");
        events.AddComponent<OSMChangeDelegate>();
        events.AddComponent<OSMEventsWrapper>();
        StartupChild(events, "Analytics").AddComponent<OSMAnalytics>();
    }

    /// <summary>
    /// "OSMMissionUI", the running side mission's progress on the screen: its panel
    /// (hidden until a mission starts), the count, timer and their bars, the mission's icon and two
    /// target marks, the info panel and the info button that shows it again (a tap on the panel
    /// hides it).
    /// </summary>
    static void SideMissionUI(GameObject canvas)
    {
        OSMMissionUI ui = StartupChild(canvas, "OSMMissionUI").AddComponent<OSMMissionUI>();
        GameObject panel = StartupChild(ui.gameObject, "PanelOSMMissionUI");
        ShopSet(ui, "PanelOSMMissionUI", panel);
        ShopSet(ui, "Count", SideUI<Text>(panel, "Count"));
        ShopSet(ui, "Timer", SideUI<Text>(panel, "Timer"));
        ShopSet(ui, "ProgressCount", SideUI<Slider>(panel, "ProgressCount"));
        ShopSet(ui, "ProgressTimer", SideUI<Slider>(panel, "ProgressTimer"));
        ShopSet(ui, "IconMission", SideUI<Image>(panel, "IconMission"));
        ShopSet(ui, "Targets", new[] { SideUI<Image>(panel, "Target0"), SideUI<Image>(panel, "Target1") });
        RectTransform info = UIRect("InfoPanel", panel.transform, new Vector2(960, 900), new Vector2(600, 150));
        ShopSet(ui, "InfoPanel", info.gameObject);
        ShopSet(ui, "AddInfo", SideUI<Text>(info.gameObject, "AddInfo"));
        info.gameObject.AddComponent<Button>().onClick.AddListener(() => ui.ShowInfo(false));
        RectTransform button = UIRect("InfoButton", panel.transform, new Vector2(1300, 900), new Vector2(90, 90));
        ShopSet(ui, "InfoButton", button.gameObject);
        button.gameObject.AddComponent<Button>().onClick.AddListener(() => ui.ShowInfo(true));
        panel.SetActive(false);
    }

    /// <summary>A child entry zone with a trigger box around its place.</summary>
    static TriggerZone SideZone(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 3, 4);
        return go.AddComponent<TriggerZone>();
    }

    static T SideUI<T>(GameObject parent, string name) where T : Component
    {
        return StartupChild(parent, name).AddComponent<T>();
    }
}
