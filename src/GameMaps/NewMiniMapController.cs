using UnityEngine;

namespace GameMaps
{
    /// <summary>
    /// The minimap: its camera, which follows the player (MiniMapCameraFollow), and the panel with
    /// its icons (MiniMapIcon).
    /// </summary>
    public class NewMiniMapController : MonoBehaviour
    {
        public Camera MiniMapCamera;
        public GameObject MiniMapPanel;

        public void Show(bool state)
        {
            enabled = state;
            MiniMapPanel.SetActive(state);
            MiniMapCamera.enabled = state;
        }
    }
}
