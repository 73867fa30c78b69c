// The pedestrians' and the police's part of the city: the net of footpath lanes the walkers walk
// (MetaLanesController), the walkers' spawner (WalkerMetaController) with its walker prefab, the
// passengers of cars (PeopleForCarController), the hero's death and respawn (WalkLifeController,
// with its hurt flash panel and the respawn place at the city's centre), and the police root that
// FMPoliceInit wires (ControllerMiscPolice, EventsHandlerPolice, the police on foot, who chase
// from the first star, and in police cars, from the second; the cars' crews come from a second,
// Army-type FMPoliceController that spawns no one on foot, so they leave the foot patrol's cap
// alone). Blank art.
using PrilaVan;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static partial void CityPeople()
    {
        PeopleLanes();
        GameObject people = new GameObject("People");
        ShopSet(people.AddComponent<WalkerMetaController>(), "walkerPrefabs", new[] { EngineLoop.Prefab(PeopleWalker) });
        people.AddComponent<PeopleForCarController>();
        WalkLifeController life = new GameObject("WalkLifeController").AddComponent<WalkLifeController>();
        life.VisualDamagePanel = StartupChild(life.gameObject, "VisualDamagePanel");
        life.VisualDamagePanel.SetActive(false);
        life.PlayerRespawnPlace = WeaponChild(life.gameObject, "PlayerRespawnPlace").transform;

        GameObject police = new GameObject("Police");
        WeaponChild(police, "ControllerMiscPolice").AddComponent<ControllerMiscPolice>();
        WeaponChild(police, "EventsHandlerPolice").AddComponent<EventsHandlerPolice>();
        FMPoliceController onFoot = WeaponChild(police, "FMPoliceController").AddComponent<FMPoliceController>();
        List<GameObject> cops = new List<GameObject> { EngineLoop.Prefab(PeopleWalker) };
        ShopSet(onFoot, "m_PolicePrefabs", cops);
        ShopSet(onFoot, "m_ActionStar", 1);
        ShopSet(onFoot, "m_EndActionStar", 5);
        FMPoliceTraffic inCars = WeaponChild(police, "FMPoliceTraffic").AddComponent<FMPoliceTraffic>();
        ShopSet(inCars, "m_PolicePrefabs", new List<GameObject> { EngineLoop.Prefab(PeoplePoliceCar) });
        ShopSet(inCars, "m_ActionStar", 2);
        ShopSet(inCars, "m_EndActionStar", 5);
        FMPoliceController crews = WeaponChild(police, "FMPoliceControllerCars").AddComponent<FMPoliceController>();
        ShopSet(crews, "Type", FMPoliceController.PoliceWalkerType.Army);
        ShopSet(crews, "m_PolicePrefabs", cops);
        ShopSet(crews, "m_ActionStar", 2);
        ShopSet(crews, "m_EndActionStar", 5);
        ShopSet(crews, "m_IsSpawningOnDistance", false);
        ShopSet(inCars, "m_Passangers", crews);
        police.AddComponent<FMPoliceInit>();
    }

    /// <summary>A police car of the traffic, with its flasher (blank: no lamp, no siren).</summary>
    static GameObject PeoplePoliceCar()
    {
        GameObject car = Car(CarsKinds.Police1);
        GroundVehDetails details = car.GetComponent<GroundVehDetails>();
        details.Police = true;
        details.PoliceFlasher = new Flasher();
        details.PoliceFlasher.MapObj = MapMark(car, "Police", GameMaps.PriorityMapIcon.Default, true);
        details.PoliceFlasher.MapObj.enabled = false;
        return car;
    }

    /// <summary>
    /// "MetaLanes": four footpaths around the square of 70 m about the city's centre, each joined
    /// at its end to the start of the next, so a walker can go round. Their middles lie 35 m from
    /// the centre, where the hero starts: inside the walkers' and the patrol's spawn ring (30 to 40 m).
    /// </summary>
    static void PeopleLanes()
    {
        Vector3[] corners = { new Vector3(-35, 0, -35), new Vector3(35, 0, -35), new Vector3(35, 0, 35), new Vector3(-35, 0, 35) };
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

    /// <summary>
    /// A pedestrian (a cop too, once FMPoliceController arms it): a character body led by its
    /// navigation agent along the lanes, with its hips (its seat on a motorbike), its combat parts
    /// (100 HP), its NPC brain (a neutral temper) and voice, and the money it drops when killed
    /// (given back when it lives again).
    /// </summary>
    static GameObject PeopleWalker()
    {
        GameObject walker = HeroBody("Walker", Vector3.zero);
        new GameObject("Hips").transform.SetParent(walker.transform, false);
        CharacterWeapons(walker);
        walker.GetComponent<Healther>().Health = 100;
        walker.AddComponent<AudioSource>();
        walker.AddComponent<CharacterSoundControl>();
        DropOnEvents drop = walker.AddComponent<DropOnEvents>();
        ShopSet(drop, "canDrop", true);
        ShopSet(drop, "clearAfterDrop", true);
        ShopSet(drop, "dropOnDeath", true);
        ShopSet(drop, "defaultOnResurrect", true);
        ShopSet(drop, "defaultDrop", new[] { new CharacterDropInfo { TypeDrop = CharacterDropType.Money, Count = 20 } });
        walker.AddComponent<WalkerController>();
        walker.AddComponent<NPC_HumanAI_Controller>();
        walker.AddComponent<NPC_AI_Main>().npc_AI_Behavior = NPC_AI_MBehavior.Neutral;
        walker.AddComponent<NPC_HumanAI_Townspeople>();
        return walker;
    }
}
