/*
 * Keeps house vehicles grouped by vehicle category and keyed by slot number rather than by kind.
 * The controller starts with no categories. AddItem puts a vehicle into the category whose ID
 * matches ic.Type and creates that category if it is missing. RemoveItem deletes by slot, drops a
 * category once it is empty and rechecks availability. Both operations raise Change so subscribers
 * can react to the new contents.
 */
using System.Collections.Generic;
using System;
namespace House
{
    public class HouseVehicleCategory : TemplateCategory<HouseVehicle>
    {
        public CategoryVehicle Category;

        public HouseVehicleCategory(CategoryVehicle category)
        {
            Category = category;
            Init();
            Available = Visible = 0;
        }

        public override void Init()
        {
            ID = (int)Category;
            // Only CAR and MOTORCYCLE create Models and set Name; any other value assigns neither
            // here.
            switch (Category)
            {
                case CategoryVehicle.CAR:
                    Models = new List<HouseVehicle>(CarStaticData.CountKinds);
                    Name = StaticData.RUL ? "Тачки" : "Cars";
                    break;
                case CategoryVehicle.MOTORCYCLE:
                    Models = new List<HouseVehicle>(MotoStaticData.CountKinds);
                    Name = StaticData.RUL ? "Байки" : "Bikes";
                    break;
                default: break;
            }
        }

        public void Additem(IdentifierClass ic, int slotID)
        {
            // The slot is the key, so a second vehicle for an occupied slot is dropped even if its
            // data differs.
            for (int i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].SlotID == slotID) return;
            }
            Models.Add(new HouseVehicle(ic, slotID));
            Available = Visible = 1;
        }

        /// <summary>
        /// Returns null when no model in this category holds the slot.
        /// </summary>
        public HouseVehicle GetItem(int slotID)
        {
            for (int i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].SlotID == slotID) return Models[i];
            }
            return null;
        }

        public bool RemoveItem(int slotID)
        {
            for (int i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].SlotID == slotID)
                {
                    Models.RemoveAt(i);
                    // For example, removing one of two models leaves Count at 1 and the flags at
                    // 1. Removing the only model sets both flags to 0.
                    Available = Visible = (Models.Count > 0 ? 1 : 0);
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary> Контроллер домашнего транспорта.</summary>
    public sealed class ControllerHouseVehicle : ControllerHouseElement<HouseVehicleCategory, HouseVehicle>
    {
        public ControllerHouseVehicle() : base()
        {
            HouseType = HouseElementType.Vehicles;
            Name = StaticData.RUL ? "Транспорт" : "Vehicles";
            // The third status is an empty string in both languages.
            statusMessage = new string[4]
            {
                StaticData.RUL ? "Недоступно" : "Unavailable",
                StaticData.RUL ? "Недоступно" : "Unavailable",
                StaticData.RUL ? string.Empty: string.Empty,
                StaticData.RUL ? "Сесть" : "Get"
            };
            CheckSlots();
        }


        private void CheckSlots()
        {
            // Categories are not filled from saved data; vehicles arrive only through AddItem.
            categories = new List<HouseVehicleCategory>(VehiclesMiscStaticData.CountCategoryVehicle);
            CheckAvailable();
        }

        public void AddItem(IdentifierClass ic, int slotID)
        {
            for (int i = categories.Count - 1; i >= 0; i--)
            {
                if (categories[i].ID == ic.Type)
                {
                    categories[i].Additem(ic, slotID);
                    Available = 1;
                    // Change is raised even when Additem skipped an already occupied slot.
                    if (Change != null) Change(this);
                    return;
                }
            }
            //если не нашли категорию
            HouseVehicleCategory cat = new HouseVehicleCategory((CategoryVehicle)ic.Type);
            cat.Additem(ic, slotID);
            categories.Add(cat);
            Available = 1;
            if (Change != null) Change(this);
        }

        public event Action<IHouseElement> Change;

        /// <summary>
        /// Change fires only when a matching slot was actually found and removed.
        /// </summary>
        public void RemoveItem(int slot)
        {
            if (InnerRemoveItem(slot))
            {
                if (Change != null) Change(this);
            }
        }

        private bool InnerRemoveItem(int slot)
        {
            // The search stops at the first category holding the slot, so one call removes at most
            // one vehicle.
            for (int i = categories.Count - 1; i >= 0; i--)
            {
                if (categories[i].RemoveItem(slot))
                {
                    // An emptied category is removed, so a later AddItem of that type builds a
                    // fresh one.
                    if (categories[i].Models.Count == 0) categories.RemoveAt(i);
                    // This runs after the removal so it sees the updated category list.
                    CheckAvailable();
                    return true;
                }
            }
            return false;
        }
    }
}
