/*
 * Weapon ammo pickup. Set configures the kind, amount and lifetime and attaches a model of that
 * weapon. Taking the pickup while the player exists adds the ammo, shows a floating label with the
 * weapon's sprite when one is found, and burns the pickup.
 */
using UnityEngine;


public class WeaponCash : DropObject
{
    public WeaponsKinds TypeWeapon;

    protected override bool ConditionsTakeDropObject(GameObject sender)
    {
        return ConditionsPredicates.AAAAAAAAAAAAAAxj(sender);
    }

    public void Set(WeaponsKinds type, int count, float lifeTime)
    {
        Count = count;
        LifeTime = lifeTime;

        TypeWeapon = type;

        GameObject model = Object.Instantiate(StaticDataObjects.Weapons.GetPrefab((int)TypeWeapon, 1));

        Transform root = transform.Find("Model");

        if (root == null)
        {
            root = transform;
        }

        // Parenting keeps the world pose; zeroing the local position then centres the model on the
        // Model child, or on the pickup itself.
        model.transform.SetParent(root, true);

        model.transform.localPosition = Vector3.zero;
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Count > 0 && PlayerController.Can)
        {
            PlayerController.I.ControlWeapon.AddAmmo(TypeWeapon, Count);

            UITakenFlyView taken = Object.Instantiate(PrefabsData.Get("TakenFlyView"), FreeLookCam.I.cam.WorldToScreenPoint(transform.position), Quaternion.identity).GetComponent<UITakenFlyView>();

            if (taken != null)
            {
                taken.SetValue(Count.ToString(), Count >= 0);

                int subtype;
                // The sprite is chosen by subtype and stays unset when the type has no subtype.
                if (StaticDataObjects.Weapons.SubtypeByType((int)TypeWeapon, out subtype))
                {
                    taken.SetSprite(SpriteData.I.Weapons[subtype]);
                }
            }
        }

        InstantBurn();
    }

    protected override void ExitFromTrigger()
    {

    }
}
