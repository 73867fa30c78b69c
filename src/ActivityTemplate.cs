using System;                                   // EventArgs
using UnityEngine;

// базовый класс для компонентов, активизацию/запуск/отработку которых требуется контролировать из диспетчера
public abstract class ActivityTemplate : FreeMonoBehaviourTemplate
{
    // сообщаем о начале или окончании отработки данного компонента
    private ActiveEventArgs args = new ActiveEventArgs(); // параметры для извещения диспетчера
    /// <summary>
    /// Null until a dispatcher subscribes; notifications before that are dropped silently.
    /// </summary>
    public event ActiveEventHandler Activity = null;

    /// <summary>
    /// Status busy is reported once, after Awake and the first OnEnable have run.
    /// </summary>
    protected override void InitStart()          // Use this for initialization
    {
        // компоненты вида Template при инициализации относим к категории активных.
        SetStatus(1);
    }

    // вызывается из OnDisable()
    protected override void SetDisable()
    {
        // Требуется во всех случаях извещать диспетчер,
        // т.к. OnDisable является страховочным вариантом извещения.
        SetStatus(0);
    }

    // вызывается из OnEnable() только если удовлетворятся условие isInit == true
    protected override void SetEnable()
    {
        // Skipped on the first enable, since InitStart already reports busy from Start.
        SetStatus(1);
    }

    // посылается извещение диспетчеру: status = 0 (компонент "свободен") или 1 (компонент "занят").
    public void SetStatus(int status)
    {
        // One args instance is reused, so a handler that keeps it sees later status changes.
        args.Status = status;
        if (Activity != null) Activity(this, args);
    }
}
