/*
 * Relays Unity pointer down and up events on a UI element to subscribers, tagging each with the
 * area's ID so one handler can serve many areas; Active shows or hides the element together with
 * its hit-testing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
   public int ID;

   [SerializeField]
   private Image Image;

    public void Active(bool state)
    {
        this.gameObject.SetActive(state);
        getImage.raycastTarget = state;
    }

    /// <summary>
    /// Looks up the Image lazily, including inactive children, when none is assigned in the
    /// inspector; Position and Rect both read that Image's RectTransform.
    /// </summary>
    private Image getImage
    {
        get
        {
            if (Image == null)
            {
                Image = GetComponentInChildren<Image>(true);
            }
            return Image;
        }
    }

    public event Action<int, PointerEventData> PointerDown;
    void IPointerUpHandler.OnPointerUp(PointerEventData p)
    {
        if (PointerUp != null)
        {
         PointerUp(ID, p);
        }
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData p)
    {
      if(PointerDown != null)
      {
         PointerDown(ID, p);
      }
    }

    public Vector3 Position
    {
     get{ return getImage.GetComponent<RectTransform>().position;}
    }

   public RectTransform Rect
   {
      get { return getImage.GetComponent<RectTransform>();}
   }

   public event Action<int, PointerEventData>  PointerUp;
}
