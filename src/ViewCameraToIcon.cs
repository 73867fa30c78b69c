/*
 * Moves a top-down view camera over a map icon and then refreshes the map icon positions.
 */
using UnityEngine;

public class ViewCameraToIcon : MonoBehaviour
{
    public Transform ViewCamera;

    public Transform Icon;

    public void ClickToIcon()
    {
        if (null != ViewCamera && null != Icon && null != Icon.gameObject && Icon.gameObject.activeInHierarchy)
        {
            // Only the horizontal position follows the icon, and the camera keeps its height.
            ViewCamera.position = new Vector3(Icon.position.x, ViewCamera.position.y, Icon.position.z);
            GameMaps.NewMapController.UpdatePositionIcons();
        }

    }
}
