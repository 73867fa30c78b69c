/*
 * Generic waypoint task contract: a condition and a failed condition of type T, a Check over
 * IData, activation, deactivation and failure events, a target transform, and Deactivate.
 */
using UnityEngine;

namespace PrilaVan
{
    public interface IWaypointTask<T>
    {
        T Condition { get; set; }
        T FailedCondition { get; set; }

        void Check(IData data);

        event WaypointEvent OnActivation;
        event WaypointEvent OnDeactivation;
        event WaypointEvent OnFailed;

        Transform Target();
        void Deactivate();
    }
}
