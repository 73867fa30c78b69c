/*
 * Routes user messages to one of four serialized UI panels keyed by message type, through a static
 * singleton whose public methods do nothing while no instance exists. For each type it remembers
 * the parameters last shown. When that panel reports a button, or the message is hidden or
 * replaced, the stored callbacks run once, with Accept going to OnAccept and every other button to
 * OnCancel, and the record is cleared. ShowMessage fires around each show and ButtonsStatus after
 * each resolved button, and both are cleared when the singleton is destroyed.
 */
using UnityEngine;
using UserMessages;
using System.Collections.Generic;
using System;

public class ManagerUserMessages : MonoBehaviour
{
    //show message
    [SerializeField]
    private UIUserDialogMessage m_UIUserDialogMessagePanel;
    [SerializeField]
    private UIUserDialogMessage m_UIUserTopDialogMessagePanel;
    [SerializeField]
    private UIUserDialogMessage m_UIUserHintMessagePanel;
    [SerializeField]
    private UIUserOfferMessage m_UIUserOfferMessagePanel;

    private static ManagerUserMessages I;
    /// <summary>
    /// Maps (int)TypeUserMessage to its panel and pending parameters; it is filled in Start, so
    /// messages sent before Start find no panel and are dropped.
    /// </summary>
    private Dictionary<int, UIMessageElem> m_UIMessageElems = new Dictionary<int, UIMessageElem>(5);

    public enum TypeOrderShowMessage { Before, After }
    public static event Action<TypeOrderShowMessage, TypeUserMessage> ShowMessage;
    public static event Action<TypeUserMessage, TypeButton> ButtonsStatus;

    private static bool Can
    {
        get
        {
            return I != null && I.gameObject != null;
        }
    }

    public static void ShowUserMessage(DefaultUserMessageParams prmts)
    {
        if (Can)
        {
            I.TryShowMessage(prmts);
        }
    }

    public static void Hide()
    {
        if (Can)
        {
            I.HideAll();
        }
    }

    public static void Hide(TypeUserMessage typeMessage)
    {
        if (Can)
        {
            I.HideMessage(typeMessage);
        }
    }

    void Awake()
    {
        // A second instance reports the duplicate and removes only its own component, leaving the
        // first instance in charge.
        if (I != null)
        {
            EditorDebugError._Dublicate(GetType(), I.gameObject, this.gameObject);
            Destroy(this);
        }
        else
        {
            I = this;
        }
    }

    void Start()
    {
        InitElems();
    }

    void OnDestroy()
    {
        // Only the active singleton tears down shared state, so a rejected duplicate does not
        // clear the events or I.
        if (I != this)
        {
            return;
        }

        TryDestroy(false);

        ShowMessage = null;
        ButtonsStatus = null;
        I = null;
    }

    void AddElem(UIUserMessageElement elem)
    {
        if (elem == null)
        {
            return;
        }

        int key = (int)elem.TypeMessage;
        // The first panel registered for a type wins, and later panels of the same type are
        // ignored.
        if (!m_UIMessageElems.ContainsKey(key))
        {
            m_UIMessageElems.Add(key, new UIMessageElem() { UI = elem });
        }
    }

    void SetLastMessageForType(DefaultUserMessageParams _prmmtrs, bool writeLast)
    {
        if (_prmmtrs == null)
        {
            return;
        }

        int key = (int)_prmmtrs.TypeMessage;
        UIMessageElem elem;
        if (m_UIMessageElems.TryGetValue(key, out elem))
        {
            // Passing false clears the record, which marks the message as resolved so its
            // callbacks cannot run twice.
            elem.LastMessage = writeLast ? _prmmtrs : null;
        }
    }

    DefaultUserMessageParams GetLastMessage(TypeUserMessage _type)
    {
        int key = (int)_type;
        UIMessageElem elem;
        if (m_UIMessageElems.TryGetValue(key, out elem))
        {
            return elem.LastMessage;
        }

        return null;
    }

    #region privates

    void InitElems()
    {
        AddElem(m_UIUserDialogMessagePanel);
        AddElem(m_UIUserTopDialogMessagePanel);
        AddElem(m_UIUserHintMessagePanel);
        AddElem(m_UIUserOfferMessagePanel);
        TryDestroy(true);
    }

    /// <summary>
    /// Unsubscribing always happens first, so calling with true never leaves a panel subscribed
    /// twice, while false only unsubscribes, as on destroy.
    /// </summary>
    void TryDestroy(bool need)
    {
        if (m_UIUserDialogMessagePanel) { m_UIUserDialogMessagePanel.ButtonStatus -= OnButtonStatus; }
        if (m_UIUserTopDialogMessagePanel) { m_UIUserTopDialogMessagePanel.ButtonStatus -= OnButtonStatus; }
        if (m_UIUserHintMessagePanel) { m_UIUserHintMessagePanel.ButtonStatus -= OnButtonStatus; }
        if (m_UIUserOfferMessagePanel) { m_UIUserOfferMessagePanel.ButtonStatus -= OnButtonStatus; }

        if (need == false)
        {
            return;
        }

        if (m_UIUserDialogMessagePanel) { m_UIUserDialogMessagePanel.ButtonStatus += OnButtonStatus; }
        if (m_UIUserTopDialogMessagePanel) { m_UIUserTopDialogMessagePanel.ButtonStatus += OnButtonStatus; }
        if (m_UIUserHintMessagePanel) { m_UIUserHintMessagePanel.ButtonStatus += OnButtonStatus; }
        if (m_UIUserOfferMessagePanel) { m_UIUserOfferMessagePanel.ButtonStatus += OnButtonStatus; }
    }

    void TryShowMessage(DefaultUserMessageParams prmts)
    {
        if (prmts == null)
        {
            return;
        }

        // A message with neither callback is ignored, since nothing could react to its buttons.
        if (prmts.OnAccept == null && prmts.OnCancel == null)
        {
            return;
        }

        if (!Show(prmts))
        {
            return;
        }

        //close prew messages by behavior of there
        OnButtonStatus(prmts.TypeMessage, TypeButton.Abandoned);

        // This runs after the Abandoned call above, which resolves the previous message of this
        // type through its OnCancel; storing first would cancel the new message at once.
        SetLastMessageForType(prmts, true);
    }

    void DoShowMessages(TypeOrderShowMessage _order, TypeUserMessage _type)
    {
        if (ShowMessage != null)
        {
            ShowMessage(_order, _type);
        }
    }

    void HideAll()
    {
        // Every registered panel is visited, but only panels that are active resolve their pending
        // message.
        foreach (UIMessageElem elem in m_UIMessageElems.Values)
        {
            Hide(elem.UI.TypeMessage, elem.UI.gameObject);
        }
    }

    void Hide(TypeUserMessage _type, GameObject go)
    {
        // Only an active panel is closed and resolves its pending message as Abandoned, and an
        // inactive one is left untouched.
        if (go != null && go.activeSelf)
        {
            go.SetActive(false);
            OnButtonStatus(_type, TypeButton.Abandoned);
        }
    }

    void HideMessage(TypeUserMessage _type)
    {
        UIMessageElem elem;
        if (m_UIMessageElems.TryGetValue((int)_type, out elem))
        {
            Hide(_type, elem.UI.gameObject);
        }
    }

    bool Show(DefaultUserMessageParams prmts)
    {
        TypeUserMessage _type = prmts.TypeMessage;
        UIMessageElem elem;
        // Before is raised even if the panel then rejects the parameters, and After only when
        // SetParameters returns true; a false result leaves the previous record in place.
        bool show = m_UIMessageElems.TryGetValue((int)_type, out elem);
        if (show)
        {
            DoShowMessages(TypeOrderShowMessage.Before, _type);
            show = elem.UI.SetParameters(prmts.GetUIParams());
            if (show)
            {
                DoShowMessages(TypeOrderShowMessage.After, _type);
            }
        }

        return show;
    }

    class UIMessageElem
    {
        public DefaultUserMessageParams LastMessage;
        public UIUserMessageElement UI;
    }
    #endregion

    #region sub_callbacks
    void OnButtonStatus(TypeUserMessage _type, TypeButton _button)
    {
        DefaultUserMessageParams prmts = GetLastMessage(_type);
        if (prmts == null)
        {
            return;
        }

        // The record is cleared before the callbacks run, so a callback that shows or hides
        // another message cannot resolve this one again.
        SetLastMessageForType(prmts, false);

        Action OnAccept = prmts.OnAccept;
        Action OnCancel = prmts.OnCancel;

        switch (_button)
        {
            case TypeButton.Accept:
                if (OnAccept != null) { OnAccept(); }
                break;

            case TypeButton.Cancel:
            case TypeButton.Exit:
                if (OnCancel != null) { OnCancel(); }
                break;

            case TypeButton.Error:
                if (OnCancel != null) { OnCancel(); }
                break;

            default:
                if (OnCancel != null) { OnCancel(); }
                break;
        }

        // Listeners hear about the button after the message's own callback has run.
        if (ButtonsStatus != null)
        {
            ButtonsStatus(_type, _button);
        }
    }
    #endregion
}
