/*
 * Caches the first IContactEnter in its children, inactive ones included, on Awake, and forwards
 * each write to the Active property to that component's Active method.
 */
using UnityEngine;
using OSM;

namespace OSM
{
    public class OSM_QG_View : MonoBehaviour
    {
        IContactEnter View;

        void Awake()
        {
            View = GetComponentInChildren<IContactEnter>(true);
        }

        void Update()
        {

        }

        public bool Active
        {
            set
            {
                View.Active(value);
            }
        }

        #region Callbacks

        void Callback_MissionChange(OSMQuestGiverState state)
        {

        }
        #endregion
    }
}
