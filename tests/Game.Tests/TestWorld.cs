using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh world for a test: no objects, fresh prefs in a new folder, the host's scenes registered.</summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string DataFolder;

    protected TestWorld()
    {
        EngineLoop.Reset();
        // No story mission starts unless a test asks for it: the first one, a lesson, holds the city
        // (pause, hero, walkers, police).
        MiniKostilMissionController.BlockStartMission = true;
        // The same random draws each run (the city's bonuses, walkers and offers draw at random).
        UnityEngine.Random.InitState(1);
        MasterScript.rand = new System.Random(1);
        // A fight that switched the police off (NewCoverSystem) may have been left running by an
        // earlier test; a new start has them on.
        PrilaVan.FMPoliceTraffic.StopPoliceEvent(false);
        DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        Scenes.Setup(DataFolder);
    }

    /// <summary>Runs n frames of the engine.</summary>
    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            EngineLoop.RunFrame();
    }

    /// <summary>The hero walks into a building's door (its zone) and says yes to the dialog it asks.</summary>
    protected static void EnterThroughTheDoor(string door)
    {
        GameObject zone = GameObject.Find(door);
        Player.Info.TF.position = zone.transform.position;
        zone.SendMessage("OnTriggerEnter", Player.Info.GetComponent<Collider>());
        UIPointerDownUpElements buttons = GameObject.Find("UserMessages").transform.Find("DialogMessage/Buttons").GetComponent<UIPointerDownUpElements>();
        buttons.DownTrigger(1);
        buttons.UpTrigger(1);
        Frames(1);
    }

    public void Dispose()
    {
        // A test fails on an exception the game's scripts threw during it.
        int thrown = EngineLoop.ExceptionCount;
        EngineLoop.Reset();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        Assert.Equal(0, thrown);
    }
}
