/*
 * Updates one weapon-selection slot in the in-game HUD: it sets the slot's weapon sprite and shows
 * the ammo count only for weapons that use ammo.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChooseWeaponInGame : MonoBehaviour {
    
    public readonly int Left;
    public readonly int Right = 1;
    public readonly int Center = 2;

    public UIPointerDownUpElements ButtonsChooseWeapon;

    public Text LabelCountAmmoInGame;

    public Sprite[] WeaponSpritesWeapon;
    
    public void SetChooseWeapon(int idx, int tpw)
    {
        // idx selects the slot in ButtonsChooseWeapon, and tpw must be a valid index into
        // WeaponSpritesWeapon.
        ButtonsChooseWeapon.SetSprite(idx, WeaponSpritesWeapon[tpw]);
    }

    public void UpdatePanelChooseWeaponInGame(int idx, int tpw, bool isAmmoWeapon, string strNumber)
    {
        SetChooseWeapon(idx, tpw);

        // For weapons without ammo the label is only hidden, and its old text is kept.
        LabelCountAmmoInGame.enabled = isAmmoWeapon;
        if (isAmmoWeapon)
        {
            LabelCountAmmoInGame.text = strNumber;
        }
    }
    
}
