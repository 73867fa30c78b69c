namespace PrilaVan
{
    /// <summary>
    /// Where a named dialog is shown.
    /// </summary>
    public enum DialogMissionWindowType
    {
        /// <summary>
        /// A tip in the small panel.
        /// </summary>
        PCD_TIP
    }
}
