/*
 * Builds the motorcycle catalogue in the same way as the car one: a single MOTORCYCLE category of
 * bike stats entries, whose prefabs are loaded from the Bikes resource folders. Init fills the
 * base lists. ViewStats and the spawn methods read them back by ID through GetInfo, GetData and
 * GetPrefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotoStaticData : TemplateStaticData<MotoStatsInfo, MotoStatsData>
{
	/// <summary>
	/// CountTypePrefabs counts the PrefabTypeVehicle values, the same prefab types the car
	/// catalogue uses.
	/// </summary>
	public MotoStaticData () : base (CountTypePrefabs)
	{
	}

    protected override void Init(out List<MotoStatsInfo> itemsList, out List<MotoStatsData> categoryList)
    {
        itemsList = new List<MotoStatsInfo>(CountKinds);
        categoryList = new List<MotoStatsData>(CountCategory);

        // Category default stats, with an id of int.MinValue rather than a MotoKinds value.
        MotoStatsInfo defauiltData = new MotoStatsInfo(health: 100, speed: 160, control: 100, id: int.MinValue);

        // Positional arguments are health, speed, control and id. FlashXBoosted, for example, has
        // health 100, speed 160 and control 90.
        MotoStatsData item0 = new MotoStatsData((int)CategoryVehicle.MOTORCYCLE, defauiltData,
                                    new MotoStatsInfo(health: 80, speed: 130, control: 70,
                                                id: (int)MotoKinds.FlashA) { Name = "Flash A", DisplayName = "Blaze" },
                                    new MotoStatsInfo(100, 160, 90, (int)MotoKinds.FlashXBoosted) { Name = "Flash X Boosted", DisplayName = "Blaze Super Sport" },
                                    new MotoStatsInfo(70, 110, 80, (int)MotoKinds.AngryAndy) { Name = "Angry Andy", DisplayName = "Road Scrapper" },
                                    new MotoStatsInfo(100, 130, 100, (int)MotoKinds.VeryAngryAndy) { Name = "Very Angry Andy", DisplayName = "Road Scrapper 5000" },
                                    new MotoStatsInfo(100, 140, 100, (int)MotoKinds.DustInvader) { Name = "Dust Invader", DisplayName = "Duster" },
                                    new MotoStatsInfo(70, 110, 80, (int)MotoKinds.Jumper) { Name = "Jumper", DisplayName = "Last Willy" })
        {
            Name = StaticData.RUL ? "Байки" : "Bikes",
            StatsName = new string[] { StaticData.RUL ? "Прочность" : "Durability",
                                       StaticData.RUL ? "Скорость" : "Speed",
                                       StaticData.RUL ? "Управляемость" : "Control"}
        };
        categoryList.Add(item0);
        // The flat item list ends up holding the same entries, in the same order, as the category.
        itemsList.AddRange(item0.Items);

        // Model, game and wrecked prefabs are loaded for every bike, each type from its own folder
        // and prefix.
        InitPrefabs((int)PrefabTypeVehicle.Model, itemsList, "Vehicles/Bikes/Models/M_", false, true);

        InitPrefabs((int)PrefabTypeVehicle.Game, itemsList, "Vehicles/Bikes/Game/", false, true);

        InitPrefabs((int)PrefabTypeVehicle.Wrecked, itemsList, "Vehicles/Bikes/Wrecked/W_", false, true);
	}

    /// <summary>
    /// Looks up the bike's entry, then lets its category build the displayed stats.
    /// </summary>
    public Stats[] ViewStats(int ID)
    {
        MotoStatsInfo info = GetInfo(ID);
        return GetData(info.Type).ViewStats(info);
    }

	public static readonly int CountKinds = System.Enum.GetValues(typeof(MotoKinds)).Length;
	public static readonly int CountCategory = System.Enum.GetValues(typeof(CategoryVehicle)).Length;
    public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof(PrefabTypeVehicle)).Length;

	/// <summary>
	/// Instantiates the game prefab for the ID, then turns off the MotoInfo's AI and Navigation
	/// components before returning it.
	/// </summary>
	public MotoInfo CreateGameVehicleByIDAtPosition(int ID, Vector3 pos, Quaternion qua){
		GameObject _output = GameObject.Instantiate (GetPrefab (ID, StaticDataObjects.GAME), pos, qua);

		if (_output == null)
			return null;

		MotoInfo _class = _output.GetComponent<MotoInfo> ();
		_class.AI.enabled = _class.Navigation.enabled = false;

		return _class;
	}

	/// <summary>
	/// Spawns through CreateGameVehicleByIDAtPosition, then applies the given colour to the bike's
	/// Details.
	/// </summary>
	public MotoInfo CreateGameVehicleByIDAtPositionWithColor(int ID, Vector3 pos, Quaternion qua, Color color){
		MotoInfo spawn = CreateGameVehicleByIDAtPosition (ID, pos, qua);
		spawn.Details.SetColor (color);

		return spawn;
	}
}
