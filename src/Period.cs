using UnityEngine;

[System.Serializable]
public class Period
{
    [SerializeField]
    float m_PeriodTime;
    [SerializeField]
    bool m_RealTime;

    float timer;

    public Period() { }

    public Period(float PeriodTime)
    {
        m_PeriodTime = PeriodTime;
    }
	/// <summary>
	/// Установить таймер на текущее время
	/// </summary>
    public void Start()
    {
        // timer holds the deadline, not the elapsed time.
        timer = (m_RealTime ? Time.realtimeSinceStartup : Time.time) + m_PeriodTime;
    }

	/// <summary>
	/// Установить таймер на текущее время
	/// </summary>
	public void Start(float PeriodTime)
	{
		timer = (m_RealTime ? Time.realtimeSinceStartup : Time.time) + PeriodTime;
	}

	/// <summary>
	/// Вызывать периодически не чаще периода, в периоде есть защита
	/// </summary>
	/// <returns><c>true</c> если периуд прошел .</returns>
	public bool IsPeriodPassed()
    {
        // realtimeSinceStartup ignores Time.timeScale; the check is strict, so it passes only
        // after the deadline.
        float _curTime = m_RealTime ? Time.realtimeSinceStartup : Time.time;
        return  _curTime > timer;
    }

}
