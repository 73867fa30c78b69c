public enum StatusModelHouse
{
    /// <summary>
    /// There is no model for the first object; always use it.
    /// </summary>
    Unavailable,//нет модели под первый объект, всегда использовать
    /// <summary>
    /// The first model exists, but it is reserved.
    /// </summary>
    Lock,//первая модель есть, но модель зарезервированна
    /// <summary>
    /// The first model exists and is in use; a queue can be set up.
    /// </summary>
    Used,//первая модель есть, модель используется, можно организовать очередь
    /// <summary>
    /// The model is available for use.
    /// </summary>
    CanUse//модель доступна для использования
}
