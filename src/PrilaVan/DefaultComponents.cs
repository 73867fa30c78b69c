using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// The GameObject and Transform of a component, read once.
    /// </summary>
    public class DefaultComponents
    {
        public readonly GameObject GO;
        public readonly Transform TF;

        public DefaultComponents(Component owner)
        {
            GO = owner.gameObject;
            TF = owner.transform;
        }
    }
}
