namespace OSM
{
    public enum OSMQuestGiverState
    {
        Init,
        /// <summary>
        /// Activated, but no mission is ready yet.
        /// </summary>
        NoReady,// активирован но еще нет готовой миссии
        /// <summary>
        /// Checking whether any missions are available.
        /// </summary>
        EmptyMission,// проверяет наличие доступных миссий
        /// <summary>
        /// Ready to give out a mission.
        /// </summary>
        Ready,// готов дать миссию
        Wait,
        /// <summary>
        /// The mission has started; the giver is waiting.
        /// </summary>
        MissionStart,// миссия начала, сдающий в ожидании
        /// <summary>
        /// The mission is complete, the dialog is active, and moving to another room is possible.
        /// </summary>
        MissionComplete// миссия завершена, активен диалог и возможен переход в другую комнату
    }
}
