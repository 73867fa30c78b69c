/*
 * Loads the mission tree from a JSON text asset once, the first time the class is used, and keeps
 * it in static fields. It also turns relative mission paths into prefab loads. The generation
 * methods build each MissionInfo as a straight chain of parts, add it to the tree and write the
 * tree back to a resource file. MissionData looks up a part by id, and MissionInfo uses its
 * TreeParts chain to find the part that follows the one just finished.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
public static class StaticMissionData
{
    /// <summary>
    /// Put in front of the relative path in Get, so "Tutorial/MissionTutorialMain" loads
    /// "Missions/MissionPrefabs/Tutorial/MissionTutorialMain".
    /// </summary>
    private const string MissionPrefabsPath = "Missions/MissionPrefabs/";
    private const string MissionTreePath = "Missions/MissionTree";
    private const string MissionListPath = "Missions/MissionList";

    [System.Serializable]
    public class BindMissionInfo
    {
        public MissionInfo Core;
        public MissionInfo[] Binders;
        public int Count;
    }
    [System.Serializable]
    public class TableTreeMission
    {
        public BindMissionInfo[] Table;
        public int Count;
    }
    /// <summary>
    /// One link in a mission's part chain. GetNextPart reads only Binders[0] and stops at the first
    /// entry whose Count is 0.
    /// </summary>
    [System.Serializable]
    public class BindMissionParts
    {
        public int Core;
        public int[] Binders;
        public int Count;
    }

    /// <summary>
    /// Дерево заданий
    /// </summary>
    public static TableTreeMission MainTreeMissions;
    /// <summary>
    /// Список заданий
    /// </summary>
    public static List<MissionInfo> MainMissionsOpen;
    /// <summary>
    /// Конец заданий
    /// </summary>
    public static bool EndMissions = false;
    /// <summary>
    /// Задания которые выполняет игрок в данный момент
    /// </summary>
    public static MissionInfo[] CurrentMission;

    /// <summary>
    /// Загрузка дерева заданий
    /// </summary>
    static StaticMissionData()
    {
        // Resources.Load gives null when the asset is missing, and then reading text throws, so
        // the type fails to initialise.
        TextAsset asset = Resources.Load<TextAsset>(MissionTreePath);
        MainTreeMissions = JsonUtility.FromJson<TableTreeMission>(asset.text);
    }

    #region Methodes
    /// <summary>
    /// Получить миссию
    /// </summary>
    public static GameObject Get(string path)
    {
        // The result is null when nothing loads, and also when the loaded object is not a
        // GameObject, because of the `as` cast.
        return Resources.Load(MissionPrefabsPath + path) as GameObject;
    }

    private static bool LogBadParse()
    {
        EditorDebugError.ErrorMore(typeof(StaticMissionData), "Bad parse Missions/MissionTree", true);
        return true;
    }

    #region Generate
    /// <summary>
    /// Генерация новых заданий
    /// </summary>
    private static void AddMission(int newId, int[] partIds, string[] paths)
    {
        // paths holds the main mission path followed by one path per part, so it needs exactly one
        // more entry than partIds. Four paths with three ids passes.
        if (paths.Length == 0 || partIds.Length == 0 || paths.Length - 1 != partIds.Length)
        {
            Debug.LogError(typeof(StaticMissionData) + " error: paths.Length or partIds.Length is null or they not equal");
            return;
        }
        // Main mission
        MissionInfo mission = new MissionInfo();
        mission.ClearForNewVersion = true;
        mission.Data = new MissionData();
        mission.Data.CountParts = partIds.Length;
        mission.Data.ID = newId;
        mission.Data.InnerPath = paths[0];
        mission.Data.Parts = new MissionPartData[mission.Data.CountParts];
        // init parts
        for(int i = 0; i < mission.Data.CountParts; i++)
        {
            // Part i takes paths[i + 1], because paths[0] is the main mission's path.
            mission.Data.Parts[i] = new MissionPartData()
            {
                ID = partIds[i],
                InnerPath = paths[i + 1]
            };
        }

        // Links each part to the next one. With ids {0,1,2} this gives 0→1, 1→2, and then a final
        // entry for 2 with Count 0 that ends the chain.
        mission.TreeParts = new BindMissionParts[mission.Data.CountParts];
        for (int i = 0; i < mission.Data.CountParts-1; i++)
        {
            mission.TreeParts[i] = new BindMissionParts()
            {
                Core = partIds[i],
                Count = 1,
                Binders = new int[]{ partIds[i+1] }
            };
        }
        mission.TreeParts[mission.Data.CountParts-1] = new BindMissionParts()
        {
            Core = partIds[mission.Data.CountParts-1],
            Count = 0,
            Binders = new int[0]
        };

        // MainMissionsOpen must already exist here. LoadList creates it before calling this
        // method.
        MainMissionsOpen.Add(mission);
        // The array is copied into a list so the new mission can be added, then Count is set again
        // to match Table.Length.
        var resList = new List<BindMissionInfo>(MainTreeMissions.Table);
        resList.Add(new BindMissionInfo() { Core = mission, Binders = new MissionInfo[0], Count = 0 });
        MainTreeMissions.Table = resList.ToArray();
        MainTreeMissions.Count = MainTreeMissions.Table.Length;

        // FileMode.Truncate opens a file that already exists and empties it. It throws if the file
        // is not there.
        using (var stream = new FileStream(Application.dataPath + "/GameResources/newstuff/Resources/Missions/MissionTree.txt", FileMode.Truncate))
        {
            string json = JsonUtility.ToJson(MainTreeMissions);
            byte[] info = DataParser.ParseToByte(ref json);
            stream.Write(info, 0, info.Length);
        }
    }

    /// <summary>
    /// Разовая генерация заданий
    /// </summary>
    private static void LoadList()
    {
        // Both collections are reset, so the missions below are built up from an empty table
        // instead of the one loaded from the asset.
        MainMissionsOpen = new List<MissionInfo>();
        MainTreeMissions = new TableTreeMission();
        MainTreeMissions.Table = new BindMissionInfo[0];

        // генерация мисссий и деление на подзадания

        // Mission1
        string[] paths = new string[] {
            "Tutorial/MissionTutorialMain",
            "Tutorial/MissionTutorialPart1",
            "Tutorial/MissionTutorialPart2",
            "Tutorial/MissionTutorialPart3"
        };
        // Mission 0 has parts 0, 1 and 2, which map to MissionTutorialPart1, MissionTutorialPart2
        // and MissionTutorialPart3.
        AddMission(0, new int[] {0, 1, 2}, paths);

        // Mission2
        paths = new string[] {
            "Mission2/Mission2Main",
            "Mission2/Mission2Part1",
            "Mission2/Mission2Part2",
            "Mission2/Mission2Part3"
        };
        AddMission(1, new int[] {0, 1, 2}, paths);
    
    }
    #endregion
    #endregion
}
[System.Serializable]
public class MissionPartData
{
    /// <summary>
    /// Id
    /// </summary>
    public int ID;
    /// <summary>
    /// Путь
    /// </summary>
    public string InnerPath;
}
[System.Serializable]
public class MissionData
{
    /// <summary>
    /// Id
    /// </summary>
    public int ID;
    /// <summary>
    /// Количество частей
    /// </summary>
    public int CountParts;
    /// <summary>
    /// Игровое имя
    /// </summary>
    [System.NonSerialized]
    public string GameName;
    /// <summary>
    /// Путь
    /// </summary>
    public string InnerPath;
    /// <summary>
    /// Части главного задания
    /// </summary>
    public MissionPartData[] Parts;

    #region Methodes Get
    /// <summary>
    /// Searches from index CountParts - 1 down to 0, using CountParts rather than Parts.Length as
    /// the bound. If ids repeat, the last matching part wins. On a miss it returns false and sets
    /// path to null.
    /// </summary>
    public bool GetPathPart(int IdPath, out MissionPartData path)
    {
        for (int i = CountParts - 1; i >= 0; i--)
        {
            if (IdPath == Parts[i].ID)
            {
                path = Parts[i];
                return true;
            }
        }
        path = null;
        return false;
    }
    /// <summary>
    /// Works the same way but returns only the part's InnerPath, and string.Empty on a miss.
    /// </summary>
    public bool GetPathPart(int IdPath, out string path)
    {
        for (int i = CountParts - 1; i >= 0; i--)
        {
            if (IdPath == Parts[i].ID)
            {
                path = Parts[i].InnerPath;
                return true;
            }
        }
        path = string.Empty;
        return false;
    }
    #endregion
}

[System.Serializable]
public class MissionInfo
{
    /// <summary>
    /// Данные миссии
    /// </summary>
    public MissionData Data;
    /// <summary>
    /// Дерево деления заданий на части
    /// </summary>
    public StaticMissionData.BindMissionParts[] TreeParts;
    /// <summary>
    /// Состояние выполнения миссии
    /// </summary>
    [System.NonSerialized]
    public MissionState State;
    /// <summary>
    /// На каком этапе остановилось выполнение
    /// </summary>
    [System.NonSerialized]
    public string Save;
    /// <summary>
    /// Можно ли повторять миссию?
    /// </summary>
    public bool Repeat;
    /// <summary>
    /// Нужно ли перегенерировать миссию
    /// </summary>
    public bool ClearForNewVersion;

    #region Methodes
    public GameObject GetCloneMission()
    {
        return GameObject.Instantiate(StaticMissionData.Get(Data.InnerPath));
    }

    /// <summary>
    /// -1 means no part has been played yet, so the first Core is returned. Otherwise the loop
    /// walks the chain until it reaches the end entry. For 0→1→2, passing 1 returns 2, and passing
    /// 2 returns -1 because the loop breaks at the entry with Count 0.
    /// </summary>
    public int GetNextPart(int NamePast)
    {
        if (NamePast == -1) return TreeParts[0].Core;
        for (int i = 0; i < this.TreeParts.Length; i++)
        {
            if (TreeParts[i].Count > 0)
            {
                if (TreeParts[i].Core == NamePast) return TreeParts[i].Binders[0];
            }
            else
            {
                break;
            }
        }
        return -1;
    }
    #endregion
}
