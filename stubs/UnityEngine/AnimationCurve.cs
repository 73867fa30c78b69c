// Stand-in for the Unity engine: AnimationCurve (Evaluate is linear between keys, holds the end values outside).
namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// Keys carry only times and values, with no tangents, so the curved shapes Unity makes
        /// between keys are not reproduced.
        /// </summary>
        [SerializeField] private float[] m_Times = new float[0];
        [SerializeField] private float[] m_Values = new float[0];

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            AnimationCurve curve = new AnimationCurve();
            if (timeStart == timeEnd)
            {
                curve.m_Times = new[] { timeStart };
                curve.m_Values = new[] { valueStart };
            }
            else if (timeStart < timeEnd)
            {
                curve.m_Times = new[] { timeStart, timeEnd };
                curve.m_Values = new[] { valueStart, valueEnd };
            }
            else
            {
                curve.m_Times = new[] { timeEnd, timeStart };
                curve.m_Values = new[] { valueEnd, valueStart };
            }
            return curve;
        }

        public float Evaluate(float time)
        {
            int n = m_Times.Length;
            if (n == 0)
                return 0f;
            if (time <= m_Times[0])
                return m_Values[0];
            if (time >= m_Times[n - 1])
                return m_Values[n - 1];
            int i = 1;
            while (m_Times[i] < time)
                i++;
            float t0 = m_Times[i - 1], t1 = m_Times[i];
            float k = t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
            return m_Values[i - 1] + (m_Values[i] - m_Values[i - 1]) * k;
        }
    }
}
