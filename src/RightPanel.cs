using UnityEngine;
using UnityEngine.UI;

public class RightPanel : MonoBehaviour
{
    public GameObject[] Panels;
    public Image[] PanelButtons;
    public Image MapButton;

    public GameObject SettingsPanel;

    readonly Color SelectedColor = new Color(0f, 0f, 0f, 0.5f);
    readonly Color DefaultColor = new Color(0f, 0f, 0f, 0f);

    void Awake()
    {
    }

    /// <summary>
    /// Every enable resets the side panel to the map view.
    /// </summary>
    void OnEnable()
    {
        SelectedPanel(-1); // Show map
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// panelIndex is a Panels index or -1 for the map; PanelButtons must be at least as long as Panels.
    /// Selected buttons get half-transparent black.
    /// </summary>
    public void SelectedPanel(int panelIndex)
    {
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].SetActive(i == panelIndex);
            if (PanelButtons[i] != null) PanelButtons[i].color = (i == panelIndex ? SelectedColor : DefaultColor);
        }
        MapButton.color = panelIndex == -1 ? SelectedColor : DefaultColor;
    }

    public void ActiveSettingsPanel(bool status)
    {
        this.SettingsPanel.SetActive(status);
    }
}
