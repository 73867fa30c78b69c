/*
 * Presents a weapon skin as a shop item. Status comes from the player's weapon controller, which
 * reports it Used when the current weapon of this kind carries skin ADD_ID. Selecting switches to
 * that weapon and applies the skin.
 */
namespace House
{
    /// <summary>
    /// Так так магазин ожидает только интерфейс модели <see cref="IHouseModel"/><br/>
    /// То создается экземпляр модели который будет наследовать родительскую модель - <see cref="WeaponModel"/>
    /// </summary>
    public class HouseWeapon : WeaponModel, IHouseModel
    {
        public HouseWeapon(WeaponsKinds type, int skinID)
        {
            this.Kind = type;
            this.ADD_ID = skinID;
            this.Init();
            this.Available = this.Visible = 1;
        }
        
        /// <summary>
        /// Only selection is supported; state false never passes, so a skin cannot be deselected
        /// here.
        /// </summary>
        public bool CanSelect(bool state)
        {
            return (state && this.GetStatus() == StatusModelHouse.CanUse);
        }

        public bool Select(bool state)
        {
            if (CanSelect(state))
            {
                // If the player has no controller for this kind, nothing changes, yet Select still
                // returns true because CanSelect passed.
                var controller = PlayerController.I.ControlWeapon.GetByType(Kind);
                if (controller != null) 
                {
                    // The weapon is switched only when the controller's ID differs from Kind. The
                    // skin is then applied in either case.
                    if (controller.Info.ID != (int)Kind)
                    {
                        PlayerController.I.ControlWeapon.ChangeWeapon(Kind);
                    }
                    PlayerController.I.ControlWeapon.ChoseSkinWeapon(Kind, ADD_ID);
                }
                return true;
            }
            return false;
        }
        
        public StatusModelHouse GetStatus()
        {
            if(this.Available == 0) return StatusModelHouse.Unavailable;
            if(this.IsUsed()) return StatusModelHouse.Used;
            return StatusModelHouse.CanUse;
        }

        /// <summary>
        /// Used only when the player has this kind with a TYPE equal to Kind and the skin equals
        /// ADD_ID.
        /// </summary>
        public bool IsUsed()
        {
            var info = PlayerController.I.ControlWeapon.GetByType(Kind);
            return (info != null && info.TYPE == (int)Kind && info.SkinID == ADD_ID);
        }
    }
}
