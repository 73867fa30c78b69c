using UnityEngine;

namespace GameMaps
{
    /// <summary>
    /// The big map: a camera looking down on the map icons (MapIcon) and the panel that shows what
    /// it sees. The icons keep their size on the screen: mapScaleFactor follows the camera's size.
    /// </summary>
    public class NewMapController : MonoBehaviour
    {
        public static NewMapController I;

        public Camera MapCamera;
        public GameObject MapPanel;
        [HideInInspector]
        public float mapScaleFactor = 1f;
        float baseSize;

        void Awake()
        {
            I = this;
            baseSize = MapCamera.orthographicSize;
        }

        public void Show(bool state)
        {
            enabled = state;
            MapPanel.SetActive(state);
            MapCamera.enabled = state;
            if (state)
                UpdatePositionIcons();
        }

        /// <summary>
        /// After the camera moved or zoomed: the icons' scale for the camera's size now.
        /// </summary>
        public static void UpdatePositionIcons()
        {
            I.mapScaleFactor = I.MapCamera.orthographicSize / I.baseSize;
        }
    }
}
