/*
 * Panel elements for mission outcomes: each Set fills that outcome's widgets, then calls
 * Active(true) from IPanelElementUI.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class UIMissionFailedInfo : IPanelElementUI
{
    public Text FailedText;

    public void Set(string text)
    {
        // The assignment doubles as the test: null or empty text disables the label and leaves its
        // previous string untouched.
        if (FailedText.enabled = !string.IsNullOrEmpty(text))
        {
            FailedText.text = text;
        }

        Active(true);
    }
}

public sealed class UIMissionCompletedInfo : IPanelElementUI
{
    public Text RewardCoinsText;
    public Text RewardAmmoText;
    public Image RewardCoinsImage;
    public Image RewardAmmoImage;

    public void Set(int coins = 0, int ammo = 0)
    {
        // Only positive counts show a value and its icon, so Set(50) shows coins and hides ammo.
        RewardCoinsText.enabled = coins > 0;
        RewardCoinsImage.enabled = coins > 0;

        RewardAmmoText.enabled = ammo > 0;
        RewardAmmoImage.enabled = ammo > 0;

        if (coins > 0)
        {
            RewardCoinsText.text = coins.ToString();
        }

        if (ammo > 0)
        {
            RewardAmmoText.text = ammo.ToString();
        }

        Active(true);
    }
}

public sealed class UIMissionCanceledInfo : IPanelElementUI
{
    public UIMissionCanceledInfo()
    {
    }

    public void Set()
    {
        Active(true);
    }
}
