// The scenes of the game as the host builds them: only the root objects that the game's
// scripts expect a scene to hold, with blank placeholders for art. Each area of the city
// adds its objects in its own file (Scenes.<Area>.cs) through the partial methods below.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>Where the player's prefs and the game's files go, and the scenes; the tests call it too.</summary>
    public static void Setup(string dataFolder)
    {
        PlayerPrefs.FilePath = dataFolder == null ? null : Path.Combine(dataFolder, "prefs.json");
        if (dataFolder != null) Application.persistentDataPath = dataFolder;
        Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Before any scene: the game's shared data keeps the models it loads first.
        ShopModelPrefabs();
        SceneManager.Register(0, "Consent", Consent);
        SceneManager.Register(1, "Menu", Menu);
        SceneManager.Register(2, "City", City);
        SceneManager.Register(3, "Tutorial", Tutorial);
    }

    /// <summary>Scene 0: asks for consent, then loads the menu.</summary>
    public static void Consent()
    {
        ConsentObjects();
    }

    /// <summary>Scene 1: the menu loads the game's data and the player's saves.</summary>
    public static void Menu()
    {
        MenuObjects();
    }

    /// <summary>Scene 2: the city.</summary>
    public static void City()
    {
        CityCore();
        CityHero();
        CityWeapons();
        CityVehicles();
        CityPeople();
        CityTraffic();
        CityMissions();
        CitySideMissions();
        CityShop();
        CityUI();
        CityAds();
        CityRest();
        StoryShootouts();
        CityLessons();
    }

    /// <summary>Scene 3: the tutorial.</summary>
    public static void Tutorial()
    {
        TutorialObjects();
    }

    static partial void ConsentObjects();
    static partial void MenuObjects();
    static partial void CityCore();
    static partial void CityHero();
    static partial void CityWeapons();
    static partial void CityVehicles();
    static partial void CityPeople();
    static partial void CityTraffic();
    static partial void CityMissions();
    static partial void CitySideMissions();
    static partial void CityShop();
    static partial void CityUI();
    static partial void CityAds();
    static partial void CityRest();
    static partial void TutorialObjects();
}
