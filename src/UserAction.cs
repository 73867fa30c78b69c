public enum UserAction
{
    /// <summary>
    /// Waiting for the user's action; 0 is also the default value.
    /// </summary>
    None=0, // Ожидание действия пользователя
    Ignore, // Игнорировать сообщение
    Accept, // Принять действие (согласиться)
    Cancel, // Отменить действие (отказаться)
    Exit,    // Закрыть
}
