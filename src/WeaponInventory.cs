/*
 * Tracks a character's weapons. Owned weapons live in a WeaponFamilies collection queried by type
 * and by subtype, and each has a chosen entry per subtype. A separate default weapon exists, and
 * the current weapon is either the default or a chosen weapon. Owned weapons' Change events are
 * relayed as ChangeWeaponData, and the current weapon's as ChangeCurrentWeaponData. It also clears
 * and fills back and hand equipment slots through CharacterSlots. SetCharacterInfo must be called
 * before a switch of current weapon that finds no default set, because the default is then read
 * from characterInfo.CombatControl.
 */
using UnityEngine;
using System;

public class WeaponInventory
{
    private CharacterSlots equipment;
    private WeaponFamilies Weapons;
    private CharacterInfo characterInfo;
    private CharacterAnchors anchors;
    private GlobalWeapon currentWeapon;
    private GlobalWeapon defaultWeapon;
    /// <summary>
    /// Lazily created scratch buffer behind AllWeapons, reused by the bulk ammo and cooldown
    /// methods.
    /// </summary>
    private GlobalWeapon[] allWeapons;
    /// <summary>
    /// Slot indices passed to CharacterSlots by the unequip methods.
    /// </summary>
    private int slotBack = 5;
    private int slotHand = 4;

    public WeaponInventory(CharacterSlots slots)
    {
        Weapons = new WeaponFamilies(5);
        // SetEquipment throws on null, so a slots instance is required from construction on.
        SetEquipment(slots);
    }

    /// <summary>
    /// Raised with an owned weapon when that weapon fires Change; wired up in AddObjectByType and
    /// removed in RemoveByType.
    /// </summary>
    public event Action<GlobalWeapon> ChangeWeaponData;
    /// <summary>
    /// Raised when the weapon that is current fires Change; the handler follows the current weapon
    /// in SetCurrentWeapon.
    /// </summary>
    public event Action ChangeCurrentWeaponData;
    /// <summary>
    /// Raised after SetCurrentWeapon actually switches the current weapon.
    /// </summary>
    public event Action ChangeCurrentWeapon;
    /// <summary>
    /// On chosen weapon.
    /// </summary>
    public event Action<GlobalWeapon> ChangeChosenWeapon;
    public event Action<GlobalWeapon> ChangeWeaponSkin;
    /// <summary>
    /// Raised after a weapon is added or removed.
    /// </summary>
    public event Action<WeaponInventory> Change;

    /// <summary>
    /// -1 when nothing is current, so any real type or subtype compares unequal and a switch
    /// proceeds.
    /// </summary>
    public int CurrentTypeWeapon => currentWeapon == null ? -1 : currentWeapon.TYPE;
    public int CurrentSubTypeWeapon => currentWeapon == null ? -1 : currentWeapon.SUBTYPE;
    public GlobalWeapon CurrentWeapon => currentWeapon;

    public GlobalWeapon DefaultWeapon
    {
        get { return defaultWeapon; }
        set
        {
            // Null is ignored, so the default can never be cleared through this setter.
            if (value == null)
            {
                return;
            }

            if (currentWeapon == null)
            {
                // The first default set while nothing is current also becomes the current weapon.
                currentWeapon = defaultWeapon = value;
                return;
            }

            int type = value.TYPE;
            if (type == defaultWeapon.TYPE)
            {
                return;
            }

            int previousType = defaultWeapon.TYPE;
            // The new default is stored before switching, because SetCurrentWeapon matches the
            // target against defaultWeapon.TYPE. Example: old default and current both type 2, new
            // default type 7: SetCurrentWeapon(7) sees 2 ≠ 7 and the default's type 7, and makes
            // the new default current.
            defaultWeapon = value;

            if (previousType == currentWeapon.TYPE)
            {
                SetCurrentWeapon((WeaponsKinds)defaultWeapon.TYPE);
            }
        }
    }

    public void SetCharacterInfo(CharacterInfo info) => characterInfo = info;
    
    public void SetEquipment(CharacterSlots slots)
    {
        if(slots == null)
        {
            throw new NullReferenceException();
        }

        equipment = slots;
    }

    public GlobalWeapon GetWeaponByFamilyInType(WeaponsKinds obj) => Weapons.GetObjectByType((int)obj);
    public GlobalWeapon GetObjectByIndex(WeaponsSubTypes subType) => Weapons.GetChosenWeapon((int)subType);
    public int Get(ref GlobalWeapon[] array)
    {
        // Chosen weapons are written first and the default is appended after them, so the array
        // needs room for one entry past WeaponFamilies' count; the returned count includes the
        // default slot even when it is null.
        int count = Weapons.GetCurrentChoosedInFamilies(ref array);
        array[count++] = defaultWeapon;
        return count;
    }
    public bool HasCurrentSubtype(WeaponsSubTypes index)
    {
        int subType = (int)index;
        return Weapons.CheckCurrentChosenSubtype(subType) || (defaultWeapon != null && defaultWeapon.Info.Type == subType);
    }
    public bool HasCurrentWeaponByType(WeaponsKinds index)
    {
        int type = (int)index;
        int subtype;
        // && binds tighter than ||, so this reads as (type maps to a subtype and that subtype is
        // chosen) or the default's Info.ID equals the type.
        return StaticDataObjects.Weapons.SubtypeByType(type, out subtype) && Weapons.CheckCurrentChosenSubtype(subtype) || (defaultWeapon != null && defaultWeapon.Info.ID == type);
    }
    public bool HasWeaponByType(WeaponsKinds type) => Weapons.CheckByType((int)type);
    public int GetAll(ref GlobalWeapon[] array) => Weapons.GetAllWeapons(ref array);
    public int GetWeaponsByFamilyType(WeaponsSubTypes type, ref GlobalWeapon[] array) => Weapons.GetAllWeaponsInFamily((int)type, ref array);
    public bool SetWeaponSkin(WeaponsKinds index, int value)
    {
        // Negative skin ids are refused; an unowned type also returns false.
        if (value < 0)
        {
            return false;
        }

        GlobalWeapon weapon = Weapons.GetObjectByType((int)index);
        if (weapon != null)
        {
            weapon.SkinID = value;
            return true;
        }

        return false;
    }

    public bool AddObjectByType(WeaponsKinds type, out GlobalWeapon weapon)
    {
        int typeInt = (int)type;
        // The count before adding tells whether this is the first weapon; the first one added
        // becomes chosen for its type automatically.
        int oldCount = Weapons.Count;
        if (Weapons.AddObjectByType(typeInt))
        {
            if (oldCount == 0)
            {
                Weapons.SetCurrentChosenSubtypeByType(typeInt);
            }

            weapon = Weapons.GetObjectByType(typeInt);
            // Relays the weapon's Change as ChangeWeaponData; RemoveByType undoes this
            // subscription.
            weapon.Change += Weapons_ObjectChanged;
            if (Change != null)
            {
                Change(this);
            }

            return true;
        }

        // When WeaponFamilies refuses the add, the out value is null and no event is raised.
        weapon = null;
        return false;
    }
    
    /// <summary>
    /// Adds the weapon if it is not owned yet; unless keepChosen, it becomes the chosen one of its
    /// family.
    /// </summary>
    public void AddWeaponData(WeaponsKinds type, bool keepChosen)
    {
        GlobalWeapon weapon;
        if (AddObjectByType(type, out weapon) && !keepChosen)
        {
            SetCurrentSlotIfChosen(type);
        }
    }

    /// <summary>
    /// Unowned types are ignored. With autoReload the cage is filled from the new reserve.
    /// </summary>
    public void AddAmmo(WeaponsKinds type, int count, bool autoReload)
    {
        GlobalWeapon weapon = GetWeaponByFamilyInType(type);
        if (weapon == null)
        {
            return;
        }
        weapon.AddAmmo(count);
        if (autoReload)
        {
            weapon.Reload();
        }
    }

    /// <summary>
    /// Like AddAmmo, but a weapon whose reserve is already full takes nothing.
    /// </summary>
    public void AddAmmo_Free(WeaponsKinds type, int count, bool autoReload)
    {
        GlobalWeapon weapon = GetWeaponByFamilyInType(type);
        if (weapon == null || weapon.IsFullAmmo)
        {
            return;
        }
        AddAmmo(type, count, autoReload);
    }

    /// <summary>
    /// Gives every owned weapon the given number of full cages.
    /// </summary>
    public void AddAmmoMagazines(int count)
    {
        // Fills the shared scratch buffer; null entries are skipped.
        GlobalWeapon[] ownedWeapons = AllWeapons;
        int ownedCount = GetAll(ref ownedWeapons);
        for (int i = 0; i < ownedCount; i++)
        {
            if (ownedWeapons[i] != null)
            {
                // Each weapon gets count full cages' worth, e.g. count 2 with MaxCountAmmoInCage
                // 30 adds 60 rounds.
                ownedWeapons[i].AddAmmo(count * ownedWeapons[i].Info.MaxCountAmmoInCage);
            }
        }
    }

    public void ReloadWp(WeaponsKinds type)
    {
        GlobalWeapon weapon = GetWeaponByFamilyInType(type);
        if (weapon != null)
        {
            weapon.Reload();
        }
    }

    public void ReloadWp(WeaponsSubTypes subType)
    {
        // The subtype overload reloads that subtype's chosen weapon instead of a specific type.
        GlobalWeapon weapon = GetObjectByIndex(subType);
        if (weapon != null)
        {
            weapon.Reload();
        }
    }

    public void AddOrActivateWeapon(WeaponsKinds type)
    {
        GlobalWeapon weapon;
        // Only adds; the result is discarded, so nothing else happens when the type is already
        // held or refused.
        AddObjectByType(type, out weapon);
    }

    public void RemoveWeapon(WeaponsKinds index)
    {
        GlobalWeapon weapon;
        RemoveByType(index, out weapon);
    }

    public bool RemoveByType(WeaponsKinds type, out GlobalWeapon weapon)
    {
        int typeInt = (int)type;
        if (Weapons.RemoveObjectByType(typeInt, out weapon))
        {
            // Detached so the removed weapon no longer raises ChangeWeaponData.
            weapon.Change -= Weapons_ObjectChanged;
            if (Change != null)
            {
                Change(this);
            }

            return true;
        }

        weapon = null;
        return false;
    }
    
    public void SetCurrentSlotIfChosen(WeaponsKinds index)
    {
        // Nothing happens, no event included, when WeaponFamilies refuses to make this type
        // chosen.
        if (Weapons.SetCurrentChosenSubtypeByType((int)index))
        {
            GlobalWeapon weapon = GetWeaponByFamilyInType(index);
            if(currentWeapon != null)
            {
                // If choosing changed the chosen weapon for the current weapon's subtype, the
                // current weapon follows it. Example: current type 3 in subtype 1, type 4 newly
                // chosen in subtype 1: chosen is 4 ≠ 3, so current switches to 4.
                GlobalWeapon chosen = Weapons.GetChosenWeapon(currentWeapon.SUBTYPE);
                if (chosen != null && chosen.TYPE != currentWeapon.TYPE)
                {
                    SetCurrentWeapon((WeaponsKinds)chosen.TYPE);
                }
            }

            if(ChangeChosenWeapon != null)
            {
                ChangeChosenWeapon(weapon);
            }
        }
    }

    public void SetCurrentWeapon(WeaponsKinds type)
    {
        int typeInt = (int)type;
        // Already current: no switch and no event.
        if (CurrentTypeWeapon == typeInt)
        {
            return;
        }

        if(defaultWeapon == null)
        {
            // A missing default is fetched lazily; when nothing is current, the setter also makes
            // it current.
            DefaultWeapon = characterInfo.CombatControl.DefaultWeapon;
        }

        if (defaultWeapon.TYPE == typeInt)
        {
            // The Change handler is moved from the old current weapon to the new one, so
            // ChangeCurrentWeaponData tracks only the current weapon; removing a handler that is
            // not attached is a no-op in C#.
            currentWeapon.Change -= DefaultWeaponChanged;
            currentWeapon = defaultWeapon;
            currentWeapon.Change += DefaultWeaponChanged;
            if (ChangeCurrentWeapon != null)
            {
                ChangeCurrentWeapon();
            }
        }
        else if (Weapons.SetCurrentChosenSubtypeByType(typeInt))
        {
            currentWeapon.Change -= DefaultWeaponChanged;
            currentWeapon = Weapons.GetObjectByType(typeInt);
            currentWeapon.Change += DefaultWeaponChanged;
            if (ChangeCurrentWeapon != null)
            {
                ChangeCurrentWeapon();
            }
        }
    }

    private void Weapons_ObjectChanged(GlobalWeapon weapon)
    {
        if (ChangeWeaponData != null)
        {
            ChangeWeaponData(weapon);
        }
    }

    /// <summary>
    /// Subscribed only on the current weapon; the weapon argument is dropped.
    /// </summary>
    private void DefaultWeaponChanged(GlobalWeapon weapon)
    {
        if (ChangeCurrentWeaponData != null)
        {
            ChangeCurrentWeaponData();
        }
    }

    #region Equipment
    /// <summary>
    /// The slot enum is cast to the int index CharacterSlots uses.
    /// </summary>
    public bool TryGetChildInSlot(ClothesSlotType slot, out GameObject item) => equipment.GetSlot((int)slot, out item);
    public void UnequipAll()
    {
        // Frees the slots without destroying their objects, unlike UnequipAllWithDestroy.
        equipment.UnequipSlot(slotBack);
        equipment.UnequipSlot(slotHand);
    }
    public void UnequipAllWithDestroy()
    {
        GameObject weapon;
        if (equipment.RemoveSlot(slotBack, out weapon) && weapon != null)
        {
            // Unity destroys the object at the end of the current frame, not immediately.
            UnityEngine.Object.Destroy(weapon, 0f);
        }

        if (equipment.RemoveSlot(slotHand, out weapon) && weapon != null)
        {
            UnityEngine.Object.Destroy(weapon, 0f);
        }
    }
    public void SetEquipment(int slot, GameObject go)
    {
        // The back and hand objects are destroyed first, whichever slot then receives go.
        UnequipAllWithDestroy();
        equipment.AddObjectToSlot(slot, go);
    }
    #endregion

    public void ResetToDefaultWeapon()
    {
        if(defaultWeapon != null)
        {
            // The default is switched to by its Info.ID; SetCurrentWeapon returns early if that
            // type is already current.
            SetCurrentWeapon((WeaponsKinds)defaultWeapon.Info.ID);
        }
    }

    public void ActivateWeapon(WeaponsKinds index, bool activate = true)
    {
        GlobalWeapon weapon = Weapons.GetObjectByType((int)index);
        if (weapon != null)
        {
            // Only owned weapons are shown or hidden; unowned types are ignored.
            weapon.SetVisibility(activate);
        }
    }

    public void SetCurrentWeapon(WeaponsSubTypes type)
    {
        int typeInt = (int)type;
        if(CurrentSubTypeWeapon == typeInt)
        {
            return;
        }

        // That subtype's chosen owned weapon is preferred; otherwise the default is used only when
        // its Info.Type equals the subtype, and nothing changes if neither matches.
        GlobalWeapon weapon = Weapons.GetChosenWeapon((int)type);
        if (weapon != null)
        {
            SetCurrentWeapon((WeaponsKinds)weapon.TYPE);
        }
        else
        {
            if (defaultWeapon == null)
            {
                DefaultWeapon = characterInfo.CombatControl.DefaultWeapon;
            }

            if (defaultWeapon.Info.Type == typeInt)
            {
                SetCurrentWeapon((WeaponsKinds)defaultWeapon.TYPE);
            }
        }
    }

    public void SetCooldown(WeaponsKinds index, int cooldown, bool activate = false)
    {
        GlobalWeapon weapon;
        if (Weapons.TryGetObjectByType((int)index, out weapon))
        {
            weapon.SetCooldownPerShot(cooldown);

            // With activate, the cooldown starts right after the new value is set; unowned types
            // are ignored.
            if (activate)
            {
                weapon.ActivateCooldown();
            }
        }
    }
    public void SetSwapingCooldown(WeaponsKinds index, int duration, bool activate = false)
    {
        GlobalWeapon weapon;
        if (Weapons.TryGetObjectByType((int)index, out weapon))
        {
            weapon.SetSwapingCooldown(duration);

            if (activate)
            {
                weapon.ActivateCooldown();
            }
        }
    }

    /// <summary>
    /// Allocated once with WeaponStaticData.CountKinds entries and shared by its callers, so its
    /// contents hold only until the next fill.
    /// </summary>
    private GlobalWeapon[] AllWeapons => allWeapons ?? (allWeapons = new GlobalWeapon[WeaponStaticData.CountKinds]);
    public void ResetAllWeaponCooldowns(int value)
    {
        // Zero is ignored, so this cannot set a zero cooldown; negative values are passed on
        // unchanged.
        if (value == 0)
        {
            return;
        }

        GlobalWeapon[] ownedWeapons = AllWeapons;
        int count = GetAll(ref ownedWeapons);
        for (int i = 0; i < count; i++)
        {
            if (ownedWeapons[i] != null)
            {
                ownedWeapons[i].SetCooldownPerShot(value);
            }
        }
    }
    public void SetSwapingCooldowns(int value)
    {
        // Same zero rule as ResetAllWeaponCooldowns, applied to the swap cooldown of every owned
        // weapon.
        if (value == 0)
        {
            return;
        }

        GlobalWeapon[] ownedWeapons = AllWeapons;
        int count = GetAll(ref ownedWeapons);
        for (int i = 0; i < count; i++)
        {
            if (ownedWeapons[i] != null)
            {
                ownedWeapons[i].SetSwapingCooldown(value);
            }
        }
    }
}
