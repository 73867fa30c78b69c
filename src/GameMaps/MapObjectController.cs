/*
 * Singleton that keeps the list of map objects in use and redraws them after each frame.
 * MappedObject components call Register and Unregister. Register takes a MapObject from an
 * ObjectsPool built with CreateMapObject and 20, and binds it to the data. Each LateUpdate sets
 * the minimap scale from the minimap camera's orthographic size and releases entries whose data is
 * gone. It then hides objects beyond their MaxDist, fades those below minPriority to zero alpha,
 * and places every icon. Finally it moves and turns the player's arrows on both maps.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace GameMaps
{
    public class MapObjectController : MonoBehaviour
    {
        /// <summary>
        /// Radius of the minimap in its local units: MiniMapIcon clamps icons to this distance, and
        /// the scale coefficient maps the camera's orthographic size onto it.
        /// </summary>
        public const float SIZE_MINIMAP = 100f;

        IPool<MapObject> mapObjectsPool;

        public Camera MiniMapCamera;
        public Transform mapIconsRoot;
        public RectTransform minimapIconsRoot;
        public Transform playerMinimapArrow;
        public Transform playerMapArrow;
        public static MapObjectController I;
        /// <summary>
        /// MapObjects currently bound to data; loops run from the end so that RemoveAt inside them
        /// skips no entry.
        /// </summary>
        List<MapObject> listInWorkSpace = new List<MapObject>();
        MapObject mapObject;
        Vector3 offset;
        Vector3 playerPos;
        /// <summary>
        /// Static, so it is shared by any instance; it is filled in Start.
        /// </summary>
        static Vector3 arrowStartScale = new Vector3();
        /// <summary>
        /// Objects whose Priority is below this value stay placed but are drawn with zero alpha.
        /// </summary>
        int minPriority;

        [ContextMenu("test")]
        void test()
        {
            SetMinPriority(PriorityMapIcon.Mission);
        }
        [ContextMenu("test2")]
        void test2()
        {
            SetMinPriority(-1);
        }

        static public Transform MapIconsRoot
        {
            // Null until Awake has assigned I; AnimationIcon's constructor passes this value on as
            // the parent.
            get { return I == null ? null : I.mapIconsRoot; }
        }

        static public RectTransform MinimapIconsRoot
        {
            get { return I == null ? null : I.minimapIconsRoot; }
        }

        public void Active(bool state)
        {
        }
        
        /// <summary>
        /// Лоявляются и остаются на карте только объекты с приоритетом выше переданного
        /// </summary>
        public void SetMinPriority(PriorityMapIcon value)
        {
            minPriority = (int)value;
        }
        /// <summary>
        /// Лоявляются и остаются на карте только объекты с приоритетом выше переданного
        /// </summary>
        public void SetMinPriority(int value)
        {
            minPriority = value;
        }
        
        /// <summary>
        /// В любом месте в мире вызвать этот метод, передав в него объект в классом МаппедОбджект, чтоб на карте появилась иконка для этого объекта
        /// </summary>
        public void Register(MappedObject data)
        {
            // The linear scan makes registering the same MappedObject again a no-op.
            for (int i = listInWorkSpace.Count - 1; i >= 0; --i)
                if (listInWorkSpace[i].MetricaInfo == data) return;

            MapObject pooled;
            // When TryGet fails, nothing is listed and no icon appears. The MappedObject has
            // already set IsRegistered, so it does not call again until it is disabled and
            // re-enabled.
            if (mapObjectsPool.TryGet(out pooled))
            {
                pooled.SetMappedObject(data);
                listInWorkSpace.Add(pooled);
                
            }
            
        }

        /// <summary>
        /// А если в другом месте в мире, вдруг, потребуется от отображения на карте отказаться, то предоставляем возможность убрать с карты
        /// </summary>
        public void Unregister(MappedObject data)
        {
            // Returns early for a null or destroyed component. Only the first match is reset,
            // pooled and removed, since Register keeps entries unique.
            if (data == null || data.gameObject == null) return;
            MapObject entry;
            for (int i = listInWorkSpace.Count - 1; i >= 0; --i)
            {
                entry = listInWorkSpace[i];
                if (entry.MetricaInfo == data)
                {
                    entry.Reset();
                    mapObjectsPool.Return(entry);
                    listInWorkSpace.RemoveAt(i);
                    break;
                }
            }
        }

        void DrawMapObjects()
        {
            float size = MiniMapCamera.orthographicSize;
            // Minimap units per world unit: an orthographic size of 40 gives 100 / 40 = 2.5, so
            // the camera's half-height maps to the minimap radius. Sizes at or below 1e-05 use 1
            // to avoid dividing by zero.
            MiniMapIcon.realToMinimapCoeff = SIZE_MINIMAP / (size > 1e-05f ? size : 1f);
            playerPos = Player.CurrentObjectPlayerControl.position;
            for (int i = listInWorkSpace.Count - 1; i >= 0; --i)
            {
                mapObject = listInWorkSpace[i];
                // A destroyed MappedObject compares equal to null under Unity's overloaded ==, so
                // its entry is released here without waiting for Unregister.
                if (mapObject.MetricaInfo == null)
                {
                    mapObject.Reset();
                    mapObjectsPool.Return(mapObject);
                    listInWorkSpace.RemoveAt(i);
                    continue;
                }
                bool wasShow = true;
                // Alpha is 0 below minPriority and 1 otherwise; the entry stays listed and keeps
                // being positioned either way.
                mapObject.SetPriorityBaseApha(mapObject.MetricaInfo.Priority < minPriority ? 0f : 1f);
                if (!mapObject.MetricaInfo.isAlwaysVisible)
                {
                    offset = mapObject.MetricaInfo.Pos;
                    offset.x -= playerPos.x;
                    offset.y -= playerPos.y;
                    offset.z -= playerPos.z;
                    // Squared distance is compared with MaxDist squared, which avoids a square
                    // root. With MaxDist 25, an object 20 units away gives 400 < 625 and is shown;
                    // one 30 away gives 900 and is hidden.
                    mapObject.MetricaInfo.CurDist = offset.x * offset.x + offset.y * offset.y + offset.z * offset.z;
                    wasShow = mapObject.MetricaInfo.CurDist < mapObject.MetricaInfo.MaxDist * mapObject.MetricaInfo.MaxDist;
                    mapObject.Show(wasShow);
                }
                mapObject.Show(wasShow);

                // Passing the player position as the offset places minimap icons relative to the
                // player.
                mapObject.DrawIconForMap(playerPos);
            }
            // The arrow keeps its own height and takes the player's x and z.
            playerPos.y = playerMapArrow.position.y;
            playerMapArrow.position = playerPos;
            Vector3 euler = Player.CurrentObjectPlayerControl.rotation.eulerAngles;
            // The minimap arrow turns by camera yaw minus player yaw, which matches
            // MiniMapIcon.SetPos rotating the icons by the camera yaw.
            playerMinimapArrow.localRotation = Quaternion.Euler(0f, 0f, FreeLookCam.I.camTrans.eulerAngles.y - euler.y);
            // The big-map arrow lies flat (90 degrees about X) and turns by the negated player
            // yaw.
            playerMapArrow.localRotation = Quaternion.Euler(90f, 0f, -euler.y);
            // arrowStartScale holds the arrow's starting scale, captured in Start.
            playerMapArrow.localScale = NewMapController.I.mapScaleFactor * arrowStartScale;
        }

        /// <summary>
        /// Factory handed to the pool; each call builds a MapObject together with its two icon
        /// instances.
        /// </summary>
        bool CreateMapObject(out MapObject created)
        {
            created = new MapObject();
            return created != null;
        }

        void Awake()
        {
            if (I == null) I = this;
            else { EditorDebugError._Dublicate(GetType(), I.gameObject, gameObject, false); Destroy(this); return; }
            mapObjectsPool = new ObjectsPool<MapObject>(CreateMapObject, 20);
        }

        // Use this for initialization
        void Start()
        {
            // Falls back to unit scale when no map arrow is assigned.
            arrowStartScale = playerMapArrow == null ? TransEx.V3One : playerMapArrow.localScale;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            DrawMapObjects();
        }
    }
}
