/*
 * Sends analytics events through UserAnalytics.SendEvent: a one-time session event once the device
 * has network reachability, and a play-time event each time unscaled game time passes the next
 * boundary in LimitTimers. The flags and the range table are static, so they outlive this instance
 * and carry over to later ones. Awake keeps only the first instance, which survives scene loads
 * when it sits at the root. Start builds the ranges, Update reports them in order, and the
 * component destroys itself once none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AnalyticGameTime : MonoBehaviour {
    /// <summary>
    /// One reporting window; Update sets Complete when it sends the window's event, and Start
    /// counts completed windows to know where to resume.
    /// </summary>
    class TimeRange {
        public float From;
        public float TO;
        public bool Complete;
    }
    public float[] LimitTimers;
    public bool ManualSession = true;
    public float TimeBetweenCheck = 1f;
    public float TimeEarlySession = 10f;

    static TimeRange[] ranges;
    int current = 0;

    static bool sessionReported = false; 
    static bool instanceCreated = false;
    static bool manualSessionSent = false;
    static bool sessionTimingSent = false;

    void Awake() {
        if (instanceCreated) {
            Destroy(this);
            return;
        }
        instanceCreated = true;
        if (transform.parent == null)
            DontDestroyOnLoad(this.gameObject);
        if (ManualSession && !sessionReported)
            StartCoroutine(WaitForInternet());
    }

    /// <summary>
    /// Any reachability other than NotReachable counts as online. Each send method checks its own
    /// static flag, so repeated calls send each event at most once.
    /// </summary>
    bool TryReportSession(bool early) {
        NetworkReachability reachability = Application.internetReachability;
        if (reachability != NetworkReachability.NotReachable) {
            SendManualSession();
            SendSessionTiming(early);
            sessionReported = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Polls every TimeBetweenCheck unscaled seconds. A success within the first TimeEarlySession
    /// seconds is reported as early; after that it keeps polling with no limit and reports as
    /// later. Example: 10 and 1 give about ten early checks.
    /// </summary>
    IEnumerator WaitForInternet() {
        float timer = TimeEarlySession;
        float _timeBetween = 0f;
        //ждем появления инета
        while (timer > 0) {
            if (TryReportSession(true))
                yield break;
            _timeBetween = 0;
            while (_timeBetween < TimeBetweenCheck) {
                _timeBetween += Time.unscaledDeltaTime;
                yield return null;
            }
            timer -= _timeBetween;
        }
        while (true) {
            if (TryReportSession(false))
                yield break;
            _timeBetween = TimeBetweenCheck;
            while (_timeBetween > 0) {
                _timeBetween -= Time.unscaledDeltaTime;
                yield return null;
            }
        }
    }
    void Start() {

        // Ranges already exist from an earlier instance, so current is set to the number of
        // completed windows.
        if (ranges != null && ranges.Length >0) {
            for (int i = 0; i < ranges.Length; i++)
                if (ranges[i].Complete)
                    current++;
            if (current >= ranges.Length) {
                Destroy(this);
                return;
            }
        } else {
            if (LimitTimers == null || LimitTimers.Length == 0) {
                Destroy(this);
                return;
            }

            // Boundaries are paired in array order: LimitTimers {60, 300} gives the windows 0-60
            // and 60-300.
            ranges = new TimeRange[LimitTimers.Length];
           
            ranges[0] = new TimeRange { From = 0f, TO = LimitTimers[0] };

            for (int i = 1; i < LimitTimers.Length; i++)
                ranges[i] = new TimeRange { From = LimitTimers[i - 1], TO = LimitTimers[i] };
        }
        LimitTimers = null;
    }
    void SendManualSession() {
        if (!manualSessionSent) {
            manualSessionSent = true;
            string eventName = string.Concat("MANUAL_SESSION");
            UserAnalytics.SendEvent(eventName);
        }
    }
    void SendSessionTiming(bool early) {
        if (!sessionTimingSent) {
            sessionTimingSent = true;
            string eventName = early ? "MANUAL_SESSION_EARLY" : "MANUAL_SESSION_LATER";
            UserAnalytics.SendEvent(eventName);
        }
    }
    void SendGameTimeEnd(TimeRange range) {
        // ToString("0") rounds to whole seconds, for example "GAME_TIME_END 0-60 seconds".
        string eventName = "GAME_TIME_END " + range.From.ToString("0") + "-" + range.TO.ToString("0") + " seconds";
        UserAnalytics.SendEvent(eventName);
    }
    private void Update() {
        if (ranges == null || current >= ranges.Length) {
            Destroy(this);
            return;
        }

        float t = Time.unscaledTime;
        // Time.unscaledTime ignores timeScale. At most one window is reported per frame, so when
        // several boundaries are passed at once they are reported over successive frames.
        if (t >= ranges[current].TO) {
            ranges[current].Complete = true;
            SendGameTimeEnd(ranges[current]);
            current++;
        }
    }
}
