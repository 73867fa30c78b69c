/*
 * Keeps a saved garage of stored vehicles. A nested store loads the slot limit and a text list of
 * vehicles from player data when it is built, then registers callbacks that turn the live list and
 * count back into text. The MonoBehaviour runs as a single instance. When a vehicle enters the
 * inner trigger zone and the user confirms, it stores the vehicle's category, name, type and color
 * and destroys the scene object. Unpacking takes a slot, spawns the vehicle at that zone and seats
 * the player. VehicleActionWithGarage listeners hear of each stored or removed vehicle with its
 * slot index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Obfuscator.Attribute;


public class GarageController : MonoBehaviour
{
    /// <summary>
    /// Serializable record of one stored vehicle. Type is overwritten with the category number and
    /// ID with the vehicle type, so lookups by ID compare vehicle types. Color always holds exactly
    /// four RGBA bytes.
    /// </summary>
    [Serializable]
    private class SaveVehicleInfo : IdentifierClass
    {
        public byte[] Color;
        public CategoryVehicle Category;
        public int SlotID;

        public SaveVehicleInfo(CategoryVehicle category, string name, int type, int slotID, byte[] color = null)
            : base(type, -1, name)
        {
            Category = category;
            SlotID = slotID;
            Type = (int)category;
            ID = type;

            // A null color, or one shorter than four, falls back to opaque white. A longer array
            // is cut to its first four bytes. Either way a new array is made, so the caller's
            // array is never kept.
            if (color == null || color.Length < 4)
            {
                Color = new byte[] { 255, 255, 255, 255 };
            }
            else
            {
                Color = new byte[] { color[0], color[1], color[2], color[3] };
            }
        }

        public SaveVehicleInfo(CategoryVehicle category, string name, int type, int slotID, Color32 color)
            : base(type, -1, name)
        {
            Type = (int)category;
            ID = type;

            Category = category;
            SlotID = slotID;
            Color = new byte[] { color.r, color.g, color.b, color.a };
        }

        /// <summary>
        /// Writes into the existing four-byte array rather than replacing it.
        /// </summary>
        public void SetColor(Color32 color32)
        {
            Color[0] = color32.r;
            Color[1] = color32.g;
            Color[2] = color32.b;
            Color[3] = color32.a;
        }

        public Color32 GetColor()
        {
            return new Color32(Color[0], Color[1], Color[2], Color[3]);
        }
    }

    /// <summary>
    /// Holds the stored vehicles and the slot limit, and converts them to and from saved text. Each
    /// vehicle is written as category|name|type|r_g_b_a, and vehicles are joined with ';'.
    /// </summary>
    private class SaveDataElement
    {
        const string HOUSE_VEHICLES_KEY = "HouseVehicles";
        const string COUNT_HOUSE_VEHICLES_KEY = "CountHouseVehicles";
        const char identifierSeparatorKey = '|';
        const char colorSeparatorKey = '_';
        const char vehicleSeparatorKey = ';';
        const int INITIAL_CAPACITY_SLOT = 39;
        /// <summary>
        /// Four is both the minimum number of '|' fields in a vehicle record and the number of
        /// color bytes.
        /// </summary>
        const int TOTAL_PARAM = 4;

        public List<SaveVehicleInfo> SaveInfo;

        /// <summary>
        /// One buffer reused by every serialization; ToStringAllVehciles empties it after reading.
        /// </summary>
        System.Text.StringBuilder stringBuilder;

        
        int countSlots;

        public int CountSlots
        {
            get
            {
                return countSlots;
            }

            set
            {
                countSlots = value;
            }
        }

        public SaveDataElement(int capacity)
        {
            SaveInfo = new List<SaveVehicleInfo>(capacity);
            // A capacity of 0 gives an initial buffer size of 1 instead of 0.
            stringBuilder = new System.Text.StringBuilder(capacity * capacity > 0 ? capacity : 1);

            // Loading runs inside the constructor, so SaveInfo is already filled when the
            // controller reads its count in AllocElements.
            StartLoad();
        }

        public void AddItem(CategoryVehicle category, string name, int type, int slot, Color32 color)
        {
            SaveInfo.Add(new SaveVehicleInfo(category, name, type, slot, color));
        }

        /// <summary>
        /// Searches from the end, so with duplicate types the most recently added entry wins;
        /// returns null when none match.
        /// </summary>
        public SaveVehicleInfo Get(int type)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].ID == type)
                {
                    return SaveInfo[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same backwards search by slot ID; returns null for an empty slot.
        /// </summary>
        public SaveVehicleInfo GetBySlot(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    return SaveInfo[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Removes only the last entry with that slot ID and does nothing if none exists.
        /// </summary>
        public void Remove(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    SaveInfo.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Like Remove, but hands back the removed entry, or null when the slot is empty.
        /// </summary>
        public SaveVehicleInfo Pop(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    SaveVehicleInfo info = SaveInfo[i];
                    SaveInfo.RemoveAt(i);
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the slot's stored color, or a color with every component zero when the slot is
        /// empty.
        /// </summary>
        public Color32 GetColor(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    SaveVehicleInfo info = SaveInfo[i];

                    return info.GetColor();
                }
            }

            return new Color();
        }

        /// <summary>
        /// The slot count is read first because ParseVehicles uses countSlots to cap how many
        /// records it accepts; with no saved count the default text is "3". The saved keys are then
        /// deleted and registered again with callbacks that produce the current list and count as
        /// strings.
        /// </summary>
        private void StartLoad()
        {
            ParseCountSlots(StaticData.LoadPlayerData(COUNT_HOUSE_VEHICLES_KEY, 3.ToString()));
            ParseVehicles(StaticData.LoadPlayerData(HOUSE_VEHICLES_KEY, string.Empty));

            StaticData.DeleteDataInPrefs(HOUSE_VEHICLES_KEY);
            StaticData.DeleteDataInPrefs(COUNT_HOUSE_VEHICLES_KEY);

            StaticData.AddDataInPrefs(HOUSE_VEHICLES_KEY, null, new Func<string>(ToStringAllVehciles), false);
            StaticData.AddDataInPrefs(COUNT_HOUSE_VEHICLES_KEY, null, new Func<string>(() => { return countSlots.ToString(); }), false);
        }

        /// <summary>
        /// An unparsable or negative value falls back to 3 slots; zero is accepted as is.
        /// </summary>
        void ParseCountSlots(string str)
        {
            if (!int.TryParse(str, out countSlots))
            {
                CountSlots = 3;
            }

            if (CountSlots < 0)
            {
                CountSlots = 3;
            }
        }

        /// <summary>
        /// Builds the whole list in the shared builder, with ';' between records but not after the
        /// last one. It then copies the text out and clears the builder so the next call starts
        /// empty. An empty list gives an empty string.
        /// </summary>
        string ToStringAllVehciles()
        {
            if (SaveInfo == null)
                return string.Empty;

            int countSaveInfo = SaveInfo.Count;

            for (int i = 0; i < countSaveInfo - 1; i++)
            {
                ToStringVehicle(SaveInfo[i]);
                stringBuilder.Append(vehicleSeparatorKey);
            }

            //последняя колесница не нуждается в заверщителе ';'
            if (countSaveInfo > 0)
                ToStringVehicle(SaveInfo[countSaveInfo - 1]);


            string result = stringBuilder.ToString(0, stringBuilder.Length);

            stringBuilder.Remove(0, stringBuilder.Length);

            return result;
        }

        /// <summary>
        /// Writes one record: category, vehicle name, type ID, then the four color bytes. For
        /// example, color 255,128,0,255 becomes 255_128_0_255.
        /// </summary>
        void ToStringVehicle(SaveVehicleInfo vehicle)
        {
            //category param складываем
            stringBuilder.Append(vehicle.Category).Append(identifierSeparatorKey);

            //name param складываем
            stringBuilder.Append(vehicle.Name).Append(identifierSeparatorKey);

            //type param складываем
            stringBuilder.Append(vehicle.ID).Append(identifierSeparatorKey);

            //color разделен каждый '_'
            for (int colorParam = 0; colorParam < vehicle.Color.Length - 1; colorParam++)
            {
                stringBuilder.Append(vehicle.Color[colorParam]).Append(colorSeparatorKey);
            }

            //последний цветовой параметр без '_'
            stringBuilder.Append(vehicle.Color[TOTAL_PARAM - 1]);
        }

        /// <summary>
        /// Parses one record and silently drops it in any of these cases: fewer than four '|'
        /// fields, a category that Enum.Parse rejects (name matched ignoring case, or a number), a
        /// type that is not an integer, or any of the first four '_' parts not being a 0–255 byte.
        /// Extra fields are ignored. The slot ID is the list's current count, so loaded vehicles
        /// get slots 0, 1, 2 in the order they parsed successfully.
        /// </summary>
        void ParseVehicle(string vehicle)
        {
            int type;
            string name;
            CategoryVehicle category;
            byte[] color;

            string[] vehicleParams = vehicle.Split(identifierSeparatorKey);
            if (vehicleParams.Length < TOTAL_PARAM)
                return;
            try
            {
                category = (CategoryVehicle)Enum.Parse(typeof(CategoryVehicle), vehicleParams[0], true);
            }
            catch (ArgumentException)
            {
                return;
            }

            name = vehicleParams[1];


            if (!int.TryParse(vehicleParams[2], out type))
                return;


            vehicleParams = vehicleParams[3].Split(colorSeparatorKey);
            if (vehicleParams.Length < TOTAL_PARAM)
                return;

            color = new byte[TOTAL_PARAM];
            for (int i = 0; i < color.Length; i++)
            {
                if (!byte.TryParse(vehicleParams[i], out color[i]))
                    return;
            }

            SaveInfo.Add(new SaveVehicleInfo(category, name, type, SaveInfo.Count, color));
        }

        /// <summary>
        /// Only the first countSlots records are looked at. With 3 slots and five saved records,
        /// the last two are dropped. A malformed record among the first three still uses up one of
        /// those places.
        /// </summary>
        void ParseVehicles(string vehicles)
        {
            if (string.IsNullOrEmpty(vehicles))
                return;

            string[] vehicleArray = vehicles.Split(vehicleSeparatorKey);
            if (vehicleArray.Length == 0)
                return;
            int totalParam = Math.Min(vehicleArray.Length, countSlots);

            for (int i = 0; i < totalParam; i++)
            {
                ParseVehicle(vehicleArray[i]);
            }
        }

    }

    /// <summary>
    /// Values index sMessage, and only Full has text set. LAST and anything higher are turned away
    /// by the bounds check in ShowMessageGarage.
    /// </summary>
    enum StatusPackInGarage
    {
        OK, Full, Error, LAST
    }

    /// <summary>
    /// The single active instance, set in Awake.
    /// </summary>
    public static GarageController I;
    public const int DefaultCountSlots = 3;//по умолчанию кол-во слотов

    /// <summary>
    /// Raised with the vehicle identity, its slot index and true when a vehicle is stored,
    /// including once per loaded vehicle in Start. It is raised with false when a vehicle is taken
    /// out.
    /// </summary>
    public System.Action<IdentifierClass, int, bool> VehicleActionWithGarage;

    public Action OutFromGarageOnVehicle;

    /// <summary>
    /// Slot ID handed to the next packed vehicle. It starts at the number of loaded vehicles and
    /// never decreases, so unpacking does not make an ID available again.
    /// </summary>
    private int visualCountSlots;
    private string[] sMessage;
    private SaveDataElement elements;
    public Transform GaragePosition;
    public Transform PlayerPosition;

    public DoorLerped carDoor;

    public TriggerZone GarageTZ;
    public TriggerZone InnerGarageTZ;

    private void AllocElements()
    {
        elements = new SaveDataElement(6);
        visualCountSlots += elements.SaveInfo.Count;
    }

    /// <summary>
    /// A second instance destroys only this component, not its GameObject, and the first instance
    /// stays as I.
    /// </summary>
    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;

        AllocElements();

        sMessage = new string[3];

        // StaticData.RUL picks between the Russian and the English text.
        sMessage[(int)StatusPackInGarage.Full] = StaticData.RUL ? "Гараж полон" : "Garage is full";
    }

    /// <summary>
    /// Running in Start means subscribers added in any Awake receive these calls. The index i
    /// equals the slot ID each loaded vehicle was given.
    /// </summary>
    private void Start()
    {
        SaveVehicleInfo info;

        for (int i = elements.SaveInfo.Count - 1; i >= 0; i--)
        {
            info = elements.SaveInfo[i];

            if (VehicleActionWithGarage != null)
            {
                VehicleActionWithGarage(info, i, true);
            }
        }
    }

    /// <summary>
    /// Entering the outer zone opens the door or shows the full message, and leaving it closes the
    /// door. OnDisable must remove exactly these handlers.
    /// </summary>
    private void OnEnable()
    {
        GarageTZ.Enter += HandeTZZGarage;
        GarageTZ.Exit += carDoor.CloseDoor;

        InnerGarageTZ.EnterSender += HandleInnerGarageTZ;
    }

    private void OnDisable()
    {
        GarageTZ.Enter -= HandeTZZGarage;
        GarageTZ.Exit -= carDoor.CloseDoor;

        InnerGarageTZ.EnterSender -= HandleInnerGarageTZ;
    }

    /// <summary>
    /// Runs after the user confirms. Whatever the outcome, the player's target is then moved to
    /// PlayerPosition.
    /// </summary>
    private void HandeOnPackVehicle(VehicleInfo vehicle)
    {
        if (PackVehicleInGarage(vehicle) == StatusPackInGarage.Full)
        {
            ShowMessageGarage(StatusPackInGarage.Full);
        }

        //костылек
        PlayerController.I.PlayerTarget.TF.position = PlayerPosition.position;
    }

    /// <summary>
    /// Refuses when the stored count equals CountSlots. Otherwise it records the vehicle and its
    /// material color under the current visualCountSlots value, notifies listeners and advances the
    /// counter. It then forces the player out of the vehicle before destroying the vehicle object.
    /// </summary>
    private StatusPackInGarage PackVehicleInGarage(VehicleInfo vehicle)
    {
        Debug.LogError("PackVehicle vehicle=" + vehicle);
        if (vehicle == null)
        {
            return StatusPackInGarage.Error;
        }

        int count = elements.SaveInfo.Count;
        Debug.LogError("PackVehicle count=" + count);
        Debug.LogError("PackVehicle saveElement.CountSlots=" + elements.CountSlots);

        if (elements.CountSlots == count)
        {
            return StatusPackInGarage.Full;
        }

        elements.AddItem(vehicle.VehicleType, vehicle.ID.Name, vehicle.ID.ID, visualCountSlots, vehicle.DetailsVehicle.ModelMaterial.color);

        if (VehicleActionWithGarage != null)
        {
            VehicleActionWithGarage(vehicle.ID, visualCountSlots, true);
        }

        visualCountSlots++;

        OnAnimationVisulizeNeedeGarageSloot();

        Destroy(vehicle.GO, 0);

        return StatusPackInGarage.OK;
    }

    /// <summary>
    /// Spawns the saved vehicle at the inner zone's position and rotation with the saved color.
    /// </summary>
    private VehicleInfo UnPackVehicleGarage(CategoryVehicle category, int type, Color color)
    {
        return VehiclesMiscStaticData.CreateGameVehicleByIDAtPositionWithColor((int)category, type, InnerGarageTZ.TF.position, InnerGarageTZ.TF.rotation, color);
    }

    /// <summary>
    /// Uses the same fullness test as packing, so the door stays shut when no slot is free.
    /// </summary>
    private void HandeTZZGarage()
    {
        if (elements.CountSlots == elements.SaveInfo.Count)
        {
            ShowMessageGarage(StatusPackInGarage.Full);
        }
        else
        {
            carDoor.OpenDoor();
        }
    }

    /// <summary>
    /// A status with no entry in sMessage is ignored.
    /// </summary>
    private void ShowMessageGarage(StatusPackInGarage statusPackInGarage)
    {
        if ((int)statusPackInGarage >= sMessage.Length)
            return;

        DialogViewer.I.AddDialog(sMessage[(int) statusPackInGarage], false, 5);
    }

    /// <summary>
    /// The vehicle is captured in a local for the callback given to ActiveByID. With a null vehicle
    /// the callback stores nothing.
    /// </summary>
    public void PackVehicleWithEnter(VehicleInfo packingVehicle = null)
    {
        VehicleInfo veh = packingVehicle;

        ControllerEnterToBuilding.I.ActiveByID(ObjectType.HOUSE, 2, () =>
        {
            if (veh != null)
            {
                HandeOnPackVehicle(veh);
            }
        });
    }

    public void Active(bool state)
    {
        InnerGarageTZ.Active(state);
    }

    public bool PackVehicle(VehicleInfo vehicle)
    {
        return PackVehicleInGarage(vehicle) == StatusPackInGarage.OK;
    }

    /// <summary>
    /// A null object returns true without packing anything. Otherwise the result is whether its
    /// VehicleInfo component was stored.
    /// </summary>
    public bool PackVehicle(GameObject packingVehicle)
    {
        if (packingVehicle == null)
            return true;

        return packingVehicle != null && PackVehicle(packingVehicle.GetComponent<VehicleInfo>());
    }

    /// <summary>
    /// Removes the slot's entry before spawning, and an empty slot does nothing. The inner zone
    /// handler is detached because the new vehicle appears inside that zone; without this it would
    /// prompt at once to store the vehicle again. The handler is attached again one second later
    /// through Invoke.
    /// </summary>
    public void UnpackVehicle(int itemIndex)
    {
        SaveVehicleInfo info = elements.Pop(itemIndex);
        if (info == null)
            return;

        if (VehicleActionWithGarage != null)
        {
            VehicleActionWithGarage(info, itemIndex, false);
        }
        InnerGarageTZ.EnterSender -= HandleInnerGarageTZ;
        HandleUnpackVehicle(UnPackVehicleGarage((CategoryVehicle)info.Type, info.ID, info.GetColor()));

        if(OutFromGarageOnVehicle != null)
        {
            OutFromGarageOnVehicle();
        }

        //end garage
        if (GarageTZ)
        {
            GarageTZ.UseExit();
        }
        Invoke("ResetTriggerZoneAfterUnpack", 1);
    }

    /// <summary>
    /// Must keep this exact name, since Invoke refers to it by string.
    /// </summary>
    [DoNotRename]
    private void ResetTriggerZoneAfterUnpack()
    {
        InnerGarageTZ.EnterSender += HandleInnerGarageTZ;
    }

    /// <summary>
    /// Returns the model prefab for a slot, or null for an empty slot. If the prefab has a
    /// RandomVehicleColor child, its AAAAAAAAAAAAAAAAAAAAg method is called with true and the saved
    /// color.
    /// </summary>
    public GameObject GetVehicleByPosition(int itemIndex)
    {
        SaveVehicleInfo info = elements.GetBySlot(itemIndex);
        if (info == null)
            return null;

        GameObject result = VehiclesMiscStaticData.GetPrefab((int)info.Category, info.ID, PrefabTypeVehicle.Model);

        if (result != null)
        {
            RandomVehicleColor dc = result.GetComponentInChildren<RandomVehicleColor>();

            if (dc != null)
                dc.AAAAAAAAAAAAAAAAAAAAg(true, info.GetColor());
        }

        return result;
    }

    /// <summary>
    /// Ignores objects without VehicleInfo and vehicles flagged BlockEnterToGarage. Otherwise it
    /// asks the user and packs the vehicle on confirmation.
    /// </summary>
    private void HandleInnerGarageTZ(GameObject startVehicle)
    {
        VehicleInfo startVehInfo = startVehicle.GetComponent<VehicleInfo>();
        if (startVehInfo == null || startVehInfo.DetailsVehicle.BlockEnterToGarage)
            return;

        ControllerEnterToBuilding.I.ShowUserMessage(ObjectType.HOUSE, 2, () =>
                {
                    HandeOnPackVehicle(startVehInfo);
                });
    }

    /// <summary>
    /// Forces the player out of the vehicle being stored, before PackVehicleInGarage destroys it.
    /// </summary>
    private void OnAnimationVisulizeNeedeGarageSloot()
    {
        PlayerController.I.VehicleControl.ForceExitVehicle(true);
    }

    private void HandleUnpackVehicle(VehicleInfo vehicle)
    {
        PlayerController.I.VehicleControl.SitInVehicle(vehicle);
    }

    void ResetMessageGarage()
    {
        InnerGarageTZ.IgnoreMessage = false;
    }
}
