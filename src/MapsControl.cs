/*
 * Switches between the big map and the minimap. Start subscribes to the minimap button and the
 * pause panel, then hides the big map and shows the minimap. Clicking the minimap opens the big
 * map, hides the minimap and sends an analytics event. Closing the pause panel returns to the
 * minimap.
 */
using UnityEngine;
using GameMaps;

public class MapsControl : MonoBehaviour
{
    [HideInInspector]
    public GameMaps.NewMapController BigMap;
    [HideInInspector]
    public NewMiniMapController MiniMap;
    [HideInInspector]
    public GameMaps.MapObjectController MapObjects;
    void Start ()
    {
        UIGamePanel.I.ClickButtonMiniMap += EventOpenMap;
        UIPausePanel.I.Activity += ActiveEscapePanel;
        CloseBigMap();
        OpenMiniMap();
    }

    void EventOpenMap()
    {
        OpenBigMap();
        CloseMiniMap();
        UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Open map ( кликнул по миникарте ) }");
    }

    /// <summary>
    /// Runs on every pause panel change; only a close, with isOpen false, switches back to the
    /// minimap.
    /// </summary>
    void ActiveEscapePanel(int index, bool isOpen)
    {
        if (isOpen) return;
        CloseBigMap();
        OpenMiniMap();
    }

    /// <summary>
    /// Скрыть большую кару
    /// </summary>
    public void CloseBigMap()
    {
        BigMap.Show(false);
        // MapObjects.Active is called only while the minimap component is disabled.
        if(MiniMap != null && !MiniMap.enabled && MapObjects != null)
            MapObjects.Active(false);
    }

    /// <summary>
    /// Скрыть миникарту
    /// </summary>
    public void CloseMiniMap()
    {
        MiniMap.Show(false);
        if (!BigMap.enabled)
            MapObjects.Active(false);
    }

    /// <summary>
    /// Показать большую кару
    /// </summary>
    public void OpenBigMap()
    {
        BigMap.Show(true);
        // Active is called only when the MapObjectController component is disabled.
        if (!MapObjects.enabled)
            MapObjects.Active(true);
    }

    /// <summary>
    /// Показать мнникарту
    /// </summary>
    public void OpenMiniMap()
    {
        if(MiniMap != null)
            MiniMap.Show(true);
        if(MapObjects!= null)
        {
            if (!MapObjects.enabled)
                MapObjects.Active(true);
        }
    }

    /// <summary>
    /// Если true то откроется большая карта, false - для мнникарты
    /// </summary>
    public void SetActiveBigMap(bool state)
    {
        if (state)
        {
            OpenBigMap();
        }
        else
        {
            CloseBigMap();
        }
    }

    /// <summary>
    /// Если ''state'' == true, то миникарта, надеюсь, откроется
    /// </summary>
    public void SetActiveMiniMap(bool state)
    {
        if (state)
        {
            OpenMiniMap();
        }
        else
        {
            CloseMiniMap();
        }
    }
}
