/*
 * Tracks a single press-and-drag on a UI element and reports it through SlideEvent with the press
 * position and the current pointer position. Pressing starts tracking and dragging reports while
 * tracking. Releasing, disabling or losing application focus stops it, and a new press is accepted
 * only after a stop.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UISlide : MonoBehaviour,
    IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public event Action Slide;
    public event Action<Vector2, Vector2> SlideEvent;

    [SerializeField]
    private TypeSlide m_Type;
    [SerializeField]
    private TypeCheckSlide m_TypeCheck;
    [SerializeField]
    private TypeCheckDirectionSlide m_DirectionForX;
    [SerializeField]
    private TypeCheckDirectionSlide m_DirectionForY;
    [Tooltip("Размер слайда в пикселях")]
    [SerializeField]
    private float m_DistanceToSlideInPixel = 50f;
    [Tooltip("Размер слайда в сантиметрах")]
    [SerializeField]
    private float m_DistanceToSlideInSm = 1f;

    private Vector2 startPos;
    private Vector2 lastPos;
    private State state;
    private float dpi = -1f;

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // Ignored while already tracking, so a second press before release keeps the first start
        // position.
        if (state == State.None || state == State.Stop)
        {
            startPos = eventData.pressPosition;
            state = State.Start;
        }
    }
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (state != State.Stop && state != State.None)
        {
            // Release records the press position again and ends tracking, so later drags raise
            // nothing.
            startPos = eventData.pressPosition;
            state = State.Stop;
        }
    }
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (state == State.Start)
        {
            lastPos = eventData.position;
            // Raised on every drag event while tracking, with the start taken from the press and
            // the pointer's current position.
            if (SlideEvent != null)
                SlideEvent(startPos, lastPos);
        }
    }
    private void OnEnableDisable()
    {
        // Also resets both positions to zero, so a drag after disable or focus loss needs a fresh
        // press.
        state = State.Stop;
        startPos = lastPos = Vector2.zero;
    }
    private void OnDisable()
    {
        OnEnableDisable();
    }
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
            OnEnableDisable();
    }
    public enum State
    {
        None, Stop, Start, Slide
    }
    private enum TypeCheckDirectionSlide
    {
        None, Positive, Negative, Null
    }
    private enum TypeCheckSlide
    {
        Both, X, Y
    }
    private enum TypeSlide
    {
        SM,
        Pixel
    }
    public class SlideArgs
    {
        public Vector2 startPos;
        public Vector2 lastPos;

        public SlideArgs()
        {
        }

        public int state;
    }
}
