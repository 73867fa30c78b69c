// The tutorial (scene 3): the core of a game scene and the hero's controls as in the city, then
// the tutorial's mission (TutorialMissionController) with its route of checkpoints, the warp to
// the second part, the companion and the closing cut scene; the lessons' handler; the screen's
// places for the tutorial's pictures and the button that skips the tutorial. Blank art; the
// route runs along +x, a checkpoint every ten metres. The classes still left out of the build
// are named, not written as types (StartupAdd adds nothing for them).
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

        GameObject player = GameObject.FindWithTag("Player");
        if (player == null)
        {
            player = new GameObject("Player");
            player.tag = "Player";
            player.AddComponent<CapsuleCollider>();
        }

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

        Component controller = StartupAdd(mission, "TutorialMissionController");
        StartupSet(controller, "MissionInfoObject", route);
        StartupSet(controller, "PlayerGO", player);
        StartupSet(controller, "WarpGO", warp);
        StartupSet(controller, "ZedGO", new GameObject("Zed"));
        StartupSet(controller, "part1", part1);
        StartupSet(controller, "part2", part2);
        StartupSet(controller, "Cutscene3", end);

        StartupAdd(new GameObject("TutorialHandler"), "TutorialHandler");

        GameObject canvas = new GameObject("TutorialUI", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        ImageViewer viewer = canvas.AddComponent<ImageViewer>();
        viewer.Places = new RectTransform[3];
        for (int i = 0; i < viewer.Places.Length; i++)
            viewer.Places[i] = (RectTransform)StartupChild(canvas, ((ImageViewerPlace)i).ToString()).transform;
        Button skip = StartupChild(canvas, "Skip").AddComponent<Button>();

        // The arrow on the screen toward the active checkpoint, from a pool of arrows (each an
        // image with its distance label) under "Arrows".
        Resources.RegisterPrefab("Prefab/CheckPointArrow", () =>
        {
            GameObject arrow = new GameObject("CheckPointArrow", typeof(RectTransform));
            ((RectTransform)arrow.transform).sizeDelta = new Vector2(60, 60);
            arrow.AddComponent<Image>();
            StartupChild(arrow, "Distance").AddComponent<Text>();
            return arrow;
        });
        Camera view = Camera.main;
        if (view == null)
        {
            view = new GameObject("MainCamera").AddComponent<Camera>();
            view.tag = "MainCamera";
        }
        GameObject arrows = StartupChild(canvas, "CheckPointArrow");
        Transform pool = StartupChild(arrows, "Arrows").transform;
        StartupSet(arrows.AddComponent<MiniPullCheckArrow>(), "ParentArrows", pool);
        Component arrowToPoint = StartupAdd(arrows, "CheckPointArrow");
        StartupSet(arrowToPoint, "ViewCam", view);
        StartupSet(arrowToPoint, "parentUnique", pool);
        StartupSet(arrowToPoint, "blockZones", new System.Collections.Generic.List<RectTransform>());
        StartupSet(controller, "arrow2", arrowToPoint);
        if (controller != null)
            skip.onClick.AddListener(() => controller.gameObject.SendMessage("SkipLevel"));
    }

    static GameObject TutorialChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
