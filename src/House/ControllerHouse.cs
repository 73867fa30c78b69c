/*
 * Runs the house as an enterable building with three sections, weapons, clothes and vehicles, each
 * added as a component at Start and paired with its selector in list. Header clicks and ActiveByID
 * use the list index, 0 to 2 in that order, to pick the section shown. Garage events add or remove
 * house vehicles, and a vehicle change refreshes an open UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace House {
  public class ControllerHouse : MonoBehaviour, IBuildingInteractive {

    const int IDWEAPONS = 0;

    public static ControllerHouse I;
    public UIShopAndHouse UI;
    [NonSerialized]
    public ControllerHouseWeapons Weapons;
    [NonSerialized]
    public ControllerHouseClothes Clothes;
    [NonSerialized]
    public ControllerHouseVehicle Vehicles;

    /// <summary>
    /// Pairs a section with its selection interface; Setup passes the same component as both.
    /// </summary>
    class StructSelector {
      public IHouseElement HouseElem;
      public ISelectionCategoryItems Selector;

      public StructSelector(IHouseElement h, ISelectionCategoryItems s) {
        HouseElem = h;
        Selector = s;
      }
    }

    List<StructSelector> list;

    public Sprite Icon {
      get {
        return SpriteData.I.House;
      }
    }

    public IHouseElement Get(HouseElementType houseType) {
      // Searches from the end and returns the first section with the given type, or null.
      for (int i = list.Count - 1; i >= 0; i--) {
        if (list[i].HouseElem.GetHouseType() == houseType) {
          return list[i].HouseElem;
        }
      }
      return null;
    }

    public ISelectionCategoryItems GetSelectionItems(HouseElementType houseType) {
      for (int i = list.Count - 1; i >= 0; i--) {
        if (list[i].HouseElem.GetHouseType() == houseType) {
          return list[i].Selector;
        }
      }
      return null;
    }

    /// <summary>
    /// Init shop
    /// </summary>
    void Setup() {
      WelcomeMessage = StaticData.RUL ? "ВЫ ХОТИТЕ ЗАЙТИ В ДОМ?" : "DO YOU WANT TO GO INSIDE THE HOUSE?";
      Weapons = gameObject.AddComponent<ControllerHouseWeapons>();
      Clothes = gameObject.AddComponent<ControllerHouseClothes>();
      Vehicles = gameObject.AddComponent<ControllerHouseVehicle>();
      Vehicles.Change += OnChange;

      list = new List<StructSelector>(3) {
        new StructSelector(Weapons, Weapons),
        new StructSelector(Clothes, Clothes),
        new StructSelector(Vehicles, Vehicles)
      };
      // Header names are passed in list order, so a header button id equals its list index.
      UI.HouseHead.Init(OnClickShopHeader, new string[] { Weapons.Name, Clothes.Name, Vehicles.Name });
      // Setup runs in Start, so ControllerEnterToBuilding.I and GarageController.I must already be
      // set by their Awake.
      ControllerEnterToBuilding.I.AddBuilding(ObjectType.HOUSE, this);
      GarageController.I.VehicleActionWithGarage += I_VehicleActionWithGarage;
      GarageController.I.OutFromGarageOnVehicle += I_OutFromGarageOnVehicle;
    }

    private void I_OutFromGarageOnVehicle() {
      UI.Active(false);
    }

    private void I_VehicleActionWithGarage(IdentifierClass id, int arg2, bool arg3) {
      // A true flag adds the vehicle under arg2; false removes the entry for arg2.
      if (arg3) {
        Vehicles.AddItem(id, arg2);
      }
      else {
        Vehicles.RemoveItem(arg2);
      }
    }

    private void OnChange(IHouseElement houseModel) {
      // Ignored while the UI is closed; if the changed section is no longer available, the first
      // available one is shown, and if none is, the UI stays as it was.
      if (!UI.IsActive) { return; }

      if (houseModel.IsAvailable) {
        UI.SetHouse(GetSelectionItems(houseModel.GetHouseType()), houseModel);
      } else {
        for (int i = 0; i < list.Count; i++) {
          if (list[i].HouseElem.IsAvailable) {
            UI.SetHouse(list[i].Selector, list[i].HouseElem);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Среагировали на клик по кнопке с типом выбора предметов - категории
    /// </summary>
    private void OnClickShopHeader(int id) {
      if (id < 0 || id >= list.Count) { return; }
      if (list[id].HouseElem.IsAvailable) {
        UI.SetHouse(list[id].Selector, list[id].HouseElem);
      }
    }

    #region Interface
    public string WelcomeMessage { get; set; }
    public void ActiveByID(int ID) {
      int length = list.Count;
      // Out-of-range IDs are ignored; an unavailable section falls back to the first available one
      // in list order.
      if (ID < 0 || ID >= length) { return; }
      if (list[ID].HouseElem.IsAvailable) {
        UI.SetHouse(list[ID].Selector, list[ID].HouseElem);
        return;
      } else {
        for (int i = 0; i < list.Count; i++) {
          if (list[i].HouseElem.IsAvailable) {
            UI.SetHouse(list[i].Selector, list[i].HouseElem);
            break;
          }
        }
      }
    }

    #endregion Interface

    #region MonoBehaviour
    private void Awake() {
      // A duplicate destroys only this component, leaving its GameObject.
      if (I != null) {
        Destroy(this);
        return;
      }
      I = this;
    }

    private void Start() {
      Setup();
    }
    #endregion
  }
}
