using UnityEngine;

/// <summary>
/// The info tabs the minimap button opens (UIGamePanel.InfoGame: the big map and the panels of
/// RightPanel), one of the pause panel's panels; its back button closes it.
/// </summary>
public class TabButtonsControl : IPanelElementUI
{
    public UIPointerDownUpElements BackButton;

    void Start()
    {
        BackButton.Callback += Back;
    }

    void Back(int id, bool state)
    {
        // Closes on release only.
        if (state) return;
        Active(false);
    }
}
