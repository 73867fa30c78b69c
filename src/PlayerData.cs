/*
 * Holds the player's saved state: int-keyed dictionaries for weapons, skins, cars, missions,
 * clothing and quest timers, plus numeric counters for health, armor, money, gems, packages,
 * shares and volume. Each numeric property setter clamps its value into zero up to a fixed limit,
 * so out-of-range values assigned through the properties are pulled back into range. The version
 * helpers compare dotted version strings with VersionGame, which lets migration code run only on
 * one exact version.
 */
using System.Collections.Generic;

//Сохранение данных игрока и игры.
public partial class PlayerData
{
    #region Настройки
    public Dictionary<int, int> ChosedWeapons;  //Оружие в инвентаре.
    public Dictionary<int, int> ChosedSkinWeapons;  //Скин выбранного оружия.
    public Dictionary<int, int> OpenedWeapons;       //Открытые оружия.
    public Dictionary<int, int> CountAmmoWeapons;   //Патроны в магазине для оружия
    public Dictionary<int, List<int>> OpenedSkinWeapons;//Открытые скины для оружия
    public Dictionary<int, int> CarTypes;
    public Dictionary<int, int> CarSkins;
    public Dictionary<int, int> CompletedMissions;     //Завершенные миссии.
    public Dictionary<int, int> Clothes;                //Одежда.
    public Dictionary<int, int> ClothesOnHero;          //Одежда на герое.
    public Dictionary<int, long> QuestGiverTimers;       //Таймеры квестовиков.

    private int countHealthPackage;
    private int countArmorPackage;
    private int currentHealth;
    private int currentArmor;
    private int money;
    private int gems;
    private int shareCount;
    private float sound;
    private float music;

    #region Ограничения
    /// <summary>
    /// Upper bounds used by the clamping setters below; the lower bound of each of them is 0.
    /// </summary>
    public static readonly int MaxPlayerHealth = 100;
    public static readonly int MaxPlayerArmor = 100;
    public static readonly int MaxShareCount = 3;
    public static readonly int MaxMoney = 9999999;
    public static readonly int MaxGems = 9999999;
    public static readonly int MaxInAppPackage = 999;
    #endregion
    #endregion

    public float Sound
    {
        get { return sound; }
        // Clamps to the range 0..1; for example 1.5 stores 1 and -0.2 stores 0.
        set { sound = value > 1 ? 1 : value < 0 ? 0 : value; }
    }

    public float Music
    {
        get { return music; }
        set { music = value > 1 ? 1 : value < 0 ? 0 : value; }
    }

    public int ShareCount
    {
        get { return shareCount; }
        // Clamps to the range 0..MaxShareCount, so assigning 5 stores 3 and assigning -1 stores 0.
        set { shareCount = value > MaxShareCount ? MaxShareCount : value < 0 ? 0 : value; }
    }

    public int CountHealthPackage
    {
        get { return countHealthPackage; }
        set { countHealthPackage = value > MaxInAppPackage ? MaxInAppPackage : value < 0 ? 0 : value; }
    }

    public int CountArmorPackage
    {
        get { return countArmorPackage; }
        set { countArmorPackage = value > MaxInAppPackage ? MaxInAppPackage : value < 0 ? 0 : value; }
    }

    public int CurrentHealth
    {
        get { return currentHealth; }
        set { currentHealth = value > MaxPlayerHealth ? MaxPlayerHealth : value < 0 ? 0 : value; }
    }

    public int CurrentArmor
    {
        get { return currentArmor; }
        set { currentArmor = value > MaxPlayerArmor ? MaxPlayerArmor : value < 0 ? 0 : value; }
    }

    public int Money
    {
        get { return money; }
        set { money = value > MaxMoney ? MaxMoney : value < 0 ? 0 : value; }
    }

    public int Gems
    {
        get { return gems; }
        set { gems = value > MaxGems ? MaxGems : value < 0 ? 0 : value; }
    }

    public string VersionGame { get; set; } //Текущая версия игры
    public string PrevVersionGame { get; set; } //Предыдущая версия игры, на ней была игра

    /// <summary>
    /// Sets health to MaxPlayerHealth only when it is exactly zero; any positive health is left
    /// unchanged.
    /// </summary>
    public void AAAAAAAAAAAAAAry()
    {
        if (CurrentHealth == 0)
            CurrentHealth = MaxPlayerHealth;
    }

    /// <summary>
    /// Compares two dotted versions part by part and returns 1 if the first is greater, -1 if it is
    /// smaller and 0 if they are equal. It returns -2 for a negative minParts, a null or empty
    /// string, fewer than minParts parts, unequal part counts or a non-numeric part.
    /// </summary>
    private int CompareVersions(string firstVersion, string secondVersion, int minParts = 3)
    {
        int returnValue = -2;
        if (minParts < 0
        || string.IsNullOrEmpty(firstVersion)
        || string.IsNullOrEmpty(secondVersion))
            return returnValue;
        var strings = firstVersion.Split('.');
        if (strings.Length < minParts)
            return returnValue;
        var strings1 = secondVersion.Split('.');
        if (strings1.Length < minParts)
            return returnValue;

        // Versions with different part counts are not compared, so with minParts 2, "1.0" against
        // "1.0.0" gives -2 rather than 0.
        if (strings.Length != strings1.Length)
            return returnValue;

        returnValue = 0;
        for (int i = 0; i < strings.Length; i++)
        {
            int v1;
            int v2;
            if (!int.TryParse(strings[i], out v1)
           || !int.TryParse(strings1[i], out v2))
                return -2;
            // The first differing part decides, and parts are compared as numbers: "1.0.14"
            // against "1.0.9" compares 14 with 9 and returns 1, where string order would put 14
            // first.
            if (v1 > v2) returnValue = 1;
            else if (v1 < v2) returnValue = -1;
            if (returnValue != 0)
            {
                return returnValue;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Compares the given version with VersionGame and returns -2 when no current version is set.
    /// </summary>
    private int CompareWithCurrentVersion(string version, int minParts = 3)
    {
        if (string.IsNullOrEmpty(VersionGame))
            return -2;
        else return CompareVersions(version, VersionGame, minParts);
    }

    /// <summary>
    /// True only when the version equals VersionGame with at least three parts; the -2 error result
    /// counts as not equal.
    /// </summary>
    private bool IsCurrentVersion(string version)
    {
        //0 - эквивалентно. -1 (меньше). -2 (ошибка/нечем сравнить). 1 (больше).
        return CompareWithCurrentVersion(version, 3) == 0;
    }

    /// <summary>
    /// True when PrevVersionGame equals VersionGame under the three-part comparison; an empty
    /// previous version gives false.
    /// </summary>
    private bool IsPrevVersionCurrent()
    {
        return IsCurrentVersion(PrevVersionGame);
    }
}
