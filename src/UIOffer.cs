/*
 * Shows or hides an offer panel; when showing, it first sets the optional extra objects and the
 * accept button label, skipping either if unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOffer : MonoBehaviour
{
    [SerializeField]
    private GameObject m_AdditionalObjects;
    [SerializeField]
    private Text m_ButtonAcceptText;

    public void Active(bool state, string buttonAcceptText, bool additionalObjects = false)
    {
        // Hiding leaves the label and extra objects as they were.
        if (state)
        {
            if (m_AdditionalObjects)
            {
                m_AdditionalObjects.SetActive(additionalObjects);
            }

            if (m_ButtonAcceptText)
            {
                m_ButtonAcceptText.text = buttonAcceptText;
            }
        }

        gameObject.SetActive(state);
    }
}
