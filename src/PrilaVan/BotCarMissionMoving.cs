/*
 * Moves a spawned object along the mission's waypoint list, one straight segment per waypoint,
 * after an initial delay. Start takes the object from the spawner, builds the delay timer and
 * calls EndInit so the base class starts tracking the first waypoint. Each frame the head of
 * m_Tasks is the target, and the position reached is handed to that waypoint's Check. The first
 * segment eases with curveFadeIn, the last with curveFadeOut, and the ones between are linear.
 */
using UnityEngine;

namespace PrilaVan
{
    public class BotCarMissionMoving : IMission
    {
        [SerializeField] private float speed = 1f;
        [SerializeField] private AnimationCurve curveFadeIn;
        [SerializeField] private AnimationCurve curveFadeOut;
        [SerializeField] private float preTimer;
        [SerializeField] private SpawnerForWaypoint m_Prefab;

        private Transform tf;
        private DestinationData tfDestination = new DestinationData();
        private MasterTimer mt;
        private int counter;
        /// <summary>
        /// Waypoint total, taken once in Start and compared with counter to find the last segment
        /// while m_Tasks itself may shrink.
        /// </summary>
        private int count;

        private SimpleWaypoint prevTask;
        private Vector3 pos1;
        private Vector3 pos2;

        private float timer;
        private float curveRatio;
        private float lengthRatio;

        void Start()
        {
            tf = m_Prefab.Get().transform;
            mt = new MasterTimer(preTimer, preTimer);
            counter = -1;
            count = m_Tasks.Count;
            EndInit();
        }

        void Update()
        {
            if (!mt.UpdateAndCheckEnd())
            {
                return;
            }

            SimpleWaypoint waypes = GetCurrentTask();

            if (waypes == null || tf == null)
            {
                // The route has run out or the moved object is gone, so the component removes
                // itself.
                Destroy(this);
                return;
            }

            if (waypes != prevTask)
            {
                prevTask = waypes;
                timer = 0f;
                counter++;
                pos1 = tf.position;
                pos2 = waypes.transform.position;
                tf.LookAt(pos2);
                // Inverse segment length, so timer runs 0 to 1 at speed units per second: a
                // 10-unit segment at speed 2 gains 0.2 per second and takes 5 seconds.
                lengthRatio = 1f / (pos2 - pos1).magnitude;
            }

            timer += TimeManager.TimeDeltaTime * speed * lengthRatio;

            if (timer > 1)
            {
                timer = 1;
            }

            if (counter > 0 && counter < count - 1)
            {
                curveRatio = timer;
            }
            else if (counter == 0)
            {
                curveRatio = curveFadeIn.Evaluate(timer);
            }
            else if (counter == count - 1 && counter != 0)
            {
                curveRatio = curveFadeOut.Evaluate(timer);
            }

            tf.position = Vector3.Lerp(pos1, pos2, curveRatio);

            waypes.Check(tfDestination.SetPosition(tf.position));
        }
    }
}
