using System;
using UnityEngine;

namespace OSM
{
    /// <summary>
    /// The route of the checkpoints mission: MainCheckPoint stands at the current point of Points
    /// and moves on to the next one each time it is passed; passing the last one finishes the route.
    /// </summary>
    public class CheckpointsCars : MonoBehaviour
    {
        public static CheckpointsCars I;

        public TriggerZone MainCheckPoint;
        public Transform[] Points;
        /// <summary>
        /// Seconds added to the mission's time for each checkpoint passed.
        /// </summary>
        public float AddedSeconds = 10f;

        public event Action Finish;

        int current;

        void Awake()
        {
            I = this;
            ResetCheckpoints();
        }

        public void ProgressNext()
        {
            current++;
            if (current < Points.Length)
            {
                MainCheckPoint.transform.position = Points[current].position;
            }
        }

        public float GetAddedSeconds()
        {
            return AddedSeconds;
        }

        /// <summary>
        /// Returns true once the last point has been passed, after telling Finish.
        /// </summary>
        public bool ContinueLoop()
        {
            if (current < Points.Length) return false;
            if (Finish != null) Finish();
            return true;
        }

        public void ShowAllCheckpoint()
        {
            SetPointsActive(true);
        }

        public void HideAllCheckpoit()
        {
            SetPointsActive(false);
        }

        void SetPointsActive(bool active)
        {
            for (int i = 0; i < Points.Length; i++)
            {
                Points[i].gameObject.SetActive(active);
            }
        }

        public void ResetCheckpoints()
        {
            current = 0;
            MainCheckPoint.transform.position = Points[0].position;
            ShowAllCheckpoint();
        }
    }
}
