// The tutorial (scene 3): the core of a game scene, the hero, his weapons, the story dialogs and
// the game's panels as in the city, then the tutorial's mission (TutorialMissionController) with
// its route of checkpoints, the warp to the second part, the companion and the closing cut scene;
// the lessons' handler; the screen's places for the tutorial's pictures and the button that skips
// the tutorial. Blank art; the route runs along +x, a checkpoint every ten metres.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The route's checkpoints: Index 0 to 7, the last one the END.</summary>
    public const int TutorialCheckpoints = 8;

    static partial void TutorialObjects()
    {
        CityCore();
        CityHero();
        CityWeapons();
        MissionScenery();
        CityUI();

        GameObject player = GameObject.FindWithTag("Player");

        GameObject mission = new GameObject("TutorialMission");
        GameObject route = TutorialChild(mission, "Route");
        for (int i = 0; i < TutorialCheckpoints; i++)
        {
            GameObject point = TutorialChild(route, "CheckPoint" + i);
            point.transform.position = new Vector3(10 * (i + 1), 0, 0);
            BoxCollider area = point.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.size = new Vector3(4, 3, 4);
            CheckPoint checkPoint = point.AddComponent<CheckPoint>();
            checkPoint.Index = i;
            checkPoint.type = i == TutorialCheckpoints - 1 ? CheckPointType.END : CheckPointType.CHECK;
        }
        GameObject part1 = TutorialChild(mission, "Part1");
        GameObject part2 = TutorialChild(mission, "Part2");
        part2.SetActive(false);
        GameObject warp = TutorialChild(mission, "Warp");
        warp.transform.position = new Vector3(0, 0, 100);
        CutScene_3 end = TutorialChild(mission, "CutScene3").AddComponent<CutScene_3>();
        end.Scene = TutorialChild(end.gameObject, "Scene");
        end.Scene.SetActive(false);

        TutorialMissionController controller = mission.AddComponent<TutorialMissionController>();
        controller.MissionInfoObject = route;
        controller.PlayerGO = player;
        controller.WarpGO = warp;
        controller.ZedGO = new GameObject("Zed");
        controller.part1 = part1;
        controller.part2 = part2;
        controller.Cutscene3 = end;

        new GameObject("TutorialHandler").AddComponent<TutorialHandler>();

        GameObject canvas = new GameObject("TutorialUI", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        ImageViewer viewer = canvas.AddComponent<ImageViewer>();
        viewer.Places = new RectTransform[3];
        for (int i = 0; i < viewer.Places.Length; i++)
            viewer.Places[i] = (RectTransform)TutorialUIChild(canvas, ((ImageViewerPlace)i).ToString()).transform;
        Button skip = TutorialUIChild(canvas, "Skip").AddComponent<Button>();
        skip.onClick.AddListener(controller.SkipLevel);

        // The arrow on the screen toward the active checkpoint, from a pool of arrows (each an
        // image with its distance label) under "Arrows".
        Resources.RegisterPrefab("Prefab/CheckPointArrow", () =>
        {
            GameObject arrow = new GameObject("CheckPointArrow", typeof(RectTransform));
            ((RectTransform)arrow.transform).sizeDelta = new Vector2(60, 60);
            arrow.AddComponent<Image>();
            TutorialUIChild(arrow, "Distance").AddComponent<Text>();
            return arrow;
        });
        GameObject arrows = TutorialUIChild(canvas, "CheckPointArrow");
        Transform pool = TutorialUIChild(arrows, "Arrows").transform;
        TutorialSerialized(arrows.AddComponent<MiniPullCheckArrow>(), "ParentArrows", pool);
        CheckPointArrow arrowToPoint = arrows.AddComponent<CheckPointArrow>();
        arrowToPoint.ViewCam = Camera.main;
        TutorialSerialized(arrowToPoint, "parentUnique", pool);
        TutorialSerialized(arrowToPoint, "blockZones", new List<RectTransform>());
        controller.arrow2 = arrowToPoint;
    }

    static GameObject TutorialChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static GameObject TutorialUIChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>Sets a private [SerializeField] field, as the scene's inspector does.</summary>
    static void TutorialSerialized(Component target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
