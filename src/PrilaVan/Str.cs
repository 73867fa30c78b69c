namespace PrilaVan
{
    /// <summary>
    /// Names of the dialogs that are not numbered (see MissionsDialogs).
    /// </summary>
    public static class Str
    {
        public const string PCD_TIP_Tommy = "PCD_TIP_Tommy";
        public const string TommyTank10 = "TommyTank10";
    }
}
