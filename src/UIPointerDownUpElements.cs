using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A group of on-screen buttons. Each element reports its press (true) and its release (false)
/// with its ID through Callback, and shows SpriteOn while held and SpriteOff otherwise.
/// </summary>
public class UIPointerDownUpElements : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Serializable]
    public class Element
    {
        public int ID;
        /// <summary>
        /// The button's picture; its RectTransform is the area that takes the pointer.
        /// </summary>
        public Image Image;
        public Sprite SpriteOff;
        public Sprite SpriteOn;
        /// <summary>
        /// Shown or hidden by ToggledObject; may be empty.
        /// </summary>
        public GameObject Toggled;
        /// <summary>
        /// false: presses and releases of this element are not reported.
        /// </summary>
        public bool StatePointerDownUp = true;
        [NonSerialized] public bool Pressed;
    }

    public Element[] Elements = new Element[0];

    public event Action<int, bool> Callback;

    public int Count
    {
        get { return Elements.Length; }
    }

    public int[] GetIDS
    {
        get
        {
            int[] ids = new int[Elements.Length];
            for (int i = 0; i < Elements.Length; i++)
                ids[i] = Elements[i].ID;
            return ids;
        }
    }

    Element Get(int id)
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            if (Elements[i].ID == id)
                return Elements[i];
        }
        return null;
    }

    /// <summary>
    /// Acts as a press on the element with this id.
    /// </summary>
    public void DownTrigger(int id)
    {
        SetPressed(Get(id), true);
    }

    /// <summary>
    /// Acts as a release of the element with this id.
    /// </summary>
    public void UpTrigger(int id)
    {
        SetPressed(Get(id), false);
    }

    void SetPressed(Element e, bool pressed)
    {
        if (e == null || !e.StatePointerDownUp || !IsInteractable(e))
            return;
        // A release without a press (the pointer came from outside) is not reported.
        if (!pressed && !e.Pressed)
            return;
        e.Pressed = pressed;
        ShowSprite(e);
        if (Callback != null)
            Callback(e.ID, pressed);
    }

    void ShowSprite(Element e)
    {
        Sprite s = e.Pressed && e.SpriteOn != null ? e.SpriteOn : e.SpriteOff;
        if (e.Image != null && s != null)
            e.Image.sprite = s;
    }

    bool IsInteractable(Element e)
    {
        Selectable sel = e.Image != null ? e.Image.GetComponent<Selectable>() : null;
        return sel == null || sel.interactable;
    }

    /// <summary>
    /// The element whose picture lies under the screen point and takes raycasts.
    /// </summary>
    Element Hit(Vector2 point)
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            Image img = Elements[i].Image;
            if (img == null || !img.raycastTarget || !img.gameObject.activeInHierarchy)
                continue;
            RectTransform rt = img.rectTransform;
            if (rt == null)
                continue;
            Vector3 scale = rt.lossyScale;
            Vector3 center = rt.position;
            if (Mathf.Abs(point.x - center.x) <= rt.sizeDelta.x * 0.5f * Mathf.Abs(scale.x)
                && Mathf.Abs(point.y - center.y) <= rt.sizeDelta.y * 0.5f * Mathf.Abs(scale.y))
                return Elements[i];
        }
        return null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SetPressed(Hit(eventData.position), true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SetPressed(Hit(eventData.pressPosition), false);
    }

    /// <summary>
    /// Clears the held flags without raising Callback.
    /// </summary>
    public void ResetClicks()
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            Elements[i].Pressed = false;
            ShowSprite(Elements[i]);
        }
    }

    void OnDisable()
    {
        ResetClicks();
    }

    public void SetStatePointerDownUp(int id, bool state)
    {
        Element e = Get(id);
        if (e == null)
            return;
        if (!state)
            e.Pressed = false;
        e.StatePointerDownUp = state;
        ShowSprite(e);
    }

    public void SetButtonActive(int id, bool state)
    {
        Element e = Get(id);
        if (e != null && e.Image != null)
            e.Image.gameObject.SetActive(state);
    }

    public void SetInteractable(int id, bool state)
    {
        Element e = Get(id);
        Selectable sel = e != null && e.Image != null ? e.Image.GetComponent<Selectable>() : null;
        if (sel != null)
            sel.interactable = state;
    }

    public void SetAllInteractable(bool state)
    {
        for (int i = 0; i < Elements.Length; i++)
            SetInteractable(Elements[i].ID, state);
    }

    /// <summary>
    /// Both sprites of the element: off while released, on while held.
    /// </summary>
    public void SetSprites(int id, Sprite off, Sprite on)
    {
        Element e = Get(id);
        if (e == null)
            return;
        e.SpriteOff = off;
        e.SpriteOn = on;
        ShowSprite(e);
    }

    /// <summary>
    /// One picture for the element, held or not.
    /// </summary>
    public void SetSprite(int id, Sprite sprite)
    {
        SetSprites(id, sprite, sprite);
    }

    public void SetSprite(Sprite sprite)
    {
        for (int i = 0; i < Elements.Length; i++)
            SetSprite(Elements[i].ID, sprite);
    }

    public void SetColor(int id, Color color)
    {
        Element e = Get(id);
        if (e != null && e.Image != null)
            e.Image.color = color;
    }

    /// <summary>
    /// Tints everything drawn in the element's area: its picture and its labels.
    /// </summary>
    public void SetRectTransformColor(int id, Color color)
    {
        Element e = Get(id);
        if (e == null || e.Image == null)
            return;
        foreach (Graphic g in e.Image.GetComponentsInChildren<Graphic>(true))
            g.color = color;
    }

    public void SetRectTransformColor(Color color)
    {
        for (int i = 0; i < Elements.Length; i++)
            SetRectTransformColor(Elements[i].ID, color);
    }

    public void ToggledObject(int id, bool state)
    {
        Element e = Get(id);
        if (e != null && e.Toggled != null)
            e.Toggled.SetActive(state);
    }

    /// <summary>
    /// false: the element's picture no longer takes the pointer.
    /// </summary>
    public void RaycastObject(int id, bool state)
    {
        Element e = Get(id);
        if (e != null && e.Image != null)
            e.Image.raycastTarget = state;
    }

    public void switchActive(bool state)
    {
        if (gameObject.activeSelf != state)
            gameObject.SetActive(state);
    }
}
