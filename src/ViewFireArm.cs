using UnityEngine;

/// <summary>
/// The visible part of a firearm on the weapon's prefab: where its muzzle is, the hand it hangs
/// in and its skin. The flash, the sounds and the reload are its art.
/// </summary>
public class ViewFireArm : MonoBehaviour, IViewFireArm
{
    public Transform Muzzle;
    public Renderer Body;

    public ViewGunSettings Settings { get; set; }

    public Transform TargetAim { get; set; }

    /// <summary>
    /// Without a muzzle the weapon's own transform is used.
    /// </summary>
    public void GetMuzzle(out Vector3 position, out Quaternion rotation)
    {
        Transform t = Muzzle != null ? Muzzle : transform;
        position = t.position;
        rotation = t.rotation;
    }

    public void Attach(Transform parent)
    {
        transform.SetParent(parent, false);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public void Detach(Transform parent)
    {
        if (transform.parent == parent)
        {
            transform.SetParent(null, true);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetMaterial(Material material)
    {
        if (Body != null && material != null)
        {
            Body.sharedMaterial = material;
        }
    }

    public void PlayShot()
    {
    }

    public void PlayReload()
    {
    }

    public void PlayEmpty()
    {
    }

    public void ResetView()
    {
    }
}
