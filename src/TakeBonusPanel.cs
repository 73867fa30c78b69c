/*
 * Shows a bonus with text and an optional image; when a button callback arrives with status false,
 * the panel hides itself and raises TakeBonusEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TakeBonusPanel : IPanelElementUI
{
    [Header("UI")]    
    public Text PanelText;
    public Image BonusImage;
    
    public UIPointerDownUpElements Buttons;

    public GameObject PanelObject;

    public event UnityAction<bool> TakeBonusEvent;

    void Awake ()
    {
        Buttons.Callback += OnClickButtons;
    }

    void OnClickButtons(int id, bool status)
    {
        // Only a call with status false acts: id 0 raises TakeBonusEvent with true, id 1 with
        // false, and other ids do nothing.
        if(status) { return; }

        switch(id)
        {
            case 0:
                TakeBonus(true);
                break;
            case 1:
                TakeBonus(false);
                break;
        }
    }

    public void ShowPanel(string bonusText, Sprite bonusSprite, UnityAction callback = null)
    {
        PanelText.text = bonusText;
        if (BonusImage)
        {
            // A null sprite hides the image rather than leaving an old one visible.
            if(bonusSprite != null)
            {
                BonusImage.enabled = true; 
                BonusImage.sprite = bonusSprite;
            } 
            else
            {
                BonusImage.enabled = false;
            }
        }

        if (!PanelObject.activeSelf)
        {
            Active(true);
        }
    }

    void TakeBonus(bool status)
    {
        // Hidden before the event fires.
        Active(false);
        if(TakeBonusEvent!=null)   TakeBonusEvent(status);
    }
}
