/*
 * A trigger volume that kills whatever enters it by dealing 100000 points of killing damage that
 * ignore armor, through whichever damage components the entering collider carries.
 */
using UnityEngine;

public class WaterKill : MonoBehaviour
{
    IncomeDamageInfo _InfoForKill; //Информация об уроне для УНИЧТОЖЕНИЯ!

    void Awake()
    {
        _InfoForKill = new IncomeDamageInfo()
        {
            InDmg = 100000,
            IgnoreArmor = true,
            Kill = true,
            Source = this.gameObject,
        };
    }

    void OnTriggerEnter(Collider c)
    {
        Healther h = c.GetComponent<Healther>();

        if (h != null)
        {
            bool immortal = h.Immortal;
            // Immortal and isInvulnerable are cleared only around the hit and then restored, so
            // the lethal damage lands without changing the target's own settings.
            h.Immortal = false;

            bool inv = h.isInvulnerable;
            h.isInvulnerable = false;

            h.SetDamage(_InfoForKill.InDmg, true, gameObject, null);

            h.Immortal = immortal;
            h.isInvulnerable = inv;
        }
        else
        {
            CarLife h_car = c.GetComponent<CarLife>();

            if (h_car != null)
            {
                bool immortal = h_car.Immortal;
                h_car.Immortal = false;

                h_car.SetDamage(_InfoForKill.InDmg, true, gameObject, null);

                h_car.Immortal = immortal;
            }
        }

        // Checked whether or not a Healther or CarLife was found, so a collider with both kinds of
        // component is damaged through each path; IDamageReceiver2 gets the full info, while
        // IDamageReceiver gets only the amount.
        var r = c.GetComponent<IDamageReceiver2>();

        if (r != null)
        {
            r.TakeDamage(_InfoForKill);
        }
        else
        {
            var r2 = c.GetComponent<IDamageReceiver>();

            if (r2 != null)
            {
                r2.SetDamage(_InfoForKill.InDmg, true, gameObject, null);
            }
        }

    }

}
