namespace House
{
    public enum HouseElementType
    {
        /// <summary>
        /// Up.
        /// </summary>
        Weapons, //вверх
        /// <summary>
        /// Down.
        /// </summary>
        Clothes, //вниз
        /// <summary>
        /// In the centre, towards oneself.
        /// </summary>
        Vehicles, //в центре на себя
        /// <summary>
        /// LAST is one past the real element types.
        /// </summary>
        LAST
    }
}
