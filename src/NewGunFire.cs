/*
 * Fires hitscan shots with random spread up to 100 units. Fire picks either a shot from shootPoint
 * toward its forward that damages any Healther it hits, or a shot along this object's right axis
 * that only plays a BulletHit effect. Fire does nothing until propertiesWeapon is assigned or
 * found by FindWeapon.
 */
using UnityEngine;

public class NewGunFire : MonoBehaviour
{
    /// <summary>
    /// Local positions used by SetShootPosition: 1 selects the left one, 2 the right one, and any
    /// other value the center one.
    /// </summary>
    private static Vector3 leftOffset = new Vector3(-0.35f, 1.5f, 1.16f);

    private static Vector3 centerOffset = new Vector3(0.09f, 1.5f, 1.15f);

    private static Vector3 rightOffset = new Vector3(0.4f, 1.5f, 1.5f);

    public PropertiesWeapon propertiesWeapon;

    public Transform shootPoint;

    private Transform selfTransform;

    private bool isReloading;

    /// <summary>
    /// A random unit vector scaled by 0.075 is added to a unit aim direction, so a shot is off by
    /// at most about 4.3 degrees.
    /// </summary>
    private float spread = 0.075f;

    public event UnityEngine.Events.UnityAction ReloadingEvent;

    private void Awake()
    {
        selfTransform = base.transform;
    }

    private void OnEnable()
    {
        // Each enable clears the reloading state.
        ResetReloading();
    }

    public void FindWeapon()
    {
        // Searches the children only when nothing is assigned, so a weapon set in the inspector is
        // kept.
        if (propertiesWeapon == null)
        {
            propertiesWeapon = GetComponentInChildren<PropertiesWeapon>();
        }
    }

    public void Fire(int shotIndex, bool atPlayer)
    {
        if (propertiesWeapon != null)
        {
            if (atPlayer)
            {
                FireAtPlayer(shotIndex);
            }
            else
            {
                FireForward(shotIndex);
            }
        }
    }

    public void ResetReloading()
    {
        isReloading = false;
    }

    public void FireAtPlayer(int shotIndex)
    {
        RaycastHit hit;
        float maxDistance = 100f;
        Debug.Log("TODO: MAX DISTANCE RESTORE");
            Vector3 direction = shootPoint.forward + Random.onUnitSphere * spread;
        if (Physics.Raycast(shootPoint.position, direction, out hit, maxDistance))
        {
            GameObject gameObject = hit.collider.gameObject;
            // Searches the parents, so a hit on a child collider damages the Healther that owns
            // it.
            Healther component = gameObject.GetComponentInParent<Healther>();
            if (component != null)
            {
                // Damage comes from the static weapon table, looked up by the weapon's type.
                component.SetDamage(StaticDataObjects.Weapons.GetInfo((int)propertiesWeapon.Type).Damage, false, base.gameObject, null);
            }
            // Shows a hit effect for hits on the Player and on any collider not tagged AI; hits on
            // AI-tagged colliders of anything but the Player show no effect.
            if (component != null && component.gameObject.CompareTag("Player"))
            {
                BulletHitPoolController.I.AAAAAAAAAAAAAAAAAAAAn(hit);
            }
            else
            {
                if (!hit.collider.CompareTag("AI"))
                {
                    BulletHitPoolController.I.AAAAAAAAAAAAAAAAAAAAn(hit);
                }
            }
        }
    }

    public void FireForward(int shotIndex)
    {
        RaycastHit raycastHit;
        Vector3 direction = selfTransform.right + Random.onUnitSphere * spread;
        // Hits on layer 11 are ignored.
        if (Physics.Raycast(selfTransform.position, direction, out raycastHit, 100f) && raycastHit.collider.gameObject.layer != 11)
        {
            // Looks only on the hit object itself, not its parents, so colliders without their own
            // BulletHit show nothing.
            BulletHit component = raycastHit.collider.gameObject.GetComponent<BulletHit>();
            Debug.Log(message: "tmpBulletHit");
            if (component != null)
            {
                component.ShowHit(ref raycastHit, ref direction);
            }
        }
    }

    private void SetShootPosition(int position)
    {
        switch (position)
        {
            case 1:
                selfTransform.localPosition = leftOffset;
                break;
            case 2:
                selfTransform.localPosition = rightOffset;
                break;
            default:
                selfTransform.localPosition = centerOffset;
                break;
        }
    }
}
