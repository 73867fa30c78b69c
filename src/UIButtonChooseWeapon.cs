/*
 * Shows one weapon-subtype choice button. Awake forwards the first child Button's clicks as
 * ClickEvent carrying this instance. Other methods toggle the selection highlight, the label,
 * raycasting and a dimmed "unavailable" look.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIButtonChooseWeapon : MonoBehaviour
{
    public WeaponsSubTypes TypeButton; public event Action<UIButtonChooseWeapon> ClickEvent;

    public Text Label;
    public Image ChooseImage;

    public Image[] Images;

    void Awake()
    {
        // Only the first Button found in the children is hooked. Without one, ClickEvent never
        // fires.
        var btn = GetComponentInChildren<Button>();

        if (btn != null)
        {
            btn.onClick.AddListener(OnClick);
        }
    }

    /// <summary>
    /// The value is inverted: setting true deactivates the GameObject.
    /// </summary>
    public bool FullDisable
    {
        get { return !this.gameObject.activeSelf; }
        set { this.gameObject.SetActive(!value); }
    }

    public void SetRaycast(bool state)
    {
        ChooseImage.raycastTarget = state;
    }

    private void OnClick()
    {
        if (ClickEvent != null)
        {
            ClickEvent(this);
        }
    }

    public void SetChosen(bool chosen)
    {
        ChooseImage.enabled = chosen;
    }

    /// <summary>
    /// The label text is only written when it is shown. A missing Label is skipped.
    /// </summary>
    public void SetView(bool showLabel, bool chosen, string sLabelText)
    {
        SetChosen(chosen);

        if (Label)
        {
            Label.enabled = showLabel;

            if (showLabel)
            {
                Label.text = sLabelText;
            }
        }
    }

    public void Active(bool status)
    {
        this.gameObject.SetActive(status);
    }

    /// <summary>
    /// Unavailable buttons drop every listed Image to half alpha, keeping their RGB colours.
    /// </summary>
    public void SetAvailable(bool available)
    {
        float alpha = available ? 1.0f : 0.5f;

        for (int i = 0; i < Images.Length; i++)
        {
            Color c = Images[i].color;

            c.a = alpha;

            Images[i].color = c;
        }
    }
}
