using UnityEngine;

namespace OSM
{
    /// <summary>
    /// The places of the car steal mission: the car waits at the final checkpoint (a circle that
    /// is shown while the player is not in the car) and is delivered to MainCheckPoint.
    /// </summary>
    public class WaypointsCars : MonoBehaviour
    {
        public static WaypointsCars I;

        public TriggerZone MainCheckPoint;
        public Transform FinalCheckpoint;

        void Awake()
        {
            I = this;
        }

        public Transform GetFinalCheckpoint()
        {
            return FinalCheckpoint;
        }

        public void ShowFinalCheckpoint()
        {
            FinalCheckpoint.gameObject.SetActive(true);
        }

        public void HideFinalCheckpoint()
        {
            FinalCheckpoint.gameObject.SetActive(false);
        }
    }
}
