/*
 * Wraps one character's WeaponInventory. Queries and additions of weapons, ammo and skins are
 * forwarded to it, while StaticData.PD records opened weapons, chosen weapons, chosen skins and
 * ammo counts. ChangeCharacter must run before anything else, because it binds the inventory,
 * restores saved weapons through LoadDataWeapons and only then subscribes to inventory and UI
 * events in Listeners. Inventory events first write to PD and are then raised again as this
 * class's own events. UI attack and reload clicks set the character's combat input, and SetAim
 * turns the held attack flag and the crosshair lock into a combat target.
 */
using System;
using UnityEngine;

public class PlayerWeaponControl : IChooseWeapon
{
    /// <summary>
    /// Default skin id for the skin methods; AddWeaponData unlocks this skin whenever a weapon is
    /// newly added.
    /// </summary>
    public const int DefaultSkin = 0;
    public event Action<GlobalWeapon> ChangeChoosenWeapon;
    public event Action ChangeCurrentWeapon;
    public event Action ChangeCurrentWeaponData;
    public event Action<GlobalWeapon> ChangeWeaponData;
    
    /// <summary>
    /// When true, AddAmmo and TryToAddAmmo_Free make sure the weapon exists before adding ammo.
    /// </summary>
    public bool autoAddWeaponWhenAddAmmo = true;
    /// <summary>
    /// Passed to every inventory AddAmmo call as its reload flag.
    /// </summary>
    public bool autoReloadWhenAddWeapon = true;
    /// <summary>
    /// When true, a skin newly opened by AddSkinWeapon is chosen at once.
    /// </summary>
    public bool autoChangeSkinWhenAddSkin = true;

    private CharacterInfo CHARACTER;
    private WeaponInventory weaponInventory;

    /// <summary>
    /// Last pressed state of attack buttons 0 or 1; SetAim copies it into the combat input on each
    /// call.
    /// </summary>
    private bool killAttack;
    private bool autoAim;

    public WeaponsKinds CurrentTypeWeapon
    {
        get { return (WeaponsKinds)weaponInventory.CurrentTypeWeapon; }
    }

    public WeaponsSubTypes CurrentSubTypeWeapon
    {
        get { return (WeaponsSubTypes)weaponInventory.CurrentSubTypeWeapon; }
    }

    public GlobalWeapon CurrentWeapon
    {
        get { return weaponInventory.CurrentWeapon; }
    }

    public void ChangeWeapon(WeaponsKinds type)
    {
        weaponInventory.SetCurrentSlotIfChosen(type);
    }

    /// <summary>
    /// Takes the chosen weapon of the subtype in hand.
    /// </summary>
    public void SelectWeapon(WeaponsSubTypes subType)
    {
        weaponInventory.SetCurrentWeapon(subType);
    }

    public void SelectWeapon(WeaponsKinds kind)
    {
        weaponInventory.SetCurrentWeapon(kind);
    }

    public GlobalWeapon GetByType(WeaponsSubTypes subType)
    {
        return weaponInventory.GetObjectByIndex(subType);
    }

    public GlobalWeapon GetByType(WeaponsKinds type)
    {
        WeaponsSubTypes subType;
        // Maps the kind to its subtype through static weapon data; returns null when no subtype
        // matches.
        return StaticDataObjects.Weapons.SubtypeByType(type, out subType)? GetByType(subType) : null;
    }

    public bool HasWeapon(WeaponsSubTypes subType)
    {
        return weaponInventory.HasCurrentSubtype(subType);
    }

    public int GetWeapons(ref GlobalWeapon[] weapons)
    {
        return weaponInventory.Get(ref weapons);
    }

    public void ReloadWp(WeaponsKinds type)
    {
        weaponInventory.ReloadWp(type);
    }

    public void ReloadWp(WeaponsSubTypes subType)
    {
        weaponInventory.ReloadWp(subType);
    }

    public void AddCurrentAmmo(int count)
    {
        var weapon = weaponInventory.CurrentWeapon;
        if (weapon != null)
        {
            // The held weapon's TYPE is cast back to a kind so the ammo goes through the
            // kind-based inventory path.
            weaponInventory.AddAmmo((WeaponsKinds)weapon.TYPE, count, autoReloadWhenAddWeapon);
        }
    }

    public void AddCurrentAmmoMagazines(int count)
    {
        weaponInventory.AddAmmoMagazines(count);
    }

    /// <summary>
    /// Does the same as AddCurrentAmmoMagazines.
    /// </summary>
    public void AddCurrentAmmoMagazinesRPC(int count)
    {
        weaponInventory.AddAmmoMagazines(count);
    }

    /// <summary>
    /// add with checking, if don't have weapon = add only weapon
    /// </summary>
    public void TryToAddAmmo(WeaponsKinds type, int count, bool isFree = false)
    {
        if (isFree)
        {
            TryToAddAmmo_Free(type, count);
        }
        else
        {
            AddAmmo(type, count);
        }
    }

    /// <summary>
    /// add ammo, if don't have weapon = add only weapon
    /// </summary>
    public void AddAmmo(WeaponsKinds type, int count)
    {
        if (autoAddWeaponWhenAddAmmo)
        {
            AddWeaponData(type);
        }
        weaponInventory.AddAmmo(type, count, autoReloadWhenAddWeapon);
    }

    /// <summary>
    /// Adds the weapon and the ammo; with isCages the count is in full cages.
    /// </summary>
    public void AddWeaponAmmo(WeaponsKinds type, int count, bool isCages)
    {
        if (isCages)
        {
            // Converts cages to rounds: for example, 2 cages with MaxCountAmmoInCage 30 become 60
            // rounds before AddAmmo.
            count *= StaticDataObjects.Weapons.GetInfo((int)type).MaxCountAmmoInCage;
        }
        AddAmmo(type, count);
    }

    /// <summary>
    /// if ammo can full, will be 'return'; else 'add ammo' ignoring having weapon (using 'add')
    /// </summary>
    public void TryToAddAmmo_Free(WeaponsKinds type, int count)
    {
        if (autoAddWeaponWhenAddAmmo)
        {
            AddWeaponData(type);
        }
        weaponInventory.AddAmmo_Free(type, count, autoReloadWhenAddWeapon);
    }

    /// <summary>
    /// isFullAmmo
    /// </summary>
    public bool IsFullAmmo(WeaponsKinds type)
    {
        // Returns false when the character has no weapon of this kind.
        var weapon = weaponInventory.GetWeaponByFamilyInType(type);
        return weapon != null && weapon.IsFullAmmo;
    }

    /// <summary>
    /// A call with only a type resolves to the one-parameter AddWeaponData below, not to this
    /// overload.
    /// </summary>
    public void AddWeaponData(WeaponsKinds type, bool isChangeChoosen = true)
    {
        // The flag is passed inverted to the inventory.
        weaponInventory.AddWeaponData(type, !isChangeChoosen);
    }

    public void AddFullWeapons()
    {
    }

    public AmmoInfo GetAmmoInfo(WeaponsKinds type)
    {
        var weapon = weaponInventory.GetWeaponByFamilyInType(type);
        // With no weapon of this kind, a default AmmoInfo is returned instead of null.
        return weapon == null ? new AmmoInfo() : weapon.Ammo;
    }

    /// <summary>
    /// When change current weapon
    /// </summary>
    private void OnChangeCurWeapon()
    {
        if (ChangeCurrentWeapon != null)
        {
            ChangeCurrentWeapon();
        }
    }

    /// <summary>
    /// When changed chosen weapons (Non current one)
    /// </summary>
    private void OnChangeChosenWeapon(GlobalWeapon chosenWeapon)
    {
        // Saves the chosen weapon's ID under its Info.Type before subscribers are told.
        StaticData.PD.ChosedWeapons[chosenWeapon.Info.Type] = chosenWeapon.Info.ID;
        if (ChangeChoosenWeapon != null)
        {
            ChangeChoosenWeapon(chosenWeapon);
        }
    }

    /// <summary>
    /// When changed current weapon data
    /// </summary>
    private void OnChangeCurWeaponData()
    {
        if (ChangeCurrentWeaponData != null)
        {
            ChangeCurrentWeaponData();
        }
    }

    /// <summary>
    /// When changed weapon data
    /// </summary>
    private void OnChangeWeaponData(GlobalWeapon wpn)
    {
        // Saves the weapon's full ammo under its TYPE so LoadDataWeapons can restore it.
        StaticData.PD.CountAmmoWeapons[wpn.TYPE] = wpn.Ammo.FullAmmo;
        if (ChangeWeaponData != null)
        {
            ChangeWeaponData(wpn);
        }
    }

    /// <summary>
    /// SET EVENTS
    /// </summary>
    /// <param name="On"></param>
    private void Listeners(bool On)
    {
        // Handlers are always removed first, so calling with true twice never registers them
        // twice, and false just detaches.
        weaponInventory.ChangeChosenWeapon -= OnChangeChosenWeapon;
        weaponInventory.ChangeCurrentWeapon -= OnChangeCurWeapon;
        weaponInventory.ChangeCurrentWeaponData -= OnChangeCurWeaponData;
        weaponInventory.ChangeWeaponData -= OnChangeWeaponData;

        UserInterfaceCallback.ClickAttack -= OnClickAttack;
        UserInterfaceCallback.ClickReload -= OnClickReload;

        if (On)
        {
            weaponInventory.ChangeChosenWeapon += OnChangeChosenWeapon;
            weaponInventory.ChangeCurrentWeapon += OnChangeCurWeapon;
            weaponInventory.ChangeCurrentWeaponData += OnChangeCurWeaponData;
            weaponInventory.ChangeWeaponData += OnChangeWeaponData;

            UserInterfaceCallback.ClickAttack += OnClickAttack;
            UserInterfaceCallback.ClickReload += OnClickReload;
        }
    }

    private void OnClickReload()
    {
        // Only raises the reload request; nothing here clears it.
        CHARACTER.CombatControl.InputData.Reload = 1;
    }

    private void OnClickAttack(int numMobileButton, bool value)
    {
        // Only mobile buttons 0 and 1 act as attack; any other index is ignored.
        if (numMobileButton == 0 || numMobileButton == 1)
        {
            killAttack = value;
            CHARACTER.CombatControl.InputData.Attack = (value ? 1 : 0);
        }
    }

    public bool AutoAim
    {
        get
        {
            return autoAim;
        }
        set
        {
            autoAim = value;
        }
    }

    public void SetAim()
    {
        // Without a combat control there is nothing to aim, so the current target is left
        // unchanged.
        if (CHARACTER.CombatControl == null)
        {
            return;
        }

        CHARACTER.CombatControl.InputData.Attack = (killAttack ? 1 : 0);

        // While attacking, a target is searched for when the crosshair is enabled and has none,
        // and the aim point is used even if none is found. When not attacking, a locked target
        // keeps the aim point and otherwise the target is cleared.
        if (killAttack)
        {
            if (PlayerCrosshair.Instance.enabled && PlayerCrosshair.Instance.TARGET == null)
            {
                PlayerCrosshair.Instance.FindTarget_TP();
            }
            CHARACTER.CombatControl.Target = PlayerCrosshair.Instance.AIMPOINT;
        }
        else if (PlayerCrosshair.Instance.TARGET != null)
        {
            CHARACTER.CombatControl.Target = PlayerCrosshair.Instance.AIMPOINT;
        }
        else
        {
            CHARACTER.CombatControl.Target = null;
        }
    }

    /// <summary>
    /// Load data
    /// </summary>
    private void LoadDataWeapons()
    {
        // For each kind whose saved open status is above -1, adds the weapon with its saved ammo
        // and reapplies its saved skin if one is stored. A missing or non-positive ammo count
        // becomes 0; the status variable is reused for all three lookups.
        for (int i = 0; i < WeaponStaticData.CountKinds; i++)
        {
            int status;
            if (StaticData.PD.OpenedWeapons.TryGetValue(i, out status))
            {
                if (status > -1)
                {
                    int countAmmo = 0;
                    if (StaticData.PD.CountAmmoWeapons.TryGetValue(i, out status))
                    {
                        if (status > 0)
                        {
                            countAmmo = status;
                        }
                    }
                    AddAmmo((WeaponsKinds)i, countAmmo);

                    if (StaticData.PD.ChosedSkinWeapons.TryGetValue(i, out status))
                    {
                        if (status > -1)
                        {
                            ChoseSkinWeapon((WeaponsKinds)i, status);
                        }
                    }
                }
            }
        }

        // For each subtype, a saved choice of 0 or more is cast to a kind and applied. Otherwise
        // the ID of the weapon the inventory holds for that subtype is stored as the choice.
        for (int i = 0; i < WeaponStaticData.CountSubtypes; i++)
        {
            int status;
            if (StaticData.PD.ChosedWeapons.TryGetValue(i, out status) && status > -1)
            {
                ChangeWeapon((WeaponsKinds)status);
            }
            else
            {
                GlobalWeapon weapon = GetByType((WeaponsSubTypes)i);
                if (weapon != null)
                {
                    StaticData.PD.ChosedWeapons[i] = weapon.Info.ID;
                }
            }
        }
    }

    public bool HaveWeaponOpened(WeaponsKinds type, int skinId = DefaultSkin)
    {
        // The kind needs any entry in OpenedWeapons, including -1, plus a weapon in the inventory
        // and the given skin opened.
        return StaticData.PD.OpenedWeapons.ContainsKey((int)type) && weaponInventory.HasWeaponByType(type) && HaveSkinOpened(type, skinId);
    }

    /// <summary>
    /// Chose skin for weapon
    /// </summary>
    public void ChoseSkinWeapon(WeaponsKinds type, int skinId = DefaultSkin)
    {
        // The skin is saved only when it is opened and the inventory accepts it.
        if (HaveSkinOpened(type, skinId))
        {
            if (weaponInventory.SetWeaponSkin(type, skinId))
            {
                StaticData.PD.ChosedSkinWeapons[(int)type] = skinId;
            }
        }
    }

    /// <summary>
    /// Skin opened?
    /// </summary>
    public bool HaveSkinOpened(WeaponsKinds type, int skinId = DefaultSkin)
    {
        return StaticData.PD.OpenedSkinWeapons[(int)type].Contains(skinId);
    }

    /// <summary>
    /// Add skin for weapon
    /// </summary>
    public void AddSkinWeapon(WeaponsKinds type, int skinId = DefaultSkin)
    {
        // Makes sure the weapon exists first; the skin is added and optionally chosen only when
        // the weapon is found and the skin is not opened yet.
        AddWeaponData(type);
        GlobalWeapon weapon = weaponInventory.GetWeaponByFamilyInType(type);
        if (weapon != null)
        {
            if (!HaveSkinOpened(type, skinId))
            {
                StaticData.PD.OpenedSkinWeapons[(int)type].Add(skinId);
                if (autoChangeSkinWhenAddSkin)
                {
                    ChoseSkinWeapon(type, skinId);
                }
            }
        }
    }

    /// <summary>
    /// Add weapon
    /// </summary>
    public void AddWeaponData(WeaponsKinds type)
    {
        GlobalWeapon weapon;
        // AddSkinWeapon calls back into this method, so the chain ends only when AddObjectByType
        // returns false for a weapon already held.
        if (weaponInventory.AddObjectByType(type, out weapon))
        {
            // Only a status of -1 is raised to 1; any other saved status is kept.
            if (StaticData.PD.OpenedWeapons[(int)type] == -1)
            {
                StaticData.PD.OpenedWeapons[(int)type] = 1;
            }
            AddSkinWeapon(type);
            return;
        }
    }

    /// <summary>
    /// change characterinfo
    /// </summary>
    public void ChangeCharacter(CharacterInfo CHARACTER)
    {
        // Detaches from the previous character's inventory and UI before switching.
        if (this.CHARACTER != null && this.weaponInventory != null)
        {
            Listeners(false);
        }

        this.CHARACTER = CHARACTER;

        // Without a character or an inventory, weaponInventory keeps its old reference and no
        // listeners are attached.
        if (this.CHARACTER != null && this.CHARACTER.Inventory != null)
        {
            this.weaponInventory = this.CHARACTER.Inventory.Weapons;
            this.CHARACTER.WeaponControl = this;
            // Saved data is restored before Listeners(true), so the restore does not pass through
            // the event handlers.
            LoadDataWeapons();
            Listeners(true);
        }
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~PlayerWeaponControl()
    {
        // Removes the attack click handler from the static UI callback; the other subscriptions
        // are not touched here.
        UserInterfaceCallback.ClickAttack -= OnClickAttack;
    }
}
