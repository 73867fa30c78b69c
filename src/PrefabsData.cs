/*
 * Loads prefabs from Resources by a short key. Get turns the key into a Resources path through
 * GetPath and casts the loaded asset to GameObject. The public constants let callers name the cash
 * and fly-view prefabs without string literals, and they also serve as case labels in GetPath. An
 * unknown key produces an empty path and an error report.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/*	Задачи класса:
- загрузка префабов и их доступ*/

public class PrefabsData
{
    /// <summary>
    /// Keys accepted by Get; each one matches a case in GetPath.
    /// </summary>
    public const string MoneyCash = "MoneyCash";
    public const string WeaponCash = "WeaponCash";
    public const string GemsCash = "GemsCash";
    public const string TakenFlyView = "TakenFlyView";

    //Выдает объекты по имени
    public static GameObject Get(string indexer)
    {
        // Returns null when the asset is missing or is not a GameObject, because the "as" cast
        // yields null instead of throwing.
        return
            Resources.Load(GetPath(indexer)) as GameObject;
    }

    /// <summary>
    /// Maps a key to a path under a Resources folder. Most keys match their asset names, but
    /// CheckPoint, Man and TargetMarker point to assets with different names.
    /// </summary>
    private static string GetPath(string name)
    {
        string returnValue;
        switch (name)
        {
            case "AIUnit":
                returnValue = "Prefab/AIUnit";
                break;
            case "SliderHP":
                returnValue = "Prefab/SliderHP";
                break;
            case "MiniGame":
                returnValue = "Prefab/MiniGame";
                break;
            case "CheckPoint":
                returnValue = "Prefab/MiniMisCheckPoint";
                break;
            case "Man":
                returnValue = "Prefab/TaxiMan";
                break;
            case "LookTut":
                returnValue = "Prefab/LookTut";
                break;
            case "WalkTut":
                returnValue = "Prefab/WalkTut";
                break;
            case "WalkTut2":
                returnValue = "Prefab/WalkTut2";
                break;
            case "TargTut":
                returnValue = "Prefab/TargTut";
                break;
            case "ShootTut":
                returnValue = "Prefab/ShootTut";
                break;
            case "ShootTut3":
                returnValue = "Prefab/ShootTut3";
                break;
            case "MoveTut":
                returnValue = "Prefab/MoveTut";
                break;
            case "JumpTut":
                returnValue = "Prefab/JumpTut";
                break;
            case "TargetMarker":
                returnValue = "Prefab/Targeter";
                break;
            case "CheckPointArrow":
                returnValue = "Prefab/CheckPointArrow";
                break;
            case "IconMiniMap":
                // Map icons are stored under Map/ rather than Prefab/.
                returnValue = "Map/IconMiniMap";
                break;
            case "IconMap":
                returnValue = "Map/IconMap";
                break;
            case TakenFlyView:
                returnValue = "Prefab/TakenFlyView";
                break;
            case PrefabsData.WeaponCash:
                returnValue = "Prefab/WeaponCash";
                break;
            case PrefabsData.MoneyCash:
                returnValue = "Prefab/MoneyCash";
                break;
            case PrefabsData.GemsCash:
                returnValue = "Prefab/GemsCash";
                break;
            case "Icon":
                returnValue = "Map/Icon";
                break;
            case "QuestGiverNPC_0":
                returnValue = "NPC/Prefabs/QuestGiverNPC_0";
                break;
            case "Mission_TutorMainLevel":
                returnValue = "GameRailsBeginPlay/Prefabs/Mission_TutorMainLevel";
                break;
            // For an unknown key the error is reported and an empty string is returned, so Get
            // passes an empty path on to Resources.Load.
            default:
                returnValue = string.Empty;
                EditorDebugError.ErrorMore(typeof(PrefabsData), "GetPath's name not exist. If Cars, check \"public const int CountCars\"", true);
                break;
        }
        return returnValue;
    }
}
