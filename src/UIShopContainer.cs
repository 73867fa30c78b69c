/*
 * One category tab. Init stores the look for each state and clears the tab. Set fills the tab from
 * a category and shows it in the inactive look. Toggled then applies the active or inactive look
 * as the chosen sprite or colour mode allows. An unavailable category shows the lock and cannot be
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopContainer : MonoBehaviour
{
    public Image Button;
    public Text Name;
    public Image Lock;
    TypeSwitchImage switchImg;
    Sprite ActiveSprite, DeactiveSprite;
    Color ActiveColor, DeactiveColor;

    /// <summary>
    /// Stores the styling that Toggled and Set use later. It clears the name and lock and applies
    /// the inactive sprite, whatever the switch mode.
    /// </summary>
    public void Init(TypeSwitchImage switchImg, Sprite ActiveSprite, Sprite DeactiveSprite, Color ActiveColor, Color DeactiveColor)
    {
        this.switchImg = switchImg;
        this.ActiveSprite = ActiveSprite;
        this.DeactiveSprite = DeactiveSprite;
        this.ActiveColor = ActiveColor;
        this.DeactiveColor = DeactiveColor;

        Lock.enabled = false;
        Name.text = string.Empty;
        Button.sprite = DeactiveSprite;
    }

    public void Active(bool status)
    {
        if (gameObject.activeSelf != status)
            gameObject.SetActive(status);
    }

    public void Toggled(bool status)
    {
        if (switchImg == TypeSwitchImage.Sprite || switchImg == TypeSwitchImage.SpriteAndColor)
            Button.sprite = status ? ActiveSprite : DeactiveSprite;
        if (switchImg == TypeSwitchImage.Color || switchImg == TypeSwitchImage.SpriteAndColor)
            Button.color = status ? ActiveColor : DeactiveColor;
    }

    /// <summary>
    /// Resets the tab to the inactive look. The caller must call Toggled afterwards, as
    /// SetActiveCategory does, to mark the selected tab.
    /// </summary>
    public void Set(DataCategory cat)
    {
        if (switchImg == TypeSwitchImage.Sprite || switchImg == TypeSwitchImage.SpriteAndColor)
            Button.sprite = DeactiveSprite;
        if (switchImg == TypeSwitchImage.Color || switchImg == TypeSwitchImage.SpriteAndColor)
            Button.color = DeactiveColor;

        // An unavailable category turns off raycasts, so the tab cannot be clicked, and shows the
        // lock instead.
        Button.raycastTarget = cat.Available;
        Lock.enabled = !cat.Available;
        Name.text = cat.Name;

        Active(true);
    }

}
