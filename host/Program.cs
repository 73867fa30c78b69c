// The start: a console program that plays the engine's part for the game's scripts.
// It sets where the player's prefs and the game's data files are, registers the scenes,
// loads scene 0 and runs the frames asked for (--frames N). A later start with the same
// --data folder reads back the saves of the one before.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = 600;
        string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "city-game");
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
            if (args[i] == "--data") dataFolder = args[i + 1];
        }
        Directory.CreateDirectory(dataFolder);
        Scenes.Setup(dataFolder);
        // A phone plays online (ads show), the player at the host's screen skips the tutorial
        // (Scenes.HostTaps) and the promo asks the promo server's stand-in (stubs/PromoServer); the
        // tests stay offline, tap for themselves and have no promo server unless a test sets one.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Scenes.HostPlays = true;
        Scenes.PromoServer = true;
        SceneManager.LoadScene(0);

        for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            EngineLoop.RunFrame();
        EngineLoop.Quit();
        PlayerPrefs.Save();

        Console.WriteLine("frames run: " + EngineLoop.FrameCount + ", scene: " + SceneManager.GetActiveScene().buildIndex
            + ", exceptions: " + EngineLoop.ExceptionCount + ", saves in: " + dataFolder);
        return 0;
    }
}
