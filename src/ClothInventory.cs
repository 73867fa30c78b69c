/*
 * Tracks which clothes a character owns and which it wears, and applies the worn ones to the
 * character. Owned kinds live in a ClothFamilies collection, and CurrentClothes maps every
 * occupied slot index, including a cloth's additional slots, to the kind worn there. Wearing first
 * clears the slot's old visual and unwears anything in the target's main or additional slots. It
 * then either swaps the skinned mesh and material (BODY slot) or instantiates a prefab at the
 * slot's anchor, and finally registers the slots. SetCharacter must run before a BODY cloth is put
 * on or taken off, because it caches the renderer together with its original mesh and material.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ClothInventory
{
    public event Action<ClothInfo, bool> Change;
    public event Action<ClothKinds, bool> AddCloth;    
        
    /// <summary>
    /// Owned clothes, filled by StoreCloth; WearOnCloth and UnWearOnCloth ignore kinds not found
    /// here.
    /// </summary>
    private ClothFamilies Clothes;

    private CharacterInfo Character;
    private CharacterSlots characterSlots;
    private SkinnedMeshRenderer skinnedMeshRenderer;
    private Mesh mesh;
    private Material mat;
    private Transform character_transform;
    private CharacterAnchors anchors;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so AddAdditionalSlots must clear every slot before
    /// RegisterCurSlots runs.
    /// </summary>
    private Dictionary<int, ClothKinds> CurrentClothes = new Dictionary<int, ClothKinds>(10);

    public ClothInventory(CharacterSlots curSlots, CharacterAnchors _anchors) 
    {
        Clothes = new ClothFamilies(5);
        Init(curSlots, _anchors);
    }

    public void SetCharacter(CharacterInfo _characterInfo)
    {
        skinnedMeshRenderer = _characterInfo.GO.GetComponentInChildren<SkinnedMeshRenderer>();
        // The original mesh and material are kept so WearOffModel can restore the bare body.
        mesh = skinnedMeshRenderer.sharedMesh;
        mat = skinnedMeshRenderer.material;
    }

    public void Init(CharacterSlots curSlots, CharacterAnchors _anchors) 
    {
        if (curSlots == null) 
        {
            throw new NullReferenceException();
        }
        if (_anchors == null) 
        {
            throw new NullReferenceException();
        }

        anchors = _anchors;

        characterSlots = curSlots;
    }
    
    public bool HasCloth(ClothKinds clothKind) 
    {
        ClothKinds obj2;
        // Looks up the kind's main slot in static data and checks that this exact kind, not some
        // other cloth, is worn there.
        return CurrentClothes.TryGetValue((int)GetClothType(clothKind), out obj2) && (obj2 == clothKind);
    }
    
    public GameObject GetClothPrefab(ClothKinds clothKind) 
    {
        // Always takes prefab variant 0.
        return StaticDataObjects.Clothes.GetPrefab((int)clothKind, 0);
    }

    public void FamilyHit(ClothKinds clothKind, bool value) 
    {
        if (value) 
        {
            WearOnCloth(clothKind);
        } else 
        {
            UnWearOnCloth(clothKind);
        }
    }

    public bool TryGetCurCloth(ClothesSlotType slotType, out ClothKinds clothKinds) 
    {
        return CurrentClothes.TryGetValue((int)slotType, out clothKinds);
    }

    public void WearOnCloth(ClothKinds clothKind) 
    {
        ClothInfo info;

        if (!Clothes.TryGetObjectByType((int)clothKind, out info))
            return;

        // Refuses a slot held by a cloth that lists it as an additional slot. Example: while a
        // kind with main slot A and additional slot B is worn, a cloth whose main slot is B is
        // refused.
        if (!CheckOnSingleSlot(info.SlotType))
            return;

        // Clears the slot's current visual first: BODY restores the cached mesh and material, and
        // other slots destroy the object stored in the slot.
        if (info.SlotType == ClothesSlotType.BODY)
        {
            WearOffModel(clothKind);
        }
        else
        {
            RemoveCloth(clothKind, info.SlotType);
        }

        // Unwears other kinds found in the target's slots and drops their entries, so
        // RegisterCurSlots can add fresh ones.
        AddAdditionalSlots(info);

        if (info.SlotType == ClothesSlotType.BODY)
        {
            WearOnModel(clothKind, info.SlotType);
        }
        else
        {
            AddClothAnchor(clothKind, info.SlotType);
        }

        RegisterCurSlots(info);

        if (Change != null)
        {
            Change(info, true);
        }
    }

    public void UnWearOnCloth(ClothKinds clothKind) 
    {
        ClothInfo info;

        if (!Clothes.TryGetObjectByType((int)clothKind, out info))
            return;

        if (!HasCloth(clothKind))
            return;

        if (info.SlotType == ClothesSlotType.BODY)
        {
            WearOffModel(clothKind);
        }
        else
        {
            RemoveCloth(clothKind, info.SlotType);
        }

        // Here the target itself sits in its main slot, so its entries are only removed; other
        // kinds found in its additional slots are unworn.
        AddAdditionalSlots(info);

        if (Change != null)
        {
            Change(info, false);
        }
    }

    private void WearOnModel(ClothKinds clothKind, ClothesSlotType slotType) 
    {
        // The prefab is instantiated only to read its Mesh and Material, then destroyed.
        ModelDataPrefab prefab = UnityEngine.Object.Instantiate(GetClothPrefab(clothKind)).GetComponent<ModelDataPrefab>();

        skinnedMeshRenderer.sharedMesh = prefab.Mesh;
        skinnedMeshRenderer.material = prefab.Material;

        UnityEngine.Object.Destroy(prefab.gameObject, 0.0f);
    }

    private void WearOffModel(ClothKinds clothKind)
    {
        skinnedMeshRenderer.sharedMesh = mesh;
        skinnedMeshRenderer.material = mat;
    }

    private void AddClothAnchor(ClothKinds clothKind, ClothesSlotType slotType) 
    {
        Transform anchor = anchors.GetAnchorTransform((int)slotType);

        ModificationInventoryItem inventory = anchor.GetComponent<ModificationInventoryItem>();

        GameObject thisCloth = null;

        // Without a ModificationInventoryItem, the cloth is placed at the anchor's pose. Otherwise
        // it spawns at the prefab's own pose and is passed to SetModification with a key for this
        // kind.
        if (inventory == null)
        {
            thisCloth = UnityEngine.Object.Instantiate(GetClothPrefab(clothKind), anchor.position, anchor.rotation);

        }
        else
        {
            thisCloth = UnityEngine.Object.Instantiate(GetClothPrefab(clothKind));
            
        }

        // worldPositionStays is true, so the pose set above survives parenting.
        thisCloth.transform.SetParent(anchor, true);

        if (inventory != null)
        {
            ModificationInventoryItem.ModificationKey key = new ModificationInventoryItem.ModificationKey(clothKind);
            inventory.SetModification(key, thisCloth.transform);
        }

        // Recorded in the slot so that RemoveCloth can destroy it later.
        characterSlots.AddObjectToSlot((int)slotType, thisCloth);
    }

    private void RemoveCloth(ClothKinds clothKind, ClothesSlotType slotType) 
    {
        GameObject thisCloth;

        if (characterSlots.RemoveSlot((int)slotType, out thisCloth)) 
        {
            if (thisCloth != null) 
            {
                UnityEngine.Object.Destroy(thisCloth, 0.0f);
            }
        }
    }

    private bool CheckOnSingleSlot(ClothesSlotType slotType) 
    {
        ClothKinds registeredCloth;
        ClothInfo registeredClothInfo;

        if (CurrentClothes.TryGetValue((int)slotType, out registeredCloth)) 
        {
            if (Clothes.TryGetObjectByType((int)registeredCloth, out registeredClothInfo)) 
            {
                ClothesSlotType[] addSlots = registeredClothInfo.AdditionalSlots;

                if (addSlots != null) 
                {
                    for (int i = 0; i < addSlots.Length; i++) 
                    {
                        if (addSlots[i] == slotType) 
                        {
                            return false;
                        }
                    }
                }
            }
        }

        return true;
    }
    
    private void AddAdditionalSlots(ClothInfo target) 
    {
        ClothesSlotType[] addSlots = target.AdditionalSlots;

        ClothKinds registeredCloth;
        ClothKinds targetKind = (ClothKinds)target.ID;
       
        if (CurrentClothes.TryGetValue((int)target.SlotType, out registeredCloth)) 
        {
            if (registeredCloth != targetKind) 
            {
                UnWearOnCloth(registeredCloth);
            }            
        }
        // The main slot entry is removed even when it held the target itself, as happens when
        // unwearing it.
        CurrentClothes.Remove((int)target.SlotType);

        if (addSlots != null) 
        {
            for (int i = 0; i < addSlots.Length; i++) 
            {
                int index = (int)addSlots[i];

                if (CurrentClothes.TryGetValue(index, out registeredCloth)) 
                {
                    if (registeredCloth != targetKind) 
                    {
                        UnWearOnCloth(registeredCloth);
                    } else 
                    {
                        CurrentClothes.Remove(index);
                    }
                }
            }
        }
    }

    private void RegisterCurSlots(ClothInfo target) 
    {
        ClothKinds targetKind = (ClothKinds)target.ID;

        CurrentClothes.Add((int)target.SlotType, targetKind);

        ClothesSlotType[] additionalSlots = target.AdditionalSlots;

        if (additionalSlots != null) 
        {
            for (int i = 0; i < additionalSlots.Length; i++) 
            {
                CurrentClothes.Add((int)additionalSlots[i], targetKind);
            }
        }
    }

    public bool CheckExistence(ClothKinds clothKind) 
    {
        return Clothes.CheckByType((int)clothKind);
    }

    /// <summary>
    /// AddCloth fires only when AddObjectByType reports that the kind was added; the result says
    /// whether it was.
    /// </summary>
    public bool StoreCloth(ClothKinds clothKind) 
    {
        if (Clothes.AddObjectByType((int)clothKind)) 
        {
            if (AddCloth != null) 
            {
                AddCloth(clothKind, true);
            }
            return true;
        }
        return false;
    }

    public void AddAndWearCloth(ClothKinds clothKind) 
    {
        // The cloth is worn even when StoreCloth returns false because the kind is already owned.
        StoreCloth(clothKind);
        WearOnCloth(clothKind);
    }

    public ClothesSlotType GetClothType(ClothKinds clothKind) 
    {
        return StaticDataObjects.Clothes.GetInfo((int)clothKind).SlotType;
    }

    public void RemoveCloth(ClothKinds clothKind) 
    {
        if (CheckExistence(clothKind)) 
        {
            // The cloth is taken off before ownership is removed, because UnWearOnCloth ignores
            // kinds that are not owned.
            if (HasCloth(clothKind)) 
            {
                FamilyHit(clothKind, false);
            }
            if (Clothes.RemoveObjectByType((int)clothKind)) 
            {
                if (AddCloth != null) 
                {
                    AddCloth(clothKind, false);
                }
            }
        }
    }
}
