using System;
using UnityEngine;

/// <summary>
/// One item a character drops: money, gems or a weapon with its count.
/// </summary>
[Serializable]
public class CharacterDropInfo
{
    public CharacterDropType TypeDrop;
    public int Count;
    public WeaponsKinds Weapon;
    public float LifeTime = 15f;

    /// <summary>
    /// Puts the pickup of this item at pos; it burns after LifeTime seconds.
    /// </summary>
    public void Set(ref Vector3 pos)
    {
        string prefab = TypeDrop == CharacterDropType.Money ? PrefabsData.MoneyCash
            : TypeDrop == CharacterDropType.Gems ? PrefabsData.GemsCash : PrefabsData.WeaponCash;
        DropObject drop = UnityEngine.Object.Instantiate(PrefabsData.Get(prefab), pos, Quaternion.identity).GetComponent<DropObject>();

        if (TypeDrop == CharacterDropType.Weapon)
        {
            ((WeaponCash)drop).Set(Weapon, Count, LifeTime);
        }
        else
        {
            drop.Count = Count;
            drop.LifeTime = LifeTime;
        }
        drop.Burn(true);
    }
}
