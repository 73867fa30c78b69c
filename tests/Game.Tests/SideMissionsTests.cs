using System;
using System.IO;
using OSM;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SideMissionsTests : TestWorld
{
    /// <summary>
    /// The city's mission timer counts a time limit down frame by frame, tells the time left and
    /// ends once at zero; stopped, it holds; a scaled timer halts on pause, an unscaled one runs on.
    /// </summary>
    [Fact]
    public void CityTimerCountsDownToItsEndAndHoldsWhenStoppedOrPaused()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        OSMTimeController timer = OSMTimeController.I;
        Assert.NotNull(timer);
        TimeSpan left = TimeSpan.MaxValue;
        int ends = 0;
        timer.TimedEvent += t => left = t;
        timer.TimerEnd += () => ends++;

        timer.StartTimer(TimeSpan.FromSeconds(1), false);
        Frames(15);
        Assert.InRange(left.TotalSeconds, 0.4, 0.6);
        timer.AddTimeToTimer(TimeSpan.FromSeconds(1));
        Frames(30);
        Assert.Equal(0, ends);
        Frames(20);
        Assert.Equal(TimeSpan.Zero, left);
        Assert.Equal(1, ends);
        Frames(5);
        Assert.Equal(1, ends);

        timer.StartTimer(TimeSpan.FromSeconds(1), false);
        Frames(3);
        timer.StopTimer();
        TimeSpan held = left;
        Frames(60);
        Assert.Equal(held, left);
        Assert.Equal(1, ends);

        Time.timeScale = 0;
        try
        {
            timer.StartTimer(TimeSpan.FromSeconds(1), false);
            Frames(60);
            Assert.Equal(1, ends);
            timer.StartTimer(TimeSpan.FromSeconds(1), true);
            Frames(40);
            Assert.Equal(2, ends);
        }
        finally
        {
            Time.timeScale = 1;
        }
        Assert.Equal("02:05", OSMTimeController.GetStringFromTimeSpane(TimeSpan.FromSeconds(125.7)));
    }

    /// <summary>
    /// Task events reach OSMAnalytics as "OSM:{ name STATE }"; a task started while another is
    /// still started, or left started when the object goes, is reported abandoned.
    /// </summary>
    [Fact]
    public void AnalyticsReportTaskStatesAndAbandonedTasks()
    {
        ITaskEventsHandler analytics = new GameObject("Analytics").AddComponent<OSMAnalytics>();
        Frames(1);
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            analytics.OnTaskStart(Task("Courier", TaskDefStates.START));
            analytics.OnTaskComplete(Task("Courier", TaskDefStates.COMPLETE));
            analytics.OnTaskStart(Task("Rampage", TaskDefStates.START));
            analytics.OnTaskStart(Task("Survival", TaskDefStates.START));
            UnityEngine.Object.Destroy(((Component)analytics).gameObject);
            Frames(1);
        }
        finally
        {
            Console.SetOut(console);
        }
        string[] events = Array.FindAll(log.ToString().Split('\n'), l => l.Contains("AppMetrica event: "));
        Assert.Equal(new[]
        {
            "OSM:{ Courier START }", "OSM:{ Courier COMPLETE }", "OSM:{ Rampage START }",
            "OSM:{ Rampage ABANDONED }", "OSM:{ Survival START }", "OSM:{ Survival ABANDONED }",
        }, Array.ConvertAll(events, l => l.Substring(l.IndexOf("OSM:")).TrimEnd('\r')));
    }

    /// <summary>
    /// With the saved timers loaded, a giver whose wait is over offers a mission from its list on
    /// its panel; one that finished a mission a moment ago waits out its delay, shown on the panel.
    /// </summary>
    [Fact]
    public void QuestGiverOffersAMissionFromItsListOrWaitsOutItsSavedTimer()
    {
        StaticData.LoadPD();
        StaticData.PD.QuestGiverTimers[2] = DateTime.UtcNow.Ticks;
        StaticData.SavePD();
        SceneManager.LoadScene(2);
        Frames(2);
        OSMQuestGiver giver = GameObject.Find("QuestGiver1").GetComponent<OSMQuestGiver>();
        Assert.Equal(OSMQuestGiverState.Ready, giver.Info.State);
        OSMMissionInfo offer = giver.Info.MissionInfo;
        Assert.Contains(offer.TypeMission, Scenes.SideMissionLists[1]);
        Assert.Equal(1, offer.GiverID);

        // The hero walks into the giver's zone.
        giver.transform.Find("View").gameObject.SendMessage("OnTriggerEnter", Player.Info.GetComponent<Collider>());
        Assert.Equal(offer.Name, OSMQuestGiverUI.I.Name.text);
        OSMQuestGiverUI.I.transform.Find("PanelOSMQuestGiverUI/Cancel").GetComponent<Button>().onClick.Invoke();
        Assert.False(OSMQuestGiverUI.I.gameObject.activeSelf);

        OSMQuestGiver waiting = GameObject.Find("QuestGiver2").GetComponent<OSMQuestGiver>();
        Assert.Equal(OSMQuestGiverState.Wait, waiting.Info.State);
        OSMQuestGiverControl.m_QuestGiverEntered(waiting);
        Assert.StartsWith("00:5", OSMQuestGiverUI.I.TimerWait.text);
    }

    /// <summary>
    /// The panel of a waiting giver the hero walked up to keeps showing that giver's wait while
    /// another giver's wait runs out and it offers a new mission.
    /// </summary>
    [Fact]
    public void AWaitingGiversPanelKeepsItsGiverWhileAnotherGiverGetsReady()
    {
        StaticData.LoadPD();
        StaticData.PD.QuestGiverTimers[2] = DateTime.UtcNow.Ticks;
        StaticData.PD.QuestGiverTimers[3] = DateTime.UtcNow.AddSeconds(-50).Ticks;
        StaticData.SavePD();
        SceneManager.LoadScene(2);
        Frames(2);
        OSMQuestGiver waiting = GameObject.Find("QuestGiver2").GetComponent<OSMQuestGiver>();
        OSMQuestGiver other = GameObject.Find("QuestGiver3").GetComponent<OSMQuestGiver>();
        Assert.Equal(OSMQuestGiverState.Wait, other.Info.State);
        waiting.transform.Find("View").gameObject.SendMessage("OnTriggerEnter", Player.Info.GetComponent<Collider>());
        Transform panel = OSMQuestGiverUI.I.transform;
        Assert.True(panel.Find("PanelNotAvailable").gameObject.activeSelf);

        Frames(11 * 30);
        Assert.Equal(OSMQuestGiverState.Ready, other.Info.State);
        Assert.True(panel.Find("PanelNotAvailable").gameObject.activeSelf);
        Assert.False(panel.Find("PanelAvailable").gameObject.activeSelf);
        Assert.StartsWith("00:4", OSMQuestGiverUI.I.TimerWait.text);
    }

    /// <summary>
    /// A giver's panel redrawn by its giver's changes, while it waits (60 s left) or as it gets ready
    /// (3 s left, run out), once closed stays closed at the giver's next change.
    /// </summary>
    [Theory]
    [InlineData(0)]
    [InlineData(57)]
    public void AGiversPanelRedrawnByItsChangesStaysClosedAfterCancel(int secondsWaited)
    {
        StaticData.LoadPD();
        StaticData.PD.QuestGiverTimers[2] = DateTime.UtcNow.AddSeconds(-secondsWaited).Ticks;
        StaticData.SavePD();
        SceneManager.LoadScene(2);
        Frames(2);
        OSMQuestGiver giver = GameObject.Find("QuestGiver2").GetComponent<OSMQuestGiver>();
        giver.transform.Find("View").gameObject.SendMessage("OnTriggerEnter", Player.Info.GetComponent<Collider>());
        for (int i = 0; i < 3; i++)
            OSMQuestGiverControl.m_Change(giver);
        Frames(5 * 30);

        OSMQuestGiverUI.I.transform.Find("PanelOSMQuestGiverUI/Cancel").GetComponent<Button>().onClick.Invoke();
        OSMQuestGiverControl.m_Change(giver);
        Assert.False(OSMQuestGiverUI.I.gameObject.activeSelf);
    }

    /// <summary>
    /// The hero takes giver 0's mission with its panel's Accept button: the mission's progress
    /// shows on the screen, and the info tabs (the minimap button) show it on their task tab.
    /// </summary>
    [Fact]
    public void AMissionTakenFromItsGiverShowsItsProgressAndItsTaskCard()
    {
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        Frames(2);
        OSMQuestGiver giver = GameObject.Find("QuestGiver0").GetComponent<OSMQuestGiver>();
        OSMMissionInfo offer = giver.Info.MissionInfo;
        giver.transform.Find("View").gameObject.SendMessage("OnTriggerEnter", Player.Info.GetComponent<Collider>());
        OSMQuestGiverUI.I.transform.Find("PanelAvailable/Accept").GetComponent<Button>().onClick.Invoke();
        Frames(2);
        Assert.True(OSMMissionControl.CheckIsTask);
        Transform progress = GameObject.Find("OSMMissionUI").transform.Find("PanelOSMMissionUI");
        Assert.True(progress.gameObject.activeSelf);
        Assert.Equal("0 / " + offer.TargetCount, progress.Find("Count").GetComponent<Text>().text);

        UIPointerDownUpElements map = GameObject.Find("ButtonMiniMap").GetComponent<UIPointerDownUpElements>();
        map.DownTrigger(0);
        map.UpTrigger(0);
        Transform right = GameObject.Find("RightPanel").transform;
        Assert.False(right.Find("TasksPanel").gameObject.activeSelf);
        right.Find("TasksButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(offer.Name, right.Find("TasksPanel/Task/Name").GetComponent<Text>().text);
    }

    /// <summary>
    /// Each generated mission is of the type asked for, from its giver, ready, and pays money;
    /// a timed one runs on a full timer, an untimed one has none; courier and survival are always
    /// timed, races never, with one or two laps.
    /// </summary>
    [Fact]
    public void GeneratedMissionsKeepTheirLimitsAndAlwaysPayMoney()
    {
        foreach (OSMTypeMission type in Enum.GetValues(typeof(OSMTypeMission)))
        {
            for (int i = 0; i < 200; i++)
            {
                OSMMissionInfo info = OSMMissionGeneration.GetMissionFromInfo(type, 2);
                Assert.Equal(type, info.TypeMission);
                Assert.Equal(2, info.GiverID);
                Assert.Equal(OSMMissionState.Ready, info.State);
                Assert.True(info.Reward.Rewards["money"] > 0);
                Assert.InRange(info.Difficulty, 0, 10);
                Assert.Equal(info.TargetTimer, info.CurrentTimer);
                bool timed = info.TypeMissionMod == OSMTypeMissionMod.Timed;
                Assert.Equal(timed, info.TargetTimer > TimeSpan.Zero);
                if (type == OSMTypeMission.Courier || type == OSMTypeMission.Survival)
                    Assert.True(timed);
                if (type == OSMTypeMission.AutoRace || type == OSMTypeMission.MotoRace)
                {
                    Assert.False(timed);
                    Assert.InRange(info.TargetCount, 1, 2);
                }
                if (type == OSMTypeMission.KillingPeople)
                    Assert.Contains(info.TargetCount, new[] { 10, 15, 20 });
            }
        }
    }

    /// <summary>The city with its hero and a timed mission of killing two people from giver 0, started.</summary>
    static OSMMissionInfo Killing(TimeSpan time)
    {
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        Frames(2);
        OSMMissionInfo info = OSMMissionGeneration.GetMissionFromInfo(OSMTypeMission.KillingPeople, 0);
        info.TypeMissionMod = OSMTypeMissionMod.Timed;
        info.CurrentTimer = time;
        info.TargetCount = 2;
        OSMMissionControl.StartMission(info);
        Frames(1);
        Assert.True(OSMMissionControl.CheckIsTask);
        return info;
    }

    /// <summary>A townsman the hero kills (or, with no killer, who just dies).</summary>
    static void Kill(bool byHero)
    {
        Healther victim = null;
        EngineLoop.Build(() => victim = new GameObject("Victim").AddComponent<Healther>());
        victim.Health = 10;
        victim.HP = 10;
        victim.SetDamage(100, true, Player.Info.gameObject, byHero ? Player.Info : null);
    }

    [Fact]
    public void KillingMissionEndsOnItsLastKillByTheHeroAndPays()
    {
        OSMMissionInfo info = Killing(TimeSpan.FromSeconds(30));
        int money = PlayerController.I.ControlCurrency.Money, paid = 0;
        OSMMissionControl.MissionComplete += i => paid = i.Reward.Rewards["money"];
        Kill(true);
        Kill(false);
        Assert.True(OSMMissionControl.CheckIsTask);
        Kill(true);
        Assert.Equal(info.Reward.Rewards["money"], paid);
        Assert.Equal(money + paid, PlayerController.I.ControlCurrency.Money);
        Assert.Equal(paid.ToString(), MiniKostilMissionController.I.MissionUI.Completed.RewardCoinsText.text);
        Assert.False(OSMMissionControl.CheckIsTask);
    }

    [Fact]
    public void TimeRunningOutFailsTheMissionWithoutPay()
    {
        Killing(TimeSpan.FromSeconds(1));
        int money = PlayerController.I.ControlCurrency.Money, failed = 0;
        OSMMissionControl.MissionFail += () => failed++;
        Frames(20);
        Assert.True(OSMMissionControl.CheckIsTask);
        Frames(20);
        Assert.Equal(1, failed);
        Assert.False(OSMMissionControl.CheckIsTask);
        Assert.True(MiniKostilMissionController.I.MissionUI.Failed.gameObject.activeSelf);
        Assert.Equal(money, PlayerController.I.ControlCurrency.Money);
    }

    /// <summary>The city with its hero and a courier mission (the checkpoints route) from giver 1, started; its car.</summary>
    static VehicleInfo Courier(TimeSpan time)
    {
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        Frames(2);
        OSMMissionInfo info = OSMMissionGeneration.GetMissionFromInfo(OSMTypeMission.Courier, 1);
        info.CurrentTimer = time;
        OSMMissionControl.StartMission(info);
        Frames(1);
        Assert.True(OSMMissionControl.CheckIsTask);
        Vector3 start = CheckpointsCars.I.Points[0].position;
        return Assert.Single(UnityEngine.Object.FindObjectsOfType<VehicleInfo>(), v => v.TF.position == start);
    }

    [Fact]
    public void CheckpointsMissionDrivenThroughItsRouteEndsAtTheLastPointAndPays()
    {
        VehicleInfo car = Courier(TimeSpan.FromSeconds(30));
        int money = PlayerController.I.ControlCurrency.Money, paid = 0;
        OSMMissionControl.MissionComplete += i => paid = i.Reward.Rewards["money"];
        PlayerController.I.VehicleControl.SitInVehicle(car);
        Frames(1);
        Assert.False(CheckpointsCars.I.Points[0].gameObject.activeSelf);
        TriggerZone zone = CheckpointsCars.I.MainCheckPoint;
        Collider body = car.GetComponent<Collider>();
        for (int i = 0; i < Scenes.SideCheckpoints; i++)
        {
            Assert.True(OSMMissionControl.CheckIsTask);
            Assert.Equal(CheckpointsCars.I.Points[i].position, zone.TF.position);
            zone.gameObject.SendMessage("OnTriggerEnter", body);
            zone.gameObject.SendMessage("OnTriggerExit", body);
        }
        Assert.NotEqual(0, paid);
        Assert.Equal(money + paid, PlayerController.I.ControlCurrency.Money);
        Assert.False(OSMMissionControl.CheckIsTask);
        Assert.False(PlayerController.I.VehicleControl.IsInVehicle());
    }

    [Fact]
    public void CheckpointsMissionFailsWhenItsTimeRunsOutAndItsRouteStartsAgain()
    {
        VehicleInfo car = Courier(TimeSpan.FromSeconds(1));
        int money = PlayerController.I.ControlCurrency.Money, failed = 0;
        OSMMissionControl.MissionFail += () => failed++;
        TriggerZone zone = CheckpointsCars.I.MainCheckPoint;
        // The first point passed on foot gives ten seconds more.
        zone.gameObject.SendMessage("OnTriggerEnter", Player.Info.GetComponent<Collider>());
        Frames(10 * 30);
        Assert.True(OSMMissionControl.CheckIsTask);
        Assert.Equal(CheckpointsCars.I.Points[1].position, zone.TF.position);
        Frames(2 * 30);
        Assert.Equal(1, failed);
        Assert.False(OSMMissionControl.CheckIsTask);
        Assert.Equal(money, PlayerController.I.ControlCurrency.Money);
        Assert.Equal(CheckpointsCars.I.Points[0].position, zone.TF.position);
        Assert.True(car == null);
    }

    static TaskParams Task(string name, TaskDefStates state)
    {
        TaskParams task = new TaskParams();
        task.Set(name, state);
        return task;
    }
}
