/*
 * Builds the clothing catalogue. Init creates two ClothData categories, head masks and body
 * costumes, each holding ClothInfo items. Each category is added to the category list, its items
 * are appended to the flat item list, and InitPrefabs is then called for that slot's Game and
 * Models folders. ClothInfo records the slot an item occupies, plus optional extra slots and a cap
 * flag. The two public helpers take ClothKinds values and pass their int value to the inherited
 * int-based lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClothStaticData : TemplateStaticData<ClothInfo, ClothData>
{
    /// <summary>
    /// Member counts of the enums, computed once when the type loads. CountKinds and CountSubtypes
    /// are used only as initial list capacities in Init, so the lists can still grow past them.
    /// </summary>
    public static readonly int CountKinds = Enum.GetValues(typeof(ClothKinds)).Length;
    public static readonly int CountSubtypes = Enum.GetValues(typeof(ClothesSubTypes)).Length;
    public static readonly int CountSlotType = Enum.GetValues(typeof(ClothesSlotType)).Length;
    public static readonly int CountTypePrefabs = Enum.GetValues(typeof(TypePrefab)).Length;
    /// <summary>
    /// Passes the number of TypePrefab members to the base constructor.
    /// </summary>
    public ClothStaticData() : base(CountTypePrefabs)
    {
    }

    protected override void Init(out List<ClothInfo> itemsList, out List<ClothData> categoryList)
    {
        itemsList = new List<ClothInfo>(CountKinds);
        categoryList = new List<ClothData>(CountSubtypes);
        ClothData data;
        var slotType = ClothesSlotType.HEAD;
        // The zero item is built without an id, so its ID stays at the constructor's int.MinValue
        // default.
        var zeroItem = new ClothInfo(slotType);
        data = new ClothData(1, zeroItem, new[]
        {
            new ClothInfo(slotType, 0)
                {Name = "Jason D", DisplayName = "Mason J"},
            new ClothInfo(slotType, 1)
                {Name = "Wild Tiger", DisplayName = "Tiger Cat"},
            new ClothInfo(slotType, 3)
                {Name = "Panda", DisplayName = "Pandora"},
            new ClothInfo(slotType, 2)
                {Name = "Grin", DisplayName = "Gremline"}
        })
        {
            // RUL selects the Cyrillic caption; otherwise the English one is used.
            Name = StaticData.RUL ? "Маски" : "Masks"
        };
        categoryList.Add(data);
        // Masks are the first category added, so at this point itemsList holds only head items,
        // and the InitPrefabs calls below see exactly that slot's items.
        itemsList.AddRange(data.Items);
        //Инициализируем префабы под голову
        InitPrefabs(0, itemsList, "Clothes/Game/Head/", false, true);
        InitPrefabs(1, itemsList, "Clothes/Models/Head/", false, true);

        slotType = ClothesSlotType.BODY;
        zeroItem = new ClothInfo(slotType);
        // Gloomy Knight is the only item here flagged isCap. No item passes additional slots, so
        // IsComplex is false for all of them.
        data = new ClothData(0, zeroItem, new[]
        {
            new ClothInfo(slotType, 4) {Name ="Country Boy", DisplayName = "Village man"},
            new ClothInfo(slotType, 5) {Name = "Danger Boy", DisplayName = "Fashion boy"},
            new ClothInfo(slotType, 9, null, true) {Name = "Gloomy Knight", DisplayName = "Dark knight"},
            new ClothInfo(slotType, 10) {Name="Living Pool", DisplayName="Green pool"},
            new ClothInfo(slotType, 11) {Name = "Mister BadShot", DisplayName="Mister Bad hands"},
            new ClothInfo(slotType, 12) {Name ="Sticky Man", DisplayName="Man with sticky rope"},
            new ClothInfo(slotType, 7) {Name = "Sport Is My Life", DisplayName="Sport man"},
            new ClothInfo(slotType, 8) {Name = "Biker Style", DisplayName="Bully style"},
            new ClothInfo(slotType, 6) {Name = "Mister Classic", DisplayName ="Security"},
            new ClothInfo(slotType, 13) {Name = "Worker", DisplayName = "Worker"},
        })
        {
            Name = StaticData.RUL ? "Костюмы" : "Costumes"
        };
        categoryList.Add(data);
        itemsList.AddRange(data.Items);
        // A separate copy of the costume items is passed because itemsList now also holds the
        // masks; the Body folders are paired only with costumes.
        List<ClothInfo> items = new List<ClothInfo>(data.Items);
        //Инициализируем префабы под тело
        InitPrefabs(1, items, "Clothes/Models/Body/", false, true);
        InitPrefabs(0, items, "Clothes/Game/Body/", false, true);
    }

    public Stats[] ViewStats(ClothKinds elem)
    {
        // This is a two-step lookup: the kind's int value selects the ClothInfo, and that item's
        // Type selects the ClothData whose ViewStats produces the result.
        ClothInfo info = GetInfo((int)elem);
        return GetData(info.Type).ViewStats(info);
    }

    public bool SubtypeByType(ClothKinds kind, out ClothesSubTypes subType)
    {
        // subType is cast even when the base call returns false, so callers must check the return
        // value before using it.
        bool b = base.SubtypeByType((int)kind, out int _type);
        subType = (ClothesSubTypes)_type;
        return b;
    }
}

public class ClothInfo : IdentifierClass
{
    public ClothesSlotType SlotType = ClothesSlotType.BODY;
    public ClothesSlotType[] AdditionalSlots;
    public bool IsCap;

    /// <summary>
    /// id defaults to int.MinValue when it is omitted. Type is always set to int.MinValue here,
    /// whatever the arguments.
    /// </summary>
    public ClothInfo(ClothesSlotType slotType, int id = int.MinValue, ClothesSlotType[] additionalSlots = null, bool isCap = false)
    {
        ID = id;
        Type = Int32.MinValue;
        SlotType = slotType;
        IsCap = isCap;
        // A null argument becomes an empty array, so AdditionalSlots is never null and IsComplex
        // can read its Length directly.
        AdditionalSlots = additionalSlots == null ? new ClothesSlotType[0] : additionalSlots;
    }

    public bool IsComplex() => AdditionalSlots.Length > 0;
}
