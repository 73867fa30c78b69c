// The vehicles' part of the city: the controllers the scripts reach as X.I (the wrecks left by
// destroyed vehicles, the races) and the spawner of parked vehicles, with no spawn points or
// tracks of their own (no level geometry). Blank art: the vehicles' prefabs load by path as
// placeholders.
// These classes still wait on other areas (traffic's TSTrafficAI, the people's
// NPC_HumanAI_Controller behind CharacterInfo); they are named, not written as types
// (StartupAdd): until they are built, nothing is added for them.
using UnityEngine;

public static partial class Scenes
{
    static partial void CityVehicles()
    {
        StartupAdd(new GameObject("WreckedVehiclesController"), "WreckedVehiclesController");
        StartupAdd(new GameObject("VehicleSpawnersController"), "VehicleSpawnersController");
        StartupAdd(new GameObject("RaceController"), "RaceController");
    }
}
