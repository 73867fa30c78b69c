namespace House
{
    /// <summary>
    /// Наследует модель <see cref="ClothModel"/> для просмотра данных персонажа в магазине,
    /// это так же касается и функций Init. Но теперь добавлен интерфейс <see cref="IHouseModel"/>, для работы 
    /// в магазине. Увы но все предусмотреть сложно, пришлось добавить на ходу работу с медалями.
    /// </summary>
    public class HouseCloth : ClothModel, IHouseModel
    {
        public HouseCloth(ClothKinds type)
        {
            this.Kind = type;
            Init();
            // This is set after Init, so the item always ends up available and visible in the
            // shop.
            this.Available = this.Visible = 1;
        }

        /// <summary>
        /// Passing true (equip) is allowed only from CanUse, and passing false (unequip) only from
        /// Used.
        /// </summary>
        public bool CanSelect(bool state)
        {
            StatusModelHouse status = this.GetStatus();
            return (state && status == StatusModelHouse.CanUse || !state && status == StatusModelHouse.Used);
        }

        public bool Select(bool state)
        {
            if (CanSelect(state))
            {
                PlayerController.I.ControlCloth.SettingCloth((ClothKinds)this.Kind, state);
                return true;
            }
            return false;
        }

        public StatusModelHouse GetStatus()
        {
            // Unavailable is checked first, so an unavailable item never reports Used.
            if(this.Available == 0) return StatusModelHouse.Unavailable;
            if(this.IsUsed()) return StatusModelHouse.Used;
            return StatusModelHouse.CanUse;
        }

        public bool IsUsed()
        {
            return PlayerController.I.ControlCloth.CheckCloth((ClothKinds)this.Kind);
        }
    }
}
