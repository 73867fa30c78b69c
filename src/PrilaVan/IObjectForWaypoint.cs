using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Gives a mission the object it works with (a character, a car), made on demand.
    /// </summary>
    public abstract class IObjectForWaypoint : MonoBehaviour
    {
        protected bool isSpawned;

        public abstract void Spawn();

        public abstract void Despawn();

        /// <summary>
        /// The object, spawned first if it is not there yet.
        /// </summary>
        public abstract GameObject Get();
    }
}
