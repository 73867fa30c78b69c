using System;
using UnityEngine;

/// <summary>
/// One weapon a character owns: its stats (Info), the ammo in its cage and reserve, its skin and
/// its cooldowns. A new weapon starts empty; ammo comes through AddAmmo or Refill.
/// </summary>
public class GlobalWeapon : IAmmo, IRangeWeaponInfo
{
    private readonly WeaponInfo info;
    private readonly AmmoInfo ammo = new AmmoInfo();
    private int skinID;
    private float cooldownPerShot;
    private float swapingCooldown;
    private float cooldownEnd;

    /// <summary>
    /// Raised when the ammo or the availability changes.
    /// </summary>
    public event Action<GlobalWeapon> Change;
    public event Action ChangeSkin;

    public GlobalWeapon(WeaponInfo info)
    {
        this.info = info;
        ammo.MaxCountAmmoInCage = info.MaxCountAmmoInCage;
        ammo.UnlimitAmmo = info.NoAmmo;
        Available = 1;
    }

    public WeaponInfo Info { get { return info; } }
    public AmmoInfo Ammo { get { return ammo; } }

    public int TYPE { get { return info.ID; } }
    public int SUBTYPE { get { return info.Type; } }

    /// <summary>
    /// 1 available, -1 hidden (inactive).
    /// </summary>
    public int Available { get; private set; }

    public int SkinID
    {
        get { return skinID; }
        set
        {
            skinID = value;
            if (ChangeSkin != null)
                ChangeSkin();
        }
    }

    public float FireTime { get { return cooldownPerShot > 0 ? cooldownPerShot : info.FireTime; } }
    public float ReloadTime { get { return info.ReloadTime; } }
    public float AttackTime { get { return FireTime; } }
    public float DispersionStep { get { return info.DispersionStep; } }
    public float DispersionDamp { get { return info.DispersionDamp; } }

    public bool IsEmptyCage { get { return !info.NoAmmo && ammo.CurCountAmmoInCage <= 0; } }

    /// <summary>
    /// Also true when the reserve has nothing left to load, so no reload is asked for.
    /// </summary>
    public bool IsFullCage
    {
        get { return ammo.CurCountAmmoInCage >= info.MaxCountAmmoInCage || (!ammo.UnlimitAmmo && ammo.CountAmmo <= 0); }
    }

    public bool IsFullEmpty { get { return !ammo.UnlimitAmmo && ammo.FullAmmo <= 0; } }

    public bool IsFullAmmo { get { return ammo.UnlimitAmmo || ammo.CountAmmo >= info.MaxCountAmmo; } }

    /// <summary>
    /// Adds rounds to the reserve, which holds at most Info.MaxCountAmmo.
    /// </summary>
    public void AddAmmo(int count)
    {
        ammo.CountAmmo = Mathf.Clamp(ammo.CountAmmo + count, 0, info.MaxCountAmmo);
        OnChange();
    }

    public void RemoveAmmo(int count)
    {
        ammo.CountAmmo = Mathf.Max(0, ammo.CountAmmo - count);
        OnChange();
    }

    public void Reload()
    {
        AddBulletsToCage();
    }

    /// <summary>
    /// Fills the cage from the reserve; an unlimited weapon fills it without spending the reserve.
    /// </summary>
    public void AddBulletsToCage()
    {
        int need = info.MaxCountAmmoInCage - ammo.CurCountAmmoInCage;
        if (need <= 0)
            return;
        if (!ammo.UnlimitAmmo)
        {
            need = Mathf.Min(need, ammo.CountAmmo);
            ammo.CountAmmo -= need;
        }
        ammo.CurCountAmmoInCage += need;
        OnChange();
    }

    public void SubtractBullets(int count)
    {
        ammo.CurCountAmmoInCage = Mathf.Max(0, ammo.CurCountAmmoInCage - count);
        OnChange();
    }

    /// <summary>
    /// A full reserve and a full cage.
    /// </summary>
    public void Refill()
    {
        ammo.CountAmmo = info.MaxCountAmmo;
        ammo.CurCountAmmoInCage = info.MaxCountAmmoInCage;
        OnChange();
    }

    /// <summary>
    /// A weapon whose ammo is not shown counts as unlimited.
    /// </summary>
    public void SetShowAmmo(bool show)
    {
        ammo.UnlimitAmmo = info.NoAmmo || !show;
        OnChange();
    }

    public void SetVisibility(bool visible)
    {
        Available = visible ? 1 : -1;
        OnChange();
    }

    /// <summary>
    /// Milliseconds between shots; zero or less keeps Info.FireTime.
    /// </summary>
    public void SetCooldownPerShot(int milliseconds)
    {
        cooldownPerShot = milliseconds / 1000f;
    }

    /// <summary>
    /// Milliseconds the weapon stays cooling down after ActivateCooldown.
    /// </summary>
    public void SetSwapingCooldown(int milliseconds)
    {
        swapingCooldown = milliseconds / 1000f;
    }

    public void ActivateCooldown()
    {
        cooldownEnd = Time.time + swapingCooldown;
    }

    public bool IsCooldown { get { return Time.time < cooldownEnd; } }

    private void OnChange()
    {
        if (Change != null)
            Change(this);
    }
}
