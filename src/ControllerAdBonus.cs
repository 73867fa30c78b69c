/*
 * Offers a yes/no dialog that proposes watching an ad and reports the answer to a caller's
 * callback. The dialog parameters are built once in Start, with Russian or English labels picked
 * by StaticData.RUL. Each TryWatchADS call overwrites the text, the sprite and the callback, so
 * only the latest caller is answered. TryWatchADS must not run before Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UserMessages;

public class ControllerAdBonus : MonoBehaviour
{
    public static ControllerAdBonus I;
    Action<bool> SuccessfulWatch;
    UserDialogMessageParams messageParams;

    void Awake()
    {
        I = this;
    }

    void Start()
    {
        messageParams = new UserDialogMessageParams()
        {
            UIParams = new UserMessageUIParams() { IsADS = true, acceptSprite = SpriteData.I.AdVideoWatch, accept = StaticData.RUL ? "Да" : "Yes", cancel = StaticData.RUL ? "Нет" : "No", isAccept = true, TypeCancel = TypeSpriteButton.Red },
            OnAccept = OnADSComplited,
            OnCancel = OnADSUnComplited
        };
    }

    public void TryWatchADS(string main, Sprite mainSprite, Action<bool> successfullWatch)
    {
        messageParams.UIParams.mainSprite = mainSprite;
        messageParams.UIParams.main = main;
        SuccessfulWatch = successfullWatch;

        // When no ad can be shown, the callback gets false at once and no dialog opens.
        if (!AdGenerator.CanShowAnyAd(true, -1))
        {
            OnADSUnComplited();
            return;
        }

        ManagerUserMessages.ShowUserMessage(messageParams);
    }

    void OnADSComplited()
    {
        if (SuccessfulWatch != null)
        {
            SuccessfulWatch(true);
        }
    }

    void OnADSUnComplited()
    {
        if (SuccessfulWatch != null)
        {
            SuccessfulWatch(false);
        }
    }
}
