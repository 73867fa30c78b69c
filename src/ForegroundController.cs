/*
 * Keeps a list of SelectElementByClick elements and shows the clicked sprite on one of them at a
 * time. Each added element's ActivateEvent calls FrameUIController, which turns the clicked one on
 * and all others off; the integer overload selects by list index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ForegroundController
{
    List<SelectElementByClick> FrameContainers;

    void Awake()
    {        
        Init();    
    }

    public void Init()
    {
        FrameContainers = new List<SelectElementByClick>();
    }

    public void AddElement(SelectElementByClick element)
    {
        // Null and already-listed elements are skipped, so each element subscribes only once.
        if(element && (!FrameContainers.Contains(element)))
        {            
            FrameContainers.Add(element);
            element.ActivateEvent+=FrameUIController;
        }
    }
    
    public void FrameUIController(SelectElementByClick clickedObj)
    {                
        foreach(SelectElementByClick elm in FrameContainers)
        {
            elm.FrameActivate(elm.Equals(clickedObj));
        }
    }
    
    public void FrameUIController(int valueId)
    {       
        // Out-of-range indices do nothing; with 3 elements, 2 selects the last, -1 clears all, and
        // 3 is ignored.
        if(FrameContainers.Count > valueId)
        {
            SelectElementByClick sEBC = valueId == -1 ? null : FrameContainers[valueId];
        
            foreach(SelectElementByClick elm in FrameContainers)
            {
                if(valueId == -1)
                {
                    elm.FrameActivate(false);
                }
                else
                {
                    elm.FrameActivate(elm.Equals(sEBC));
                }
            }
        }
    }
}
