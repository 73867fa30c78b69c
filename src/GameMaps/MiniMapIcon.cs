/*
 * UI image for one object on the minimap. SetPos takes a world offset from the player and maps its
 * x and z onto the minimap plane. It scales the result by the static realToMinimapCoeff, which the
 * controller refreshes each frame, and clamps it to the minimap radius. It then rotates the point
 * by the camera yaw.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameMaps
{
    public class MiniMapIcon : MonoBehaviour
    {
        [SerializeField]
        GameObject GO;
        [SerializeField]
        RectTransform Trans;
        public Image Icon;
        public AnimationsInCanvas AnimControl;
        /// <summary>
        /// Shared by all icons and overwritten every frame by MapObjectController from the minimap
        /// camera's size.
        /// </summary>
        public static float realToMinimapCoeff = 2.5f; //отношение реального растояния к координатам на миникарте

        
        /// <summary>
        /// Changes only the alpha of the image colour; the controller passes 0 or 1.
        /// </summary>
        public void Set(float value)
        {
            Color c = Icon.color;
            c.a = value;
            Icon.color = c;
        }

        public void Active(bool state)
        {
            GO.SetActive(state);
        }

        public void ResetLocalAllData()
        {
            Trans.localRotation = TransEx.RotZero;
            Trans.localScale = TransEx.V3One;
        }

        public bool ActiveSelf
        {
            get { return GO.activeSelf; }
        }

        public void SetParent(Transform parent)
        {
            Trans.SetParent(parent);
            ResetLocalAllData();
        }

        /// <summary>
        /// Метод устанавливает позицию на миникарте
        /// </summary>
        public void SetPos(Vector3 position)
        {
            // World z becomes minimap y, and the height is dropped.
            position.y = position.z;
            position.z = 0f;
            position *= realToMinimapCoeff;
            float module = position.magnitude;
            // Example: an offset of 60 world units with coefficient 2.5 gives 150, which is
            // clamped to length 100, so the icon sits on the edge.
            if (module > MapObjectController.SIZE_MINIMAP)
            {
                position = position.normalized * MapObjectController.SIZE_MINIMAP;
                module = MapObjectController.SIZE_MINIMAP;
            }
            // Polar angle in the range 0 to 2 pi. Acos alone gives only 0 to pi, so points with
            // negative y use 2 pi minus that value. A zero-length point gets angle 0.
            float cosin = module < float.Epsilon ? 0f :
                          position.y >= 0f ? Mathf.Acos(position.x / module) : Mathf.PI * 2f - Mathf.Acos(position.x / module);
            // Adding the camera yaw in radians rotates the point about the minimap centre.
            cosin += Mathf.Deg2Rad * FreeLookCam.I.camTrans.eulerAngles.y;
            position.x = module * Mathf.Cos(cosin);
            position.y = module * Mathf.Sin(cosin);
            position.z = 0f;

            Trans.localPosition = position;
        }

        public void SetIndex(int index)
        {
            Trans.SetSiblingIndex(index);
        }
    }
}
