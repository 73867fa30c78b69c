// The tutorial (scene 3): the core of a game scene, the hero, his weapons, the story dialogs and
// the game's panels as in the city, then the tutorial's mission (TutorialMissionController) with
// its route of checkpoints, the warp to the second part, the companion and the closing cut scene;
// the lessons' handler; the screen's places for the tutorial's pictures and the button that skips
// the tutorial; the cover fight (TutorialCoverSystem) off the route at z -30 and the tutorial's
// analytics. Blank art; the route runs along +x, a checkpoint every ten metres.
using UnityEngine;
using UnityEngine.EventSystems;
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
        GameObject route = WeaponChild(mission, "Route");
        for (int i = 0; i < TutorialCheckpoints; i++)
        {
            GameObject point = WeaponChild(route, "CheckPoint" + i);
            point.transform.position = new Vector3(10 * (i + 1), 0, 0);
            BoxCollider area = point.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.size = new Vector3(4, 3, 4);
            CheckPoint checkPoint = point.AddComponent<CheckPoint>();
            checkPoint.Index = i;
            checkPoint.type = i == TutorialCheckpoints - 1 ? CheckPointType.END : CheckPointType.CHECK;
        }
        GameObject part1 = WeaponChild(mission, "Part1");
        GameObject part2 = WeaponChild(mission, "Part2");
        part2.SetActive(false);
        GameObject warp = WeaponChild(mission, "Warp");
        warp.transform.position = new Vector3(0, 0, 100);
        CutScene_3 end = WeaponChild(mission, "CutScene3").AddComponent<CutScene_3>();
        end.Scene = WeaponChild(end.gameObject, "Scene");
        end.Scene.SetActive(false);

        TutorialMissionController controller = mission.AddComponent<TutorialMissionController>();
        controller.MissionInfoObject = route;
        controller.PlayerGO = player;
        controller.WarpGO = warp;
        controller.ZedGO = new GameObject("Zed");
        controller.part1 = part1;
        controller.part2 = part2;
        controller.Cutscene3 = end;

        TutorialHandler handler = new GameObject("TutorialHandler").AddComponent<TutorialHandler>();

        GameObject canvas = new GameObject("TutorialUI", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        ImageViewer viewer = canvas.AddComponent<ImageViewer>();
        viewer.Places = new RectTransform[3];
        for (int i = 0; i < viewer.Places.Length; i++)
            viewer.Places[i] = (RectTransform)StartupChild(canvas, ((ImageViewerPlace)i).ToString()).transform;
        Button skip = StartupChild(canvas, "Skip").AddComponent<Button>();
        skip.onClick.AddListener(controller.SkipLevel);

        // The arrow on the screen toward the active checkpoint, as the missions' one.
        controller.arrow2 = MissionArrow(canvas);

        TutorialCover(canvas, player, handler);
        mission.AddComponent<AnalyticsTutorial>();
        TutorialShootout();
    }

    /// <summary>
    /// The cover fight: "CoverFight" (a trigger at z -30) with TutorialCoverSystem and its one line
    /// of two cover points (TALL_R, TALL_L, their backs to the enemies) and two enemies 15 m ahead
    /// along +z (each with its life, aim point, capsule tagged Team1 and its own targeter); the
    /// hero's cover controller and gun; on the screen the fight's pad (asleep until the fight), its
    /// targeter, the shoot button with its label and the move-left prompt.
    /// </summary>
    static void TutorialCover(GameObject canvas, GameObject player, TutorialHandler handler)
    {
        GameObject area = new GameObject("CoverFight");
        area.transform.position = new Vector3(0, 0, -30);
        BoxCollider box = area.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 3, 4);
        TutorialCoverSystem cover = area.AddComponent<TutorialCoverSystem>();
        cover.player = player;
        cover.handler = handler;
        cover.TPCam = Camera.main;
        cover.joystick = GameObject.Find("MoveJoystick");
        cover.lookTpad = GameObject.Find("LookTouchPad");
        player.AddComponent<CoverCombatMainCharController>().gun = WeaponChild(player, "CoverGun").AddComponent<Gunfire>();

        GameObject pad = StartupChild(canvas, "CoverTouchPad");
        pad.SetActive(false);
        cover.tpad = pad.AddComponent<CoverControlTouchPad>();
        cover.targeter = StartupChild(canvas, "Targeter").AddComponent<TargeterController>();
        cover.targeter.ImageMarkers = TutorialMarkers(cover.targeter.gameObject);
        cover.ShootButton = StartupChild(canvas, "ShootButton");
        cover.ShootButton.AddComponent<Image>();
        cover.ShootButton.AddComponent<EventTrigger>();
        cover.ShootButton.AddComponent<AnimationsInCanvas>();
        cover.ButtonFireText = StartupChild(cover.ShootButton, "Label").AddComponent<Text>();
        cover.MoveToLeftShelvingTutor = StartupChild(canvas, "MoveToLeft");

        TutorialCoverSystem.CoverLine line = new TutorialCoverSystem.CoverLine { linePoints = new CoverPoint[2], lineEnemies = new TutorialEnemyDude[2] };
        for (int i = 0; i < 2; i++)
        {
            GameObject point = WeaponChild(area, "CoverPoint" + i);
            point.transform.position = new Vector3(3 * i, 0, -35);
            point.transform.rotation = Quaternion.Euler(0, 180, 0);
            line.linePoints[i] = point.AddComponent<CoverPoint>();
            line.linePoints[i].type = i == 0 ? CoverType.TALL_R : CoverType.TALL_L;

            GameObject enemy = WeaponChild(area, "Enemy" + i);
            enemy.transform.position = new Vector3(3 * i, 0, -20);
            enemy.tag = "Team1";
            CapsuleCollider capsule = enemy.AddComponent<CapsuleCollider>();
            capsule.height = 1.8f;
            capsule.center = new Vector3(0, 0.9f, 0);
            enemy.AddComponent<Healther>();
            TutorialEnemyDude dude = enemy.AddComponent<TutorialEnemyDude>();
            dude.targetPos = WeaponChild(enemy, "TargetPos").transform;
            dude.targetPos.localPosition = new Vector3(0, 1.2f, 0);
            dude.selfTargeter = StartupChild(canvas, "Targeter" + i).AddComponent<NewTargeter>();
            dude.selfTargeter.combatCam = cover.TPCam;
            dude.selfTargeter.ImageMarkers = TutorialMarkers(dude.selfTargeter.gameObject);
            line.lineEnemies[i] = dude;
        }
        cover.combatLines = new[] { line };
    }

    static RectTransform[] TutorialMarkers(GameObject targeter)
    {
        RectTransform[] markers = new RectTransform[4];
        for (int i = 0; i < markers.Length; i++)
            markers[i] = (RectTransform)StartupChild(targeter, "Marker" + i).transform;
        return markers;
    }
}
