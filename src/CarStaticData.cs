/*
 * Builds the car catalogue: one CAR category holding a stats entry per car kind, plus the model,
 * game and wrecked prefabs for each kind. Init fills the item and category lists that the
 * TemplateStaticData base keeps and looks up by ID. ViewStats and the spawn methods then read from
 * that base through GetInfo, GetData and GetPrefab. Spawning instantiates the game prefab, checks
 * it carries a CarInfo, and hands it back with its AI and navigation turned off.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarStaticData : TemplateStaticData<CarStatsInfo, CarStatsData>
{
	/// <summary>
	/// CountTypePrefabs is the number of PrefabTypeVehicle values, so the base is told how many
	/// prefab types each kind can have.
	/// </summary>
	public CarStaticData () : base (CountTypePrefabs)
	{
	}

    /// <summary>
    /// Builds one category object that owns all car entries, then copies those entries into the
    /// flat item list so both lists hold the same CarStatsInfo objects.
    /// </summary>
    protected override void Init(out List<CarStatsInfo> itemsList, out List<CarStatsData> categoryList)
    {
        itemsList = new List<CarStatsInfo>(CountKinds);
        categoryList = new List<CarStatsData>(CountCategory);

        // Passed to the category as its default stats; its id is int.MinValue rather than any
        // CarsKinds value.
        CarStatsInfo defauiltData = new CarStatsInfo(health: 100, speed: 160, control: 100, id: int.MinValue);

        // Positional arguments follow the named first entry: health, speed, control, id. For
        // example, Tank gets health 1000, speed 50 and control 50, against 100 for the strongest
        // of the other cars.
        CarStatsData item0 = new CarStatsData((int)CategoryVehicle.CAR, defauiltData,
                                    new CarStatsInfo(health: 70, speed: 80, control: 80,
                                                id: (int)CarsKinds.AlfaTown) { Name = "Alfa Town", DisplayName = "City Trev" },
                                    new CarStatsInfo(70, 80, 60, (int)CarsKinds.GreenSun) { Name = "Green Sun", DisplayName = "Sunshine" },
                                    new CarStatsInfo(70, 70, 80, (int)CarsKinds.FamilyPart) { Name = "Family Part", DisplayName = "Mini Drive" },
                                    new CarStatsInfo(90, 120, 70, (int)CarsKinds.BigJim) { Name = "Big Jim", DisplayName = "Maverick" },
                                    new CarStatsInfo(70, 120, 80, (int)CarsKinds.Solo) { Name = "Solo", DisplayName = "Road Tape" },
                                    new CarStatsInfo(100, 100, 60, (int)CarsKinds.MotorX) { Name = "Motor X", DisplayName = "Wheeler" },
                                    new CarStatsInfo(90, 90, 70, (int)CarsKinds.StormRider) { Name = "Storm Rider", DisplayName = "Overcomer" },
                                    new CarStatsInfo(70, 90, 70, (int)CarsKinds.Blues) { Name = "Blues", DisplayName = "Classic Rider" },
                                    new CarStatsInfo(70, 120, 100, (int)CarsKinds.GrandTur) { Name = "GrandTur", DisplayName = "Flash" },
                                    new CarStatsInfo(70, 120, 70, (int)CarsKinds.MelonS) { Name = "Melon S", DisplayName = "Town Sky" },
                                    new CarStatsInfo(70, 120, 80, (int)CarsKinds.AlfaTownSport) { Name = "Alfa Town Sport", DisplayName = "City Trev GT" },
                                    new CarStatsInfo(70, 160, 70, (int)CarsKinds.Dominator) { Name = "Dominator", DisplayName = "Conqueror GT" },
                                    new CarStatsInfo(70, 140, 80, (int)CarsKinds.Discharge) { Name = "Discharge", DisplayName = "Arrow" },
                                    new CarStatsInfo(70, 160, 100, (int)CarsKinds.GrandTurSport) { Name = "GrandTur Sport", DisplayName = "Flash GT" },
                                    new CarStatsInfo(90, 120, 80, (int)CarsKinds.AmbulanceCar) { Name = "AmbulanceCar", DisplayName = "First aid" },
                                    new CarStatsInfo(80, 100, 80, (int)CarsKinds.Police1) { Name = "Police X", DisplayName = "Middle Cop" },
                                    new CarStatsInfo(100, 70, 80, (int)CarsKinds.BankCar) { Name = "Bank Car", DisplayName = "Collectors Car" },
                                    new CarStatsInfo(90, 60, 80, (int)CarsKinds.LittleCargo) { Name = "Little Cargo", DisplayName = "Small Serf" },
                                    new CarStatsInfo(1000, 50, 50, (int)CarsKinds.Tank) { Name = "Tank", DisplayName = "Panzer" })
        {
            // StaticData.RUL picks the Russian labels. StatsName order matches the stat order:
            // durability for health, then speed, then control.
            Name = StaticData.RUL ? "Тачки" : "Cars",
            StatsName = new string[] { StaticData.RUL ? "Прочность" : "Durability",
                                       StaticData.RUL ? "Скорость" : "Speed",
                                       StaticData.RUL ? "Управляемость" : "Control"}
        }; ;

        categoryList.Add(item0);
        // Copying after the category is built keeps the flat list in the same order as the
        // category's Items.
        itemsList.AddRange(item0.Items);

        // Each call loads one prefab type for every item, from its own Resources folder and
        // file-name prefix.
        InitPrefabs((int)PrefabTypeVehicle.Model, itemsList, "Vehicles/Cars/Models/M_", false, true);

        InitPrefabs((int)PrefabTypeVehicle.Game, itemsList, "Vehicles/Cars/Game/", false, true);

        InitPrefabs((int)PrefabTypeVehicle.Wrecked, itemsList, "Vehicles/Cars/Wrecked/W_", false, true);
    }

    /// <summary>
    /// Finds the entry by ID, then asks the category named by its Type to turn that entry into
    /// display stats.
    /// </summary>
    public Stats[] ViewStats(int ID)
    {
        CarStatsInfo info = GetInfo(ID);
        return GetData(info.Type).ViewStats(info);
    }

	/// <summary>
	/// Enum value counts, used as list capacities and as the prefab-type count.
	/// </summary>
	public static readonly int CountKinds = System.Enum.GetValues(typeof(CarsKinds)).Length;
	public static readonly int CountCategory = System.Enum.GetValues(typeof(CategoryVehicle)).Length;
    public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof(PrefabTypeVehicle)).Length;

	/// <summary>
	/// Returns null when the game prefab or its CarInfo is missing. A spawn without CarInfo is
	/// destroyed first, so no half-built object is left in the scene.
	/// </summary>
	public CarInfo CreateGameVehicleByIDAtPosition(int ID, Vector3 pos, Quaternion qua){
		GameObject prefab = GetPrefab (ID, StaticDataObjects.GAME);

		if (prefab == null) {
			// The ID is cast to CarsKinds only to name the missing kind in the analytics event.
			UserAnalytics.SendEvent("ERROR:{ CarStaticData.CreateGameVehicleByIDAtPosition error: " + ((CarsKinds)ID).ToString() + " not exist }");
			return null;
		}

		GameObject _output = GameObject.Instantiate (prefab, pos, qua);
		if (_output == null)
			return null;

		CarInfo _class = _output.GetComponent<CarInfo> ();
		if (_class == null) {
			UserAnalytics.SendEvent("ERROR:{ CarStaticData.CreateGameVehicleByIDAtPosition error: on " + ((CarsKinds)ID).ToString() + " missing " + typeof(CarInfo) + " }");
			GameObject.Destroy (_output);
			return null;
		}

		// The car comes back with its AI and Navigation components disabled.
		_class.AI.enabled = _class.Navigation.enabled = false;
		return _class;
	}

    /// <summary>
    /// Same as the plain spawn. The colour is applied only when the spawn succeeded, and null is
    /// passed through otherwise.
    /// </summary>
    public CarInfo CreateGameVehicleByIDAtPositionWithColor(int ID, Vector3 pos, Quaternion qua, Color color){
		CarInfo spawn = CreateGameVehicleByIDAtPosition (ID, pos, qua);
		if (spawn != null)
			spawn.Details.SetColor (color);

		return spawn;
	}
}
