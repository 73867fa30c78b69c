using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The screen area that turns the camera. PublicMotionPoint is how far the finger moved on it
/// this frame, in centimetres, times the sensitivity of the current state (it goes back to zero
/// at the end of each frame); the last press and release make a gesture that
/// GetSwipeOffsetByDirection reads.
/// </summary>
public class TouchPad : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public class TouchPadArgs
    {
        public Vector2 StartPoint;
        public Vector2 EndPoint;
    }

    public static TouchPad I;

    /// <summary>
    /// One sensitivity per state set by AlternateState.
    /// </summary>
    [SerializeField] private float[] m_StateSensitivity = { 1f, 1f };

    public event Action<TouchPadArgs> StartTouch;
    public event Action<TouchPadArgs> EndTouch;
    /// <summary>
    /// Raised after each release, once the gesture can be read.
    /// </summary>
    public event Action KostilForTutorial;

    int state;
    bool dragging;
    Vector2 lastPoint;
    Vector2 motion;
    Vector2 startPoint, endPoint;

    public bool Dragging
    {
        get { return dragging; }
    }

    /// <summary>
    /// Where the last press on the pad was, in screen pixels.
    /// </summary>
    public Vector2 PrevPoint
    {
        get { return startPoint; }
    }

    public Vector2 PublicMotionPoint
    {
        get { return motion; }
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

    /// <summary>
    /// Centimetres per pixel; a device that does not report its dpi counts as 160 dpi.
    /// </summary>
    static float CmPerPixel
    {
        get { return 2.54f / (Screen.dpi < 1f ? 160f : Screen.dpi); }
    }

    public void Active(bool state)
    {
        enabled = state;
    }

    public void AlternateState(int state)
    {
        this.state = state;
    }

    /// <summary>
    /// 1 hides the pad, 0 brings it back.
    /// </summary>
    public void _HideOrActivateTouchpad(int hide)
    {
        gameObject.SetActive(hide == 0);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        dragging = true;
        lastPoint = startPoint = endPoint = eventData.position;
        if (StartTouch != null)
            StartTouch(new TouchPadArgs { StartPoint = startPoint, EndPoint = endPoint });
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!dragging)
            return;
        motion += (eventData.position - lastPoint) * CmPerPixel * m_StateSensitivity[state];
        lastPoint = endPoint = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!dragging)
            return;
        dragging = false;
        endPoint = eventData.position;
        if (EndTouch != null)
            EndTouch(new TouchPadArgs { StartPoint = startPoint, EndPoint = endPoint });
        if (KostilForTutorial != null)
            KostilForTutorial();
    }

    void OnEnable()
    {
        StartCoroutine(ClearMotionEachFrame());
    }

    IEnumerator ClearMotionEachFrame()
    {
        WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
        while (true)
        {
            yield return endOfFrame;
            motion = Vector2.zero;
        }
    }

    void OnDisable()
    {
        dragging = false;
        motion = Vector2.zero;
    }

    /// <summary>
    /// The side the last gesture swiped to: 0 when it moved less than minCm across (a tap),
    /// 1 to the left, 2 to the right.
    /// </summary>
    public int GetSwipeOffsetByDirection(float minCm)
    {
        float dx = (endPoint.x - startPoint.x) * CmPerPixel;
        if (Mathf.Abs(dx) < minCm)
            return 0;
        return dx < 0 ? 1 : 2;
    }

    /// <summary>
    /// Forgets the last gesture, so it reads as no swipe until the next one.
    /// </summary>
    public void Unlocker()
    {
        endPoint = startPoint;
    }
}
