/*
 * Collects static helpers used across the game: a hex-string to Color parser, in-place list
 * swapping and shuffling, a normal-distribution sampler, a wrap-around integer, a Scrollbar event
 * trigger and a child-destroying GameObject extension. MasterTimer, after the static class, is a
 * countdown that subtracts scaled, fixed, unscaled or explicit elapsed time on each Update call
 * and reports when its value drops below zero. Callers set the rhythm: they call one Update method
 * per frame or tick, then refill the timer with Reset or AAANNNNAME_NO_TIMERSSSSS once it reports
 * an end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static System.Math;


public static class MasterScript
{
    /// <summary>
    /// Reads the first six characters as RR, GG and BB hex pairs, so "FF8000" gives red 255, green
    /// 128 and blue 0; alpha is always 255, and any characters after the sixth are ignored.
    /// </summary>
    public static Color HexToColor(string hexCode)
    {
        //https://forum.unity.com/threads/convert-hexadecimal-to-rgb-color-like-google-chrome-photoshop.673551/
        var red = byte.Parse(hexCode.Substring(0, 2), NumberStyles.HexNumber);
        var green = byte.Parse(hexCode.Substring(2, 2), NumberStyles.HexNumber);
        var blue = byte.Parse(hexCode.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(red, green, blue, 255);
    }


    /// <summary>
    /// Shared generator for ShuffleList_System_Random; RandomNormal instead uses whatever Random
    /// the caller passes in.
    /// </summary>
    public static System.Random rand = new System.Random();
    /// <summary>
    /// Exchanges two elements in place; both indexes must lie inside the list, or the indexer
    /// throws.
    /// </summary>
    public static void Swap<T>(this List<T> List, int Index1, int Index2)
    {
        var Temp = List[Index1];
        List[Index1] = List[Index2];
        List[Index2] = Temp;
    }

    /// <summary>
    /// Makes Count × 10 swaps between two random indexes from Unity's generator; the int overload
    /// of Range excludes its upper bound, so with start = 2 and 5 items, all 50 swaps stay within
    /// indexes 2 to 4. An empty list makes no swaps.
    /// </summary>
    public static void ShuffleList<T>(ref List<T> List, int start = 0)
    {
        for (int i = 0; i < List.Count * 10; i++)
        {
            List.Swap(UnityEngine.Random.Range(start, List.Count), UnityEngine.Random.Range(start, List.Count));
        }
    }


    /// <summary>
    /// Visits each index i once and swaps it with a System.Random pick in [start, Count), because
    /// Next excludes its upper bound.
    /// </summary>
    public static void ShuffleList_System_Random<T>(ref List<T> List, int start = 0)
    {
        for (int i = 0; i < List.Count; i++)
        {
            List.Swap(i, rand.Next(start, List.Count));
        }
    }

    /// <summary>
    /// Samples a standard normal value with the polar form of Box-Muller, spreading the two values
    /// from each accepted draw over consecutive calls.
    /// </summary>
    public static class RandomNormal
    {
        // Need to preserve state between calls due to how Box-Muller works, generating
        // 2 random values for every calculation
        private static bool hasDeviate;
        /// <summary>
        /// Static, so the cached second value is shared by every caller and returned on the next
        /// call even when a different Random instance is passed.
        /// </summary>
        private static double storedDeviate;


        /// <summary>
        /// Obtains a normally distributed random value with a mean of 0.0 and a standard
        /// deviation of 1.0
        /// </summary>
        /// <param name="random">The Random instance to use.</param>
        /// <returns>A normally distributed random value</returns>
        public static double ClassicCC_Test(System.Random random)
        {
            // Use Box-Muller algorithm
            if (hasDeviate)
            {
                hasDeviate = false;
                return storedDeviate;
            }

            double u1, u2;
            double s;
            do
            {
                // Draws a point in the square [-1, 1) × [-1, 1) and keeps it only if s lies
                // strictly inside the unit circle and above 0.0001, which keeps Log(s) / s finite.
                u1 = 2.0 * random.NextDouble() - 1.0;
                u2 = 2.0 * random.NextDouble() - 1.0;
                s = u1 * u1 + u2 * u2;
            } while (s >= 1.0 || Mathf.Abs((float)s) <= 0.0001f);
            
            // For u1 = 0.3 and u2 = 0.4, s = 0.25 and mul = Sqrt(-2 · ln 0.25 / 0.25) ≈ 3.33, so
            // this call returns ≈ 1.0 and ≈ 1.33 is stored for the next one.
            double mul = Sqrt(-2.0 * Log(s) / s);
            storedDeviate = u2 * mul;

            hasDeviate = true;

            return u1 * mul;
        }

        /// <summary>
        /// Obtains a normally distributed random value with a given mean and standard deviation
        /// </summary>
        /// <param name="random">The Random instance to use.</param>
        /// <param name="val_0">The mean of the distribution</param>
        /// <param name="val_1">The standard deviation of the distribution</param>
        /// <returns>A normally distributed random value</returns>
        public static double GetByLinear01(System.Random random, int val_0, int val_1)
        {
            // Scales and shifts a standard deviate: with val_0 = 10 and val_1 = 2, a deviate of
            // 0.5 becomes 11.
            double k = (ClassicCC_Test(random) * val_1) + val_0;

            return k;
        }
    }



    /// <summary>
    /// Обёртка, Позволяющая при добавлении/вычитании в переменной вести себя как циклический буфер
    /// </summary>
    public class CircleInt
    {

        int _value;
        int _maxvalue;

        /// <summary>
        /// Обёртка, Позволяющая при добавлении/вычитании в переменной вести себя как циклический буфер
        /// </summary>
        CircleInt() { }

        /// <summary>
        /// Stores currentvalue as given without wrapping; only the Value setter and the ++ and --
        /// operators wrap.
        /// </summary>
        public CircleInt(int currentvalue, int maxvalue)
        {
            _value = currentvalue;
            _maxvalue = maxvalue;
        }

        public int Value
        {
            set
            {
                _value = value;
                // Corrects by one span of _maxvalue: with max 5, setting 5 stores 0 and setting -1
                // stores 4.
                if (_value >= _maxvalue)
                {
                    _value -= _maxvalue;
                }
                if (_value < 0)
                {
                    _value += _maxvalue;
                }
            }
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Lets a CircleInt be used wherever an int is expected, such as a list index; a null
        /// operand throws because Value is read from it.
        /// </summary>
        public static implicit operator int(CircleInt d)
        {
            return d.Value;
        }

        public static CircleInt operator ++(CircleInt instance)
        {
            // Returns a new instance rather than changing the operand, so other references to the
            // old object keep their value; with max 5, ++ on 4 gives 0.
            return new CircleInt(instance._value, instance._maxvalue) { Value = instance.Value + 1 };
        }

        public static CircleInt operator --(CircleInt instance)
        {
            return new CircleInt(instance._value, instance._maxvalue) { Value = instance.Value - 1 };
        }
    }


    public static void ClickButton(Scrollbar scroll)
    {
        // Runs the onValueChanged listeners with 1 but never sets the scrollbar's own value, so
        // only event subscribers react.
        var onvaluechange = scroll.onValueChanged;
        onvaluechange.Invoke(1);
    }


    public static void DestroyChildren(this GameObject root)
    {
        var t = root.transform;

        // Unity's Destroy takes effect at the end of the frame, so every child is still at its
        // index while this loop runs from the last one down to 0.
        for (int i = t.childCount - 1; i >= 0; --i)
        {
            UnityEngine.Object.Destroy(t.GetChild(i).gameObject);
        }
    }
}


public class MasterTimer
{
    /// <summary>
    /// Counts down toward zero in the Update methods, but counts up toward _maxtimer in
    /// UpdateInLoop.
    /// </summary>
    float Time = 0;
    float _maxtimer = 0;
    public const double SecondToHour = 1d / 60 / 60;
    bool StopTimer = false;

    float _speed = 1;

    /// <summary>
    /// The start value and the refill value are separate, so a timer created with _timer = 0
    /// reports an end on its first update.
    /// </summary>
    public MasterTimer(float _timer, float _maxtimer, float _speed = 1)
    {
        Time = _timer;
        this._maxtimer = _maxtimer;
        this._speed = _speed;
    }

    public float Speed { get => _speed; set => _speed = value; }

    public void Reset()
    {
        Time = _maxtimer;
        StopTimer = false;
    }

    /// <summary>
    /// Refills like Reset but leaves Stop untouched, so a stopped timer stays stopped.
    /// </summary>
    public void AAANNNNAME_NO_TIMERSSSSS()
    {
        Time = _maxtimer;
    }

    public float Progress01()
    {
        // Gives the share of _maxtimer still left: max 2 with 0.5 left gives 0.25. A max of zero
        // or less returns 0 so that nothing is divided by it.
        return _maxtimer > 0 ? Time / _maxtimer : 0;
    }

    public bool UpdateAndCheckEndFixed()
    {
        if (StopTimer)
        {
            return false;
        }

        Time -= TimeManager.TimeFixedDeltaTime * _speed;

        // The test is strict, so a value of exactly 0 still counts as running.
        return Time < 0;
    }

    public bool UpdateAndCheckEndFixed(TimeSpan span)
    {
        if (StopTimer)
        {
            return false;
        }

        // Subtracts the span's seconds directly; Speed is not applied on this path.
        Time -= (float)span.TotalSeconds;

        return Time < 0;
    }

    /// <summary>
    /// You can reset and end
    /// </summary>
    /// <returns></returns>
    public bool UpdateAndCheckEnd()
    {
        if (StopTimer)
        {
            return false;
        }

        Time -= TimeManager.TimeDeltaTime * _speed;

        return Time < 0;
    }


    public bool UpdateAndReset()
    {
        // Refills as soon as an end is reported, so the caller sees one true per period, and any
        // time left below zero is dropped by the refill.
        var result = UpdateAndCheckEnd();
        if (result) AAANNNNAME_NO_TIMERSSSSS();

        return result;
    }

    /// <summary>
    /// еще не закончилось ли время?
    /// </summary>
    /// <returns></returns>
    public bool UpdateInLoop()
    {
        if (StopTimer)
        {
            return false;
        }

        // Counts upward here and ends when Time reaches _maxtimer; nothing in this method resets
        // it.
        Time += TimeManager.TimeDeltaTime * _speed;

        return Time >= _maxtimer;
    }


    public bool UpdateNonScale()
    {
        if (StopTimer)
        {
            return false;
        }

        // Uses TimeManager's unscaled delta, still multiplied by Speed.
        Time -= TimeManager.UnscaledDeltaTime * _speed;

        return Time < 0;
    }

    public float Timer { get => Time; set => Time = value; }

    public bool Stop { get => StopTimer; set => StopTimer = value; }

    public static float TimeSpanToHour01(TimeSpan time)
    {
        // Converts to hours without clamping: 90 minutes gives 1.5.
        return (float)(time.TotalSeconds * SecondToHour);
    }
}
