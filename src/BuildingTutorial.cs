/*
 * Runs a button-by-button tutorial on the building panel after the player enters the home door
 * zone and applies the house panel. Applying collects the panel's buttons, restarts at step 0 and
 * highlights that step's element, so that only its button stays enabled. Clicking that button
 * advances through NextStep. After the last step, Stop re-enables every locked button and detaches
 * from the door, and later applies are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuildingTutorial : MonoBehaviour, ITutorialScheme {

    [Header("Tutorial steps:")]
    public TutorialStep[] StepsForTutorial;

    [HideInInspector]
    public List<Button> LockedObjects;

    [Header("Objects:")]
    public MapInteractiveObject HomeDoor;
    public GameObject BuildingPanelUI;

    public HintPanel PanelForHints;
    
    /// <summary>
    /// Index of the current tutorial step.
    /// </summary>
    int current;
    /// <summary>
    /// Set by Stop; once true, ApplyTutotial returns early so the tutorial never restarts.
    /// </summary>
    private bool isEnd = false;
    /// <summary>
    /// True after the first run, so a later apply first clears the highlight and callback of the
    /// step in progress.
    /// </summary>
    private bool isStarted = false;
    private bool HomePanelClose;

    void Start()
    {
        Init();
    }
    /// <summary>
    /// Initialize tutorial
    /// </summary>
    public void Init()
    {
        HomePanelClose = StaticData.RUL;
        if(HomeDoor)
        {
            HomeDoor.Enter+=ShowPanelHouse;
        }
    }
    /// <summary>
    /// Load next step
    /// </summary>
    public void NextStep()
    {
        // The finished step is un-highlighted and unhooked first, so its button stops calling
        // NextStep.
        StepsForTutorial[current].HighlightedElement.HighlightElement(false,AnimationsInCanvas.TypeAnimation.SwipeImage);
        StepsForTutorial[current].HighlightedElement.RemoveButtonCallback(NextStep);

        current++;        

        // Stop tutorial if last step has been played    
        if (current >= StepsForTutorial.Length)
        {
            Stop();
            return;
        }
        RunStep();
    }

    void RunStep()
    {
        StepsForTutorial[current].HighlightedElement.AddButtonCallback(NextStep);        
        StepsForTutorial[current].HighlightedElement.HighlightElement(true,StepsForTutorial[current].ElementAnimationType);
       SelectButtonTutorialMode(StepsForTutorial[current].HighlightedElement.SelfButton);
    }
    /// <summary>
    /// With all true, every locked button is enabled. Otherwise only the one equal to
    /// tutorialButton stays enabled, and a null tutorialButton disables them all. Null entries are
    /// skipped.
    /// </summary>
    private void SelectButtonTutorialMode(Button tutorialButton,bool all = false)
    {
        if(LockedObjects.Count > 0)
        {
            foreach(Button bttn in LockedObjects)
            {
                if(bttn)
                {
                    bttn.enabled = all ? true : (tutorialButton? bttn.Equals(tutorialButton): false);                     
                }
            }
        }
    }

    void ShowPanelHouse()
    {
        if(EnterToHousePanel.Instance)
        {
            EnterToHousePanel.Instance.ShowPanel(HomeDoor.Type,HomeDoor.ID);
            // Both handlers are removed by UnsubscribeHousePanel, which runs on cancel and at the
            // start of ApplyTutotial.
            EnterToHousePanel.Instance.ApplyHousePanelEvent+=ApplyTutotial;
            EnterToHousePanel.Instance.CancelHousePanelEvent+=UnsubscribeHousePanel;
        }
    }

    void UnsubscribeHousePanel()
    {
        if(EnterToHousePanel.Instance)
        {
            EnterToHousePanel.Instance.ApplyHousePanelEvent-=ApplyTutotial;
            EnterToHousePanel.Instance.CancelHousePanelEvent-=UnsubscribeHousePanel;
        }
    }

    public void ApplyTutotial()
    {
        UnsubscribeHousePanel();

        if(isEnd) return;

         if(BuildingPanelUI)
        {
            // Rebuilt on each apply from the active Buttons under BuildingPanelUI at that moment.
            LockedObjects = new List<Button>();
            Button[] bttnObj = BuildingPanelUI.GetComponentsInChildren<Button>();
            for(int i = 0; i < bttnObj.Length; i++)
            {
                LockedObjects.Add(bttnObj[i]);
            }
        }
        if(isStarted)
        {
            StepsForTutorial[current].HighlightedElement.HighlightElement(false,AnimationsInCanvas.TypeAnimation.SwipeImage);
            StepsForTutorial[current].HighlightedElement.RemoveButtonCallback(NextStep);
        }
        current = 0;
        RunStep();
        isStarted = true;
    }
    /// <summary>
    /// Stop tutorial
    /// </summary>        
    public void Stop()
    {
        isEnd = true;
        if(HomeDoor)
        {
            HomeDoor.Enter-=ShowPanelHouse;
        }
        SelectButtonTutorialMode(null,true);        
    }

    void ITutorialScheme.Initialize() { Init(); }
    void ITutorialScheme.Begin() { ApplyTutotial(); }
    void ITutorialScheme.End() { Stop(); }
}
