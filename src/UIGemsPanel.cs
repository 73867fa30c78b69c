/*
 * Shows the player's gem count and keeps it current through the ChangeGems event while the panel
 * is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGemsPanel : IPanelElementUI
{
    PlayerController pc { get { return PlayerController.I; } }

    public UIPointerDownUpElements InAppButtons;
    public UIPointerDownUpElements BackButton;

    public Text Gems;

    bool isInit;

    void Awake()
    { }

    void Start()
    {
        BackButton.Callback += Back;
        isInit = true;
        // OnEnable first runs before Start, while isInit is still false, so it is called here
        // again to subscribe and show the current value.
        OnEnable();
    }

    void SetGems(int value) => Gems.text = value.ToString();

    void Back(int id, bool state)
    {
        // Acts only when the callback reports false.
        if (state) return;
        Active(false);
    }

    void OnEnable()
    {
        if (isInit && PlayerController.Can)
        {
            pc.ControlCurrency.ChangeGems += SetGems;
            SetGems(pc.ControlCurrency.Gems);
        }
    }

    void OnDisable()
    {
        // Unsubscribes so a disabled panel no longer updates its text.
        if (PlayerController.Can)
            pc.ControlCurrency.ChangeGems -= SetGems;
    }
}
