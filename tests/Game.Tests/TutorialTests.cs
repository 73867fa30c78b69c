/*
 * Plays the tutorial scene (3) and a few of the city's lessons through the game's own objects.
 * Load reaches scene 3 from the start with the "Tutorial" pref at 0, Opening calls the opening cut
 * scene's steps in story order, and Tutorial joins the two so that the hero and companion are
 * handed over. Later tests drive the mission through Pass, which fires the player's trigger on the
 * active checkpoint, and through pointer events made by Pointer. Where the animation's root motion
 * would move a character, a test moves it by hand. The city lessons build their setup with Set,
 * which writes fields through reflection, and with City, which loads the data and the saves before
 * scene 2.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : TestWorld
{
    /// <summary>
    /// The build index of the active scene: 2 is the city, 3 the tutorial.
    /// </summary>
    static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

    static TutorialMissionController Mission { get { return TutorialMissionController.Instance; } }

    /// <summary>
    /// Looks the checkpoint up by name under the mission object, so index n means the child named
    /// CheckPoint followed by n.
    /// </summary>
    static CheckPoint Point(int index)
    {
        return Mission.MissionInfoObject.transform.Find("CheckPoint" + index).GetComponent<CheckPoint>();
    }

    /// <summary>The player walks into the tutorial's active checkpoint.</summary>
    static void Pass()
    {
        // The collider comes from the object tagged Player, the one the checkpoints accept.
        Mission.activeCheckPoint.gameObject.SendMessage("OnTriggerEnter", GameObject.FindWithTag("Player").GetComponent<Collider>());
    }

    static PointerEventData Pointer(float x, float y)
    {
        // No event system is passed; press and current position are the same point, as for a fresh
        // touch.
        return new PointerEventData(null) { position = new Vector2(x, y), pressPosition = new Vector2(x, y) };
    }

    /// <summary>Scene 3 as the menu loads it, its opening cut scene played to the hand-over.</summary>
    internal static void Tutorial()
    {
        Load();
        // Opening is called from the test, because the clip that would call these steps does not
        // run here.
        Opening(Object.FindObjectOfType<TutCutscene1>());
        // One frame after the hand-over lets the lessons' handler start.
        Frames(1);
    }

    /// <summary>
    /// The opening cut scene's steps, which its clip's events call (the stand-in plays no clip
    /// events and the clip is not among the scripts, so the order is the story's as the steps tell
    /// it): the TV, the door, the actors come (in a second), the money, the cop, the shots, the
    /// blast, the hand-over.
    /// </summary>
    static void Opening(TutCutscene1 cut)
    {
        cut.EnableTvNoise();
        cut.OpenDoor();
        cut.Part2();
        // 61 frames let the actors appear; a later test checks that they are active after this
        // wait.
        Frames(61);
        cut.MoneyBegins();
        cut.AddCop();
        cut.CopBegin();
        cut.Kill();
        cut.Kill2();
        cut.Explosion();
        cut.AeFireEnd();
    }

    /// <summary>Scene 3 as the menu loads it from the start while the "Tutorial" pref asks for it, its first frame run.</summary>
    static void Load()
    {
        // With the pref at 0 the menu sends the game to the tutorial rather than the city.
        PlayerPrefs.SetInt("Tutorial", 0);
        SceneManager.LoadScene(0);
        // Up to 600 single frames are run; the assert that follows catches a scene that never
        // came.
        for (int i = 0; i < 600 && Scene != 3; i++)
            Frames(1);
        Assert.Equal(3, Scene);
        // The extra frame runs the tutorial scene's first frame.
        Frames(1);
    }

    [Fact]
    public void TheTutorialSceneRunsItsFramesWithNoException()
    {
        Tutorial();
        Frames(300);
        Assert.Equal(3, Scene);
        // ExceptionCount counts what the game's scripts threw during these 300 frames.
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void AfterTurningAndWalkingThePassedCheckpointHandsOnToTheNext()
    {
        Tutorial();
        var steps = new List<string>();
        // The look and move lessons report through these events; `steps` keeps the order in which
        // they fired.
        TutorialHandler.I.OnLooktutorialComplete += () => steps.Add("look");
        TutorialHandler.I.OnMovetutorialComplete += () => steps.Add("move");
        int doors = 0;
        Mission.eDoor += () => doors++;
        // The hint panel shows the lesson in progress as its first child.
        Transform hints = ImageViewer.I.Places[(int)ImageViewerPlace.AfterGamePanel];
        Assert.Equal("LookTut(Clone)", hints.GetChild(0).name);

        // A horizontal drag from x 1000 to 1200 in 20 steps of 10 pixels, one frame each, turns
        // the view far enough for the look lesson.
        TouchPad.I.OnPointerDown(Pointer(1000, 500));
        for (int x = 1010; x <= 1200; x += 10)
        {
            TouchPad.I.OnDrag(Pointer(x, 500));
            Frames(1);
        }
        Assert.Equal(new[] { "look" }, steps);
        // Right after the look lesson no checkpoint is active yet; the walk hint replaces the look
        // hint.
        Assert.Null(Mission.activeCheckPoint);
        Assert.Equal(1, hints.childCount);
        Assert.Equal("WalkTut(Clone)", hints.GetChild(0).name);

        MobileJoystick.I.OnPointerDown(Pointer(250, 250));
        // The joystick is pushed 150 pixels up and held for 31 frames, about a second.
        MobileJoystick.I.OnDrag(Pointer(250, 400));
        Frames(31);
        Assert.Equal(new[] { "look", "move" }, steps);
        Assert.Equal(0, hints.childCount);
        // Finishing the walk clears the hints and makes checkpoint 0 the active one, with
        // checkpoint 1 still hidden.
        Assert.Same(Point(0), Mission.activeCheckPoint);
        Assert.True(Point(0).gameObject.activeSelf);
        Assert.False(Point(1).gameObject.activeSelf);

        // Passing checkpoint 0 raises the door event once, marks the point done, hides it and
        // shows checkpoint 1.
        Pass();
        Assert.Equal(1, doors);
        Assert.True(Point(0).isCompleted);
        Assert.False(Point(0).gameObject.activeSelf);
        Assert.Same(Point(1), Mission.activeCheckPoint);
        Assert.True(Point(1).gameObject.activeSelf);
    }

    [Fact]
    public void FinishingPlaysTheLastCutSceneThenSavesThePrefAndLoadsTheCity()
    {
        Tutorial();
        int ended = 0;
        Mission.ENDENDEND += () => ended++;
        // FirstCheckpoint starts the route without the look and walk lessons.
        Mission.FirstCheckpoint();
        // Scenes.TutorialCheckpoints is the length of the route, so the last pass ends the
        // tutorial.
        for (int i = 0; i < Scenes.TutorialCheckpoints; i++)
            Pass();
        // The last cut scene is the Scene child of CutScene3.
        GameObject cutScene = GameObject.Find("CutScene3").transform.Find("Scene").gameObject;
        Assert.True(cutScene.activeSelf);

        // After 140 frames the cut scene is still playing, the end event has not fired and the
        // game is still in scene 3.
        Frames(140);
        Assert.Equal(3, Scene);
        Assert.Equal(0, ended);
        // By frame 160 the end has fired once, the pref is saved as 1 and the city is loaded.
        Frames(20);
        Assert.Equal(1, ended);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void SkippingSavesThePrefAndLoadsTheCity()
    {
        Tutorial();
        int skipped = 0;
        Mission.eSkipLevel += () => skipped++;

        // The skip fires its event and stores the pref at once; the city is loaded on the next
        // frame.
        GameObject.Find("Skip").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, skipped);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Frames(1);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void TheRoutesSeventhPointTakesPlayerAndCompanionToTheSecondPart()
    {
        Tutorial();
        int part2 = 0;
        Mission.ePart2 += () => part2++;
        Mission.FirstCheckpoint();
        // Six passes cover checkpoints 0 to 5 and leave the route in its first part.
        for (int i = 0; i < 6; i++)
            Pass();
        Assert.Equal(0, part2);

        // The seventh pass, on checkpoint 6, switches to the second part.
        Pass();
        Assert.Equal(1, part2);
        Assert.False(Mission.part1.activeSelf);
        Assert.True(Mission.part2.activeSelf);
        Vector3 warp = Mission.WarpGO.transform.position;
        Assert.Equal(warp, Mission.PlayerGO.transform.position);
        // The player lands on the warp point and the companion one unit to its left, that is,
        // minus its right vector.
        Assert.Equal(warp - Mission.WarpGO.transform.right, Mission.ZedGO.transform.position);
        Assert.False(Mission.ZedGO.activeSelf);
        // The route goes on at checkpoint 7, the first of the second part.
        Assert.Same(Point(7), Mission.activeCheckPoint);
    }

    [Fact]
    public void TheArrowFollowsTheActiveCheckpointWithItsDistance()
    {
        Tutorial();
        Transform pool = GameObject.Find("Arrows").transform;
        // The arrow is taken from the pool; the distance text is read from the first arrow's
        // child.
        Mission.FirstCheckpoint();
        Frames(1);
        Text distance = pool.GetChild(0).GetComponentInChildren<Text>();
        // The first checkpoint is shown 10 m away.
        Assert.Equal("10m", distance.text);

        Pass();
        Frames(1);
        // The pool still holds one arrow, reused for the next checkpoint, which is 20 m away.
        Assert.Equal(1, pool.childCount);
        Assert.Equal("20m", distance.text);

        // EnableArrow switches the pooled arrow's object off and on.
        Mission.EnableArrow(false);
        Assert.False(pool.GetChild(0).gameObject.activeSelf);
        Mission.EnableArrow(true);
        Assert.True(pool.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ACheckpointReactsOnlyToThePlayerAndOnlyOnce()
    {
        Tutorial();
        Mission.FirstCheckpoint();
        GameObject stranger = new GameObject("Stranger");
        Collider strangerCollider = stranger.AddComponent<CapsuleCollider>();

        // A collider not tagged Player is ignored, so checkpoint 0 stays active.
        Point(0).gameObject.SendMessage("OnTriggerEnter", strangerCollider);
        Assert.Same(Point(0), Mission.activeCheckPoint);

        Pass();
        // Checkpoint 0 is shown again and entered by the player once more; being already done, it
        // does not hand on, and checkpoint 1 stays active.
        Point(0).gameObject.SetActive(true);
        Point(0).gameObject.SendMessage("OnTriggerEnter", GameObject.FindWithTag("Player").GetComponent<Collider>());
        Assert.Same(Point(1), Mission.activeCheckPoint);
    }

    [Fact]
    public void InTheCoverFightTheHeroTakesCoverAtItsPointAndShootsThePickedEnemyFromIt()
    {
        Tutorial();
        TutorialCoverSystem cover = TutorialCoverSystem.I;
        CoverCombatMainCharController hero = cover.player.GetComponent<CoverCombatMainCharController>();
        Animator anim = cover.player.GetComponent<Animator>();
        int started = 0;
        TutorialHandler.I.OnCombatTutorial += () => started++;

        // Entering the cover fight's trigger picks the first line's first point as the hero's
        // cover.
        cover.gameObject.SendMessage("OnTriggerEnter", cover.player.GetComponent<Collider>());
        // The hero's AI runs him to the first cover point by the animation's root motion, which the
        // stand-in does not make: he is put there.
        Assert.Same(cover.combatLines[0].linePoints[0], cover.currentCoverPoint);
        cover.player.transform.position = cover.currentCoverPoint.transform.position;
        Frames(2);
        // Two frames at the cover point start the fight, raise OnCombatTutorial once and set the
        // right-cover animation; the shoot button stays hidden until a target is picked.
        Assert.True(cover.InCombat());
        Assert.Equal(1, started);
        Assert.True(anim.GetBool("CoverR"));
        Assert.False(cover.ShootButton.activeSelf);

        Transform aim = cover.combatLines[0].lineEnemies[1].targetPos;
        // The enemy's aim point is turned into screen coordinates, so the tap lands on him.
        Vector2 enemy = cover.TPCam.WorldToScreenPoint(aim.position);
        cover.tpad.OnPointerDown(Pointer(enemy.x, enemy.y));
        cover.tpad.OnPointerUp(Pointer(enemy.x, enemy.y));
        // The tap picks that enemy, switches the shooting flag on and shows the shoot button.
        Assert.Same(aim.gameObject, cover.targeter.target);
        Assert.True(TutorialHandler.I.shooting);
        Assert.True(cover.ShootButton.activeSelf);

        int killed = 0;
        cover.KillOneCop += () => killed++;
        // Pressing the shoot button with a pointer event sets the fire animation within 30 frames.
        cover.ShootButton.GetComponent<EventTrigger>().OnPointerDown(Pointer(0, 0));
        Frames(30);
        Assert.True(anim.GetBool("fire"));
        // FireCycle is called by hand up to 10 times, stopping once the first kill is reported.
        for (int shot = 0; shot < 10 && killed == 0; shot++)
            hero.FireCycle(); // the fire animation's event
        Assert.Equal(1, killed);
        Assert.True(cover.combatLines[0].lineEnemies[1].IsDead());
        // Between 1 and 10 rounds were used, so the kill came from shots out of this clip.
        Assert.InRange(hero.gun.currentAmmo, hero.gun.clipSize - 10, hero.gun.clipSize - 1);
        // Another 60 frames after the kill must run without the scripts throwing.
        Frames(60);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void TheOpeningCutScenePlaysThenHandsHeroAndCompanionOverToTheLessons()
    {
        Load();
        TutCutscene1 cut = Object.FindObjectOfType<TutCutscene1>();
        GameObject hero = cut.OldPlayer;
        int ended = 0;
        System.Action end = () => ended++;
        // The handler is kept in `end` so it can be removed from the static event before the test
        // ends.
        TutCutscene1.End += end;
        // Before the cut scene the hero, the lessons' handler, the hero's controls and the bags
        // are all absent or inactive.
        Assert.False(hero.activeSelf);
        Assert.False(TutorialHandler.I.enabled);
        Assert.Null(GameObject.Find("HeroControls"));
        Assert.False(cut.Sumki2[0].activeSelf);

        cut.EnableTvNoise();
        Frames(1);
        // The noise moves the screen texture's offset on each frame.
        Assert.NotEqual(Vector2.zero, cut.TvNoise.ScreenRenderer.material.mainTextureOffset);
        cut.OpenDoor();
        // Opening the door stops the noise and shows the cracks.
        Assert.False(cut.TvNoise.enabled);
        Assert.True(cut.Cracks.activeSelf);
        Frames(120);
        // 120 frames are enough for the door to turn all the way to DoorPose2.
        Assert.Equal(cut.transform.Find("DoorPose2").rotation, cut.transform.Find("Door").rotation);

        cut.Part2();
        // The 61 frames after Part2 let the actors appear.
        Frames(61);
        Assert.True(cut.unit.Char.gameObject.activeSelf);
        cut.MoneyBegins();
        Assert.True(cut.Sumki2[0].activeSelf);
        cut.AddCop();
        cut.CopBegin();
        cut.Kill();
        // Kill takes the actor's life and starts the fire; Kill2 takes the cop's.
        Assert.False(cut.unit.Char.LifeControl.isLived);
        Assert.True(cut.IsFire());
        cut.Kill2();
        Assert.False(cut.cop.Char.LifeControl.isLived);
        // AeFireEnd ends the cut scene: the end event fires once and the hero, his controls and
        // the companion's AI take over.
        cut.AeFireEnd();
        TutCutscene1.End -= end;
        Assert.Equal(1, ended);
        Assert.True(hero.activeSelf);
        Assert.NotNull(GameObject.Find("HeroControls"));
        Assert.False(cut.Rec.activeSelf);
        // The hero is put where the cut scene's player character stood.
        Assert.Equal(cut.player.Char.TF.position, hero.transform.position);
        Assert.False(cut.FullDeactive.activeSelf);
        Assert.False(cut.Sumki2[0].activeSelf);
        Assert.True(cut.OldZed.GetComponent<ZedTutorialAI>().enabled);
        // The companion from the cut scene is the same object the mission uses.
        Assert.Same(cut.OldZed, Mission.ZedGO);

        // The lessons' handler is switched on only on the next frame, when the look hint appears.
        Frames(1);
        Assert.True(TutorialHandler.I.enabled);
        Assert.Equal("LookTut(Clone)", ImageViewer.I.Places[(int)ImageViewerPlace.AfterGamePanel].GetChild(0).name);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void ATvScreenWithNoMaterialShowsThePictureInsteadOfTheNoise()
    {
        Load();
        TutCutscene1 cut = Object.FindObjectOfType<TutCutscene1>();
        // With no screen renderer, the noise cannot be shown.
        cut.TvNoise.ScreenRenderer = null;

        cut.EnableTvNoise();
        Frames(1);
        // The fallback sprite is shown and the noise component is switched off.
        Assert.True(cut.SpriteForNotSupport.enabled);
        Assert.False(cut.TvNoise.enabled);
    }

    [Fact]
    public void TheCompanionTakesHisCoverShootsDuringTheCoverFightAndMovesOnAfterIt()
    {
        Tutorial();
        ZedTutorialAI zed = Mission.ZedGO.GetComponent<ZedTutorialAI>();
        ImprovedAICharacterControl ai = zed.GetComponent<ImprovedAICharacterControl>();
        Animator anim = zed.GetComponent<Animator>();
        // At the start the companion heads for his first waypoint.
        Assert.Same(zed.waypoints[0].transform, ai.GetTarget);

        // He runs there by the animation's root motion, which the stand-in does not make: he is put there.
        zed.transform.position = zed.waypoints[0].transform.position;
        Frames(2);
        Assert.True(anim.GetBool("CoverR"));
        // In cover he waits with his gun off until the hero's fight begins.
        Assert.False(zed.shootModule.gameObject.activeSelf);

        TutorialCoverSystem cover = TutorialCoverSystem.I;
        cover.gameObject.SendMessage("OnTriggerEnter", cover.player.GetComponent<Collider>());
        cover.player.transform.position = cover.currentCoverPoint.transform.position;
        Frames(2);
        // Once the hero is in cover, the companion's shooting is switched on and he fires.
        Assert.True(zed.shootModule.gameObject.activeSelf);
        Assert.True(anim.GetBool("fire"));

        foreach (TutorialEnemyDude dude in cover.combatLines[0].lineEnemies)
            dude.GetComponent<Healther>().SetDamage(10000, true, null, null);
        Frames(2);
        Assert.False(anim.GetBool("CoverR"));
        // With the line cleared he leaves cover and moves on to his second waypoint.
        Assert.Same(zed.waypoints[1].transform, ai.GetTarget);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    // ---- The lessons outside the tutorial's route (host/Scenes.Lessons.cs) ----

    static void Set(object target, string field, object value)
    {
        // The field must be declared on the object's own type or be public; a private field of a
        // base class is not found, and `f` would then be null.
        System.Reflection.FieldInfo f = target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        // A boxed int cannot be written to an enum field, so the value is first turned into the
        // field's enum type.
        f.SetValue(target, f.FieldType.IsEnum ? System.Enum.ToObject(f.FieldType, value) : value);
    }

    /// <summary>The city with the game's data and saves loaded, as the menu leaves it.</summary>
    static void City()
    {
        // Data and saves are loaded before the scene, which is how the menu leaves them.
        StaticData.LoadAllAsset();
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        // Two frames let the city's objects run their Start methods.
        Frames(2);
    }

    /// <summary>
    /// The rifle step of the second mission (Mission2_1, its shop block): entering the weapon shop has
    /// KostylForTutorial highlight the shop panel's buy buttons, which swap their pictures until
    /// the player taps them.
    /// </summary>
    [Fact]
    public void TheShopStepHighlightsTheBuyButtonsUntilTheyAreTapped()
    {
        City();
        EngineLoop.Build(() =>
        {
            PrilaVan.Mission2_1 step = new GameObject("ShopStep").AddComponent<PrilaVan.Mission2_1>();
            // Block type 1 is the shop block, as the summary above names it.
            Set(step, "m_TypeBlock", 1);
            PrilaVan.Destination far = new GameObject("Far").AddComponent<PrilaVan.Destination>();
            far.transform.position = new Vector3(0, 0, 1000);
            // The only task points 1000 units away, so the step does not finish while the test
            // runs.
            Set(far, "m_Target", far.transform);
            Set(step, "m_Tasks", new List<PrilaVan.SimpleWaypoint> { far });
            // An empty hidden-task list is set so the step does not meet a missing list.
            Set(step, "m_HiddenTasks", new List<PrilaVan.SimpleWaypoint>());
        });
        Frames(1);
        ControllerShopWeapons shop = Object.FindObjectOfType<ControllerShopWeapons>();
        UIPointerDownUpElements buy = shop.UI.ButtonsStore.BuyButtonsTrigger;
        TutorialAnimations glow = buy.GetComponent<TutorialAnimations>();
        EnterThroughTheDoor("WeaponShopEntrance");
        // Entering the shop starts the highlight on its first picture; 20 frames later it shows
        // the second.
        Assert.Same(glow.ListSpriteSwipeImage[0], glow.Target.sprite);
        Frames(20);
        Assert.Same(glow.ListSpriteSwipeImage[1], glow.Target.sprite);

        // A tap on the buttons: the press and release of the one under the finger, and the click.
        buy.DownTrigger(0);
        // The press and release of pointer 0 plus the click are the full tap the lesson waits for.
        buy.UpTrigger(0);
        buy.GetComponent<Button>().onClick.Invoke();
        // The tap resets the picture to the first one, and it stays there 40 frames later, so the
        // swapping has stopped.
        Assert.Same(glow.ListSpriteSwipeImage[0], glow.Target.sprite);
        Frames(40);
        Assert.Same(glow.ListSpriteSwipeImage[0], glow.Target.sprite);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>
    /// The clothes shop's lesson while the game stands paused (time scale 0): the highlight keeps
    /// swapping its pictures in real time.
    /// </summary>
    [Fact]
    public void WhileTheGameIsPausedTheHighlightStillSwapsItsPictures()
    {
        City();
        ControllerShopClothes shop = Object.FindObjectOfType<ControllerShopClothes>();
        TutorialAnimations glow = shop.UI.ButtonsStore.BuyButtonsTrigger.GetComponent<TutorialAnimations>();
        EnterThroughTheDoor("ClothesShopEntrance");
        // The pause sets time scale 0; the highlight must keep swapping anyway, so it runs on real
        // time.
        GameController.SetPause_t(true);
        Assert.Equal(0f, Time.timeScale);
        // HitTutorCloth starts the clothes highlight while the game is paused.
        PrilaVan.KostylForTutorial.I.HitTutorCloth();
        Frames(1);
        Assert.Same(glow.ListSpriteSwipeImage[0], glow.Target.sprite);
        Frames(20);
        Assert.Same(glow.ListSpriteSwipeImage[1], glow.Target.sprite);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>
    /// While no story mission runs, the arrow points toward a quest giver who is ready; once a story
    /// mission starts it goes.
    /// </summary>
    [Fact]
    public void WithNoStoryMissionTheArrowPointsToAReadyQuestGiver()
    {
        City();
        // The arrow's private target list is read once; the same list object is checked after each
        // set of frames.
        System.Collections.IList targets = (System.Collections.IList)typeof(CheckPointArrow)
            .GetField("targets", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(CheckPointArrow.Instance);
        // With no story mission, two frames are enough for the arrow to take a single target.
        MiniKostilMissionController.I.HaveMission = false;
        Frames(2);
        Assert.Single(targets);
        // The target's public Target field holds the quest giver's transform, and that quest giver
        // must be in the Ready state.
        Transform giver = (Transform)targets[0].GetType().GetField("Target").GetValue(targets[0]);
        Assert.Equal(OSM.OSMQuestGiverState.Ready, giver.GetComponent<OSM.OSMQuestGiver>().Info.State);

        // Once a story mission runs, the arrow drops its quest-giver target and the list is empty
        // after two frames.
        MiniKostilMissionController.I.HaveMission = true;
        Frames(2);
        Assert.Empty(targets);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }
}
