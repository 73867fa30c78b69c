/*
 * Tests of the hero's controls and motion: joystick, touch pad, button strip, animator events,
 * flying camera, walking, hurt voice, and fall and get-up. Each test loads scene 2 or builds its
 * own objects in EngineLoop.Build, then drives input through PointerEventData made by Pointer. It
 * moves time on with Frames, 30 to a second as the flying camera test shows. Checks go through the
 * components' public state and the events they raise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class HeroTests : TestWorld
{
    /// <summary>
    /// Gives a pointer event with no event system, currently at (x, y) and first pressed at
    /// (pressX, pressY).
    /// </summary>
    static PointerEventData Pointer(float x, float y, float pressX, float pressY)
    {
        return new PointerEventData(null) { position = new Vector2(x, y), pressPosition = new Vector2(pressX, pressY) };
    }

    [Fact]
    public void JoystickHeldGivesItsDirectionUpToFullPushAndNothingOnRelease()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        MobileJoystick joy = MobileJoystick.I;
        int launched = 0;
        joy.JoystickLaunched += () => launched++;

        joy.OnPointerDown(Pointer(250, 325, 250, 325));
        Assert.Equal(1, launched);
        Assert.True(joy.IsJoyStick);
        // Read together with the drag below, the stick's centre is at (250, 250). 75 px up gives
        // 0.5, so a full push is 150 px.
        Assert.Equal(new Vector2(0, 0.5f), joy.MotionPoint);

        joy.OnDrag(Pointer(250 + 600, 250, 250, 325));
        // 600 px to the right still gives only 1, as the push is capped at full.
        Assert.Equal(new Vector2(1, 0), joy.MotionPoint);

        joy.OnPointerUp(Pointer(250 + 600, 250, 250, 325));
        Assert.False(joy.IsJoyStick);
        Assert.Equal(Vector2.zero, joy.MotionPoint);

        // Hiding the stick while a finger is still down also sets the motion back to zero.
        joy.OnPointerDown(Pointer(100, 100, 100, 100));
        joy.Hide();
        Assert.False(joy.IsShow);
        Assert.Equal(Vector2.zero, joy.MotionPoint);
    }

    [Fact]
    public void TouchPadGivesThisFramesDragAndReadsTheGestureAsTapOrSwipe()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        TouchPad pad = TouchPad.I;
        var ends = new List<TouchPad.TouchPadArgs>();
        int released = 0;
        pad.EndTouch += a => ends.Add(a);
        pad.KostilForTutorial += () => released++;

        pad.OnPointerDown(Pointer(1000, 500, 1000, 500));
        // One frame passes between press and drag, so the drag falls in a frame of its own.
        Frames(1);
        pad.OnDrag(Pointer(1063, 500, 1000, 500));
        // 63 px at 160 dpi (the screen reports none) is 1 cm.
        Assert.Equal(1f, pad.PublicMotionPoint.x, 2);
        Assert.True(pad.Dragging);
        // While the finger is down and moving right, GetSwipeOffsetByDirection(0.5f) gives 2.
        Assert.Equal(2, pad.GetSwipeOffsetByDirection(0.5f));
        Frames(1);
        // The drag is counted only in the frame it happened. The next frame reads zero.
        Assert.Equal(Vector2.zero, pad.PublicMotionPoint);

        pad.OnPointerUp(Pointer(1063, 500, 1000, 500));
        // The release fires KostilForTutorial once and passes EndTouch the release point.
        Assert.Equal(1, released);
        Assert.Equal(new Vector2(1063, 500), ends[0].EndPoint);
        Assert.Equal(0, pad.GetSwipeOffsetByDirection(1.5f));
        pad.Unlocker();
        // After Unlocker, the finished right swipe no longer gives an offset.
        Assert.Equal(0, pad.GetSwipeOffsetByDirection(0.5f));

        pad.OnPointerDown(Pointer(1000, 500, 1000, 500));
        // A 100 px move to the left between press and release gives 1. PrevPoint keeps the press
        // point.
        pad.OnPointerUp(Pointer(900, 500, 1000, 500));
        Assert.Equal(1, pad.GetSwipeOffsetByDirection(0.5f));
        Assert.Equal(new Vector2(1000, 500), pad.PrevPoint);
    }

    [Fact]
    public void CharacterButtonsReportPressAndReleaseOfTheButtonHitOnly()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        UIPointerDownUpElements buttons = GameObject.Find("ButtonsCharControl").GetComponent<UIPointerDownUpElements>();
        var calls = new List<string>();
        buttons.Callback += (id, down) => calls.Add(id + (down ? " down" : " up"));
        Sprite on = Resources.Load<Sprite>("test/on"), off = Resources.Load<Sprite>("test/off");
        // Element 3 gets the off sprite for released and the on sprite for pressed.
        buttons.SetSprites(3, off, on);

        buttons.OnPointerDown(Pointer(1800, 330, 1800, 330));
        Assert.Same(on, buttons.Elements[3].Image.sprite);
        // The release at (10, 10) is far from the button, yet element 3, where the press started,
        // is the one released.
        buttons.OnPointerUp(Pointer(10, 10, 1800, 330));
        Assert.Same(off, buttons.Elements[3].Image.sprite);
        // (1200, 700) hits no element, so this press and release add nothing to the calls.
        buttons.OnPointerDown(Pointer(1200, 700, 1200, 700));
        buttons.OnPointerUp(Pointer(1200, 700, 1200, 700));
        Assert.Equal(new[] { "3 down", "3 up" }, calls);

        // Switched off for pointers, or not taking raycasts: nothing is reported.
        buttons.SetStatePointerDownUp(3, false);
        buttons.DownTrigger(3);
        buttons.RaycastObject(0, false);
        buttons.OnPointerDown(Pointer(1500, 150, 1500, 150));
        buttons.SetButtonActive(1, false);
        buttons.OnPointerDown(Pointer(1600, 210, 1600, 210));
        Assert.Equal(2, calls.Count);

        buttons.DownTrigger(2);
        // ResetClicks drops the pending press, so the UpTrigger after it reports no release.
        buttons.ResetClicks();
        buttons.UpTrigger(2);
        Assert.Equal(new[] { "3 down", "3 up", "2 down" }, calls);
    }

    [Fact]
    public void AnimatorStateEventsReachTheCharactersScriptsThroughTheWrapper()
    {
        AnimatorWrapper wrapper = null;
        EngineLoop.Build(() => wrapper = new GameObject("Hero", typeof(Animator)).AddComponent<AnimatorWrapper>());
        var seen = new List<string>();
        wrapper.AnimStart += t => seen.Add("start " + t);
        wrapper.AnimEnd += t => seen.Add("end " + t);
        wrapper.AnimExit += t => seen.Add("exit " + t);
        // The state behaviour is driven by hand: enter, three updates, exit. No real state machine
        // runs it.
        var events = ScriptableObject.CreateInstance<AnimatorStateEvents>();
        events.Start = events.End = events.Exit = true;
        // Type is passed on with each event. The expected strings show it as 1.
        events.Type = (int)CharacterEventAnimator.GetUp;
        // End is to fire once the state's normalized time passes 0.9.
        events.NormalTime = 0.9f;
        Animator anim = wrapper.GetComponent<Animator>();

        anim.CrossFadeInFixedTime(Animator.StringToHash("GetUp"), 0f, 0);
        events.OnStateEnter(anim, anim.GetCurrentAnimatorStateInfo(0), 0);
        // Updates of 0.5, 0.45 and 0.05 s carry the state to 1.0 s in all. End is expected once,
        // among these updates.
        foreach (float step in new[] { 0.5f, 0.45f, 0.05f })
        {
            anim.Update(step);
            events.OnStateUpdate(anim, anim.GetCurrentAnimatorStateInfo(0), 0);
        }
        events.OnStateExit(anim, anim.GetCurrentAnimatorStateInfo(0), 0);

        Assert.Equal(new[] { "start 1", "end 1", "exit 1" }, seen);
    }

    [Fact]
    public void FlyingCameraReachesThePointInOneOverFlySpeedSecondsThenReportsOnce()
    {
        FlyingCamImproved cam = null;
        Transform point = null;
        EngineLoop.Build(() =>
        {
            cam = new GameObject("FlyingCam").AddComponent<FlyingCamImproved>();
            point = new GameObject("CameraPoint").transform;
            point.position = new Vector3(10, 0, 0);
        });
        int ended = 0;
        cam.OnFlyEnd += () => ended++;
        // At 0.5, the flight takes 1 / 0.5 = 2 s, which is 60 frames.
        cam.FlySpeed = 0.5f;

        cam.AAAAAAAAAAAAAAAAgg(point);
        // After 30 frames (1 s) the camera is halfway, at x = 5 of 10, and has not reported yet.
        Frames(30);
        Assert.Equal(5f, cam.transform.position.x, 1);
        Assert.Equal(0, ended);
        // 61 frames in all: the camera is at x = 10 and OnFlyEnd has fired once. Ten more frames
        // give no second report.
        Frames(31);
        Assert.Equal(10f, cam.transform.position.x, 3);
        Assert.Equal(1, ended);
        Frames(10);
        Assert.Equal(1, ended);
    }

    [Fact]
    public void TheJoystickWalksTheHeroToItsDirectionSeenFromTheCameraAndTheCameraFollows()
    {
        StaticData.LoadAllAsset();
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        Frames(2);
        Assert.Same(PlayerController.I.PlayerTarget, Player.Info);
        Assert.Equal(CameraMode.THIRD_PERSON, CameraSwitcher.Instance.Mode);
        Assert.Same(Camera.main, CameraSwitcher.Instance.MainCamera.cam);
        Player.Info.TF.position = new Vector3(5, 0, 7);
        // The hero's root motion is set to 2 m/s forward.
        Player.Info.Anim.SetRootMotion(new Vector3(0, 0, 2));

        MobileJoystick.I.OnPointerDown(Pointer(250, 250, 250, 250));
        // A drag 150 px to the right is a full push right, by the joystick test above.
        MobileJoystick.I.OnDrag(Pointer(250 + 150, 250, 250, 250));
        Frames(30);

        // The hero turns to the camera's right and walks that way with the clip's 2 m/s.
        Assert.True(Vector3.Dot(Player.Info.TF.forward, FreeLookCam.I.thisTrans.right) > 0.99f);
        // After 1 s, the distance along the camera's right lies between 1.8 and 2 m. A full second
        // at 2 m/s would carry the hero 2 m.
        Assert.InRange(Vector3.Dot(Player.Info.TF.position - new Vector3(5, 0, 7), FreeLookCam.I.thisTrans.right), 1.8f, 2f);
        // The camera rig stands exactly at the hero's position.
        Assert.Equal(Player.Info.TF.position, FreeLookCam.I.thisTrans.position);

        // Paused, the hero stays.
        Vector3 at = Player.Info.TF.position;
        // Ten paused frames must leave the hero exactly where he was.
        TimeManager.SetPause(true);
        Frames(10);
        Assert.Equal(at, Player.Info.TF.position);
    }
    /// <summary>Hurts the hero once a frame until his voice plays (a hurt call cries at random, one in two).</summary>
    static AudioSource HurtUntilHeCries(CharacterInfo hero, int frames)
    {
        AudioSource voice = hero.GetComponent<AudioSource>();
        // The clip is cleared so that a new cry can be seen as a clip being set.
        voice.clip = null;
        for (int i = 0; i < frames && voice.clip == null; i++)
        {
            // Each call does 0.1 damage with false and no sources.
            hero.LifeControl.SetDamage(0.1f, false, null, null);
            Frames(1);
        }
        return voice;
    }

    [Fact]
    public void AHurtHeroCriesWithHisVoiceThenHoldsBackHisCriesForThreeSeconds()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        CharacterInfo hero = PlayerController.I.PlayerTarget;

        // Up to 20 tries; with one chance in two per call, all 20 missing is very unlikely.
        AudioSource voice = HurtUntilHeCries(hero, 20);
        Assert.Same(NPC_HumanSoundsData.GetSoundClip(0, 0, (int)NPC_HumanSoundList.hurt), voice.clip);

        // 80 frames (about 2.7 s) after the cry, still inside the 3 s hold, there is no new cry.
        Assert.Null(HurtUntilHeCries(hero, 80).clip);
        // 15 more frames make 95 since the cry, about 3.2 s, so the hold is over and a cry can
        // come again.
        Frames(15);
        Assert.NotNull(HurtUntilHeCries(hero, 20).clip);
    }
    /// <summary>
    /// Struck fast (over the speed limit the mover checks each second) the hero falls back: he does
    /// not turn meanwhile; at the end of his fall animation he gets up, and at the end of the get-up
    /// animation he is on his feet and moves again (the clips' end events are sent as the animator
    /// wrapper sends them).
    /// </summary>
    [Fact]
    public void StruckFastTheHeroFallsGetsUpAtTheFallsEndAndMovesAgain()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        CharacterInfo hero = PlayerController.I.PlayerTarget;
        ThirdPersonCharacter mover = hero.MoveControl;
        var seen = new List<string>();
        mover.WasFall += () => seen.Add("fall");
        mover.BeginGetUp += () => seen.Add("get up");
        mover.WasGetUp += () => seen.Add("up");

        // 6 m/s is kept for 31 frames, just over a second, so the check made each second sees it.
        hero.RB.velocity = new Vector3(6, 0, 0);
        Frames(31);
        hero.RB.velocity = Vector3.zero;
        Frames(1);
        Assert.Equal(new[] { "fall" }, seen);
        Assert.True(mover.IsFallState);
        Assert.Equal(CharacterGroundState.Fall, mover.StateGround);
        // While fallen, the hero's input has rotation turned off.
        Assert.True(mover.Input.DisableRotation);

        // The end of the fall clip starts the get-up. The end of the get-up clip puts him back on
        // his feet.
        mover.OnAnimEnd((int)CharacterEventAnimator.FallState);
        Frames(1);
        mover.OnAnimEnd((int)CharacterEventAnimator.GetUp);
        Frames(2);
        Assert.Equal(new[] { "fall", "get up", "up" }, seen);
        Assert.False(mover.IsFallState);
        Assert.Equal(CharacterGroundState.Move, mover.StateGround);
        Assert.False(mover.Input.DisableRotation);
    }
    /// <summary>
    /// A fallen character gets up at the mover's next check unless something on the vehicles'
    /// layers lies over him (a car): then he stays down and loses 10 each second, while the hero
    /// is made to get up all the same.
    /// </summary>
    [Fact]
    public void AFallenManUnderACarStaysDownAndIsHurtUntilItGoesTheHeroGetsUpAnyway()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        CharacterInfo man = null;
        GameObject car = null;
        EngineLoop.Build(() =>
        {
            GameObject go = Scenes.HeroBody("Man", new Vector3(20, 0, 20));
            Scenes.CharacterWeapons(go);
            go.GetComponent<Healther>().Health = 100;
            man = go.GetComponent<CharacterInfo>();
            car = new GameObject("Car", typeof(BoxCollider));
            // The car is put on the GunsCamera layer, which counts here as one of the vehicles'
            // layers.
            car.layer = LayerMask.NameToLayer("GunsCamera");
            // The box is 2 m above the man.
            car.transform.position = new Vector3(20, 2, 20);
        });
        Frames(1);
        man.LifeControl.HP = 100;
        CharacterInfo hero = PlayerController.I.PlayerTarget;
        // The hero lies at the same spot, under the same car.
        hero.TF.position = new Vector3(20, 0, 20);

        int manUp = 0, heroUp = 0;
        man.MoveControl.BeginGetUp += () => manUp++;
        hero.MoveControl.BeginGetUp += () => heroUp++;

        man.MoveControl.SetFallState(CharacterFallState.FallBack);
        hero.MoveControl.SetFallState(CharacterFallState.FallBack);
        // 62 frames, about 2 s: the man stays down. His HP ends between 70 and 90, around 80 from
        // 10 lost each second, with one check more or less allowed. The hero gets up once all the
        // same.
        Frames(31 * 2);
        Assert.Equal(0, manUp);
        Assert.InRange(man.LifeControl.HP, 70, 90);
        Assert.Equal(1, heroUp);

        // With the car moved 20 m away, the man gets up within the next 2 s.
        car.transform.position = new Vector3(20, 2, 40);
        Frames(31 * 2);
        Assert.Equal(1, manUp);
    }
}
