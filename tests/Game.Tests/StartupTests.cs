/*
 * Drives the game's start-up path from end to end on the test engine loop. Scene 0 asks for
 * consent, the menu (scene 1) loads data and prefs, and the menu then opens either the tutorial
 * (scene 3) or the city (scene 2), where saving, pausing and reloading are checked. Each test
 * starts from the fresh world that TestWorld builds. Time moves only through Frames or
 * FramesUntilScene, and results are read from static singletons, PlayerPrefs and the active
 * scene's build index. Tests that change static switches (reachability, host flags, game or audio
 * pause, the save store) set them back in finally blocks, so later tests see the defaults.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartupTests : TestWorld
{
    [Fact]
    public void TimerFiresOnceAfterItsTimeAndWaitsWhilePaused()
    {
        // The lambda runs inside EngineLoop.Build, so the component is captured through this local
        // to reach its instance Pause method afterwards.
        TimerController timers = null;
        EngineLoop.Build(() => timers = new GameObject("Timers").AddComponent<TimerController>());
        int fired = 0;
        // Frames run at 30 a second, so the 0.5 s timer is due after 15 unpaused frames.
        TimerController.SetTimer(0.5f, () => fired++);

        // Thirty paused frames (1 s) must not count toward the timer.
        timers.Pause(true);
        Frames(30);
        Assert.Equal(0, fired);

        timers.Pause(false);
        // Ten frames is about 0.33 s, still short of 0.5 s.
        Frames(10);
        Assert.Equal(0, fired);
        // Twenty unpaused frames is about 0.67 s, past the 0.5 s mark, so the action runs exactly
        // once.
        Frames(10);
        Assert.Equal(1, fired);
        // A further second with no second call shows the timer does not repeat.
        Frames(30);
        Assert.Equal(1, fired);
    }

    /// <summary>A timer's action may stop another timer, and a fired timer's ID stops no timer set after it.</summary>
    [Fact]
    public void TimerActionStopsAnotherAndAFiredTimersIdStopsNoLaterTimer()
    {
        EngineLoop.Build(() => new GameObject("Timers").AddComponent<TimerController>());
        int fired = 0;
        int slow = TimerController.SetTimer(0.5f, () => fired += 10);
        // The 0.2 s timer fires at frame 6 and cancels the 0.5 s one from inside its own action,
        // so after 30 frames nothing has added 10.
        TimerController.SetTimer(0.2f, () => TimerController.StopTimer(slow));
        Frames(30);
        Assert.Equal(0, fired);

        // This 0.1 s timer fires within the next 10 frames, which leaves `once` as the ID of a
        // timer that has already fired.
        int once = TimerController.SetTimer(0.1f, () => { });
        Frames(10);
        TimerController.SetTimer(0.5f, () => fired++);
        // Stopping by that stale ID must leave the 0.5 s timer set just before it running, so
        // `fired` reaches 1.
        TimerController.StopTimer(once);
        Frames(30);
        Assert.Equal(1, fired);
    }

    /// <summary>
    /// The build index of the active scene: 0 consent, 1 menu, 2 city, 3 tutorial, as the tests use
    /// them.
    /// </summary>
    static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

    /// <summary>Runs frames until the scene is loaded (at most n).</summary>
    static void FramesUntilScene(int scene, int n = 200)
    {
        // The loop stops as soon as the scene matches, or after n frames; callers assert the scene
        // afterwards, so running out of frames shows up as a failed assert.
        for (int i = 0; i < n && Scene != scene; i++)
            EngineLoop.RunFrame();
    }

    /// <summary>The stack frames of the start-up classes in what the engine logged while the action ran.</summary>
    static string StartupFramesInLog(System.Action run)
    {
        // Console output is swapped for a buffer and restored in finally, so an assert failing
        // inside the action still gives the console back.
        var log = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try { run(); }
        finally { System.Console.SetOut(console); }
        // Only stack-trace lines ("   at Type.") from the listed start-up classes are kept, joined
        // by newlines; an empty string means none of those classes appeared in a logged trace.
        return string.Join("\n", System.Text.RegularExpressions.Regex.Matches(log.ToString(),
            @"   at (GameController|GameMenu|MenuScript|StaticData\w*|SaveDataController|PlayerData|UIPanelLoading|SceneLoadAnalytics|HandlerGDPR|AudioSettings|AudioController|TimeManager|TimerController|ControllerFocusApplication|DataParser)\..*"));
    }

    /// <summary>The host's own first start (online, the promo server asked, the host's player tapping) to the city's first lesson page tapped away.</summary>
    [Fact]
    public void StartAsksConsentThenTheMenuLoadsDataAndSavesAndOpensTheTutorialWhoseSkipOpensTheCity()
    {
        // The promo class's private static data field is reset to a fresh instance of its own
        // type, so no promo state is carried over from an earlier test.
        FieldInfo promo = typeof(PromoSDK).GetField("data", BindingFlags.Static | BindingFlags.NonPublic);
        promo.SetValue(null, System.Activator.CreateInstance(promo.FieldType));
        PromoSDK.IsOneShot = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Scenes.HostPlays = Scenes.PromoServer = true;
        // TestWorld blocks story missions; this test lifts the block so the city's first lesson
        // can start.
        MiniKostilMissionController.BlockStartMission = false;
        string frames;
        try
        {
            frames = StartupFramesInLog(() =>
            {
                SceneManager.LoadScene(0);
                Frames(5);
                Assert.Equal(0, Scene);
                // After 5 frames consent is still unanswered, which reads as -1.
                Assert.Equal(-1, HandlerGDPR.GDPR);

                FramesUntilScene(3);
                Assert.Equal(3, Scene);
                // By the time the tutorial scene is reached, the host's player has accepted, so
                // consent reads 1.
                Assert.Equal(1, HandlerGDPR.GDPR);
                Assert.NotNull(StaticData.PD.OpenedWeapons);
                // The tutorial's skip takes the game on to the city; up to 400 frames are allowed
                // for that.
                FramesUntilScene(2, 400);
                Assert.Equal(2, Scene);
                // The skip saves the tutorial pref as 1, which later starts go straight to the
                // city.
                Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
                // Each singleton must be the only live object of its type, so no second copy
                // survives the scene changes.
                Assert.Same(GameMenu.Instance, Object.FindObjectOfType<GameMenu>());
                Assert.Same(GameController.Instance, Object.FindObjectOfType<GameController>());
                Frames(60);
                Assert.False(GameMenu.Instance.PausePanel.gameObject.activeSelf);

                // The first lesson page tapped away, the city runs with its sound.
                UIPointerDownUpElements page = (UIPointerDownUpElements)typeof(PrilaVan.SplashTutorial)
                    .GetField("m_BackGround", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PrilaVan.SplashTutorial.I);
                // The lesson page holds the game paused until it is tapped away.
                Assert.True(GameController.Paused);
                // A down followed by an up on pointer 0 makes one tap.
                page.DownTrigger(0);
                page.UpTrigger(0);
                Assert.Equal(1f, Time.timeScale);
                // The tap must resume both time (scale 1) and sound.
                Assert.False(AudioController.IsPause);
            });
        }
        finally
        {
            // These reset the statics set at the start, even if an assert inside failed.
            Application.internetReachability = NetworkReachability.NotReachable;
            Scenes.HostPlays = Scenes.PromoServer = false;
            GameController.SetPause_t(false);
            AudioController.Pause(false);
        }
        Assert.Equal(2, Scene);
        // No stack trace from the start-up classes may appear in the log from the whole run.
        Assert.Equal("", frames);
    }

    /// <summary>From scene 0 (consent and tutorial kept from before) through the menu to the city.</summary>
    static void ToTheCity()
    {
        // Consent and tutorial are stored as already done, so scene 0 goes through the menu to the
        // city without stopping.
        PlayerPrefs.SetInt("GDPR", 1);
        PlayerPrefs.SetInt("Tutorial", 1);
        SceneManager.LoadScene(0);
        FramesUntilScene(2);
        // Two more frames let the city's objects run their Start methods.
        Frames(2);
    }

    [Fact]
    public void LosingFocusPausesTheCityUntilThePlayerResumesAndAnAdPausesItUntilItCloses()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        try
        {
            ToTheCity();
            GameObject focus = GameObject.Find("ControllerFocusApplication");
            // Losing focus pauses both the game and its sound.
            focus.SendMessage("OnApplicationFocus", false);
            Assert.True(GameController.Paused);
            Assert.True(AudioController.IsPause);
            // Getting focus back does not resume the game; it stays paused until the player acts.
            focus.SendMessage("OnApplicationFocus", true);
            Assert.True(GameController.Paused);

            // The player's tap on the "paused" message resumes it.
            ControllerFocusApplication.ResumeGame();
            Assert.False(GameController.Paused);
            var pausedAt = new List<string>();
            // Each advert state change is recorded together with the pause flag at that moment.
            Advertising.InitAdCernel.GetAdvertCernel.ChangeState += s => pausedAt.Add(s.StateAdvert + "=" + GameController.Paused);
            Assert.True(AdGenerator.ShowReward(true, r => { }));
            Frames(2);
            // The game is paused while the advert begins and unpaused again when it closes.
            Assert.Contains("Begin=True", pausedAt);
            Assert.Contains("Closed=False", pausedAt);
            Assert.False(GameController.Paused);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
    }

    [Fact]
    public void ConsentHoldsTheMenuUntilAnsweredAndIsAskedOnlyOnce()
    {
        SceneManager.LoadScene(0);
        // With the consent answerer removed, nobody answers, so 60 frames later the game is still
        // held in scene 0.
        Object.Destroy(Object.FindObjectOfType<HostPlayerConsent>());
        Frames(60);
        Assert.Equal(0, Scene);

        GameObject.Find("Decline").GetComponent<Button>().onClick.Invoke();
        // The decline loads the menu at once, without a frame in between, and stores consent as 0.
        Assert.Equal(1, Scene);
        Assert.Equal(0, HandlerGDPR.GDPR);

        // Prefs survive the reset, because the data folder is not changed, so the second start
        // finds the stored answer and reaches the menu within one frame.
        EngineLoop.Reset();
        SceneManager.LoadScene(0);
        Object.Destroy(Object.FindObjectOfType<HostPlayerConsent>());
        Frames(1);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void WithoutAConsentHandlerTheMenuLoadsAtOnce()
    {
        // With only the loader in the world and no consent component, one frame is enough to reach
        // the menu.
        EngineLoop.Build(() => new GameObject("Loader").AddComponent<SceneLoadAnalytics>());
        Frames(1);
        Assert.Equal(1, Scene);
    }

    [Theory]
    [InlineData(0, false, 3)]
    [InlineData(0, true, 2)]
    [InlineData(1, false, 2)]
    public void MenuOpensTheTutorialOrTheCityByThePrefAndSkipTutorial(int tutorialPref, bool skip, int scene)
    {
        // Cases: pref 0 without skip opens the tutorial (3); pref 0 with skip, or pref 1, opens
        // the city (2).
        PlayerPrefs.SetInt("Tutorial", tutorialPref);
        SceneManager.LoadScene(1);
        Object.FindObjectOfType<MenuScript>().SkipTutorial = skip;
        // At most 10 frames are allowed for the menu to choose.
        FramesUntilScene(scene, 10);
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void SecondStartReadsBackTheFirstOnesSavesAndSkipsTheTutorialTheFirstSkipped()
    {
        PlayerPrefs.SetInt("GDPR", 1);
        SceneManager.LoadScene(0);
        FramesUntilScene(3);
        // The tutorial's own Skip button is used, as the player would press it.
        GameObject.Find("TutorialUI/Skip").GetComponent<Button>().onClick.Invoke();
        FramesUntilScene(2);
        PlayerData pd = StaticData.PD;
        pd.Money = 1234;
        pd.Gems = 7;
        pd.CountHealthPackage = 3;
        pd.CurrentArmor = 40;
        pd.Music = 0.25f;
        pd.OpenedSkinWeapons[2] = new List<int> { 1, 4 };
        // A long value checks that 64-bit timers survive the save and load.
        pd.QuestGiverTimers[1] = 636000000000000000L;
        // Quitting is what writes the first start's saves.
        EngineLoop.Quit();

        EngineLoop.Reset();
        // The same data folder is set up again, so the second start reads the first start's prefs.
        Scenes.Setup(DataFolder);
        // The old in-memory object is cleared, so the checks below can pass only on values read
        // back from the saves.
        pd.Money = pd.Gems = pd.CountHealthPackage = pd.CurrentArmor = 0;
        pd.OpenedSkinWeapons[2].Clear();
        SceneManager.LoadScene(0);
        FramesUntilScene(2);
        Assert.Equal(2, Scene);

        pd = StaticData.PD;
        Assert.Equal(1234, pd.Money);
        Assert.Equal(7, pd.Gems);
        Assert.Equal(3, pd.CountHealthPackage);
        Assert.Equal(40, pd.CurrentArmor);
        Assert.Equal(0.25f, pd.Music);
        Assert.Equal(new[] { 1, 4 }, pd.OpenedSkinWeapons[2]);
        Assert.Equal(636000000000000000L, pd.QuestGiverTimers[1]);
    }

    [Fact]
    public void LoadedValuesAreHeldToTheirLimitsAndUnknownKeysAreDropped()
    {
        // Values outside their limits are stored as strings, just as saves hold them.
        PlayerPrefs.SetString("Money", "99999999");
        PlayerPrefs.SetString("Gems", (int.MaxValue - 12345678).ToString());
        PlayerPrefs.SetString("PlayerHealth", "0");
        PlayerPrefs.SetString("PlayerArmor", "-5");
        PlayerPrefs.SetString("Sound", "3");
        // An entry with an unknown id (99999), an entry whose key is not a number (x=1) and an
        // entry with no value (2).
        PlayerPrefs.SetString("CountAmmoWeapons", "1=30|99999=7|x=1|2");
        StaticData.LoadPD();

        PlayerData pd = StaticData.PD;
        // Money over the limit and gems near int.MaxValue are both held at their maxima.
        Assert.Equal(PlayerData.MaxMoney, pd.Money);
        Assert.Equal(PlayerData.MaxGems, pd.Gems);
        // A stored health of 0 loads as full health.
        Assert.Equal(PlayerData.MaxPlayerHealth, pd.CurrentHealth);
        // Negative armor is raised to 0, and a sound volume of 3 is held at 1.
        Assert.Equal(0, pd.CurrentArmor);
        Assert.Equal(1f, pd.Sound);
        Assert.Equal(30, pd.CountAmmoWeapons[1]);
        // Weapon 2, whose entry has no value, reads 0, and the unknown id 99999 is left out.
        Assert.Equal(0, pd.CountAmmoWeapons[2]);
        Assert.False(pd.CountAmmoWeapons.ContainsKey(99999));
    }

    [Fact]
    public void SavesComeTenSecondsOfUnscaledTimeAfterTheLastOneEvenInPauseUntilStopped()
    {
        SaveDataController saver = null;
        EngineLoop.Build(() => saver = new GameObject("Saver").AddComponent<SaveDataController>());
        // Time scale 0 shows that the save timer runs on unscaled time, so it keeps going in
        // pause.
        Time.timeScale = 0f;
        StaticData.PD.Money = 5;
        // 290 frames is about 9.7 s, not yet the ten seconds, so nothing is saved.
        Frames(290);
        Assert.False(PlayerPrefs.HasKey("Money"));
        // 310 frames is past ten seconds, so the money is written.
        Frames(20);
        Assert.Equal("5", PlayerPrefs.GetString("Money"));

        StaticData.PD.Money = 6;
        // Only 100 frames (about 3.3 s) have passed since the last save.
        Frames(100);
        Assert.Equal("5", PlayerPrefs.GetString("Money"));
        // While stopped, 400 frames in all pass since the last save without a new one.
        saver.Stop = true;
        Frames(300);
        Assert.Equal("5", PlayerPrefs.GetString("Money"));
        saver.Stop = false;
        // Once started again, the overdue save is written on the very next frame.
        Frames(1);
        Assert.Equal("6", PlayerPrefs.GetString("Money"));
    }

    [Fact]
    public void SaveLoadWrapperChoosesTheStoreTheLoadReadsAndOneValueIsSavedAlone()
    {
        PlayerPrefs.SetString("Money", "50");
        try
        {
            // With the other store chosen, the load does not read the 50 held in PlayerPrefs, so
            // money stays 0.
            SaveLoadWrapper.Type = SaveLoadWrapper.TypeSaveLoad.Apple;
            StaticData.LoadPD();
            Assert.Equal(0, StaticData.PD.Money);
        }
        finally
        {
            // The default store is put back even if an assert failed.
            SaveLoadWrapper.Type = SaveLoadWrapper.TypeSaveLoad.Default;
        }
        StaticData.LoadPD();
        Assert.Equal(50, StaticData.PD.Money);

        StaticData.PD.Money = 60;
        StaticData.PD.QuestGiverTimers[1] = 99;
        // The name is given in lower case and matched to the QuestGiverTimers value; only that
        // value is written, so Money keeps its old "50".
        StaticData.SaveDataObject("questgivertimers");
        // An unknown name writes nothing.
        StaticData.SaveDataObject("NoSuchValue");
        Assert.Equal("50", PlayerPrefs.GetString("Money"));
        // Every quest giver index from 0 to 3 is written, with only index 1 changed.
        Assert.Equal("0=0|1=99|2=0|3=0", PlayerPrefs.GetString("QuestGiverTimers"));
        Assert.False(PlayerPrefs.HasKey("NoSuchValue"));
    }

    [Fact]
    public void MissionTreeComesFromTheDataFileWithItsPartsChained()
    {
        Assert.Equal(2, StaticMissionData.MainTreeMissions.Count);
        MissionInfo second = StaticMissionData.MainTreeMissions.Table[1].Core;
        Assert.Equal("Mission2/Mission2Main", second.Data.InnerPath);
        // -1 asks for the first part, 0; the part after 1 is 2; after the last part, 2, the answer
        // is -1.
        Assert.Equal(0, second.GetNextPart(-1));
        Assert.Equal(2, second.GetNextPart(1));
        Assert.Equal(-1, second.GetNextPart(2));
        string path;
        // Part index 2 is the third part, which is why the path ends in Part3.
        Assert.True(second.Data.GetPathPart(2, out path));
        Assert.Equal("Mission2/Mission2Part3", path);
    }

    [Fact]
    public void DataParserReadsItsFormatsAndSkipsWhatItCannot()
    {
        // "b=x" fails to parse its int, "c" has no '=' and the second "a" is a duplicate, so only
        // a=1 and d=4 are kept, the first value of "a" winning.
        Dictionary<string, int> pairs = DataParser.ParsePairValues<string, int>("a=1|b=x|c|a=5|d=4");
        Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "d", 4 } }, pairs);
        // The dictionary is written back in the same "key=value|" form.
        Assert.Equal("a=1|d=4", DataParser.ParsePairValues(pairs));

        // "x" is skipped inside its list, "4=" has an empty list and is dropped, and the repeated
        // key 1 keeps its first list.
        string text = "1=2,x,3|4=|5=6|1=9";
        Dictionary<int, List<int>> lists = DataParser.ParseListPairValue<int, int>(ref text);
        Assert.Equal(new[] { 2, 3 }, lists[1]);
        Assert.Equal(new[] { 6 }, lists[5]);
        Assert.Equal(2, lists.Count);
        Assert.Equal("1=2,3|5=6", DataParser.ToStringListPairValue(lists));

        string empty = string.Empty;
        Assert.Empty(DataParser.ParseArray<int>(ref empty));
        // Empty text and null input both give empty results rather than errors.
        Assert.Empty(DataParser.ParsePairBytes<string, string>(null));
    }

    [Fact]
    public void PauseStopsTimeAndSoundAndTellsItsListenersOncePerChange()
    {
        EngineLoop.Build(() => new GameObject("Audio").AddComponent<AudioController>());
        AudioSource plain = null, unscaled = null;
        EngineLoop.Build(() =>
        {
            plain = new GameObject("Siren").AddComponent<AudioSource>();
            unscaled = new GameObject("Ui").AddComponent<AudioSource>();
        });
        plain.clip = unscaled.clip = Resources.Load<AudioClip>("Sounds/Loop");
        plain.loop = unscaled.loop = true;
        // The second argument marks a source that keeps playing through a game pause: the siren is
        // stopped, the UI sound goes on.
        AudioController.Register(plain, false);
        AudioController.Register(unscaled, true);
        plain.Play();
        unscaled.Play();
        var told = new List<bool>();
        // SetPause is static, so the listener is removed in finally; otherwise it would outlive
        // the test.
        GameController.SetPause += told.Add;
        try
        {
            GameController.SetPause_t(true);
            // A second pause while already paused must not tell the listeners again.
            GameController.SetPause_t(true);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioController.IsPause);
            Assert.False(plain.isPlaying);
            Assert.True(unscaled.isPlaying);

            GameController.SetPause_t(false);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(plain.isPlaying);
            // One notice per actual change: true, then false.
            Assert.Equal(new[] { true, false }, told);

            // A direct sound pause stops even the source that ignores game pause.
            AudioController.Pause(true);
            Assert.False(unscaled.isPlaying);
            AudioController.Pause(false);
        }
        finally
        {
            GameController.SetPause -= told.Add;
        }
    }

    [Fact]
    public void SoundPlayedAtAPlaceEndsAfterItsTimeAndItsSourceIsUsedAgain()
    {
        EngineLoop.Build(() => new GameObject("Audio").AddComponent<AudioSettings>());
        AudioClip clip = Resources.Load<AudioClip>("Sounds/Shot");
        // The sound is placed at the given point on a source the audio code creates;
        // FindObjectOfType picks it up as the only source.
        AudioController.PlayAtPosition(clip, new Vector3(1, 2, 3), 1, 1f, 0.5f);
        AudioSource source = Object.FindObjectOfType<AudioSource>();
        Assert.Equal(new Vector3(1, 2, 3), source.transform.position);

        // After 20 frames (about 0.67 s) the sound has ended and its object is switched off.
        Frames(20);
        Assert.False(source.gameObject.activeSelf);
        // The next sound reactivates that same object instead of making a new one.
        AudioController.PlayAtPosition(clip, Vector3.zero, 1, 1f, 0.5f);
        Assert.True(source.gameObject.activeSelf);
    }

    [Fact]
    public void VolumesAndLanguageComeFromThePlayersDataAndTheSystem()
    {
        StaticData.LoadPD();
        StaticData.PD.Music = 0.3f;
        StaticData.PD.Sound = 0.6f;
        EngineLoop.Build(() => new GameObject("Audio").AddComponent<AudioSettings>());
        // Building the audio settings reads the volumes from the player's data.
        Assert.Equal(0.3f, AudioController.MusicVolume);
        Assert.Equal(0.6f, AudioController.SoundVolume);
        // Setting the volumes writes them back into the player's data.
        AudioController.SetVolume(0.1f, 0.2f);
        Assert.Equal(0.1f, StaticData.PD.Music);
        Assert.Equal(0.2f, StaticData.PD.Sound);

        Application.systemLanguage = SystemLanguage.Russian;
        // The language is read when the assets are loaded, so each change needs a fresh load.
        StaticData.LoadAllAsset();
        Assert.True(StaticData.RUL);
        Assert.Equal("Сядь в тачку", ConstStrings.GetInCar);
        Application.systemLanguage = SystemLanguage.English;
        StaticData.LoadAllAsset();
        Assert.False(StaticData.RUL);
        Assert.Equal("Get in the car", ConstStrings.GetInCar);
    }

    [Fact]
    public void RestartAndMainMenuLoadTheirScenesAndSaveFirst()
    {
        ToTheCity();
        GameController first = GameController.Instance;
        StaticData.PD.Money = 77;
        // The save is written before the reload begins, so it is already in the prefs before any
        // frame runs.
        GameController.Instance.RestartGame();
        Assert.Equal("77", PlayerPrefs.GetString("Money"));
        Frames(2);
        Assert.Equal(2, Scene);
        // The reload builds a new GameController within two frames.
        Assert.NotSame(first, GameController.Instance);

        StaticData.PD.Money = 78;
        // Going to the menu switches to scene 1 at once and saves on the way.
        GameMenu.Instance.GoToMainMenu();
        Assert.Equal(1, Scene);
        Assert.Equal("78", PlayerPrefs.GetString("Money"));
    }
}
