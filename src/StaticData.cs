using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Static class for save und load data
/// </summary>
public class StaticData
{
    #region Values

    public const string VersionGame = "VersionGame";
    public const string PrevVersionGame = "PrevVersionGame";
    /// <summary>
    /// These are the same separators that LocalMemSaveGameData and UploadLiveData use as literals.
    /// </summary>
    public const char UniqueSeparateValuesForAllSaves = '~';
    public const char UniqueSeparateKeyValueForAllSaves = '@';

    public static bool RUL = false;

    //QuestGiver id
    public static int[] QuestGiverIDs = { 0, 1, 2, 3 };

    #region Save_Load

    /// <summary>
    /// List with data for save and load
    /// </summary>
    static List<PrefsData> LISTDATA;
    /// <summary>
    /// Player data
    /// </summary>
    public static PlayerData PD;


    #endregion

    #region ToTutorial

    //Bool for change bool when player begin to go in Tutorial game
    public static bool ChangeTutorialOnGame = false;
    //Color player car for Tutorial
    public static Color TutorialCarColor = Color.white;
    #endregion

    #endregion

    #region Methods Save_Load

    #region Values

    static Action ActionForLoad;
    static LocalDataPrefsStatic DEFAULT;
    static ILocalLoad<string, string> DataPrefs;
    static ILocalSave<string> fileDataPrefs;

    #endregion

    #region Mono/Event

    /// <summary>
    /// Runs once, before first use of the class, so LISTDATA and PD exist before any load or save.
    /// </summary>
    static StaticData()
    {
        DEFAULT = new LocalDataPrefsStatic();
        Init();
    }

    public static void GetRussionLanguage()
    {
        // RUL stays false until this is called, and becomes true only for a Russian system
        // language.
        RUL= Application.systemLanguage == SystemLanguage.Russian;
    }

    /// <summary>
    /// Loads the game's data before the player's saves are read: the language and its strings,
    /// the vehicles' traffic and colour lists and the mission tree.
    /// </summary>
    public static void LoadAllAsset()
    {
        GetRussionLanguage();
        ConstStrings.LangChanged();
        VehiclesMiscStaticData.Prefabs();
        Debug.Log("Game data loaded: " + StaticMissionData.MainTreeMissions.Count + " missions, "
            + VehiclesMiscStaticData.GetIdentifierCount((int)CategoryVehicle.CAR) + " cars, "
            + VehiclesMiscStaticData.GetIdentifierCount((int)CategoryVehicle.MOTORCYCLE) + " motorcycles");
    }


    #endregion

    #region My

    /// <summary>
    /// Init values
    /// </summary>
    static void Init()
    {
        PD = new PlayerData();
        // Gems, HealthPackage and ArmorPackage are stored through DeathValue as int.MaxValue minus
        // the count, and the same function turns them back because applying it twice gives the
        // original. Their load default is int.MaxValue, so a missing key loads as 0. For example,
        // 5 gems are stored as 2147483642. The lambdas read the static PD field on every call, so
        // they follow PD even if it is replaced after Init.
        LISTDATA = new List<PrefsData>(20) 
        {
            new PrefsData("OpenedWeapons", 
                         (arg1) => PD.OpenedWeapons = LoadValue(ref arg1, IntToValueForDic(IntToValueForDic(WeaponStaticData.CountKinds), -1)),
                         () => SavesValue(PD.OpenedWeapons)),

            new PrefsData("ChosedWeapons", 
                         (arg1) => PD.ChosedWeapons = LoadValue(ref arg1, IntToValueForDic(IntToValueForDic(WeaponStaticData.CountSubtypes), -1)),
                         () => SavesValue(PD.ChosedWeapons)),

            new PrefsData("ChosedSkinWeapons", 
                         (arg1) => PD.ChosedSkinWeapons = LoadValue(ref arg1, IntToValueForDic(IntToValueForDic(WeaponStaticData.CountKinds), -1)),
                         () => SavesValue(PD.ChosedSkinWeapons)),

            new PrefsData("OpenedSkinWeapons", 
                         (arg1) => PD.OpenedSkinWeapons = LoadValue(ref arg1, IntToValueForDic(IntToValueForDic(WeaponStaticData.CountKinds), ()=>new List<int>())),
                         () => SavesValue(PD.OpenedSkinWeapons)),

            new PrefsData("CountAmmoWeapons", 
                         (arg1) => PD.CountAmmoWeapons = LoadValue(ref arg1, IntToValueForDic(IntToValueForDic(WeaponStaticData.CountKinds), 0)),
                         () => SavesValue(PD.CountAmmoWeapons)),

            new PrefsData("Money", 
                         (arg1) => PD.Money = LoadValue(ref arg1, 0),
                         () => SavesValue(PD.Money)),

            new PrefsData("Gems", 
                         (arg1) => PD.Gems = DeathValue(LoadValue(ref arg1, int.MaxValue)), 
                         () => SavesValue(DeathValue(PD.Gems))),

            new PrefsData("PlayerHealth", 
                         (arg1) => PD.CurrentHealth = LoadValue(ref arg1, 100), 
                         () => SavesValue(PD.CurrentHealth)),

            new PrefsData("PlayerArmor", 
                         (arg1) => PD.CurrentArmor = LoadValue(ref arg1, 0), 
                         () => SavesValue(PD.CurrentArmor)),

            new PrefsData("HealthPackage", 
                         (arg1) => PD.CountHealthPackage = DeathValue(LoadValue(ref arg1, int.MaxValue)), 
                         () => SavesValue(DeathValue(PD.CountHealthPackage))),

            new PrefsData("ArmorPackage", 
                         (arg1) => PD.CountArmorPackage = DeathValue(LoadValue(ref arg1, int.MaxValue)), 
                         () => SavesValue(DeathValue(PD.CountArmorPackage))),

            new PrefsData("Music", 
                         (arg1) => PD.Music = LoadValue(ref arg1, 1f), 
                         () => SavesValue(PD.Music)),

            new PrefsData("Sound", 
                         (arg1) => PD.Sound = LoadValue(ref arg1, 1f), 
                         () => SavesValue(PD.Sound)),

            new PrefsData("QuestGiverTimers", 
                         (arg1) => PD.QuestGiverTimers = LoadValue(ref arg1, IntToValueForDic(QuestGiverIDs, 0L)),
                         () => SavesValue(PD.QuestGiverTimers)),

            new PrefsData("WardrobeClothes", 
                         (arg1) => PD.Clothes = LoadValue(ref arg1, IntToValueForDic(IntToValueForDic(ClothStaticData.CountKinds), -1)),
                         () => SavesValue(PD.Clothes)),

            new PrefsData("ClothesOnHero", 
                         (arg1) => PD.ClothesOnHero = LoadValue(ref arg1, IntToValueForDic(IntToValueForDic(ClothStaticData.CountSlotType), -1)),
                         () => SavesValue(PD.ClothesOnHero)),

            new PrefsData(VersionGame, (arg1) => PD.VersionGame = arg1 ?? string.Empty, () => PD.VersionGame),
            new PrefsData(PrevVersionGame, (arg1) => PD.PrevVersionGame = arg1 ?? string.Empty, () => PD.PrevVersionGame)
        };
    }

    /// <summary>
    /// Load value
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    static T LoadValue<T>(ref string value, T defaultValue)
    {
        // defaultValue is passed by ref so that TryParsePropertis writes the result into it. The
        // default comes back wherever TryParsePropertis leaves it unchanged.
        DataParser.TryParsePropertis(value, ref defaultValue);
        return defaultValue;
    }

    /// <summary>
    /// Load value
    /// </summary>
    /// <typeparam name="T1">Type key</typeparam>
    /// <typeparam name="T2">Type value</typeparam>
    static Dictionary<T1, T2> LoadValue<T1, T2>(ref string value, Dictionary<T1, T2> defaultValue)
    {
        return ParseIntersect(ref value, defaultValue);
    }

    /// <summary>
    /// Load value
    /// </summary>
    /// <typeparam name="T1">Type key</typeparam>
    /// <typeparam name="T2">Type value</typeparam>
    static Dictionary<T1, List<T2>> LoadValue<T1, T2>(ref string value, Dictionary<T1, List<T2>> defaultValue)
    {
        return ParseIntersect(ref value, defaultValue);
    }

    /// <summary>
    /// Saves value
    /// </summary>
    static string SavesValue<T>(T value) 
    {
        return value.ToString();
    }

    /// <summary>
    /// Saves value
    /// </summary>
    static string SavesValue<T1, T2>(Dictionary<T1, T2> value)
    {
        return DataParser.ParsePairValues(value, '=', '|');
    }

    /// <summary>
    /// Saves value
    /// </summary>
    static string SavesValue<T1, T2>(Dictionary<T1, List<T2>> value)
    {
        return DataParser.ToStringListPairValue(value, ',', '=', '|');
    }

    /// <summary>
    /// Int to value in dictionary
    /// </summary>
    static Dictionary<T, U> IntToValueForDic<T, U>(T[] keys, U defaultValue)
    {
        var dic = new Dictionary<T, U>(keys.Length);
        // Dictionary.Add throws on a duplicate key, so the ids in QuestGiverIDs must stay unique.
        for (int i = 0; i < keys.Length; i++) dic.Add(keys[i], defaultValue); //Instead of Linq.Zip
        return dic;
    }

    /// <summary>
    /// Int to value in dictionary
    /// </summary>
    static Dictionary<T1, List<T2>> IntToValueForDic<T1, T2>(T1[] keys, Func<List<T2>> restoreValue)
    {
        var dic = new Dictionary<T1, List<T2>>(keys.Length);
        // The factory is called once per key so that each key gets its own List instance.
        for (int i = 0; i < keys.Length; i++) dic.Add(keys[i], restoreValue());
        return dic;
    }

    /// <summary>
    /// int to value for dictionary
    /// </summary>
    static int[] IntToValueForDic(int countKeys)
    {
        var keys = new int[countKeys];
        // Builds keys 0 to countKeys - 1. A count of 0 gives an empty array.
        for (int i = 0; i < countKeys; i++) keys[i] = i;
        return keys;
    }

    /// <summary>
    /// Death value
    /// </summary>
    static int DeathValue(int lifeValue) { return int.MaxValue - lifeValue; }

    #region Load

    /// <summary>
    /// Parse only values which in data. by data is dictionary whith values(not null) which loaded. can use for loaded only some of all values
    /// </summary>
    /// <typeparam name="T1">type of key of dictionary</typeparam>
    /// <typeparam name="T2">type of value of dictionary</typeparam>
    /// <param name="value">data from save</param>
    /// <param name="data">dictionary with values(not null) which loaded</param>
    static Dictionary<T1, T2> ParseIntersect<T1, T2>(ref string value, Dictionary<T1, T2> data)
    {
        var temp = DataParser.ParsePairValues<T1, T2>(value, '=', '|');
        // Only keys already present in the default dictionary are copied. A saved key outside the
        // range is dropped, and a default key missing from the save keeps its default. With
        // CountKinds = 3 the keys are 0, 1 and 2, so a saved key 5 is ignored.
        if (temp.Count > 0) foreach (var k in temp.Keys) if (data.ContainsKey(k)) data[k] = temp[k];
        return data;
    }

    /// <summary>
    /// Parse only values which in data. by data is dictionary whith values(not null) which loaded. can use for loaded only some of all values
    /// </summary>
    /// <typeparam name="T1">type of key of dictionary</typeparam>
    /// <typeparam name="T2">type of value of dictionary</typeparam>
    /// <param name="value">data from save</param>
    /// <param name="data">dictionary with values(not null) which loaded</param>
    static Dictionary<T1, List<T2>> ParseIntersect<T1, T2>(ref string value, Dictionary<T1, List<T2>> data)
    {
        var temp = DataParser.ParseListPairValue<T1, T2>(ref value, ',', '=', '|');
        if (temp.Count > 0) foreach (var k in temp.Keys) if (data.ContainsKey(k)) data[k] = temp[k];
        return data;
    }
    #endregion

    #region Save_Load

    /// <summary>
    /// End load value PlayerData
    /// </summary>
    public static event Action EndLoadPD;
    /// <summary>
    /// Loading from PlayerPrefs player data
    /// </summary>
    public static void LoadPD()
    {
        //LOAD
        LoadProgress();

        PD.AAAAAAAAAAAAAAry();
        // After loading, PrevVersionGame holds the VersionGame value read from storage.
        PD.PrevVersionGame = PD.VersionGame;

        // Subscribers run only after every field has been loaded and restored.
        if (EndLoadPD != null) EndLoadPD();
    }

    /// <summary>
    /// End save value PlayerData
    /// </summary>
    public static event Action EndSavePD;
    /// <summary>
    /// Save on PlayerPrefs player data
    /// </summary>
    public static void SavePD()
    {
        //SAVING
        SaveProgress();
        if (EndSavePD != null) EndSavePD();
    }

    /// <summary>
    /// Save data now
    /// </summary>
    public static void SaveChanges()
    {
        // Runs the registered load action, or LoadPD when none is registered. Nothing is written
        // here.
        if (ActionForLoad != null) ActionForLoad();
        else LoadPD();
    }

    /// <summary>
    /// Load progress player and weapon
    /// </summary>
    private static void LoadProgress()
    {
        // This also sets DataPrefs to DEFAULT when it is null. It returns true only when a store
        // other than PlayerPrefs is in use.
        var StartLocalmem = IsLocalMem(); 
        int i = LISTDATA.Count - 1;
        for (; i >= 0; i--)
        {
            PrefsData field = LISTDATA[i];
            // Entries without a load action are skipped.
            if (field.ForLoad == null) continue;

            // Entries flagged IsDelete are erased rather than loaded. They are always removed from
            // PlayerPrefs, and also from the swapped store when one is set.
            if (field.IsDelete)
            {
                if (StartLocalmem) DataPrefs.DeleteElement(field.Name);
                DEFAULT.DeleteElement(field.Name);
                continue;
            }

            if (DataPrefs != null) field.ForLoad(DataPrefs.Get(field.Name, string.Empty));
            else field.ForLoad(DEFAULT.Get(field.Name, string.Empty));
        }
    }

    /// <summary>
    /// Save value player
    /// </summary>
    static void SaveProgress()
    {
        // When a separate save store is set, each value goes to that store and to PlayerPrefs.
        // Otherwise it goes to PlayerPrefs once.
        var EndLocalMem = AddToFilePrefs();
        string value;
        int i = LISTDATA.Count - 1;
        for (; i >= 0; i--)
        {
            var field = LISTDATA[i];
            if (field.ForSave == null) continue;
            value = field.ForSave();
            if (EndLocalMem) fileDataPrefs.Set(field.Name, value);
            DEFAULT.Set(field.Name, value);
        }
        // PlayerPrefs writes are held in memory until this call flushes them to disk.
        PlayerPrefs.Save();
    }

    public static void SaveDataObject(string nameData)
    {
        // An unknown name, or an entry without a save action, makes this a no-op.
        int index = Find(nameData);
        if (index == -1) return;
        var data = LISTDATA[index];
        if (data.ForSave == null)  return;

        var endLocalMem = AddToFilePrefs();
        string value = data.ForSave();
        if (endLocalMem) fileDataPrefs.Set(data.Name, value);
        DEFAULT.Set(data.Name, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Load player data
    /// </summary>
    /// <param name="key">Name of data</param>
    /// <param name="defaultValue">Default value</param>
    public static string LoadPlayerData(string key, string defaultValue)
    {
        // The call is needed for its side effect of setting DataPrefs to DEFAULT when it is null.
        // Without it, the Get below would throw on the first call.
        var s = IsLocalMem();
        return DataPrefs.Get(key, defaultValue);
    }

    static bool AddToFilePrefs()
    {
        if (fileDataPrefs == null) fileDataPrefs = DEFAULT;
        // Compares by reference, so it is true only when a different store object was supplied.
        return (object)DEFAULT != fileDataPrefs;
    }

    static bool IsLocalMem()
    {
        if (DataPrefs == null) DataPrefs = DEFAULT;
        return (object)DEFAULT != DataPrefs;
    }

    /// <summary>
    /// Save save game data
    /// </summary>
    static Dictionary<string, string> LocalMemSaveData()
    {
        var localmem = new Dictionary<string, string>(); 
        int i = LISTDATA.Count - 1;
        for (; i >= 0; i--)
        {
            PrefsData field = LISTDATA[i];
            if (field.ForSave == null) continue;
            // Dictionary.Add throws on a repeated name. AddDataInPrefs keeps names unique ignoring
            // case, and here the dictionary compares by exact case.
            localmem.Add(field.Name, field.ForSave());
        }
        return localmem;
    }

    #endregion

    /// <summary>
    /// Create unique code saves
    /// </summary>
    public static string LocalMemSaveGameData()
    {
        Dictionary<string, string> localmem = LocalMemSaveData();
        // '@' joins a key to its value and '~' joins the pairs, matching the constants at the top.
        // UploadLiveData splits with the same pair, so both sides must change together.
        return DataParser.ParsePairValues(localmem, '@', '~');
    }

    /// <summary>
    /// Create unique code saves for cloud
    /// </summary>
    public static byte [] SaveGameDataForCloudSave()
    {
        return DataParser.ParsePairValuesToByte(LocalMemSaveData(), '@', '~');
    }

    /// <summary>
    /// Create live values for save data
    /// </summary>
    public static Dictionary<string, string> UploadLiveData(string data)
    {
        return DataParser.ParsePairValues<string, string>(data, '@', '~');
    }

    /// <summary>
    /// Create live values for loading cloud data
    /// </summary>
    public static Dictionary<string, string> UploadLiveData(byte[] data)
    {
        return DataParser.ParsePairBytes<string, string>(data, '@', '~');
    }

    /// <summary>
    /// Change data saves
    /// </summary>
    /// <param name="DataPrefs">Data to uploading data</param>
    /// <param name="fileDataPrefs">Data from which will be saved data</param>
    public static void ChangeLocalDataSave(ILocalLoad<string, string> DataPrefs = null, ILocalSave<string> fileDataPrefs = null)
    {
        // A null argument resets that side to PlayerPrefs. The load and save stores can be swapped
        // separately.
        StaticData.DataPrefs = DataPrefs == null ? DEFAULT : DataPrefs;
        StaticData.fileDataPrefs = fileDataPrefs == null ? DEFAULT : fileDataPrefs;
    }

    /// <summary>
    /// Add event for load
    /// </summary>
    /// <param name="loadProgress">Event for loading</param>
    public static void AddActionForLoad(Action loadProgress = null)
    {
        // Passing null registers LoadPD itself as the load action.
        ActionForLoad = loadProgress ?? new Action(LoadPD);
    }

    /// <summary>
    /// Find index by name
    /// </summary>
    /// <param name="name">data's name</param>
    /// <returns>index data</returns>
    static int Find(string name)
    {
        // The match is ordinal and ignores case, so "money" finds "Money".
        for (int i = LISTDATA.Count - 1; i >= 0; i--) if (string.Compare(LISTDATA[i].Name, name, StringComparison.OrdinalIgnoreCase) == 0) return i;
        return -1;
    }

    static bool CheckName(string name)
    {
        // Returns true when the name is unusable, which makes AddDataInPrefs ignore it.
        if (string.IsNullOrEmpty(name)) return true;
        return false;
    }

    /// <summary>
    /// Delete data in save
    /// </summary>
    public static void DeleteDataInPrefs(string nameKey)
    {
        int i = Find(nameKey);
        if (i == -1) return;
        // Removing an entry stops it from being loaded or saved, but its stored key stays. Use the
        // isDelete flag to erase the key.
        LISTDATA.RemoveAt(i);
    }

    /// <summary>
    /// Add data to save
    /// </summary>
    /// <param name="name">Name data</param>
    /// <param name="forLoad">Action load data</param>
    /// <param name="forSave">Action save data</param>
    public static void AddDataInPrefs(string name, Action<string> forLoad, Func<string> forSave, bool isDelete = false)
    {
        if (CheckName(name)) return;
        // If the name already exists, in any case, the existing entry is kept and the new one is
        // silently ignored.
        if (Find(name) == -1) LISTDATA.Add(new PrefsData(name, forLoad, forSave, isDelete));
    }
    #endregion

    #endregion

    #region Storage
    
    /// <summary>
    /// The default store writes straight to PlayerPrefs. Its writes persist only after
    /// PlayerPrefs.Save.
    /// </summary>
    class LocalDataPrefsStatic : ILocalLoad<string, string>, ILocalSave<string>
    {

        public string Get(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public void Set(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void DeleteElement(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    
    
    /// <summary>
    /// Class for save and load data
    /// </summary>
    class PrefsData
    {
        /// <summary>
        /// Name data
        /// </summary>
        public string Name;
        /// <summary>
        /// Actoin for load data
        /// </summary>
        public Action<string> ForLoad;
        /// <summary>
        /// Action for save data
        /// </summary>
        public Func<string> ForSave;

        /// <summary>
        /// When true, loading erases this key from storage instead of reading it.
        /// </summary>
        public bool IsDelete;

        public PrefsData(string _name, Action<string> forLoad, Func<string> forSave, bool isDelete = false)
        {
            Name = _name;
            ForLoad = forLoad;
            ForSave = forSave;
            IsDelete = isDelete;
        }
    }

    #endregion
}
