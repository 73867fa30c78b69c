using UnityEngine;
using System.Collections.Generic;

public class TimerController : MonoBehaviour
{
    // Identificator for no timer
    public const int NULL_ID = -1;

    public static bool Can
    {
        get
        {
            return Instance != null && Instance.gameObject != null;
        }
    }

    public static TimerController Instance;

    // Массив активных таймеров
    List<TimerData> Timers;

    /// <summary>
    /// Количество активных таймеров
    /// </summary>
    int timersCount = 0;

    // Identificator Control
    int LastCreatedID = NULL_ID;

    // Index of the timer whose action is running in Update, or -1
    int updateIndex = -1;

    // Переменная для временного хранения таймера 
    TimerData temp;
    bool _pause = false;
    float tp;
    /// <summary>
    /// While paused, no timer gains time and none fires.
    /// </summary>
    public void Pause(bool tr)
    {
        if (_pause == tr)
        {
            return;
        }
        _pause = tr;
    }
    /// <summary>
    /// Запускает таймер. Если возвращает NULL_ID в случае ошибки
    /// </summary>
    /// <param name="AfterTime">Сколько времени нужно подождать для вызова и завершения таймера</param>
    public static int SetTimer(float AfterTime, System.Action actionOn, bool UnscaledTime = false)
    {
        // Without a live instance, nothing is scheduled and NULL_ID is returned.
        return Can ? Instance.SetTimerPrivate(AfterTime, actionOn, UnscaledTime) : NULL_ID;
    }
    /// <summary>
    /// Запускает таймер. Если возвращает NULL_ID в случае ошибки
    /// </summary>
    /// <param name="AfterTime">Сколько времени нужно подождать для вызова и завершения таймера</param>
    public int SetTimerPrivate(float AfterTime, System.Action actionOn, bool UnscaledTime = false)
    {
        if (actionOn == null)
            return NULL_ID;
        temp = new TimerData
        {
            Timer = 0,
            ActionOn = actionOn,
            UnscaleTime = UnscaledTime,
            CounterTimer = AfterTime,
            ID = LastCreatedID + 1 == NULL_ID ? 0 : ++LastCreatedID,
        };
        Timers.Add(temp);
        timersCount++;        
        return temp.ID;
    }

    /// <summary>
    /// Останавливает работу таймера
    /// </summary>
    public static int StopTimer(int _id)
    {
        return Can ? Instance.StopTimerPrivate(_id) : NULL_ID;
    }
    public int StopTimerPrivate(int _id)
    {
        if (_id != NULL_ID)
        {
            for (int i = timersCount - 1; i >= 0; i--)
            {
                temp = Timers[i];
                if (temp.ID == _id)
                {
                    if (temp.ID == LastCreatedID) LastCreatedID--;
                    Timers.RemoveAt(i);
                    timersCount--;
                    if (i < updateIndex) updateIndex--;
                    break;
                }
            }
        }
        // Always NULL_ID, so callers can assign the result back to clear a stored ID.
        return NULL_ID;
    }

    /// <summary>
    /// Меняет время действия таймера и действие
    /// </summary>
    /// <param name="restart">Нуждается ли таймер в перезангуске</param>
    public int ChangeTimer(int _id, float AfterTime, System.Action actionOn, bool restart = true, bool create = false, bool UnscaledTime = false)
    {

        // A NULL_ID is accepted only when create is true.
        if (_id == NULL_ID && !create)
            return NULL_ID;
        var dd = actionOn == null;
        // A null action stops the timer. Even with create set, nothing new is made.
        if (dd)
        {
            StopTimerPrivate(_id);
        }
        else
        {
            for (int i = timersCount - 1; i >= 0; i--)
            {
                temp = Timers[i];                
                if (temp.ID == _id)
                {
                    temp.ActionOn = actionOn;
                    temp.UnscaleTime = UnscaledTime;
                    temp.CounterTimer = AfterTime;
                    if (restart)
                        temp.Timer = 0;
                    return _id;
                }
            }
        }
        return create && !dd ? SetTimerPrivate(AfterTime, actionOn, UnscaledTime) : NULL_ID;
    }

    private void Awake()
    {
        Instance = this;
        Timers = new List<TimerData>(10);
    }
    private void Update()
    {
        if (_pause) 
            return;
        float tr = Time.deltaTime;
        float tr2 = Time.unscaledDeltaTime;
        // The loop runs backwards so RemoveAt does not skip entries. Timers added by a callback
        // are appended past i and are not visited this frame.
        for (int i = timersCount - 1; i >= 0; i--)
        {
            temp = Timers[i];
            // The check runs before time is added, so a timer fires one frame after it reaches its
            // duration. At 60 fps, a 0.5 s timer fires on about frame 31, and a duration of 0 or
            // less fires on the next Update.
            if (temp.CounterTimer <= temp.Timer)
            {
                // The timer is removed before its action runs, so the callback can set a new
                // timer.
                Timers.RemoveAt(i);
                timersCount--;
                updateIndex = i;
                if (temp.ActionOn != null)
                    temp.ActionOn();
                i = updateIndex;
                updateIndex = -1;
            }
            else
            {
                temp.Timer += temp.UnscaleTime ? tr2 : tr;
            }
        }        
    }

    class TimerData
    {
        public float Timer;
        public float CounterTimer;
        public System.Action ActionOn;        
        public bool UnscaleTime;
        public int ID;
    }
}
