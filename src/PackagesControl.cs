using System;
using UnityEngine;

/// <summary>
/// The player's packages: first aid (id 0) and armor (id 1), counted in the player's data. Using
/// one takes it from the count and restores the player's health or armor in full.
/// </summary>
public class PackagesControl : MonoBehaviour
{
    public static PackagesControl I;

    /// <summary>
    /// Raised with the package id and its new count.
    /// </summary>
    public event Action<int, int> Change;

    void Awake()
    {
        I = this;
    }

    public void OneAdd(TypePackage type, int count)
    {
        SetCount(type, GetCount(type) + count);
    }

    public void GetCount(int id, ref int count)
    {
        count = GetCount((TypePackage)id);
    }

    public void UseFirstPackage()
    {
        if (Use(TypePackage.FirstAid))
        {
            Player.Info.LifeControl.SetFullHealth();
        }
    }

    public void UseSecondPackage()
    {
        if (Use(TypePackage.Armor))
        {
            Player.Info.LifeControl.SetFullArmor();
        }
    }

    /// <summary>
    /// False when no package of that type is left.
    /// </summary>
    bool Use(TypePackage type)
    {
        int count = GetCount(type);
        if (count <= 0)
        {
            return false;
        }
        SetCount(type, count - 1);
        return true;
    }

    int GetCount(TypePackage type)
    {
        return type == TypePackage.FirstAid ? StaticData.PD.CountHealthPackage : StaticData.PD.CountArmorPackage;
    }

    void SetCount(TypePackage type, int count)
    {
        if (type == TypePackage.FirstAid)
        {
            StaticData.PD.CountHealthPackage = count;
        }
        else
        {
            StaticData.PD.CountArmorPackage = count;
        }

        if (Change != null)
        {
            // PlayerData keeps the count within its limits, so the stored value is sent.
            Change((int)type, GetCount(type));
        }
    }
}
