/*
 * Swaps a button's image between a default and a clicked sprite; a click raises ActivateEvent with
 * this element before showing its own clicked sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SelectElementByClick : MonoBehaviour {
    public Button SelfButton;
    public Sprite ClickedSprite;
    public Sprite DefaultSprite;

    public event UnityAction<SelectElementByClick> ActivateEvent;

    void Awake()
    {
        if(!SelfButton)
        {
            SelfButton = GetComponent<Button>();
        }

        if(SelfButton)
        {            
            if(!DefaultSprite)
            {
                // Captured before FrameActivate(false) below, so the button's starting sprite
                // becomes the default.
                DefaultSprite = SelfButton.image.sprite;
            }
            FrameActivate(false);
                        
            SelfButton.onClick.AddListener(OnClickEvent);
        }
    }
    
    void OnClickEvent()
    {       
        if(ActivateEvent!=null) 
            ActivateEvent(this);
        FrameActivate(true);
    }

    public void FrameActivate(bool status)
    {
        // With no ClickedSprite, the image is never changed in either state.
        if(SelfButton && ClickedSprite)
        {            
            if(status)
            {
                SelfButton.image.sprite = ClickedSprite;
            }
            else
            {
                SelfButton.image.sprite = DefaultSprite;
            }
        }
    }    
}
