using UnityEngine;
using UnityEngine.UI;

namespace GameMaps
{
    /// <summary>
    /// Маркер объекта, который можно разместить на миникарте
    /// </summary>
    
    public class AnimationIcon
    {
        /// <summary>
        /// Passed as the size by the one-argument PlayPulsing overload.
        /// </summary>
        const float SPRITE_SIZE_IN_METERS = 3f;
        const float PIXELS_PER_UNIT = 39.2f;
        public readonly MapIcon MapIcon;
        public readonly MiniMapIcon MiniMapIcon;
        public bool isVisible;
        bool animationActive;
        /// <summary>
        /// Shared by every instance; the 90 degree turn about X moves the sprite's plane from XY
        /// into the world XZ plane.
        /// </summary>
        static Quaternion mapIconRotation = Quaternion.Euler(90f, 0f, 0f);

        /// <summary>
        /// The parent roots come from MapObjectController.I, so that controller's Awake must
        /// already have run.
        /// </summary>
        public AnimationIcon()
        {
            MapIcon = MonoBehaviour.Instantiate(PrefabsData.Get("IconMap")).GetComponent<MapIcon>();
            MiniMapIcon = MonoBehaviour.Instantiate(PrefabsData.Get("IconMiniMap")).GetComponent<MiniMapIcon>();
            MapIcon.SetParent(MapObjectController.MapIconsRoot);
            MiniMapIcon.SetParent(MapObjectController.MinimapIconsRoot);
        }
        
        public bool activeAnimation { get { return animationActive; } }

        public void SetMapScaleable(bool state)
        {
            MapIcon.isScaleable = state;
        }

        /// <summary>
        /// Returns without changing anything when isNotInit finds a missing image. A null sprite
        /// only clears both images and leaves the big-map transform as it was.
        /// </summary>
        public void SetIcon(Sprite value)
        {
            if (isNotInit()) return;
            if (value != null)
            {
                Vector3 scale;
                Vector3 extents = value.bounds.extents;
                // Example: sprite extents of 0.5 by 0.25 units give 39.2 / 2 = 19.6 on x and 39.2
                // / 1 = 39.2 on y. The on-map size therefore does not depend on the sprite's own
                // size. baseScale keeps this value for later multiplication by the map scale
                // factor.
                scale.x = PIXELS_PER_UNIT / (extents.x * 4f);//Расчет делается так, потому что иначе в эдиторе нормально, а в конечном билде вылезает баг, из-за которого спрайт сильно увеличивается по осе y
                scale.y = PIXELS_PER_UNIT / (extents.y * 4f);
                scale.z = PIXELS_PER_UNIT;
                MapIcon.Trans.localScale = scale;
                MapIcon.Trans.rotation = mapIconRotation;
                MapIcon.baseScale = scale;
            }
            MapIcon.Icon.sprite = value;
            MiniMapIcon.Icon.sprite = value;
        }

        public bool isNotInit()
        {
            // True when an Image reference or the big-map image's GameObject is gone; callers use
            // this to skip icons whose objects were destroyed.
            return MapIcon.Icon == null || MapIcon.Icon.gameObject == null || MiniMapIcon.Icon == null || MapIcon.Icon.gameObject == null;
        }

        public void ResetLocalAllData()
        {
            MapIcon.ResetLocalAllData();
            MiniMapIcon.ResetLocalAllData();
        }

        public void SetIndex(int index)
        {
            MapIcon.SetSortingOrder(index);
            MiniMapIcon.SetIndex(index);
        }

        /// <summary>
        /// When isDefault is true, the pulse type is forced to ShrinkEnlarge and animationActive is
        /// set. In both cases the minimap animation is made looping and set to play on enable, and
        /// pulsing then starts on both icons.
        /// </summary>
        public void CustomizePulsing(bool isDefault = false)
        {
            if (isDefault)
            {
                animationActive = true;
                MiniMapIcon.AnimControl.TA = AnimationsInCanvas.TypeAnimation.ShrinkEnlarge;
            }
            MiniMapIcon.AnimControl.Loop = true;
            MiniMapIcon.AnimControl.PlayOnEnable = true;
            StartPulsing();
        }

        public void StartPulsing()
        {
            MapIcon.AnimControl.StartPulsing();
            MiniMapIcon.AnimControl.AAAAAAAAAAAAAAAhv();
        }

        public void StopPulsing()
        {
            MapIcon.AnimControl.StopPulsing();
            MiniMapIcon.AnimControl.AAAAAAAAAAAAAAAAAAAAAhj();
        }

        /// <summary>
        /// Only records that an animation is active; the call is skipped when one already is,
        /// unless anyway is true.
        /// </summary>
        public void PlayPulsing(float size, bool anyway)
        {
            if(animationActive && !anyway) return;
            animationActive = true;
        }

        public void PlayPulsing(bool anyway)
        {
            PlayPulsing(SPRITE_SIZE_IN_METERS, anyway);
        }
    }
    /// <summary>
    /// Binds one pooled icon pair to the MappedObject it currently shows; the controller releases
    /// it back to the pool once MetricaInfo becomes null.
    /// </summary>
    public class MapObject
    {
        float marker = -1f;
        public MappedObject MetricaInfo;
        AnimationIcon icon;

        public MapObject(MappedObject obj = null)
        {
            icon = new AnimationIcon();
            SetMappedObject(obj);
        }
        
        /// <summary>
        /// Skipped when the icon images are gone, so an icon whose objects were destroyed is not
        /// touched again.
        /// </summary>
        public void Reset()
        {
            if (!icon.isNotInit())
            {
                SetMappedObject(null);
                Show(false);
            }
        }

        /// <summary>
        /// The transforms are reset before SetIcon writes the new big-map scale, so a reused pooled
        /// icon does not keep the previous object's rotation or scale. Priority, pulsing and
        /// scaling are applied only for a non-null value.
        /// </summary>
        public void SetMappedObject(MappedObject value)
        {
            MetricaInfo = value;
            icon.ResetLocalAllData();
            bool isNull = value == null;
            icon.SetIcon(isNull ? null : value.Sprite);
            if(!isNull)
            {
                icon.SetIndex(value.Priority);
                icon.CustomizePulsing(value.isPulsing);
                icon.SetMapScaleable(value.isMapScaleable);
            }
        }

        public void SetPriorityBaseApha(float value)
        {
            if (marker == value) return;
            icon.MiniMapIcon.Set(value);
        }

        /// <summary>
        /// Both icons are toggled when either the stored flag or the minimap GameObject's actual
        /// active state differs from state. An icon deactivated elsewhere is therefore turned back
        /// on.
        /// </summary>
        public void Show(bool state)
        {
            if ((icon.isVisible != state) || icon.MiniMapIcon.ActiveSelf != state)
            {
                icon.MapIcon.Active(state);
                icon.MiniMapIcon.Active(state);
                icon.isVisible = state;
            }
        }

        /// <summary>
        /// Hidden icons are not moved. The controller passes the player position as moveOffset, so
        /// the minimap icon receives a player-centred offset.
        /// </summary>
        public void DrawIconForMap(Vector3 moveOffset)
        {
            if (!icon.isVisible) return;
            if (icon.MapIcon.isScaleable)
            {
                icon.MapIcon.SetScale(NewMapController.I.mapScaleFactor * icon.MapIcon.baseScale);
            }
            icon.MapIcon.SetPos(MetricaInfo.Pos);
            icon.MiniMapIcon.SetPos(MetricaInfo.Pos - moveOffset);
        }
    }
}
