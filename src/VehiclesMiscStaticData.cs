/*
 * Holds per-category traffic data that is parsed from text resources, and routes vehicle spawning
 * to the car or motorcycle catalogue by category index. Prefabs must run first. It reads each
 * category's traffic list and colour table into m_kind2Preferences, keyed by category index. The
 * random spawn, colour and default-population methods then pick IDs from that dictionary and pass
 * them to StaticDataObjects.Cars or StaticDataObjects.Moto. GetPrefab and Get load or instantiate
 * prefabs and effects by category or by a fixed name.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehiclesMiscStaticData
{
	public static readonly int CategoryVehicleCount = System.Enum.GetValues (typeof(CategoryVehicle)).Length;
	/// <summary>
	/// Category index to traffic entries, filled only by Prefabs.
	/// </summary>
	static readonly Dictionary<int, MiscInformationVehicle[]> m_kind2Preferences;

	public const string PrefabVehiclesRoot = "Vehicles";
	public const string PrefabCarName = "Car";

	public const string PrefabCarRoot = "Cars";
	public const string PrefabMotoRoot = "Bikes";

    const string m_keyColor     = @"Colors/colors";
    public const string InfoCarsPath = @"Cars/car_info";
    public const string TrafficInfo = @"TrafficInfo";

    /// <summary>
    /// Resource folder name per category index, set in Prefabs: index 0 is Cars and index 1 is
    /// Bikes.
    /// </summary>
    static readonly string[] MAP_ROOT_PREFAB;

	public static readonly int CountCars;
	public static readonly int CountCategoryVehicle = System.Enum.GetValues (typeof(CategoryVehicle)).Length;

	static VehiclesMiscStaticData ()
	{
		// Both collections are sized by the number of CategoryVehicle values.
		MAP_ROOT_PREFAB = new string[CountCategoryVehicle];
		m_kind2Preferences = new Dictionary<int, MiscInformationVehicle[]> (CountCategoryVehicle);
	}

    /// <summary>
    /// The category must already be loaded by Prefabs, or the indexer throws. One entry is picked
    /// uniformly, since the int Random.Range excludes its upper bound.
    /// </summary>
    public static VehicleInfo CreateByKindInCategory(int category, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion))
    {
        MiscInformationVehicle[] arrr = m_kind2Preferences[category];
        MiscInformationVehicle prf_misc = arrr[Random.Range(0, arrr.Length)];
        return CreateGameVehicleByIDAtPosition(category, prf_misc.ID, pos, rot);
	}

    public static VehicleInfo CreateRandom(Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion))
    {
        // A category is drawn uniformly from 0 to CategoryVehicleCount - 1, and then an entry from
        // it in the same way as CreateByKindInCategory.
        int categ = Random.Range(0, CategoryVehicleCount);
        MiscInformationVehicle[] arrr = m_kind2Preferences[categ];
        MiscInformationVehicle prf_misc = arrr[Random.Range(0, arrr.Length)];
        return CreateGameVehicleByIDAtPosition(categ, prf_misc.ID, pos, rot);
    }

	/// <summary>
	/// Sends the call to the catalogue that matches the category. Any other category value gives
	/// null.
	/// </summary>
	public static VehicleInfo CreateGameVehicleByIDAtPosition(int categ, int id, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion)){
		switch ((CategoryVehicle)categ) {
		case CategoryVehicle.CAR:
			return StaticDataObjects.Cars.CreateGameVehicleByIDAtPosition (id, pos, rot);
		case CategoryVehicle.MOTORCYCLE:
			return StaticDataObjects.Moto.CreateGameVehicleByIDAtPosition (id, pos, rot);
		}

		return null;
	}

	public static VehicleInfo CreateGameVehicleByIDAtPositionWithColor(int category, int ID, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion), Color color = default(Color)){
		switch ((CategoryVehicle)category) {
		case CategoryVehicle.CAR:
			return StaticDataObjects.Cars.CreateGameVehicleByIDAtPositionWithColor (ID, pos, rot, color);
		case CategoryVehicle.MOTORCYCLE:
			return StaticDataObjects.Moto.CreateGameVehicleByIDAtPositionWithColor (ID, pos, rot, color);
		}

		return null;
	}

	/// <summary>
	/// The first pass only sums the entry counts, to size the list.
	/// </summary>
	public static GameObject[] GetDefaultPopulation(){
		int allCount = 0;
		foreach (var item in m_kind2Preferences.Values) {
			allCount += item.Length;
		}

		List<GameObject> all = new List<GameObject> (allCount);
		// Each dictionary entry is handed to GetDefaultPopulationPrefabOfID as category 0, 1 and
		// so on, in the order the Values are enumerated.
		int categories = 0;
		foreach (var items in m_kind2Preferences.Values) {
			for (int i = 0; i < items.Length; i++) {
				// Only entries flagged in the traffic file are included. These are prefab assets,
				// not instances.
				if (items [i].UsedInDefaultTraffic)
					all.Add (GetDefaultPopulationPrefabOfID (categories, items [i].ID));
			}
			categories++;
		}
		return all.ToArray ();
	}

	/// <summary>
	/// Linear search by ID. Gives null when the category isn't loaded or has no entry with that ID.
	/// </summary>
	public static MiscInformationVehicle GetIdentifier(int category, int id){
		MiscInformationVehicle[] items = GetIdentifiersCategory(category);
		if (items == null)
			return null;

		for (int i = 0; i < items.Length; i++) {
			if (items [i].ID == id)
				return items [i];
		}

		return null;
	}

	public static MiscInformationVehicle[] GetIdentifiersCategory(int categ){
		MiscInformationVehicle[] items;
		// Unlike the indexer, TryGetValue leaves items null for a category that isn't loaded, so
		// callers get null instead of an exception.
		m_kind2Preferences.TryGetValue (categ, out items);
		return items;
	}

	public static int GetIdentifierCount(int categ){
		MiscInformationVehicle[] items;
		m_kind2Preferences.TryGetValue (categ, out items);

		return items == null ? 0 : items.Length;
	}

	public static void Prefabs()
	{
		// Runs once: after the first call sets m_initParsing, later calls return at once.
		if (m_initParsing)
			return;

		m_initParsing = true;

		// These fixed indices require at least two CategoryVehicle values.
		MAP_ROOT_PREFAB[0] = PrefabCarRoot;
		MAP_ROOT_PREFAB[1] = PrefabMotoRoot;

		for (int categ = 0; categ < MAP_ROOT_PREFAB.Length; categ++) {
			string url = PrefabVehiclesRoot + "/" + MAP_ROOT_PREFAB [categ] + "/";
			var txt = Resources.Load<TextAsset> (url + TrafficInfo);

			// A category with no traffic file is skipped, so it gets no dictionary entry.
			if (txt == null)
				continue;

			string str = txt.text;
			string[] sub = str.Split (';');

			if (sub == null || sub.Length == 0) {
				Debug.LogError (typeof(VehiclesMiscStaticData) + " error: Bad Parse " + url + TrafficInfo + ".txt(;)");
				continue;
			}

			List<MiscInformationVehicle> items = new List<MiscInformationVehicle> (sub.Length);
			for (int i = 0; i < sub.Length; i++) {
				// Each ';' record is "ID,flag". For example, "12,1" gives ID 12 and marks it as
				// used in default traffic.
				string[] sub2 = sub [i].Split (',');

				if (sub2.Length == 0)
					continue;

				var p = new MiscInformationVehicle ();
				p.ID = System.Convert.ToInt32 (sub2 [0]);
				p.UsedInDefaultTraffic = System.Convert.ToInt32 (sub2 [1]) == 1;

				items.Add (p);
			}

			// The colour table has entries of the form "ids=colours". The ids are comma-separated,
			// and each colour is three space-separated bytes for R, G and B, with alpha fixed at
			// 255.
			str = Resources.Load<TextAsset> (url + m_keyColor).text;

			sub = str.Split (';');

			Dictionary<int, Color32[]> reBindColors = new Dictionary<int, Color32[]> ();

			for (int i = 0; i < sub.Length; i++) {
				string[] sub2 = sub [i].Split ('=');
				string[] sub2ID = sub2 [0].Split (',');
				string[] sub2Color = sub2 [1].Split (',');
				// For "3,4=255 0 0,0 0 255", this array holds red and then blue, and both IDs 3
				// and 4 share that same array.
				Color32[] col = new Color32[sub2Color.Length];
				for (int j = 0; j < sub2Color.Length; j++) {
					string[] col32 = sub2Color [j].Split (' ');

					col [j] = new Color32 (
						          System.Convert.ToByte (col32 [0]), 
						          System.Convert.ToByte (col32 [1]),
						          System.Convert.ToByte (col32 [2]), byte.MaxValue);
				}

				for (int j = 0; j < sub2ID.Length; j++) {
					// Dictionary.Add throws if an ID appears in more than one colour entry.
					reBindColors.Add (System.Convert.ToInt32 (sub2ID [j]), col);
				}
			}

			for (int i = items.Count - 1; i >= 0; i--) {
				Color32[] cols;
				MiscInformationVehicle p = items [i];
				// Entries whose ID is absent from the colour table keep a CountColors of 0.
				if (reBindColors.TryGetValue (p.ID, out cols)) {
					p.Colors = cols;
					p.CountColors = cols == null ? 0 : cols.Length;
				}
			}

			m_kind2Preferences.Add (categ, items.ToArray ());
		}

	}

	public static bool IsHasColors(int categ, int ID){		
		return GetColorsCountCategory (categ, ID) > 0;
	}

	public static bool GetColorRandom(int categ, int ID, out Color color){
		// The indexer throws if the category wasn't loaded. An ID with no colours breaks out of
		// the loop to the white/false result.
		MiscInformationVehicle[] arr = m_kind2Preferences [categ];
		for (int i = 0; i < arr.Length; i++) {
			if (arr [i].ID == ID) {
				var count = arr[i].CountColors;
				if (count == 0)
					break;

				color = arr[i].Colors [UnityEngine.Random.Range(0, count)];
				return true;
			}
		}

		color = Color.white;
		return false;
	}

	/// <summary>
	/// indexColor must lie between 0 and CountColors - 1. There is no range check before indexing.
	/// </summary>
	public static bool GetColor(int categ, int ID, int indexColor, out Color color){
		MiscInformationVehicle[] arr = m_kind2Preferences [categ];
		for (int i = 0; i < arr.Length; i++) {
			if (arr [i].ID == ID) {
				var count = arr[i].CountColors;
				if (count == 0)
					break;

				color = arr [i].Colors [indexColor];
				return true;
			}
		}

		color = Color.white;
		return false;
	}


	/// <summary>
	/// Returns 0 both for an ID with no colours and for an ID not in the category.
	/// </summary>
	public static int GetColorsCountCategory(int categ, int ID){
		MiscInformationVehicle[] arr = m_kind2Preferences [categ];
		for (int i = 0; i < arr.Length; i++) {
			if (arr [i].ID == ID) {
				return arr[i].CountColors;
			}
		}

		return 0;
	}

	public class MiscInformationVehicle : IdentifierClass
	{
		public Color32[] Colors;
		/// <summary>
		/// Kept next to Colors by Prefabs, and 0 when no colours were bound.
		/// </summary>
		public int CountColors;
		public bool UsedInDefaultTraffic;

		public GameObject GetSpawnPrefab(){
			return StaticDataObjects.Cars.GetPrefab (ID - 1, StaticDataObjects.GAME);
		}
	}

	static bool m_initParsing = false;
	/// <summary>
	/// Returns a new instance of the requested prefab type, which the caller owns. Gives null for
	/// an unknown category or a missing prefab.
	/// </summary>
	public static GameObject GetPrefab(int categ, int ID, PrefabTypeVehicle model){
		
		GameObject _output = null;
		switch ((CategoryVehicle)categ) {
		case CategoryVehicle.CAR:
			GameObject package = StaticDataObjects.Cars.GetPrefab (ID, (int)model);
			if (package != null)
				_output = GameObject.Instantiate (package);
			break;
		case CategoryVehicle.MOTORCYCLE:
			GameObject package1 = StaticDataObjects.Moto.GetPrefab (ID, (int)model);
			if (package1 != null)
				_output = GameObject.Instantiate(package1);
			break;
		}

		return _output;
	}

	/// <summary>
	/// Returns the game prefab asset itself, without instantiating it, or null for an unknown
	/// category.
	/// </summary>
	public static GameObject GetDefaultPopulationPrefabOfID(int categ, int ID){
		
		GameObject _output;
		switch ((CategoryVehicle)categ) {
		case CategoryVehicle.CAR:
			_output = StaticDataObjects.Cars.GetPrefab (ID, StaticDataObjects.GAME);
			break;
		case CategoryVehicle.MOTORCYCLE:
			_output = StaticDataObjects.Moto.GetPrefab (ID, StaticDataObjects.GAME);
			break;
		default:
			_output = null;
			break;
		}

		return _output;
    }

    /// <summary>
    /// Maps a fixed effect key to its Resources path and loads it. The as cast yields null when the
    /// loaded asset isn't a GameObject.
    /// </summary>
    public static GameObject Get(string indexer)
    {
        return Resources.Load(GetPath(indexer)) as GameObject;
    }

    static string GetPath(string value)
    {
        switch (value)
        {
            case "wheelSlipAsphalt":
                return "Vehicles/Cars/VisualEffects/WheelSlipAsphalt";
            case "CarEngineFire":
                return "Vehicles/Cars/VisualEffects/CarEngineFire";
            case "CarEngineSmoke":
                return "Vehicles/Cars/VisualEffects/CarEngineSmoke";

            case "Explosion":
                return "Game/VisualEffects/Explosion";
            case "Sparks":
                return "Game/VisualEffects/Sparks";

            default:
                // An unknown key reports an editor error and returns an empty path.
                EditorDebugError.ErrorMore(typeof(PrefabsData), "GetPath's name not exist. If Cars, check \"public const int CountCars\"", true);
                return string.Empty;
        }
    }
}
