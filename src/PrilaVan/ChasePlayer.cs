using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Waypoint що відслідковує гравця.
    /// </summary>
    public class ChasePlayer : ChaseTarget
    {
        private void Start()
        {
            // Set in Start, not Awake, so the player target is bound after the base Awake has run
            // InitConditions.
            SetCostilTarget(PlayerController.I.PlayerTarget.transform);
        }
    }
}
