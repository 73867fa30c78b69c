/*
 * Tracks one timed bonus. InvokeBonus runs the constructor's callback and then ClickDone, which
 * arms the timer from zero. Each Tick while armed adds one to CurrentTime, and reaching mainTime
 * raises TimeIsOutEvent and disarms the bonus. GetBothTimeEvent reports current and full time on
 * every set.
 */
using System;
using UnityEngine;
public class BonusContainer
{
    public int Numbers =1;
    public string Name;
    public GiftType Type;
    public int mainTime;
    public int WatchCount = 1;

    public BonusType bonusType;
    public event Action<BonusType> TimeIsOutEvent;

    bool _active = false;
    int currentTime;



    public BonusContainer(string name, GiftType type, BonusType bType, int watch=1, int nums = 0, Action callback = null, int _timer=0)
    {
        Name = name;
        Type = type;
        bonusType = bType;
        Numbers = nums;
        mainTime = currentTime = 0;
        WatchCount = watch;
        // ClickDone is attached only together with a callback, so without one InvokeBonus does
        // nothing and the bonus never becomes active.
        if (callback != null)
        {
            BonusCallback += callback;
            BonusCallback += ClickDone;
        }

        SetTime(_timer);

    }

    public event Action<int,int> GetBothTimeEvent;

    public event Action  BonusCallback;
    public void InvokeBonus()
    {
        if (BonusCallback != null)
        { BonusCallback(); }
    }  

    public int CurrentTime
    {
        get
        {
            return currentTime;
        }
        set
        {
            // Example: with mainTime 3, three Ticks give 1, 2, 3, and the third raises
            // TimeIsOutEvent and reports (3, 3) twice. With mainTime 0 the first Tick times out at
            // once.
            currentTime = Mathf.Clamp(value, 0, mainTime);
            
            if (GetBothTimeEvent != null)
                GetBothTimeEvent(currentTime, mainTime);

            if (currentTime >= mainTime)
            {
                TimeIsOutEvent?.Invoke(bonusType);
                _active = false;

                currentTime = mainTime;
                if (GetBothTimeEvent != null)
                    GetBothTimeEvent(currentTime, mainTime);
            }

                
        }
    }

    void ClickDone()
    {
        _active = true;
        currentTime = 0;
    }
    public bool IsActive()
    {
        return  _active;
    }
    public void SetTime(int timeF)
    {

        // Other bonus types start with elapsed time equal to the full time until ClickDone resets
        // it to zero.
        currentTime = bonusType == BonusType.InMoment ? 0 : timeF;
        mainTime = timeF;
    }

    public bool Tick()
    {
        if (_active)
        {
            CurrentTime++;
            return true;
        }

        return false;

    }

}
