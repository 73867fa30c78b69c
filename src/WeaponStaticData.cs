/*
 * Builds the weapon catalog: Init flattens the categories from WeaponDataInit into one item list
 * and loads three prefab sets, and lookups by weapon kind go through the base template.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponStaticData : TemplateStaticData<WeaponInfo, WeaponData>
{
    /// <summary>
    /// Enum lengths size the lists, and the count of TypePrefab values is passed to the base
    /// constructor.
    /// </summary>
    public static readonly int CountKinds = System.Enum.GetValues(typeof(WeaponsKinds)).Length;
    public static readonly int CountSubtypes = System.Enum.GetValues(typeof(WeaponsSubTypes)).Length;
    public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof(TypePrefab)).Length;

    public WeaponStaticData() : base(CountTypePrefabs) { }
              
    public Material GetSkinMaterial(int skinID)
    {
        return Resources.Load("Weapons/Skins/Skin" + skinID) as Material;           
    }

    protected override void Init(out List<WeaponInfo> itemsList, out List<WeaponData> categoryList)
    {
        itemsList = new List<WeaponInfo>(CountKinds);
        categoryList = new List<WeaponData>(CountSubtypes);
        var temp = WeaponDataInit.Get();
        foreach (var item in temp)
        {
            categoryList.Add(item);
            itemsList.AddRange(item.Items);
        }

        InitPrefabs((int)TypePrefab.Game, itemsList, "Weapons/Game/", false, true);
        InitPrefabs((int)TypePrefab.Model, itemsList, "Weapons/Models/", true, true);
        // Info prefabs load from the same folder as the model prefabs.
        InitPrefabs((int)TypePrefab.Info, itemsList, "Weapons/Models/", true, true);
    }

    public Stats[] ViewStats(WeaponsKinds elem)
    {
        var info = GetInfo((int)elem);
        // Finds the weapon's category through info.Type and lets that category compute the stats.
        return GetData(info.Type).ViewStats(info);
    }

    public override WeaponInfo GetInfo(int ID)
    {
        // Each call returns CloneMyIsDamned of the stored entry instead of the entry itself.
        return base.GetInfo(ID).CloneMyIsDamned();
    }

    public bool SubtypeByType(WeaponsKinds kind, out WeaponsSubTypes subType)
    {
        int sT;
        var res = base.SubtypeByType((int)kind, out sT);
        subType = (WeaponsSubTypes)sT;
        return res;
    }
}
