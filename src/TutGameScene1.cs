/*
 * Runs a tutorial mission step. On start it activates the listed objects, enables TH, hides Rec,
 * gives control to Player.Info.TF and waits for TH's look-tutorial event. When that event fires,
 * it undoes that setup, starts tut's second part and reports success.
 */
using PrilaVan;
using Obfuscator.Attribute;
using UnityEngine;

public class TutGameScene1 : IMission
{
    public GameObject Rec;
    public GameObject[] GameObjectForActiveBetweenParts;
    public TutorialHandler TH;
    public TutCutscene1 tut;
    
    /// <summary>
    /// Set only in StartPart2, and EndLook returns it.
    /// </summary>
    bool isEnd = false;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < GameObjectForActiveBetweenParts.Length; i++)
        {
            // Null slots are skipped, so unassigned entries are tolerated.
            if (GameObjectForActiveBetweenParts[i] != null)
            {
                GameObjectForActiveBetweenParts[i].SetActive(true);
            }
        }
        TH.enabled = true;
        Rec.SetActive(false);
        Player.CurrentObjectPlayerControl = Player.Info.TF;
        TH.OnLooktutorialComplete += StartPart2;
    }
    
    [DoNotRename]
    public bool EndLook()
    {
        return isEnd;
    }
    
    void StartPart2()
    {
        isEnd = true;
        // Unsubscribing here keeps a repeat event from running this handler again.
        TH.OnLooktutorialComplete -= StartPart2;
        for (int i = 0; i < GameObjectForActiveBetweenParts.Length; i++)
        {
            if (GameObjectForActiveBetweenParts[i] != null)
            {
                GameObjectForActiveBetweenParts[i].SetActive(false);
            }
        }

        TH.enabled = false;
        tut.StartPart2();
        OnCompleteMission?.Invoke(true);
    }

    [DoNotRename]
    public void FuckingEnd()
    {
    }
}
