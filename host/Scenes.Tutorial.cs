// The tutorial (scene 3): the core of a game scene, the hero, his weapons, the story dialogs and
// the game's panels as in the city, then the tutorial's mission (TutorialMissionController) with
// its route of checkpoints, the warp to the second part and the closing cut scene; the opening cut
// scene, which hands the hero and the companion over to the lessons' handler; the screen's places
// for the tutorial's pictures and the button that skips the tutorial; the cover fight (TutorialCoverSystem) off the route at z -30 and the tutorial's
// analytics. Blank art; the route runs along +x, a checkpoint every ten metres.
using System.Collections.Generic;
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
        // The opening cut scene waits for its clip's events (art, not played): the host's player skips.
        HostTaps(skip, 3f);

        // The game's messages, as in the city: the "Pause" message resumes the game the promo paused.
        ShopCommon();
        ShopMessages(canvas.transform);

        // The arrow on the screen toward the active checkpoint, as the missions' one.
        controller.arrow2 = MissionArrow(canvas);

        TutorialCover(canvas, player, handler);
        TutorialShootout();
        controller.ZedGO = TutorialOpening(canvas, player, handler);
        mission.AddComponent<AnalyticsTutorial>();
        TutorialLessons();
    }

    /// <summary>
    /// The cover fight: "CoverFight" (a trigger at z -30) with TutorialCoverSystem and its one line
    /// of two cover points (TALL_R, TALL_L, their backs to the enemies) and two enemies 15 m ahead
    /// along +z (each with its life, aim point, capsule tagged Team1 and its own targeter); the
    /// hero's cover controller and gun (an M-2004, its shots along the hero's forward from ahead of
    /// his shoulders); on the screen the fight's pad (asleep until the fight), its targeter, the
    /// shoot button with its label and the move-left prompt.
    /// </summary>
    static void TutorialCover(GameObject canvas, GameObject player, TutorialHandler handler)
    {
        GameObject area = CoverArea("CoverFight", -30);
        TutorialCoverSystem cover = area.AddComponent<TutorialCoverSystem>();
        cover.player = player;
        cover.handler = handler;
        cover.TPCam = Camera.main;
        cover.joystick = GameObject.Find("MoveJoystick");
        cover.lookTpad = GameObject.Find("LookTouchPad");
        Gunfire gun = WeaponChild(player, "CoverGun").AddComponent<Gunfire>();
        gun.transform.localPosition = new Vector3(0.09f, 1.5f, 1.15f);
        gun.shootPoint = gun.transform;
        gun.propertiesWeapon = WeaponChild(gun.gameObject, "M-2004").AddComponent<PropertiesWeapon>();
        gun.propertiesWeapon.Type = WeaponsKinds.M_2004;
        player.AddComponent<CoverCombatMainCharController>().gun = gun;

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
            line.linePoints[i] = CoverSpot(area, i, -35);
            TutorialEnemyDude dude = CoverEnemy<TutorialEnemyDude>(area, i, -20);
            dude.selfTargeter = StartupChild(canvas, "Targeter" + i).AddComponent<NewTargeter>();
            dude.selfTargeter.combatCam = cover.TPCam;
            dude.selfTargeter.ImageMarkers = TutorialMarkers(dude.selfTargeter.gameObject);
            line.lineEnemies[i] = dude;
        }
        cover.combatLines = new[] { line };
    }

    /// <summary>
    /// The opening cut scene "CutScene1" (CutScene_1, TutCutscene1), whose steps its clip's events
    /// call: the door with its three poses, the TV and its noise (asleep until the clip wakes it),
    /// the fallback picture, siren, cracks and blast, the idle bags and under "Set" (FullDeactive)
    /// the money bags, the M16 and the four actors (player, Zed, the unit, the cop: a body with its
    /// combat parts and its bot mission, both asleep until the clip wakes them) with their marks.
    /// It hands over to the hero (OldPlayer) and the companion (OldZed, returned: ZedTutorialAI,
    /// switched off till then, leads him to his cover point beside the hero's, where he shoots at
    /// the first enemy during the cover fight, then on past it); the "Rec" sign goes and the hero's
    /// controls come back. The lessons' handler waits, switched off, for the hand-over.
    /// </summary>
    static GameObject TutorialOpening(GameObject canvas, GameObject player, TutorialHandler handler)
    {
        handler.enabled = false;
        GameObject root = new GameObject("CutScene1");
        root.AddComponent<CutScene_1>();
        TutCutscene1 cut = root.AddComponent<TutCutscene1>();
        Transform door = WeaponChild(root, "Door").transform;
        Transform[] poses = new Transform[3];
        for (int i = 0; i < poses.Length; i++)
        {
            poses[i] = WeaponChild(root, "DoorPose" + i).transform;
            poses[i].rotation = Quaternion.Euler(0, 45 * i, 0);
        }
        ShopSet(cut, "door", door);
        ShopSet(cut, "doorPositions", poses);
        GameObject tv = WeaponChild(root, "TV");
        tv.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        cut.TvNoise = tv.AddComponent<TV_NOISE>();
        cut.TvNoise.ScreenRenderer = tv.GetComponent<MeshRenderer>();
        cut.TvNoise.enabled = false;
        cut.SpriteForNotSupport = WeaponChild(tv, "Picture").AddComponent<SpriteRenderer>();
        cut.SpriteForNotSupport.enabled = false;
        cut.Sirena = WeaponChild(root, "Siren").AddComponent<AudioSource>();
        cut.Sirena.enabled = false;
        cut.Cracks = WeaponChild(root, "Cracks");
        cut.Cracks.SetActive(false);
        cut.Boom = WeaponChild(root, "Boom");
        cut.Boom.SetActive(false);
        cut.BoomAS = cut.Boom.AddComponent<AudioSource>();
        cut.Sumki = new[] { WeaponChild(root, "Bag0"), WeaponChild(root, "Bag1") };

        cut.FullDeactive = WeaponChild(root, "Set");
        cut.Sumki2 = new[] { WeaponChild(cut.FullDeactive, "MoneyBag0"), WeaponChild(cut.FullDeactive, "MoneyBag1") };
        ShopSet(cut, "M16", WeaponChild(cut.FullDeactive, "M16"));
        cut.player = TutorialActor(cut.FullDeactive, "Player", 3);
        cut.zed = TutorialActor(cut.FullDeactive, "Zed", 2);
        cut.unit = TutorialActor(cut.FullDeactive, "Unit", 1);
        cut.cop = TutorialActor(cut.FullDeactive, "Cop", 1);
        cut.MoneyAnim = new RuntimeAnimatorController();
        cut.Anim = new RuntimeAnimatorController();

        cut.OldPlayer = player;
        GameObject zed = HeroBody("Companion", Vector3.zero);
        CharacterWeapons(zed);
        ZedTutorialAI ai = zed.AddComponent<ZedTutorialAI>();
        ai.enabled = false;
        ai.tutorCoverCombat = GameObject.Find("CoverFight").GetComponent<TutorialCoverSystem>();
        ai.target = ai.tutorCoverCombat.combatLines[0].lineEnemies[0].targetPos;
        ai.shootModule = WeaponChild(zed, "Gun").AddComponent<Gunfire>();
        ai.shotSound = ai.shootModule.gameObject.AddComponent<AudioSource>();
        ai.waypoints = new[] { WeaponChild(root, "ZedCover"), WeaponChild(root, "ZedExit") };
        ai.waypoints[0].transform.position = new Vector3(-3, 0, -35);
        ai.waypoints[0].AddComponent<CoverPoint>().type = CoverType.TALL_R;
        ai.waypoints[1].transform.position = new Vector3(0, 0, -60);
        cut.OldZed = zed;

        cut.Rec = StartupChild(canvas, "Rec");
        GameObject controls = GameObject.Find("HeroControls");
        controls.SetActive(false);
        cut.GameObjectForActiveBetweenParts = new[] { controls };
        return zed;
    }

    /// <summary>
    /// An actor of the opening cut scene, asleep, with its marks and its bot mission, which walks
    /// it to its first mark.
    /// </summary>
    static TutCutscene1.Node TutorialActor(GameObject set, string name, int marks)
    {
        GameObject body = HeroBody(name, Vector3.zero);
        body.transform.SetParent(set.transform, false);
        CharacterWeapons(body);
        body.GetComponent<Healther>().Health = 100;
        body.AddComponent<PrilaVan.MissionAI>();
        body.SetActive(false);
        TutCutscene1.Node node = new TutCutscene1.Node { Char = body.GetComponent<CharacterInfo>(), Pos = new Transform[marks] };
        for (int i = 0; i < marks; i++)
        {
            node.Pos[i] = WeaponChild(set, name + "Mark" + i).transform;
            node.Pos[i].position = new Vector3(0, 0, -2 * i);
        }
        node.AI = WeaponChild(set, name + "Mission").AddComponent<PrilaVan.IBotMission>();
        PrilaVan.Destination mark = WeaponChild(node.AI.gameObject, "ToMark").AddComponent<PrilaVan.Destination>();
        ShopSet(mark, "m_Target", node.Pos[0]);
        ShopSet(node.AI, "m_Character", node.Char);
        ShopSet(node.AI, "m_Tasks", new List<PrilaVan.SimpleWaypoint> { mark });
        ShopSet(node.AI, "m_HiddenTasks", new List<PrilaVan.SimpleWaypoint>());
        node.AI.gameObject.SetActive(false);
        return node;
    }

    /// <summary>A cover fight's trigger area (4 x 3 x 4) at z.</summary>
    static GameObject CoverArea(string name, float z)
    {
        GameObject area = new GameObject(name);
        area.transform.position = new Vector3(0, 0, z);
        BoxCollider box = area.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 3, 4);
        return area;
    }

    /// <summary>A fight line's cover point i at z, 3 m apart along +x, its back to the enemies: TALL_R, then TALL_L.</summary>
    static CoverPoint CoverSpot(GameObject area, int i, float z)
    {
        GameObject point = WeaponChild(area, "CoverPoint" + i);
        point.transform.position = new Vector3(3 * i, 0, z);
        point.transform.rotation = Quaternion.Euler(0, 180, 0);
        CoverPoint spot = point.AddComponent<CoverPoint>();
        spot.type = i == 0 ? CoverType.TALL_R : CoverType.TALL_L;
        return spot;
    }

    /// <summary>A fight line's enemy i at z, tagged Team1, with its capsule, 100 health and its aim point.</summary>
    static T CoverEnemy<T>(GameObject area, int i, float z) where T : EnemyDude
    {
        GameObject enemy = WeaponChild(area, "Enemy" + i);
        enemy.transform.position = new Vector3(3 * i, 0, z);
        enemy.tag = "Team1";
        CapsuleCollider capsule = enemy.AddComponent<CapsuleCollider>();
        capsule.height = 1.8f;
        capsule.center = new Vector3(0, 0.9f, 0);
        enemy.AddComponent<Healther>().Health = 100;
        T dude = enemy.AddComponent<T>();
        dude.targetPos = WeaponChild(enemy, "TargetPos").transform;
        dude.targetPos.localPosition = new Vector3(0, 1.2f, 0);
        return dude;
    }

    static RectTransform[] TutorialMarkers(GameObject targeter)
    {
        RectTransform[] markers = new RectTransform[4];
        for (int i = 0; i < markers.Length; i++)
            markers[i] = (RectTransform)StartupChild(targeter, "Marker" + i).transform;
        return markers;
    }
}
