using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen stick that moves the hero. MotionPoint is the stick's offset from the centre of
/// the joystick, in radii: each axis in -1..1, length at most 1, zero while released.
/// </summary>
public class MobileJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public static MobileJoystick I;

    /// <summary>
    /// The knob drawn at the stick's offset; may be empty.
    /// </summary>
    public RectTransform Stick;
    /// <summary>
    /// Screen pixels from the centre to a full push.
    /// </summary>
    public float Radius = 100f;

    /// <summary>
    /// Raised when a finger takes the stick.
    /// </summary>
    public event Action JoystickLaunched;

    Vector2 motionPoint;
    bool isJoyStick;

    public Vector2 MotionPoint
    {
        get { return motionPoint; }
    }

    /// <summary>
    /// true while a finger holds the stick.
    /// </summary>
    public bool IsJoyStick
    {
        get { return isJoyStick; }
    }

    public bool IsShow
    {
        get { return gameObject.activeSelf; }
    }

    void Awake()
    {
        I = this;
    }

    void OnDestroy()
    {
        if (I == this)
            I = null;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isJoyStick = true;
        Move(eventData.position);
        if (JoystickLaunched != null)
            JoystickLaunched();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isJoyStick)
            Move(eventData.position);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Release();
    }

    void OnDisable()
    {
        Release();
    }

    void Move(Vector2 screenPoint)
    {
        Vector2 offset = (screenPoint - (Vector2)transform.position) / Radius;
        if (offset.sqrMagnitude > 1f)
            offset = offset.normalized;
        motionPoint = offset;
        if (Stick != null)
            Stick.anchoredPosition = offset * Radius;
    }

    void Release()
    {
        isJoyStick = false;
        motionPoint = Vector2.zero;
        if (Stick != null)
            Stick.anchoredPosition = Vector2.zero;
    }
}
