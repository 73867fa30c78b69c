using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// A breakable object that comes back to its place once the player is far away.
    /// </summary>
    public interface IDestructible
    {
        Vector3 StartPosition { get; }

        void IfOutPlazeReturnObject();
    }
}
