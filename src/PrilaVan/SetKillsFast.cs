/*
 * Gives each Kill in waypoints a target through SetCostilTarget, either in matching order or in
 * reverse order. targets must have at least as many entries as waypoints.
 */
using UnityEngine;

namespace PrilaVan
{
    public class SetKillsFast : MonoBehaviour
    {
        public Kill[] waypoints;
        public Transform[] targets;

        public void AssignTargets()
        {
            for (int i = 0; i < waypoints.Length; ++i)
            {
                waypoints[i].SetCostilTarget(targets[i]);
            }
        }

        public void AssignTargetsReversed()
        {
            for (int i = 0; i < waypoints.Length; ++i)
            {
                // With three waypoints, waypoint 0 gets targets[2] and waypoint 2 gets targets[0].
                // The index is based on waypoints.Length, so any targets past that count are never
                // used.
                waypoints[i].SetCostilTarget(targets[waypoints.Length - 1 - i]);
            }
        }
    }
}
