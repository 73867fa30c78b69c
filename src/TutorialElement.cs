/*
 * Drives one tutorial target. It fills in a missing Button, SelectElementByClick and
 * TutorialAnimations from its own GameObject, turns the highlight animation on or off, and adds or
 * removes click listeners on SelfButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class TutorialElement : MonoBehaviour
{
    [Header("TutorialElement objects:")]
    public Button SelfButton;
    public TutorialAnimations AnimatedComponent;    
	public SelectElementByClick ButtonElement;

    void Awake()
    {        
        if(!SelfButton)
        {
            SelfButton = GetComponent<Button>();
        }
        if(!ButtonElement)
        {
            ButtonElement = GetComponent<SelectElementByClick>();
        }
        if(!AnimatedComponent)
        {
            AnimatedComponent = GetComponent<TutorialAnimations>();
        }
        // Starts in the unhighlighted state.
        HighlightElement(false,AnimationsInCanvas.TypeAnimation.SwipeImage);
    }
    public void HighlightElement(bool active, AnimationsInCanvas.TypeAnimation typeAnimation = AnimationsInCanvas.TypeAnimation.SwipeImage)
    {
        if(AnimatedComponent)
        {
            if(active)
            {
                // Both timings are reset to 0.5 on every highlight, overriding values set in the
                // Inspector.
                AnimatedComponent.SpeedPlayAnim = AnimatedComponent.SpeedBetweenAnim = 0.5f;
                AnimatedComponent.TA = typeAnimation;
                if(!AnimatedComponent.enabled)
                {
                    AnimatedComponent.enabled = true;        
                }
                if(!AnimatedComponent.PlayOnEnable)
                {
                    // Called directly only when PlayOnEnable is off.
                    AnimatedComponent.AAAAAAAAAAAAAAAhv();
                }            
            }   
            else
            {
                AnimatedComponent.AAAAAAAAAAAAAAAAAAAAAhj();
            }
        }
    }

    public void AddButtonCallback(UnityAction callback)
    {
        // Repeats the Awake lookup, so a listener can be attached even if Awake has not run yet,
        // as on an inactive GameObject.
        if(!SelfButton)
        {
            SelfButton = GetComponent<Button>();
        }        

        if (SelfButton)
        {
            SelfButton.onClick.AddListener(callback);
        }
    }
    public void RemoveButtonCallback(UnityAction callback)
    {
        if(SelfButton)
        {
            // Removing a listener that was never added has no effect.
            SelfButton.onClick.RemoveListener(callback);
        }
    }
}
