// The pedestrians' and the police's part of the city: the net of footpath lanes the walkers walk
// (MetaLanesController), the walkers' spawner (WalkerMetaController) with its walker prefab, the
// passengers of cars (PeopleForCarController), the hero's death and respawn (WalkLifeController),
// and the police root that FMPoliceInit wires (ControllerMiscPolice, EventsHandlerPolice and the
// police on foot and in cars). Blank art. Classes that still wait on other areas are named, not
// written as types (StartupAdd): until they are built, nothing is added for them.
using UnityEngine;
using UnityEngine.AI;

public static partial class Scenes
{
    static partial void CityPeople()
    {
        PeopleLanes();
        GameObject people = new GameObject("People");
        Component meta = StartupAdd(people, "WalkerMetaController");
        if (meta != null)
            StartupSet(meta, "walkerPrefabs", new[] { EngineLoop.Prefab(PeopleWalker) });
        StartupAdd(people, "PeopleForCarController");
        StartupAdd(new GameObject("WalkLifeController"), "WalkLifeController");

        GameObject police = new GameObject("Police");
        foreach (string name in new[] { "ControllerMiscPolice", "EventsHandlerPolice", "PrilaVan.FMPoliceController", "PrilaVan.FMPoliceTraffic" })
            StartupAdd(WeaponChild(police, name), name);
        StartupAdd(police, "FMPoliceInit");
    }

    /// <summary>
    /// "MetaLanes": four footpaths around the square of 80 m about the city's centre, each joined
    /// at its end to the start of the next, so a walker can go round.
    /// </summary>
    static void PeopleLanes()
    {
        Vector3[] corners = { new Vector3(-40, 0, -40), new Vector3(40, 0, -40), new Vector3(40, 0, 40), new Vector3(-40, 0, 40) };
        LaneController[] lanes = new LaneController[4];
        for (int i = 0; i < 4; i++)
        {
            Vector3 a = corners[i], b = corners[(i + 1) % 4];
            lanes[i] = new LaneController
            {
                ID = i,
                points = new[] { a, Vector3.Lerp(a, b, 0.5f), b },
                CountPoints = 3,
                lanesFromStart = new[] { new LaneController.LaneToLane { NumTargetLane = (short)((i + 3) % 4), NumTargetPoint = 2 } },
                lanesFromEnd = new[] { new LaneController.LaneToLane { NumTargetLane = (short)((i + 1) % 4), NumTargetPoint = 0 } }
            };
        }
        new GameObject("MetaLanes").AddComponent<MetaLanesController>().lanes = lanes;
    }

    /// <summary>A pedestrian: a character led by its navigation agent along the lanes, with its NPC brain.</summary>
    static GameObject PeopleWalker()
    {
        GameObject walker = new GameObject("Walker", typeof(Animator), typeof(CapsuleCollider), typeof(Rigidbody), typeof(NavMeshAgent));
        foreach (string name in new[] { "CharacterInfo", "ImprovedAICharacterControl", "WalkerController", "NPC_HumanAI_Controller" })
            StartupAdd(walker, name);
        CharacterWeapons(walker);
        return walker;
    }
}
