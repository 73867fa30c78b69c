/// <summary>
/// Таймер для блокировки выполнения повторяемых действий.
/// </summary>
internal class TimerActionModule
{
    /// <summary>
    /// Counts down by TimeManager.TimeDeltaTime only while positive, so it can end slightly below
    /// 0.
    /// </summary>
    float timetoStep { get; set; }
    float currentTime;

    public TimerActionModule(float timer = 0)
    {
        SetTimerUntilActionComplite(timer);
    }

    /// <summary>
    /// Устанавливает значение таймера, сколько секунд таймер должен обновлятся после истечения.
    /// </summary>
    public void SetTimerUntilActionComplite(float timetoStep)
    {
        this.timetoStep = timetoStep;
    }

    /// <summary>
    /// Начать таймер с заданного в начальном сеттере значения.
    /// </summary>
    public void Reset()
    {
        // Example: with a step of 0.5, CanAct returns 0 until 0.5 s of deltas have passed.
        currentTime = timetoStep;
    }

    public void Update()
    {
        if (currentTime > 0) currentTime -= TimeManager.TimeDeltaTime;
    }

    /// <summary>
    /// Активная ли задержка исхода действия по таймеру.
    /// </summary>
    /// <returns>0 - ожидание действия; 1 - действие возможно</returns>
    public int CanAct()
    {
        if (currentTime <= 0)
            return 1;
        else
            return 0;
    }
}
