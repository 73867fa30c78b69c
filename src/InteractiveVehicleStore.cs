/*
 * Places trigger objects at vehicle store zones on Awake, and on request clears a zone and spawns
 * a car or motorcycle there. Zone positions are snapped to terrain height before any vehicle is
 * placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractiveVehicleStore : MonoBehaviour {
  public InteractiveCreateZone[] InteractiveZones;
  public GameObject TriggerPrefab;
  private Collider[] cols;
  private List<GameObject> list = new List<GameObject>(20);

  void Awake()
  {
      cols = new Collider[5];
      Init();
  }

  void Init() {
    if (TriggerPrefab == null) {
      return;
    }

    GameObject triggerZone;
    for (int i = 0; i < InteractiveZones.Length; i++)  {
      // Position is lifted 0.1 above the sampled terrain height, so spawned vehicles start just
      // above ground.
      InteractiveZones[i].Position.y = ControllerTerrain.SampleHeight(ref InteractiveZones[i].Position) + 0.1f;
      triggerZone = Instantiate(TriggerPrefab, InteractiveZones[i].PositionTriggerZone, InteractiveZones[i].Qua);
    }

    // Clearing the prefab makes any later Init return at once, so triggers are created only once.
    TriggerPrefab = null;
  }

  public GameObject GetReservedPlace(int ID, int prefabID, int kindVehicle) {
    for (int i = 0; i < InteractiveZones.Length; i++) {
      if (InteractiveZones[i].ID == ID) {
        RemoveInterferingObstacles(InteractiveZones[i]);
        return PutStandardVehiclePrefabToScene(InteractiveZones[i], prefabID, kindVehicle);
      }
    }

    // An unknown zone ID yields a new empty GameObject named EmptyCar rather than null.
    return new GameObject("EmptyCar");
  }

  public GameObject GetReservedPlace(int id, IdentifierClass prefab) {
    return GetReservedPlace(id, prefab.ID, prefab.Type);
  }

  GameObject PutStandardVehiclePrefabToScene(InteractiveCreateZone interactiveZone, int ID_Object, int prefabID) {
    GameObject prefabCreatingVehicle;
    // The third argument selects the category, car or motorcycle; any other value, or a missing
    // prefab, returns null.
    switch ((CategoryVehicle)prefabID) {
    case CategoryVehicle.CAR:
      prefabCreatingVehicle = StaticDataObjects.Cars.GetPrefab(ID_Object, 2);
      break;
    case CategoryVehicle.MOTORCYCLE:
      prefabCreatingVehicle = StaticDataObjects.Moto.GetPrefab(ID_Object, 2);
      break;
    default:
      prefabCreatingVehicle = null;
      break;
    }

    if (prefabCreatingVehicle == null) {
      return null;
    }

    prefabCreatingVehicle = Instantiate(prefabCreatingVehicle, interactiveZone.Position, interactiveZone.Qua);
    return prefabCreatingVehicle;
  }

  GameObject PutStandardVehiclePrefabToScene(InteractiveCreateZone interactiveZone, IdentifierClass idGO) {
    return PutStandardVehiclePrefabToScene(interactiveZone, idGO.ID, idGO.Type);
  }

  void RemoveInterferingObstacles(InteractiveCreateZone interactiveZone) {
    list.Clear();
    // All layers are tested (~0) and trigger colliders are skipped.
    int length = Physics.OverlapBoxNonAlloc(interactiveZone.Center, interactiveZone.HalfSize, cols, interactiveZone.Qua, ~0, QueryTriggerInteraction.Ignore);
    // A full five-slot buffer may have missed colliders, so the query is repeated with the
    // allocating call, whose result then replaces the buffer for later calls.
    if (length == cols.Length) {
      cols = Physics.OverlapBox(interactiveZone.Center, interactiveZone.HalfSize, interactiveZone.Qua, ~0, QueryTriggerInteraction.Ignore);
      length = cols.Length;
    }
    if (length == 0) { return; }

    CarInfo ci;
    GameObject go;
    CharacterInfo ch;
    for (int i = 0; i < length; i++) {
      go = cols[i].gameObject;
      // Colliders whose GameObject is already in list are skipped, so an object with several
      // colliders is handled once.
      if (list.Contains(go)) { continue; }

      ci = go.GetComponent<CarInfo>();
      //если это авто
      if (ci != null) {
        //если машина припаркована (она не в AI режиме, то выключили ее)
        if (!ci.AI.enabled) {
          ci.GO.SetActive(false);
        }
        list.Add(ci.GO);
      }
      else {
        ch = go.GetComponent<CharacterInfo>();
        if (ch != null) {
          //если это персонаж мы перемещаем его если он между машинами чтобы не дай Бог не застрял
          ch.TF.position += TransEx.V3Up * 3;
          list.Add(ch.GO);
        }
      }
    }
  }
}
