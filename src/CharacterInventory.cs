using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Обьект, находящийся в инвентаре. 
/// </summary>
public class InventoryItem
{
    /// <summary>
    /// Доступность предмета к подбору в игре.
    /// </summary>
    public int Available = 1;
}

/// <summary>
/// Maps cloth slot ids to humanoid bones.
/// </summary>
public sealed class CharacterAnchors
{
    ///// _Animator + GetBoneTransform(HumanBodybones.Spine) + "CapAnchor"
    const string CapAnchor = "CapAnchor";
    ///// _Animator + GetBoneTransform(HumanBodybones.LeftHand) + "HandAnchor"
    const string HandAnchor = "HandAnchor";
    ///// _Animator + GetBoneTransform(HumanBodybones.Head) + "HeadAnchor"
    const string HeadAnchor = "HeadAnchor";
    const string Anchor = "Anchor";
    Dictionary<int, Transform> slotSpineToAnchorTransformDictionary;

    public CharacterAnchors(Animator anim)
    {
        // Slots 4, 5, 0 and 6 map to left hand, right hand, head and neck. GetBoneTransform yields
        // null if the rig lacks that bone.
        slotSpineToAnchorTransformDictionary = new Dictionary<int, Transform>(ClothStaticData.CountSlotType)
        {
            { 4, anim.GetBoneTransform(HumanBodyBones.LeftHand) },
            { 5, anim.GetBoneTransform(HumanBodyBones.RightHand) },
            { 0, anim.GetBoneTransform(HumanBodyBones.Head) },
            { 6, anim.GetBoneTransform(HumanBodyBones.Neck) },
        };
    }

    Transform GetEquipAnchorObject(Animator _Animator, HumanBodyBones _HumanBodybones, string addtionalParrients = "")
    {
        Transform parent = _Animator.GetBoneTransform(HumanBodyBones.LeftHand);
        if (parent != null && !string.IsNullOrEmpty(addtionalParrients))
        {
            Transform parentAdditional = parent.Find(addtionalParrients);
            if (parentAdditional != null)
                parent = parentAdditional;
        }

        return parent;
    }

    /// <summary>
    /// Access trasform anchors for slots cloth
    /// </summary>
    public Transform GetAnchorTransform(int index)
    {
        Transform outTrasform;
        slotSpineToAnchorTransformDictionary.TryGetValue(index, out outTrasform);
        return outTrasform;
    }
}
/// <summary>
/// Объект, содержащий группу яшеек относящихся к обычным обьектам и одежде
/// </summary>
public class CharacterInventory : MonoBehaviour, IAnchor, IContainerInit<CharacterInfo>
{
    CharacterAnchors anchorBox;
    public WeaponInventory Weapons;
    /// <summary>
    /// Одежда игрока, коэфиценты брони, оружия. 
    /// </summary>
    public ClothInventory Clothes;
    public CharacterSlots Slots;

    /// <summary>
    /// Assigns itself to the character before building, so later code finds Inventory set.
    /// </summary>
    public void InitContainer(CharacterInfo character)
    {
        character.Inventory = this;
        Init(character);
    }

    void Init(CharacterInfo character)
    {
        // Weapons and clothes share one CharacterSlots, so it is made first. The anchors need
        // character.Anim to be set already.
        Slots = new CharacterSlots();
        anchorBox = new CharacterAnchors(character.Anim);
        Weapons = new WeaponInventory(Slots);
        Clothes = new ClothInventory(Slots, anchorBox);

        Weapons.SetCharacterInfo(character);
        Clothes.SetCharacter(character);
    }

    /// <summary>
    /// Событие изменения в инвентаре, например одели или сняли шлем.
    /// </summary>
    public event Action Change;

    public Transform GetAnchor(int idSlot)
    {
        return anchorBox.GetAnchorTransform(idSlot);
    }

   
}
