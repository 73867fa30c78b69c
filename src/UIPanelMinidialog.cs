/*
 * Shows a dialog line on this object and hides the Text when the line is null or empty; Active
 * toggles the object and clears the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMiniDialog : MonoBehaviour
{
    public Text Text;

    public void SetStringNewDialog(string newDialog)
    {
        Text.enabled = !string.IsNullOrEmpty(newDialog);
        Text.text = newDialog;
        gameObject.SetActive(true);
    }

    public void Active(bool state)
    {
        gameObject.SetActive(state);
        Text.enabled = state;
        Text.text = string.Empty;
    }
}
