using System;
using UnityEngine;

namespace OptimizeOnDistance
{
    /// <summary>
    /// Puts its object's renderer under DisableRenderOnDistance, which hides it while the player
    /// is farther away than distance.
    /// </summary>
    public class RenderOnDistance : MonoBehaviour
    {
        public float distance = 100f;

        /// <summary>
        /// A static object keeps the position it had when its data was made.
        /// </summary>
        public bool isStatic = true;

        [NonSerialized]
        public RenderData data;

        public RenderData RenderDataCreator()
        {
            data = new RenderData();
            data.Renderer = GetComponent<Renderer>();
            // Without a renderer there is nothing to toggle (any value but 0 and 1).
            data.isRenderer = (byte)(data.Renderer == null ? 2 : data.Renderer.enabled ? 1 : 0);
            data.StaticPosition = transform.position;
            data.SqrDistance = distance * distance;
            data.CurSqrDist = data.SqrDistance;
            data.IsStatic = isStatic;
            data.tf = transform;
            return data;
        }

        private void OnEnable()
        {
            DisableRenderOnDistance.Register(data ?? RenderDataCreator(), true);
        }

        private void OnDisable()
        {
            DisableRenderOnDistance.Register(data, false);
        }
    }
}
