/*
 * Fills a dialog panel with text and an optional icon, hiding either when absent, then activates
 * it; the Disable override clears the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMacroDialog : IPanelElementUI
{
    public UIPointerDownUpElements SkipButton;
    public Image Icon;
    public Text Text;

    public void Set(string text, Sprite sprite = null)
    {
        // Text is used without a null check, so it must be assigned.
        Text.enabled = !string.IsNullOrEmpty(text);
        Text.text = text;

        if (Icon != null)
        {
            Icon.enabled = sprite != null;
            Icon.sprite = sprite;
        }

        Active(true);
    }

    protected override void Disable()
    {
        Text.text = string.Empty;
    }
}
