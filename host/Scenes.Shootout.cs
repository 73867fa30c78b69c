// The cover fights and shooting lessons outside the tutorial's first fight. Scene 3: the second
// cover fight (CoverSystem: it reads the tutorial's mission controller and checkpoint arrow) off
// the route at z -60. The city (StoryShootouts): the lessons' screen (SplashTutorial, ImageViewer),
// the hallway fight of the second story mission (NewCoverSystem, HallwayMission) with its lesson
// (NewShootoutTutorial), and the lesson of the fourth (NewShootingTutorial) with the two vehicles
// it has the player destroy. Blank art.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// "CoverFight2" (a trigger at z -60) with CoverSystem and its one line of two cover points
    /// (TALL_R, TALL_L, their backs to the enemies) and two enemies (EnemyDude) 15 m ahead along +z;
    /// on the screen its own pad (asleep until the fight), targeter and shoot button. The hero's
    /// cover controller and gun are the first fight's.
    /// </summary>
    static void TutorialShootout()
    {
        GameObject player = GameObject.FindWithTag("Player");
        GameObject canvas = GameObject.Find("TutorialUI");
        GameObject area = CoverArea("CoverFight2", -60);
        CoverSystem cover = area.AddComponent<CoverSystem>();
        cover.player = player;
        cover.TPCam = Camera.main;
        cover.joystick = GameObject.Find("MoveJoystick");
        cover.lookTpad = GameObject.Find("LookTouchPad");
        GameObject pad = StartupChild(canvas, "CoverTouchPad2");
        pad.SetActive(false);
        cover.tpad = pad.AddComponent<CoverControlTouchPad>();
        cover.targeter = StartupChild(canvas, "Targeter2").AddComponent<TargeterController>();
        cover.targeter.ImageMarkers = TutorialMarkers(cover.targeter.gameObject);
        cover.ShootButton = StartupChild(canvas, "ShootButton2");
        cover.ShootButton.AddComponent<Image>();
        cover.ShootButton.AddComponent<EventTrigger>();

        CoverSystem.CoverLine line = new CoverSystem.CoverLine { linePoints = new CoverPoint[2], lineEnemies = new EnemyDude[2] };
        for (int i = 0; i < 2; i++)
        {
            line.linePoints[i] = CoverSpot(area, i, -65);
            line.lineEnemies[i] = CoverEnemy<EnemyDude>(area, i, -50);
        }
        cover.combatLines = new[] { line };
    }

    /// <summary>Where the hallway fight is: its start point, then a point each 3 m along +x; the enemies 12 m ahead (+z).</summary>
    public static readonly Vector3 Hallway = new Vector3(-100, 0, 0);

    /// <summary>
    /// The city's shooting lessons: the screen's lesson panel and places (when the city has none),
    /// "HallwayFight" (NewCoverSystem, HallwayMission: two lines of one cover point and one enemy
    /// each, the first line's enemy freeing the second point when it dies; the flying camera, the
    /// switch the fight sets at its end), the hero's hallway controller, the shoot-out lesson and
    /// the shooting lesson with its two vehicles under "Equipment".
    /// </summary>
    static void StoryShootouts()
    {
        GameObject ui = GameObject.Find("UIRoot");
        GameObject player = GameObject.FindWithTag("Player");
        if (Object.FindObjectOfType<PrilaVan.SplashTutorial>() == null)
            LessonScreen(ui);
        if (Object.FindObjectOfType<ImageViewer>() == null)
        {
            ImageViewer viewer = ui.AddComponent<ImageViewer>();
            viewer.Places = new RectTransform[3];
            for (int i = 0; i < viewer.Places.Length; i++)
                viewer.Places[i] = (RectTransform)StartupChild(ui, ((ImageViewerPlace)i).ToString()).transform;
        }
        GameObject targeter = EngineLoop.Prefab(() =>
        {
            GameObject one = new GameObject("Targeter", typeof(RectTransform));
            one.AddComponent<TargeterController>().ImageMarkers = TutorialMarkers(one);
            return one;
        });

        GameObject fight = new GameObject("HallwayFight");
        fight.transform.position = Hallway;
        HallwayMission mission = fight.AddComponent<HallwayMission>();
        CoverPoint[] points = new CoverPoint[2];
        EnemyHallway[] mobs = new EnemyHallway[2];
        for (int i = 0; i < 2; i++)
        {
            points[i] = WeaponChild(fight, "CoverPoint" + i).AddComponent<CoverPoint>();
            points[i].transform.localPosition = new Vector3(3 * i, 0, 0);
            points[i].type = CoverType.TALL_R;
            points[i].CameraPointTransform = WeaponChild(points[i].gameObject, "Camera").transform;
            points[i].CameraPointTransform.localPosition = new Vector3(0, 2, -3);
            mobs[i] = HallwayMob(fight, i);
        }
        points[0].RightNode = points[1];
        points[1].IsFreePoint = false;
        mobs[0].positionPointTemp = points[1];
        mission.StartPoint = points[0];
        mission.Lines = new NewCoverLine[2];
        for (int i = 0; i < 2; i++)
            mission.Lines[i] = new NewCoverLine { LinePoints = new[] { points[i] }, EnemiesInLine = new[] { mobs[i] } };

        GameObject camera = new GameObject("FlyingCamera");
        camera.AddComponent<Camera>().enabled = false;
        camera.AddComponent<FlyingCamImproved>().enabled = false;
        NewCoverSystem cover = fight.AddComponent<NewCoverSystem>();
        cover.CurrentMission = mission;
        cover.playerHallwayControl = player.AddComponent<MainCharacterHallwayController>();
        cover.EndGovnoETO = WeaponChild(fight, "End").AddComponent<PrilaVan.SwitchTrigger>();

        Tutorial.NewShootoutTutorial shootout = new GameObject("ShootoutTutorial").AddComponent<Tutorial.NewShootoutTutorial>();
        ShopSet(shootout, "m_TutorialHallwayMobs", new[] { mobs[0].transform, mobs[1].transform });
        ShopSet(shootout, "m_TargeterPrefab", targeter);

        GameObject equipment = new GameObject("Equipment");
        equipment.transform.position = new Vector3(-100, 0, -40);
        List<CarLife> tech = new List<CarLife>();
        for (int i = 0; i < 2; i++)
        {
            GameObject car = Car(CarsKinds.AlfaTown);
            car.transform.SetParent(equipment.transform, false);
            car.transform.localPosition = new Vector3(6 * i, 0, 0);
            tech.Add(car.GetComponent<CarLife>());
        }
        NewShootingTutorial shooting = new GameObject("ShootingTutorial").AddComponent<NewShootingTutorial>();
        ShopSet(shooting, "m_TutorialObjects", tech);
        ShopSet(shooting, "m_ParentEquipment", equipment.transform);
        ShopSet(shooting, "m_TargeterPrefab", targeter);
    }

    /// <summary>
    /// An enemy of the hallway: its root (EnemyHallway, its aim point) and its body as the first
    /// child (a character's body with its combat parts and the hallway's animator), posted at its
    /// own cover point 12 m ahead of the line's point.
    /// </summary>
    static EnemyHallway HallwayMob(GameObject fight, int i)
    {
        GameObject mob = WeaponChild(fight, "Enemy" + i);
        GameObject body = HeroBody("Body", Vector3.zero);
        body.transform.SetParent(mob.transform, false);
        CharacterWeapons(body);
        body.GetComponent<Healther>().Health = 100;
        body.AddComponent<EnemyHallwayAnimator>();
        EnemyHallway enemy = mob.AddComponent<EnemyHallway>();
        enemy.ID = i;
        enemy.targetPos = WeaponChild(mob, "TargetPos");
        enemy.targetPos.transform.localPosition = new Vector3(0, 1.2f, 0);
        enemy.coverPoint = WeaponChild(fight, "EnemyPoint" + i).AddComponent<CoverPoint>();
        enemy.coverPoint.type = CoverType.TALL_L;
        enemy.coverPoint.transform.localPosition = new Vector3(3 * i, 0, 12);
        enemy.coverPoint.transform.localRotation = Quaternion.Euler(0, 180, 0);
        mob.transform.localPosition = enemy.coverPoint.transform.localPosition;
        return enemy;
    }

    /// <summary>
    /// "SplashTutorial": the lessons' panel under the game's UI, its hand (its parent hidden until
    /// a lesson), fingers, texts, the car-seat and plus buttons, the background that a tap closes the
    /// driving and moving pages on, those pages and the car-seat page, the "HOLD" label of the shooting lessons
    /// and the finger, trace and eight finger points (four per enemy) of the shoot-out lesson.
    /// </summary>
    static void LessonScreen(GameObject ui)
    {
        GameObject panel = StartupChild(ui, "SplashTutorial");
        PrilaVan.SplashTutorial splash = panel.AddComponent<PrilaVan.SplashTutorial>();
        GameObject hands = StartupChild(panel, "Hands");
        ShopSet(splash, "hand", (RectTransform)StartupChild(hands, "Hand").transform);
        ShopSet(splash, "m_leftFinger", (RectTransform)StartupChild(hands, "LeftFinger").transform);
        ShopSet(splash, "m_rightFinger", (RectTransform)StartupChild(hands, "RightFinger").transform);
        ShopSet(splash, "m_TriangleForPlus", (RectTransform)StartupChild(hands, "Triangle").transform);
        ShopSet(splash, "handCurve", AnimationCurve.Linear(0, 0, 1, 1));
        ShopSet(splash, "buttonText", StartupChild(panel, "ButtonText").AddComponent<Text>());
        ShopSet(splash, "button", StartupChild(panel, "Button").AddComponent<UIPointerDownUpElements>());
        GameObject buttons = StartupChild(panel, "Buttons");
        UIPointerDownUpElements seat = buttons.AddComponent<UIPointerDownUpElements>();
        // The car-seat button (0) over the vehicle's seat button, the plus button (1) over the bonuses' plus button.
        seat.Elements = new[]
        {
            new UIPointerDownUpElements.Element { ID = 0, Image = UIRect("Seat", buttons.transform, new Vector2(1800, 700), new Vector2(100, 100)).gameObject.AddComponent<Image>() },
            new UIPointerDownUpElements.Element { ID = 1, Image = UIRect("Plus", buttons.transform, PlusButtonPlace, new Vector2(90, 90)).gameObject.AddComponent<Image>() },
        };
        ShopSet(splash, "m_InteractiveButtons", seat);
        GameObject back = StartupChild(panel, "Background");
        UIPointerDownUpElements backTap = back.AddComponent<UIPointerDownUpElements>();
        backTap.Elements = new[] { new UIPointerDownUpElements.Element { ID = 0, Image = back.AddComponent<Image>() } };
        ShopSet(splash, "m_BackGround", backTap);
        // The lessons' pages, one a kind in the kinds' order (the panel takes page 2 for Moving), with
        // the labels SetTexts fills.
        int[] labels = { 5, 1, 2, 1 };
        PrilaVan.SplashTutorial.TextElements[] pages = new PrilaVan.SplashTutorial.TextElements[labels.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = new PrilaVan.SplashTutorial.TextElements { Type = (PrilaVan.SplashTutorialType)i, Texts = new PrilaVan.SplashTutorial.TextInfo[labels[i]] };
            pages[i].GO = StartupChild(panel, pages[i].Type.ToString());
            for (int j = 0; j < labels[i]; j++)
                pages[i].Texts[j] = new PrilaVan.SplashTutorial.TextInfo { Txt = StartupChild(pages[i].GO, "Text" + j).AddComponent<Text>() };
        }
        ShopSet(splash, "textElem", pages);
        ShopSet(splash, "m_ForShootingTutorial", StartupChild(panel, "Hold").AddComponent<Text>());
        ShopSet(splash, "m_ForShootoutTutorial", (RectTransform)StartupChild(panel, "Finger").transform);
        ShopSet(splash, "m_ForShootoutTraceTutorial", (RectTransform)StartupChild(panel, "FingerTrace").transform);
        GameObject fingerPoints = StartupChild(panel, "FingerPoints");
        for (int i = 0; i < 8; i++)
            ((RectTransform)StartupChild(fingerPoints, "Point" + i).transform).anchoredPosition = new Vector2(100 * i, 0);
        ShopSet(splash, "m_ParentPointsForShootoutTutorial", fingerPoints.transform);
    }
}
