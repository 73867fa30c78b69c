// Side missions and quest givers in the city: the mission timer (OSMTimeController), the mission
// and quest-giver controls, four quest givers (IDs 0 to 3, as StaticData.QuestGiverIDs) each with
// its entry zone, the places of the car steal (WaypointsCars) and of the checkpoints route
// (CheckpointsCars), the giver's panel, the task panel, and the task events reaching OSMAnalytics.
// The classes still left out of the build are named, not written as types (nothing is added for them).
using System;
using System.Reflection;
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
        StartupAdd(root, "OSM.OSMMissionControl");
        StartupAdd(root, "OSM.OSMQuestGiverControl");

        // Only a zone that answers as IContactEnter serves as a giver's view.
        Type zone = typeof(IContactEnter).Assembly.GetType("TriggerZone");
        if (zone != null && typeof(IContactEnter).IsAssignableFrom(zone))
        {
            for (int id = 0; id < SideMissionLists.Length; id++)
            {
                GameObject giver = new GameObject("QuestGiver" + id);
                giver.transform.position = new Vector3(-30 + 20 * id, 0, -30);
                SideZone(giver, "View");
                Component component = StartupAdd(giver, "OSM.OSMQuestGiver");
                if (component == null) continue;
                FieldInfo field = component.GetType().GetField("info", BindingFlags.Instance | BindingFlags.NonPublic);
                object info = field.GetValue(component);
                info.GetType().GetField("ID").SetValue(info, id);
                info.GetType().GetField("SecondsDelay").SetValue(info, 60f);
                info.GetType().GetField("OSMMiniMissionList").SetValue(info, SideMissionLists[id]);
                field.SetValue(component, info);
            }
        }

        GameObject waypoints = new GameObject("WaypointsCars");
        Component cars = StartupAdd(waypoints, "OSM.WaypointsCars");
        if (cars != null)
        {
            StartupSet(cars, "MainCheckPoint", SideZone(waypoints, "MainCheckPoint").GetComponent(zone));
            GameObject final = new GameObject("FinalCheckpoint");
            final.transform.SetParent(waypoints.transform, false);
            final.transform.position = new Vector3(40, 0, 40);
            StartupSet(cars, "FinalCheckpoint", final.transform);
        }

        GameObject route = new GameObject("CheckpointsCars");
        Component checkpoints = StartupAdd(route, "OSM.CheckpointsCars");
        if (checkpoints != null)
        {
            StartupSet(checkpoints, "MainCheckPoint", SideZone(route, "MainCheckPoint").GetComponent(zone));
            Transform[] points = new Transform[SideCheckpoints];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new GameObject("Point" + i).transform;
                points[i].SetParent(route.transform, false);
                points[i].position = new Vector3(0, 0, 20 * (i + 1));
            }
            StartupSet(checkpoints, "Points", points);
        }

        GameObject canvas = new GameObject("SideMissionsCanvas", typeof(RectTransform), typeof(Canvas));
        SideFill(StartupAdd(StartupChild(canvas, "QuestGiverUI"), "OSM.OSMQuestGiverUI"));
        GameObject tasks = StartupChild(canvas, "TasksPanel");
        tasks.SetActive(false);
        Component panel = StartupAdd(tasks, "TasksPanelUI");
        Component card = StartupAdd(StartupChild(tasks, "Task"), "MissionTaskPanel");
        SideFill(card);
        StartupSet(panel, "Task", card);

        GameObject events = new GameObject("TaskEvents");
        StartupAdd(events, "OSMChangeDelegate");
        StartupAdd(events, "OSMEventsWrapper");
        StartupChild(events, "Analytics").AddComponent<OSMAnalytics>();
    }

    /// <summary>A child entry zone (TriggerZone, once built) with a trigger box around its place.</summary>
    static GameObject SideZone(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 3, 4);
        StartupAdd(go, "TriggerZone");
        return go;
    }

    /// <summary>Gives each empty inspector field of a panel (objects, texts, images, sliders, lists of texts or objects) a child of its own.</summary>
    static void SideFill(Component panel)
    {
        if (panel == null) return;
        foreach (FieldInfo field in panel.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            object value = field.GetValue(panel);
            Type type = field.FieldType;
            if (type == typeof(GameObject) && (GameObject)value == null)
                field.SetValue(panel, StartupChild(panel.gameObject, field.Name));
            else if ((type == typeof(Text) || type == typeof(Image) || type == typeof(Slider)) && (Component)value == null)
                field.SetValue(panel, StartupChild(panel.gameObject, field.Name).AddComponent(type));
            else if (type == typeof(Text[]) && (value == null || ((Text[])value).Length == 0))
                field.SetValue(panel, new[] { StartupChild(panel.gameObject, field.Name + "0").AddComponent<Text>(), StartupChild(panel.gameObject, field.Name + "1").AddComponent<Text>() });
            else if (type == typeof(GameObject[]) && (value == null || ((GameObject[])value).Length == 0))
                field.SetValue(panel, new[] { StartupChild(panel.gameObject, field.Name + "0"), StartupChild(panel.gameObject, field.Name + "1") });
        }
    }
}
