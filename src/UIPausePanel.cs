/*
 * Coordinates the child IPanelElementUI panels of a singleton pause overlay so that only one is
 * open at a time. The overlay is shown, and GameController.SetPause_t is called, according to
 * whether any panel is open. InitPanels indexes the children. Panel_OnActive, attached to each
 * panel's OnActive, closes the previous panel when another opens, remembers it on a stack and
 * reopens it when the newer one closes.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIPausePanel : MonoBehaviour
{
    public UIGemsPanel GemsPanel;
    public event System.Action<int, bool> Activity;

    public UIShopAndHouse ShopAndHouse;

    public static UIPausePanel I;
    public Stack stack;

    IPanelElementUI[] allPanels;

    bool _isActive = false;
    bool isActive = false;
    bool _init = false;
    int current = -1;
    bool switching = false;
    private void AwakeMobile()
    {
        if (ShopAndHouse != null)
            ShopAndHouse.ActiveGemsPanel += ShopAndHouse_ActiveGemsPanel;
    }

    private void ShopAndHouse_ActiveGemsPanel()
    {
        if (GemsPanel != null)
        {
            GemsPanel.Active(true);
            UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Open GemsPanel OnClick Buy_For_Gems }");
        }
    }

    public int GetActiveElement => current;

    void Awake()
    {
        if (I != null)
        {
            // Only this component is removed from a duplicate; the first instance stays in I.
            Destroy(this);
            return;
        }
        I = this;
        stack = new Stack();
        AwakeMobile();
    }

    void Start()
    {
        if (!_init)
            InitPanels();
    }

    void Panel_OnActive(int id, bool state)
    {
        if(current != id && current > -1 && state && current < allPanels.Length)
        {
            // Panels with a negative Priority are closed but not remembered.
            if(allPanels[current].Priority >= 0)
                stack.Push(current);
            // switching stops the nested close call from popping the stack.
            switching = true;
            allPanels[current].Active(false);
            switching = false;
        }

        int old = -1;
        current = state ? id : -1;
        // Example: panel 2 is open and panel 5 opens, so 2 is pushed and closed. When 5 closes, 2
        // is popped and reopened after the pause state and Activity are updated.
        if (stack.Count > 0 && (int)stack.Peek() != id && !state && !switching)
        {
            old = (int)stack.Pop();
        }

        if (_isActive == state) return;
        _isActive = state;


        if (gameObject.activeSelf != state)
            gameObject.SetActive(state);

        GameController.SetPause_t(state);
        Activity?.Invoke(id, _isActive);

        if (old > -1 && old < allPanels.Length)
            allPanels[old].Active(true);
        
    }

    /// <summary>
    /// Closes the open panel, if any, and hides the pause panel at once; the panels are set up
    /// first if that has not happened yet.
    /// </summary>
    public void HideInstantly()
    {
        if (!_init)
            InitPanels();
        switchPanel(current, false);
        gameObject.SetActive(false);
    }

    public void switchPanel(int id, bool activ)
    {
        if(id!=-1 && id < allPanels.Length)
            allPanels[id].Active(activ);
    }

    private void Active(bool state)
    {
        if (isActive == state) return;

        isActive = state;

        if (isActive)
        {
            for (int i = 0; i < allPanels.Length; i++)
                allPanels[i].OnActive += Panel_OnActive;
        }
        else { 
            for (int i = 0; i < allPanels.Length; i++)
                allPanels[i].OnActive -= Panel_OnActive;
        }
    }

    public void InitPanels()
    {
        _init = true;
        // The on-off toggle runs the children's enable and disable callbacks. Through
        // IPanelElementUI, those callbacks leave panels that were enabled hidden and marked
        // inactive before Panel_OnActive is attached.
        gameObject.SetActive(true);
        gameObject.SetActive(false);
        allPanels = GetComponentsInChildren<IPanelElementUI>(true);
        for (int i = 0; i < allPanels.Length; i++)
            allPanels[i].SetPanelElement(i,false);

        Active(true);
    }

}
