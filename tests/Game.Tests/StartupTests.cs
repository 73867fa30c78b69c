using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartupTests : TestWorld
{
    [Fact]
    public void TimerFiresOnceAfterItsTimeAndWaitsWhilePaused()
    {
        TimerController timers = null;
        EngineLoop.Build(() => timers = new GameObject("Timers").AddComponent<TimerController>());
        int fired = 0;
        TimerController.SetTimer(0.5f, () => fired++);

        timers.Pause(true);
        Frames(30);
        Assert.Equal(0, fired);

        timers.Pause(false);
        Frames(10);
        Assert.Equal(0, fired);
        Frames(10);
        Assert.Equal(1, fired);
        Frames(30);
        Assert.Equal(1, fired);
    }

    static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

    /// <summary>Runs frames until the scene is loaded (at most n).</summary>
    static void FramesUntilScene(int scene, int n = 200)
    {
        for (int i = 0; i < n && Scene != scene; i++)
            EngineLoop.RunFrame();
    }

    [Fact]
    public void StartAsksConsentThenLoadsTheMenu()
    {
        SceneManager.LoadScene(0);
        Frames(5);
        Assert.Equal(0, Scene);
        Assert.Equal(-1, HandlerGDPR.GDPR);

        FramesUntilScene(1, 60);
        Assert.Equal(1, Scene);
        Assert.Equal(1, HandlerGDPR.GDPR);
    }

    [Fact]
    public void ConsentHoldsTheMenuUntilAnsweredAndIsAskedOnlyOnce()
    {
        SceneManager.LoadScene(0);
        Object.Destroy(Object.FindObjectOfType<HostPlayerConsent>());
        Frames(60);
        Assert.Equal(0, Scene);

        GameObject.Find("Decline").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, Scene);
        Assert.Equal(0, HandlerGDPR.GDPR);

        EngineLoop.Reset();
        SceneManager.LoadScene(0);
        Object.Destroy(Object.FindObjectOfType<HostPlayerConsent>());
        Frames(1);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void WithoutAConsentHandlerTheMenuLoadsAtOnce()
    {
        EngineLoop.Build(() => new GameObject("Loader").AddComponent<SceneLoadAnalytics>());
        Frames(1);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void DataParserReadsItsFormatsAndSkipsWhatItCannot()
    {
        Dictionary<string, int> pairs = DataParser.ParsePairValues<string, int>("a=1|b=x|c|a=5|d=4");
        Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "d", 4 } }, pairs);
        Assert.Equal("a=1|d=4", DataParser.ParsePairValues(pairs));

        string text = "1=2,x,3|4=|5=6|1=9";
        Dictionary<int, List<int>> lists = DataParser.ParseListPairValue<int, int>(ref text);
        Assert.Equal(new[] { 2, 3 }, lists[1]);
        Assert.Equal(new[] { 6 }, lists[5]);
        Assert.Equal(2, lists.Count);
        Assert.Equal("1=2,3|5=6", DataParser.ToStringListPairValue(lists));

        string empty = string.Empty;
        Assert.Empty(DataParser.ParseArray<int>(ref empty));
        Assert.Empty(DataParser.ParsePairBytes<string, string>(null));
    }

    [Fact]
    public void PauseStopsScaledTimeAndTheSoundsThatFollowIt()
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
        AudioController.Register(plain, false);
        AudioController.Register(unscaled, true);
        plain.Play();
        unscaled.Play();
        TimeManager.AddScale(0.5f);

        TimeManager.SetPause(true);
        AudioController.SetPause(true);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioController.IsPause);
        Assert.False(plain.isPlaying);
        Assert.True(unscaled.isPlaying);

        TimeManager.SetPause(false);
        AudioController.SetPause(false);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(plain.isPlaying);

        AudioController.Pause(true);
        Assert.False(unscaled.isPlaying);
        AudioController.Pause(false);
        Assert.True(unscaled.isPlaying);
    }

    [Fact]
    public void SoundPlayedAtAPlaceEndsAfterItsTimeAndItsSourceIsUsedAgain()
    {
        EngineLoop.Build(() => new GameObject("Audio").AddComponent<AudioController>());
        AudioClip clip = Resources.Load<AudioClip>("Sounds/Shot");
        AudioController.PlayAtPosition(clip, new Vector3(1, 2, 3), 1, 1f, 0.5f);
        AudioSource source = Object.FindObjectOfType<AudioSource>();
        Assert.Equal(new Vector3(1, 2, 3), source.transform.position);

        for (int i = 0; i < 20; i++)
            AudioController.UpdateTime(0.05f, 0.05f);
        Assert.False(source.gameObject.activeSelf);
        AudioController.PlayAtPosition(clip, Vector3.zero, 1, 1f, 0.5f);
        Assert.True(source.gameObject.activeSelf);
    }

    [Fact]
    public void MissionTreeComesFromTheDataFileWithItsPartsChained()
    {
        Assert.Equal(2, StaticMissionData.MainTreeMissions.Count);
        MissionInfo second = StaticMissionData.MainTreeMissions.Table[1].Core;
        Assert.Equal("Mission2/Mission2Main", second.Data.InnerPath);
        Assert.Equal(0, second.GetNextPart(-1));
        Assert.Equal(2, second.GetNextPart(1));
        Assert.Equal(-1, second.GetNextPart(2));
        string path;
        Assert.True(second.Data.GetPathPart(2, out path));
        Assert.Equal("Mission2/Mission2Part3", path);
    }
}
