/*
 * Ties the HUD's health and armor sliders and its money and gems labels to the player's health and
 * currency events while the bar is active. Each activity change first drops the old bindings. When
 * the bar switches on, it binds them again and pushes the current values straight away.
 */
using UnityEngine;

public sealed class InfoBar : ActivityTemplate
{
    public UISlider HealthSlider;
    public UISlider ArmorSlider;
    public UILabel MoneyLabel;
    public UILabel GemsLabel;
    public UISpritesDraw PoliceStars;

    protected override void InitAwake()
    {
        base.InitAwake();
        Activity += OnActivity;
    }

    private void OnActivity(object sender, ActiveEventArgs args)
    {
        var player = PlayerController.I;
        if (PlayerController.Can)
        {
            // Removing first stops repeated ON events from adding the same handler twice, and
            // leaves the widgets unbound when the bar turns off.
            player.ControlHealth.ChangeHealth -= HealthSlider.Set;
            player.ControlHealth.ChangeArmor -= ArmorSlider.Set;
            player.ControlCurrency.ChangeMoney -= MoneyLabel.Set;
            player.ControlCurrency.ChangeGems -= GemsLabel.Set;

            if (args.Status == (int)eActive.ON)
            {
                player.ControlHealth.ChangeHealth += HealthSlider.Set;
                player.ControlHealth.ChangeArmor += ArmorSlider.Set;
                player.ControlCurrency.ChangeMoney += MoneyLabel.Set;
                player.ControlCurrency.ChangeGems += GemsLabel.Set;

                // Fill the widgets now, so they show the current values without waiting for the
                // next change event.
                HealthSlider.Set(player.ControlHealth.CurrentHealth, player.ControlHealth.MaxHealth);
                ArmorSlider.Set(player.ControlHealth.CurrentArmor, player.ControlHealth.MaxArmor);
                MoneyLabel.Set(player.ControlCurrency.Money);
                GemsLabel.Set(player.ControlCurrency.Gems);
            }
        }
    }
}
