using UnityEngine;

namespace GameMaps
{
    /// <summary>
    /// Icon standard for all maps
    /// </summary>    
    public class MapIcon : MonoBehaviour
    {
        [SerializeField] GameObject GO;
        public Transform Trans;
        public SpriteRenderer Icon;
        public bool isScaleable = true;
        public Vector3 baseScale = TransEx.V3One;
        public SpriteAnimations AnimControl;

        /// <summary>
        /// Destroys the GO field with UnityEngine.Object.Destroy, not this component's own object.
        /// </summary>
        public void Destroy()
        {
            if (GO != null)
                Destroy(GO);
        }

        /// <summary>
        /// Set zero rotation
        /// </summary>
        public void ZeroRot() { Trans.localRotation = TransEx.RotZero; }

        /// <summary>
        /// Zero rotation and unit scale, for an icon taken again from the pool
        /// </summary>
        public void ResetLocalAllData()
        {
            Trans.localRotation = TransEx.RotZero;
            Trans.localScale = TransEx.V3One;
        }

        /// <summary>
        /// Set parent
        /// </summary>
        public void SetParent(Transform parent)
        {
            // Local rotation is zeroed after reparenting so the icon does not take on the parent's
            // orientation.
            Trans.SetParent(parent);
            ZeroRot();
        }

        public void Active(bool state)
        {
            GO.SetActive(state);
        }

        /// <summary>
        /// Local scale
        /// </summary>
        public void SetScale(Vector3 scale) { Trans.localScale = scale; }

        /// <summary>
        /// Position with 275height
        /// </summary>
        public void SetPos(Vector3 pos) 
        {
            // Height is always 275; the y passed in is ignored.
            pos.y = 275;
            Trans.position = pos;
        }

        /// <summary>
        /// Sorthing Order
        /// </summary>
        public void SetSortingOrder(int order) { Icon.sortingOrder = order; }
    }
}
