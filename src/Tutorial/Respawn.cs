/*
 * Puts a tipped-over object back upright. In Update, on ticks when DontRepeat.UpdateAndReset
 * returns true, it checks whether the object from obj is tilted more than 30 degrees from world up
 * and its Rigidbody has almost stopped. If so, RespawnAt moves the object one unit up and keeps
 * only its yaw. Init must run first, because m_TF and m_RB are filled there.
 */
using PrilaVan;
using UnityEngine;

namespace Tutorial
{
    public class Respawn : MonoBehaviour
    {
        [SerializeField]
        IObjectForWaypoint obj;
        Transform checkPoint;
        MasterTimer DontRepeat = new MasterTimer(1, 1, 1);
        Rigidbody m_RB;
        Transform m_TF;
        bool init;

        void Init()
        {
            // Guard so repeated calls do not look up the transform and Rigidbody again.
            if (init) return;

            var asd = obj.Get();
            m_TF = asd.transform;
            m_RB = asd.GetComponentInChildren<Rigidbody>(true);
            init = true;
        }

        void Start()
        {
            Init();
        }
        public void SetCheckPoint(Transform point)
        {
            checkPoint = point;
        }
        public void RespawnAt(Transform point)
        {
            // A null point falls back to this component's own transform.
            if (point == null)
                point = transform;


            Vector3 sfas = point.position;
            sfas.y += 1;
            m_TF.position = sfas;

            var test = m_TF.rotation;
            // Pitch and roll are set to zero and only the yaw is kept, so the object stands
            // upright facing its previous heading.
            m_TF.rotation = Quaternion.Euler(0, test.eulerAngles.y, 0);
        }

        void Update()
        {
            if (DontRepeat.UpdateAndReset()
                && Mathf.Abs(Vector3.Angle(m_TF.up, Vector3.up)) > 30)
            {
                // A squared speed of at most 0.01 means a speed of at most 0.1 units per second.
                if (m_RB.velocity.sqrMagnitude <= 0.01f)
                {
                    RespawnAt(m_TF);
                }
            }
        }
    }
}
