using System;
using UnityEngine;
using UnityEngine.Events;

namespace OSM
{
    /// <summary>
    /// The one countdown of the side missions and of the quest giver's wait panel: started with a
    /// time, it tells the time left every frame (TimedEvent) until it reaches zero (TimerEnd).
    /// </summary>
    public class OSMTimeController : MonoBehaviour
    {
        public static OSMTimeController I;

        public event UnityAction<TimeSpan> TimedEvent;
        public event UnityAction TimerEnd;

        TimeSpan left;
        bool running;
        bool unscaled;

        void Awake()
        {
            I = this;
        }

        /// <summary>
        /// Counts down from time; on unscaled time it also runs while the game is paused.
        /// </summary>
        public void StartTimer(TimeSpan time, bool unscaled)
        {
            left = time;
            this.unscaled = unscaled;
            running = true;
        }

        public void StopTimer()
        {
            running = false;
        }

        public void AddTimeToTimer(TimeSpan time)
        {
            left += time;
        }

        void Update()
        {
            if (!running) return;

            left -= TimeSpan.FromSeconds(unscaled ? TimeManager.UnscaledDeltaTime : TimeManager.TimeDeltaTime);
            bool end = left <= TimeSpan.Zero;
            if (end)
            {
                left = TimeSpan.Zero;
                running = false;
            }
            if (TimedEvent != null) TimedEvent(left);
            if (end && TimerEnd != null) TimerEnd();
        }

        /// <summary>
        /// Minutes and seconds, e.g. 2 min 5.7 s gives "02:05".
        /// </summary>
        public static string GetStringFromTimeSpane(TimeSpan time)
        {
            return ((int)time.TotalMinutes).ToString("00") + ":" + time.Seconds.ToString("00");
        }
    }
}
