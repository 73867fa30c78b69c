/*
 * Tests of the ad, analytics and promo code, run in the TestWorld engine loop. Each test builds
 * objects inside EngineLoop.Build, moves time on with Frames, and checks the outcome through
 * static state such as InitAdCernel.GetAdvertCernel, AdGenerator and PromoSDK, or through
 * AppMetrica lines in the log. Ads and Promo prepare the two main set-ups, and Reported collects
 * the analytics events. Many of these statics outlive a test, so the tests reset them by
 * reflection, and Dispose puts back the reachability, promo server flag and pause state the tests
 * change. As the camera test in HeroTests shows, 30 frames make one second, so counts such as 24 *
 * 30 read as seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Advertising;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AdsTests : TestWorld, IDisposable
{
    /// <summary>
    /// Reflection flags that reach static fields of any visibility. They are used to reset private
    /// statics of AnalyticGameTime and PromoSDK, which otherwise keep their values from one test to
    /// the next.
    /// </summary>
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// xUnit disposes the test class after each test. This puts back what the tests here change and
    /// then calls the inherited Dispose.
    /// </summary>
    void IDisposable.Dispose()
    {
        // Several tests switch the network on. Without this reset, the next test would start
        // online.
        Application.internetReachability = NetworkReachability.NotReachable;
        // Set to true only by the city promo test.
        Scenes.PromoServer = false;
        // A closed promo browser is a plain return of focus, which leaves the city paused: the
        // game's and the audio's static pause is lifted for the tests after.
        GameController.SetPause_t(false);
        AudioController.Pause(false);
        Dispose();
    }

    /// <summary>InitAdCernel (with the host's Appodeal backend, or with no backend) and the city's AdGenerator.</summary>
    static void Ads(bool online, bool backend = true)
    {
        // Reachability is set before the objects are built and the frames run, so the components
        // already find it on their first frames.
        Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        EngineLoop.Build(() =>
        {
            // With a backend, Scenes.AdCernel builds the cernel that later asserts find to be an
            // AppodealAdCernel. Without one, the bare InitAdCernel ends up with the cernel the
            // test below finds to be EmptyAdCernel.
            if (backend) Scenes.AdCernel(null, null);
            else new GameObject("InitAdCernel").AddComponent<InitAdCernel>();
            new GameObject("AdGenerator").AddComponent<AdGenerator>();
        });
        // Two frames let the new components start before a test asks for ads.
        Frames(2);
    }

    [Fact]
    public void TheBackendStartsOnlyOnceThePlayerHasAnsweredTheConsent()
    {
        Appodeal.initialize("", 0, false);
        // The device is online, so reachability is not what blocks the backend here.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        HandlerGDPR gdpr = null;
        EngineLoop.Build(() =>
        {
            gdpr = new GameObject("Consent").AddComponent<HandlerGDPR>();
            gdpr.Window = new GameObject("Window");
            gdpr.Accept = new GameObject("Accept").AddComponent<Button>();
            gdpr.Decline = new GameObject("Decline").AddComponent<Button>();
            // Scenes.AdObjects builds the ad objects with this consent handler wired in.
            Scenes.AdObjects(gdpr);
        });
        Frames(2);
        Assert.IsType<AppodealAdCernel>(InitAdCernel.GetAdvertCernel);
        // No answer has been given yet, so for interstitials AAAAAAAAAAAAAAAAAbdf gives false.
        Assert.False(InitAdCernel.GetAdvertCernel.AAAAAAAAAAAAAAAAAbdf(AdType.INTERSTITIAL));

        // Declining counts as an answer, just as accepting would. Either answer lets the backend
        // start.
        gdpr.Decline.onClick.Invoke();

        Assert.True(InitAdCernel.GetAdvertCernel.AAAAAAAAAAAAAAAAAbdf(AdType.INTERSTITIAL));
    }

    [Fact]
    public void InterstitialShownOnRequestIsFollowedByAPauseBetweenAds()
    {
        Ads(online: true);
        bool? watched = null;

        // ShowAd accepts the request at once. The callback gets its result, true, two frames
        // later.
        Assert.True(AdGenerator.ShowAd(false, r => watched = r));
        Frames(2);
        Assert.True(watched);

        // An ad was just shown, so a second request made right away is refused.
        Assert.False(AdGenerator.ShowAd());
        // After 2 + 720 frames (about 24 s) the pause still holds. After 240 more (about 32 s in
        // all) it is over, so the pause ends somewhere between those two times.
        Frames(24 * 30);
        Assert.False(AdGenerator.CanShowAd());
        Frames(8 * 30);
        Assert.True(AdGenerator.CanShowAd());
    }

    [Fact]
    public void RewardedAdWatchedToTheEndGivesItsReward()
    {
        Ads(online: true);
        Assert.IsType<AppodealAdCernel>(InitAdCernel.GetAdvertCernel);
        bool? reward = null;

        Assert.True(AdGenerator.ShowReward(true, r => reward = r));
        Frames(2);

        Assert.True(reward);
        Assert.False(AdGenerator.CanShowAd(), "an ad just watched starts the pause between ads");
        // With true as argument, CanShowAd says yes during the pause that the plain call, just
        // above, reports.
        Assert.True(AdGenerator.CanShowAd(true));
    }

    [Fact]
    public void WithoutBackendTheEmptyCernelFinishesAtOnce()
    {
        Ads(online: false, backend: false);
        Assert.Equal("EmptyAdCernel", InitAdCernel.GetAdvertCernel.GetType().Name);
        bool? reward = null;

        // The reward comes back within the call itself: no frame runs between ShowReward and the
        // assert.
        Assert.True(AdGenerator.ShowReward(true, r => reward = r));

        Assert.True(reward);
    }

    [Fact]
    public void SkippedRewardedAdGivesNoReward()
    {
        Ads(online: true);
        var states = new List<StateAdvert>();
        // Records every state the cernel passes through, so the order can be checked at the end.
        InitAdCernel.GetAdvertCernel.ChangeState += s => states.Add(s.StateAdvert);
        // With no rewarded callbacks set, nothing reports the ad's end. After two frames the
        // reward is still null.
        Appodeal.setRewardedVideoCallbacks(null);
        bool? reward = null;

        Assert.True(AdGenerator.ShowReward(true, r => reward = r));
        Frames(2);
        Assert.Null(reward);

        // The game's close of an ad that never reported back, within 15 s of its start: a skip.
        InitAdCernel.GetAdvertCernel.AAAAAAAAAAAAAAAbcl(AdType.REWARDED_VIDEO);
        Frames(3);

        Assert.False(reward);
        // A skip still goes through Begin, End and Closed, and then back to None.
        Assert.Equal(new[] { StateAdvert.Begin, StateAdvert.End, StateAdvert.Closed, StateAdvert.None }, states);
    }

    [Fact]
    public void WithoutInternetNoAdShowsUntilThePeriodicCheckFindsIt()
    {
        Appodeal.initialize("", 0, false); // the SDK as at the app's start: no ad type initialized
        Ads(online: false);
        bool? reward = null;

        // Offline, the request is refused, and the callback is still called with false at once.
        Assert.False(AdGenerator.ShowReward(true, r => reward = r));
        Assert.False(reward);

        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        // After 29 s online the rewarded ad is still unavailable. After 31 s it is available, so
        // the check that finds the connection runs between those two times.
        Frames(29 * 30);
        Assert.False(AdGenerator.CanShowReward(true));
        Frames(2 * 30);
        Assert.True(AdGenerator.CanShowReward(true));
    }

    [Fact]
    public void TaskStatesShowTheAdTheirEntryAsksFor()
    {
        Ads(online: true);
        int shown = 0;
        InitAdCernel.GetAdvertCernel.ChangeState += s => { if (s.StateAdvert == StateAdvert.Begin) shown++; };
        // Three entries: START (priority 0, Force false), COMPLETE (priority 1, Force true) and
        // FAIL, which is switched off with Active false. ABANDONED has no entry.
        var ad = JsonUtility.FromJson<PriorityADForTaskStates>("{\"AdType\":[" +
            "{\"State\":" + (int)TaskDefStates.START + ",\"Priority\":0,\"Force\":false,\"Active\":true}," +
            "{\"State\":" + (int)TaskDefStates.COMPLETE + ",\"Priority\":1,\"Force\":true,\"Active\":true}," +
            "{\"State\":" + (int)TaskDefStates.FAIL + ",\"Priority\":-1,\"Force\":true,\"Active\":false}]}");
        // Initialise runs before any TryShowAd call reads the entries.
        ad.Initialise();

        // FAIL is inactive and ABANDONED is not listed, so neither shows an ad.
        ad.TryShowAd((int)TaskDefStates.FAIL);
        ad.TryShowAd((int)TaskDefStates.ABANDONED);
        Assert.Equal(0, shown);
        ad.TryShowAd((int)TaskDefStates.START);
        Frames(2);
        Assert.Equal(1, shown);
        // START, whose entry has Force false, shows nothing the second time, right after an ad.
        ad.TryShowAd((int)TaskDefStates.START);
        Frames(2);
        Assert.Equal(1, shown);
        // COMPLETE, whose entry has Force true, does show an ad right after the previous one.
        ad.TryShowAd((int)TaskDefStates.COMPLETE);
        Frames(2);
        Assert.Equal(2, shown);
    }

    [Fact]
    public void UnityAdsBackendShowsOnlyOnlineAndHandsOnTheResult()
    {
        IAdvertCernel cernel = null;
        EngineLoop.Build(() => cernel = new GameObject("UnityAdCernel").AddComponent<UnityAdCernel>());
        var results = new List<AdStateResult>();
        var states = new List<StateAdvert>();
        cernel.ChangeState += s => states.Add(s.StateAdvert);
        // AAAAAAAAAAAAAAAAAbf is called before any query to this cernel.
        cernel.AAAAAAAAAAAAAAAAAbf();

        // Reachability has not been set online in this test, so both the check and the show call
        // give false.
        Assert.False(cernel.AAAAAAAAAAAAAAAAAbdf(AdType.REWARDED_VIDEO));
        Assert.False(cernel.AAAAAAAAAAAAAAAAbek(AdType.REWARDED_VIDEO, results.Add));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(cernel.AAAAAAAAAAAAAAAAbek(AdType.INTERSTITIAL, results.Add));
        // Calling AAAAAAAAAAAAAAAbcl for the shown type hands on exactly one Finish. It also takes
        // the states through Begin and End only.
        cernel.AAAAAAAAAAAAAAAbcl(AdType.INTERSTITIAL);

        Assert.Equal(new[] { AdStateResult.Finish }, results);
        Assert.Equal(new[] { StateAdvert.Begin, StateAdvert.End }, states);
    }

    /// <summary>The events that AppMetrica reports (to the log) while the action runs.</summary>
    static IEnumerable<string> Reported(Action action)
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // The log lines these tests look for reach Console.Out, so the writer is swapped for the
        // time the action runs.
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // Done in finally, so the console comes back even when the action throws. Otherwise
            // later output would keep going into this writer.
            Console.SetOut(console);
        }
        // 24 is the length of "[Log] AppMetrica event: ". TrimEnd drops the '\r' that Split('\n')
        // leaves on lines ending in "\r\n".
        return Array.FindAll(log.ToString().Split('\n'), l => l.StartsWith("[Log] AppMetrica event: "))
            .Select(l => l.Substring(24).TrimEnd());
    }

    [Fact]
    public void GameTimeReportsTheSessionOnceOnlineAndEachTimeRange()
    {
        // These five statics record what has already been sent and outlive a test. Setting them to
        // null lets the once-only events be sent again.
        foreach (string f in new[] { "ranges", "sessionReported", "instanceCreated", "manualSessionSent", "sessionTimingSent" })
            typeof(AnalyticGameTime).GetField(f, Statics).SetValue(null, null);

        Assert.Equal(new[] { "GAME_TIME_END 0-1 seconds", "MANUAL_SESSION", "MANUAL_SESSION_LATER" }, Reported(() =>
        {
            // With LimitTimers set to 1 and 20, the first range ends after 1 s, which gives the
            // expected "0-1 seconds" event.
            EngineLoop.Build(() => new GameObject("Services").AddComponent<AnalyticGameTime>().LimitTimers = new float[] { 1, 20 });
            // 11 s offline, then 2 s online. The expected list puts the range event first and the
            // two session events after it.
            Frames(11 * 30);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Frames(2 * 30);
        }));
    }

    [Fact]
    public void MissionAnalyticReportsTheTeleportWindowOnceAWhileActive()
    {
        // Clears the helper's static state left over from earlier tests.
        MissionAnalyticHelper.Reset();
        EngineLoop.Build(() =>
        {
            var controller = new GameObject("Missions").AddComponent<MiniKostilMissionController>();
            controller.MissionUI = controller.gameObject.AddComponent<ControllerMissionUI>();
        });
        var mission = new M2_Analytic();

        Assert.Equal(new[] { "<Mission Jimmy> Показалось окно телепорта", "<Mission Jimmy> Игрок телепортировался" }, Reported(() =>
        {
            mission.Active(true);
            // A second Active(true) adds no extra report, so the teleport window is still reported
            // only once.
            mission.Active(true);
            MissionAnalyticHelper.OnTeleportWindowChange(WindowState.Show, UserAction.None);
            MissionAnalyticHelper.OnTeleportWindowChange(WindowState.Hide, UserAction.Accept);
            // After Active(false), the Hide with Cancel that follows reports nothing, which leaves
            // exactly two expected lines.
            mission.Active(false);
            MissionAnalyticHelper.OnTeleportWindowChange(WindowState.Hide, UserAction.Cancel);
        }));
    }

    /// <summary>A fresh PromoSDK and its bridge (as in scene 0), given the promo JSON for Android.</summary>
    static void Promo(string json)
    {
        // Without this reset, PromoSDK would count as already set up by an earlier test.
        typeof(PromoSDK).GetField("isInit", Statics).SetValue(null, false);
        PromoSDK.IsOneShot = false;
        // The bridge becomes a child of the PromoSDK object, built in one step inside Build.
        EngineLoop.Build(() => new GameObject("InAppBrowserBridge").AddComponent<InAppBrowserBridge>()
            .transform.SetParent(new GameObject("Services").AddComponent<PromoSDK>().transform));
        Frames(1);
        // The private static data is replaced with a new instance of its own type, so no JSON from
        // an earlier test is left.
        FieldInfo data = typeof(PromoSDK).GetField("data", Statics);
        data.SetValue(null, Activator.CreateInstance(data.FieldType));
        // Value 1 of the private nested Platform enum, passed to GetJSON together with the JSON.
        object android = Enum.ToObject(typeof(PromoSDK).GetNestedType("Platform", BindingFlags.NonPublic), 1);
        data.FieldType.GetMethod("GetJSON").Invoke(data.GetValue(null), new[] { json, android });
    }

    [Fact]
    public void PromoOpensTheBrowserItsJsonAsksForAndReportsItClosed()
    {
        Promo("{\"needShowPage\": true, \"portrait\": \"false\", \"urlAndroid\": \"https://promo.example/page\"}");
        var active = new List<bool>();
        PromoSDK.BrowserActive += active.Add;
        Assert.True(PromoSDK.IsCanOpen);

        // BrowserActive fires true during Open itself. One frame later the browser reports closed:
        // false follows, and IsOneShot becomes true.
        PromoSDK.Open("Begin Loading");
        Assert.Equal(new[] { true }, active);
        Assert.True(PromoSDK.IsShow);
        Frames(1);

        Assert.Equal(new[] { true, false }, active);
        Assert.False(PromoSDK.IsShow);
        Assert.True(PromoSDK.IsOneShot);
    }

    [Fact]
    public void TheCityOpensThePromoItsServerAsksForAndThePauseMessageTappedResumesTheGame()
    {
        FieldInfo data = typeof(PromoSDK).GetField("data", Statics);
        data.SetValue(null, Activator.CreateInstance(data.FieldType));
        PromoSDK.IsOneShot = false;
        // With PromoServer true, the loaded scenes are given a promo that asks to be shown.
        Scenes.PromoServer = true;
        PlayerPrefs.SetInt("GDPR", 1);
        PlayerPrefs.SetInt("Tutorial", 1);
        SceneManager.LoadScene(0);
        var active = new List<bool>();
        PromoSDK.BrowserActive += active.Add;
        // Waits at most 200 frames for scene 2 to become active, so a stuck load fails the asserts
        // instead of looping forever.
        for (int i = 0; i < 200 && SceneManager.GetActiveScene().buildIndex != 2; i++)
            Frames(1);
        Frames(2);

        Assert.Equal(new[] { true, false }, active);
        Assert.True(GameController.Paused);
        UIMessageForUser message = ControllerMessageForUser.I.UIMessagePanel;
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal("Pause", message.OnlyMessage.text);

        // A press followed by a release on button 0 is the tap that closes the message.
        message.Button.DownTrigger(0);
        message.Button.UpTrigger(0);
        Assert.False(GameController.Paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(message.gameObject.activeSelf);
    }

    [Fact]
    public void TheOfflineWarningShownTwiceGivesTheJoystickBackOnceTapped()
    {
        SceneManager.LoadScene(2);
        Frames(2);
        // In scene 2 the joystick starts out shown.
        Assert.True(MobileJoystick.I.IsShow);
        // Every 120 s offline InitAdCernel warns again, the first warning still open.
        ControllerMessageForUser.I.ShowMessage("Unable to connect to the internet", TypeMessageForUser.MessageWithIcon);
        // The same warning is shown a second time while the first is still open.
        ControllerMessageForUser.I.ShowMessage("Unable to connect to the internet", TypeMessageForUser.MessageWithIcon);
        UIMessageForUser message = ControllerMessageForUser.I.UIMessagePanel;
        Assert.True(message.gameObject.activeSelf);
        Assert.False(MobileJoystick.I.IsShow);

        // One tap is enough to close a message shown twice, and it brings the joystick back.
        message.Button.DownTrigger(0);
        message.Button.UpTrigger(0);
        Assert.False(message.gameObject.activeSelf);
        Assert.True(MobileJoystick.I.IsShow);
    }

    [Theory]
    [InlineData("{\"needShowPage\": \"false\", \"urlAndroid\": \"https://promo.example/page\"}")]
    [InlineData("{\"needShowPage\": true, \"urlAndroid\": ")]
    [InlineData("{\"needShowPageiOS\": true, \"urliOS\": \"https://promo.example/page\"}")]
    public void PromoStaysClosedWhenItsJsonSaysNoOrIsBroken(string json)
    {
        Promo(json);
        var active = new List<bool>();
        PromoSDK.BrowserActive += active.Add;
        Assert.False(PromoSDK.IsCanOpen);

        // Open still fires BrowserActive, once, with false.
        PromoSDK.Open("Begin Loading");

        Assert.Equal(new[] { false }, active);
        Assert.False(PromoSDK.IsShow);
    }
}
