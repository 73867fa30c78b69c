/*
 * Shows a message to the user either as plain text or as text beside an icon, enabling only the
 * matching UI parts and then activating itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageForUser : MonoBehaviour
{
    [Header("UI")]
    public Text OnlyMessage;
    [Header("UI")]
    public Text MessageWithIcon;
    public Image Icon;

    public GameObject PanelObject;
        
    public UIPointerDownUpElements Button;

    bool isInit;
    bool isActive;
    public void Active(bool state)
    {
        // Skips repeated SetActive calls with the same state, but the first call always applies.
        if ((isActive == state) && isInit) return;

        isInit = true;
        isActive = state;
        gameObject.SetActive(state);
    }

    public void AddMessage(string msg, TypeMessageForUser tpMtmsgFU = TypeMessageForUser.Message)
    {
        // A type other than these two disables all three parts and sets no text.
        OnlyMessage.enabled = (tpMtmsgFU == TypeMessageForUser.Message);
        MessageWithIcon.enabled = (tpMtmsgFU == TypeMessageForUser.MessageWithIcon);
        Icon.enabled = (tpMtmsgFU == TypeMessageForUser.MessageWithIcon);

        switch(tpMtmsgFU)
        {
            case TypeMessageForUser.Message:
                    OnlyMessage.text = msg;
                    break;
            case TypeMessageForUser.MessageWithIcon:
                    MessageWithIcon.text = msg;
                    break;
        }

        Active(true);
    }
}
