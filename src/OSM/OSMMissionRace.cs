namespace OSM
{
    /// <summary>
    /// Race mission: RaceController runs the track of the vehicle's category (0 cars, 1
    /// motorcycles) for TargetCount laps. Winning completes the mission; an interrupted race, or
    /// one that ends without a win, fails it.
    /// </summary>
    public class OSMMissionRace : OSMMissionTemplate
    {
        readonly CategoryVehicle category;

        public OSMMissionRace(OSMMissionInfo _info, CategoryVehicle category)
        {
            Info = _info;
            this.category = category;
        }

        protected override void m_Start()
        {
            RaceController.I.Cicles = Info.TargetCount;
            RaceController.I.OnWin += m_Complete;
            RaceController.I.OnInterruptRace += m_Fail;
            RaceController.I.OnEndRace += m_Fail;
            RaceController.I.AAAAAAAAAAAAAAAAAAAAux((int)category);
            InvokeChange();
        }

        protected override void Cancel()
        {
            RaceController.I.OnWin -= m_Complete;
            RaceController.I.OnInterruptRace -= m_Fail;
            RaceController.I.OnEndRace -= m_Fail;
            // A mission cancelled while racing ends the race too (the end is done once).
            RaceController.I.AAAAAAAAAAAAAAAAAvo();
        }
    }
}
