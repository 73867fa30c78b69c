/*
 * Makes this object pulse in scale on a repeating cycle run by two MasterTimer instances, and
 * stops for good after the button has been released a set number of times. Update waits for
 * m_TimerOn to report its end, then calls Pulse each frame until m_TimerPreogress reports its end,
 * then resets both timers and the scale. A release does the same reset early and bumps a
 * PlayerPrefs counter that persists across sessions.
 */
using UnityEngine;

namespace Bonuses
{
    public class ButtonPlus : MonoBehaviour
    {
        [SerializeField]
        private UIPointerDownUpElements button;
        private Vector3 Scale;
        private Transform Knopka;
        private bool Inc;
        [SerializeField]
        private float MaxSize = 2f;
        [SerializeField]
        private float RestartSeconds = 180f;
        [SerializeField]
        private float Duration = 30f;
        [SerializeField]
        private int CountScaleBetweenSession = 5;
        private MasterTimer m_TimerOn;
        private MasterTimer m_TimerPreogress;
        private bool End;

        private void Start()
        {
            Knopka = transform;
            Scale = Knopka.localScale;
            m_TimerOn = new MasterTimer(0f, RestartSeconds, 1f);
            m_TimerPreogress = new MasterTimer(0f, Duration, 1f);
            // The counter comes from PlayerPrefs, so once the limit was reached in an earlier
            // session the button never pulses again. Disabling here also runs OnDisable, which
            // drops the subscription made in OnEnable.
            if (PlayerPrefs.GetInt("PlusScaling", 0) == CountScaleBetweenSession)
            {
                enabled = false;
            }
        }

        private void OnEnable()
        {
            button.Callback += OnButtonCallback;
        }

        private void OnDisable()
        {
            button.Callback -= OnButtonCallback;
        }

        private void OnButtonCallback(int pointerId, bool isDown)
        {
            // Only the pointer-up half of a click counts, so each press and release adds one to
            // the counter.
            if (isDown)
            {
                return;
            }
            m_TimerPreogress.Timer = 0f;
            m_TimerOn.AAANNNNAME_NO_TIMERSSSSS();
            Knopka.localScale = Vector3.one;
            int releaseCount = PlayerPrefs.GetInt("PlusScaling", 0);
            releaseCount++;
            PlayerPrefs.SetInt("PlusScaling", releaseCount);
            if (releaseCount == CountScaleBetweenSession)
            {
                enabled = false;
            }
        }

        /// <summary>
        /// Scale changes by one unit per second on every axis, so with MaxSize 2 a full grow from 1
        /// takes about one second. Inc starts false, so the first pulse shrinks until x reaches 1
        /// before growing. A frame can overshoot either limit by its delta.
        /// </summary>
        private void Pulse()
        {
            if (Inc)
            {
                Knopka.localScale += Vector3.one * Time.deltaTime;
                if (Knopka.localScale.x >= MaxSize)
                {
                    Inc = false;
                }
            }
            else
            {
                Knopka.localScale -= Vector3.one * Time.deltaTime;
                if (Knopka.localScale.x <= 1f)
                {
                    Inc = true;
                }
            }
        }

        private void Update()
        {
            if (End)
            {
                return;
            }
            if (m_TimerOn != null && m_TimerOn.UpdateAndCheckEnd())
            {
                if (m_TimerPreogress != null && !m_TimerPreogress.UpdateInLoop())
                {
                    Pulse();
                    return;
                }
                m_TimerPreogress.Timer = 0f;
                m_TimerOn.AAANNNNAME_NO_TIMERSSSSS();
                Knopka.localScale = Vector3.one;
            }
        }
    }
}
