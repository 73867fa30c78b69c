using UnityEngine;

namespace House
{
    /// <summary>
    /// Модель транспорта так же будет наследовать родительскую модель машины -  <see cref="VehicleModel"/>,
    /// </summary>
    public class HouseVehicle : VehicleModel, IHouseModel
    {
        public int SlotID;

        public HouseVehicle(int type, int subtype, string name, int slotID)
        {
            this.ID = type;
            this.Type = subtype;
            this.Name = name;
            this.ADD_ID = slotID;
            this.SlotID = slotID;
        }
        
        /// <summary>
        /// ADD_ID and SlotID both hold the garage slot. Type is overwritten with Category after
        /// Init.
        /// </summary>
        public HouseVehicle(IdentifierClass ic, int slotID)
        {
            this.SlotID = slotID;
            this.ADD_ID = slotID;
            this.Init(ic);
            this.Type = this.Category;
            this.Available = this.Visible = 1;
        }

        /// <summary>
        /// The object comes from the garage slot rather than from the static prefab.
        /// </summary>
        public override GameObject GetObject()
        {
            return GarageController.I.GetCarInstance(this.SlotID);
        }

        /// <summary>
        /// Only equipping is allowed, and deselecting a vehicle always fails.
        /// </summary>
        public bool CanSelect(bool state)
        {
            return (this.GetStatus() == StatusModelHouse.CanUse && state);
        }

        public bool Select(bool state)
        {
            if (CanSelect(state))
            {
                GarageController.I.ActivateCar(SlotID);
                return true;
            }
            return false;
        }

        public StatusModelHouse GetStatus()
        {
            if (this.Available == 0) return StatusModelHouse.Unavailable;
            if (this.IsUsed()) return StatusModelHouse.Used;
            return StatusModelHouse.CanUse;
        }

        public bool IsUsed()
        {
            // Because this is always false, a vehicle never shows as Used and can be selected
            // again.
            return false; // Как только выбрал, сделает именно ее активной с ADD_ID - SlotID
        }
    }
}
