/*
 * Gives a character a starting weapon once. Start waits one frame, then, if enabled and a
 * CharacterInventory is on this object, adds the chosen weapon with 100 ammo, makes it current and
 * sets its skin. The component removes itself in every case.
 */
using System.Collections;
using UnityEngine;

public class CharacterSetWeapon : MonoBehaviour
{
    [SerializeField] bool SetCurrentWeapon;
    public WeaponsKinds IsCurrentSetWeapon;
    public int SkinCurrentSetWeapon;

    IEnumerator Start()
    {
        // Waiting a frame lets the other Start methods, such as the binding in CharacterInfo, run
        // before the weapon is set.
        yield return null;

        CharacterInventory inventory = GetComponent<CharacterInventory>();
        if (SetCurrentWeapon && inventory != null)
        {
            inventory.Weapons.AddOrActivateWeapon(IsCurrentSetWeapon);
            inventory.Weapons.AddAmmo(IsCurrentSetWeapon, 100, true);
            inventory.Weapons.ActivateWeapon(IsCurrentSetWeapon, false);
            inventory.Weapons.SetCurrentWeapon(IsCurrentSetWeapon);
            inventory.Weapons.CurrentWeapon.SkinID = SkinCurrentSetWeapon;
        }

        Destroy(this);
    }
}
