using UnityEngine;

/// <summary>
/// One shared instance per catalogue, created when the class is first used; every caller sees the
/// same items and cached prefabs.
/// </summary>
public class StaticDataObjects
{
    public static ClothStaticData Clothes = new ClothStaticData();
    public static WeaponStaticData Weapons = new WeaponStaticData();
    public static CarStaticData Cars = new CarStaticData();
    public static MotoStaticData Moto = new MotoStaticData();

    /// <summary>
    /// The kind of vehicle prefab that goes into the game world.
    /// </summary>
    public const int GAME = (int)PrefabTypeVehicle.Game;
}
