/*
 * Detects a swipe on a UI element and raises Slide once per press when the drag passes a set
 * distance in the set direction. Pointer down records the press position and arms the detector.
 * Each drag compares the current position with that press position, first by direction on each
 * axis and then by squared distance in pixels or centimetres. After Slide fires the state moves to
 * Slide, so later drags in the same press are ignored until pointer up or OnDisable sets it back
 * to Stop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class UISlideEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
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
    private float m_DistanceToSlideInPixel = 50.0f;
    [SerializeField, Tooltip("Размер слайда в сантиметрах")]
    private float m_DistanceToSlideInSm = 1.0f;
    /// <summary>
    /// Cached by the first centimetre check; a value below 1 means it has not been read yet.
    /// </summary>
    private float dpi = -1.0f;

    private Vector2 startPos, lastPos; // Позиция на которой произошёл клик
    private State state;

    public event Action Slide;

    private enum TypeSlide {
        SM = 0x0,
        Pixel = 0x1
    }

    private enum TypeCheckSlide {
        Both = 0x0,
        X = 0x1,
        Y = 0x2
    }

    private enum TypeCheckDirectionSlide {
        None = 0x0,
        Positive = 0x1,
        Negative = 0x2,
        Null = 0x3
    }

    private enum State {
        None = 0x0,
        Stop = 0x1,
        Start = 0x2,
        Slide = 0x3
    }

    #region Events
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
        if (state == State.None || state == State.Stop) {
            startPos = eventData.pressPosition;
            state = State.Start;
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {
        if (state != State.Stop && state != State.None) {
            startPos = eventData.pressPosition;
            state = State.Stop;
        }
    }

    void IDragHandler.OnDrag(PointerEventData eventData) {
        if (state == State.Start) {
            lastPos = eventData.position;
            setSlide();
        }
    }
    #endregion

    private void clearState() {
        state = State.Stop;
        startPos = lastPos = Vector2.zero;
    }

    private void OnDisable() {
        clearState();
    }

    private void OnApplicationFocus(bool focus) {
        if (!focus) {
            // Losing focus drops the state to None, which pointer down accepts but pointer up
            // ignores.
            state = State.None;
        }
    }

    private void setSlide() {
        if (checkDirections(lastPos - startPos)) {
            float result = 0.0f;
            switch (m_TypeCheck) {
                case TypeCheckSlide.Both:
                    // Squared distances avoid a square root, and the thresholds are squared to
                    // match.
                    result = ((lastPos.x - startPos.x) * (lastPos.x - startPos.x)) + ((lastPos.y - startPos.y) * (lastPos.y - startPos.y));
                    break;
                case TypeCheckSlide.X:
                    result = ((lastPos.x - startPos.x) * (lastPos.x - startPos.x));
                    break;
                case TypeCheckSlide.Y:
                    result = ((lastPos.y - startPos.y) * (lastPos.y - startPos.y));
                    break;
            }
            checkDistance(result);
        }
    }

    /// <summary>
    /// Movement within 0.01 of zero in either direction gives Null, so None is never returned.
    /// </summary>
    private TypeCheckDirectionSlide getTypeCheckDirectionSlide(float value) {
        TypeCheckDirectionSlide result = TypeCheckDirectionSlide.Null;
        bool isPositive = value > 0.01f;
        bool isNegative = value < -0.01f;
        if (isPositive || isNegative) {
            if (isPositive) {
                result = TypeCheckDirectionSlide.Positive;
            } else if (isNegative) {
                result = TypeCheckDirectionSlide.Negative;
            }
        }
        return result;
    }

    private bool checkDirections(Vector2 dist) {
        bool result = false;
        var directionX = getTypeCheckDirectionSlide(dist.x);
        var directionY = getTypeCheckDirectionSlide(dist.y);
        if (m_TypeCheck == TypeCheckSlide.Both) {
            // With Both, each axis must match its own setting, including Null for an axis that has
            // to stay still. Example: X Positive with Y Null accepts a drag of (80, 0) but not
            // (80, 3).
            result = directionX == m_DirectionForX && directionY == m_DirectionForY;
        } else if (m_TypeCheck == TypeCheckSlide.X) {
            result = directionX == m_DirectionForX;
        } else if (m_TypeCheck == TypeCheckSlide.Y) {
            result = directionY == m_DirectionForY;
        }
        return result;
    }

    private void checkDistance(float result) {
        bool slide = false;
        switch (m_Type) {
            case TypeSlide.Pixel:
                slide = result > m_DistanceToSlideInPixel * m_DistanceToSlideInPixel;
                break;
            case TypeSlide.SM:
                // Screen.dpi returns 0 when unknown, so the value falls back to 1.
                if (dpi < 1.0f) {
                    dpi = Screen.dpi;
                    if (dpi < 1.0f) {
                        dpi = 1.0f;
                    }
                }
                // 2.54 / dpi is centimetres per pixel, so result * dpdpi is the squared drag in
                // centimetres. Example: at 254 dpi a pixel is 0.01 cm, so a 1 cm setting needs a
                // drag of more than 100 pixels.
                float dpdpi = (2.54f / dpi) * (2.54f / dpi);
                slide = result * dpdpi > m_DistanceToSlideInSm * m_DistanceToSlideInSm;
                break;
        }
        if (slide) {
            state = State.Slide;
            if (Slide != null) {
                Slide();
            }
        }
    }
}
