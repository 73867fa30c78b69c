namespace OSM
{
    public enum OSMMissionState
    {
        /// <summary>
        /// Ready.
        /// </summary>
        Ready, //готовность
        /// <summary>
        /// Started.
        /// </summary>
        Start, //началась
        /// <summary>
        /// Finished successfully.
        /// </summary>
        Complete, //успешно завершена
        /// <summary>
        /// Failed.
        /// </summary>
        Fail, //провалена
        Cancel,
        PreStart
    }
}
