/*
 * Builds the fixed weapon catalogue from one shared template WeaponInfo and seven WeaponData
 * categories. Three localized stat captions are stored in the static WeaponData.StatsName. Each
 * category gets a number, the template, and its WeaponInfo entries, configured through chained Set
 * calls. Get returns the categories in a fixed order; every call creates new objects and
 * overwrites StatsName.
 */
using UnityEngine;
public class WeaponDataInit
{
    public static WeaponData[] Get()
    {
        // The same template instance is passed to all seven categories.
        WeaponInfo template = new WeaponInfo { Damage = 200, MaxDispersion = 1, MaxCountAmmoInCage = 30 };
        // StatsName is static, so it is shared by every WeaponData and replaced on each call to
        // Get. It holds three captions, in Cyrillic when RUL is set.
        WeaponData.StatsName = new[]
            {
                StaticData.RUL ? "Урон" : "Damage",
                StaticData.RUL ? "Точность" : "Accuracy",
                StaticData.RUL ? "Патроны" : "Ammo's"
            };

        // Fists get only SetAmmo and SetHandling, and this is the only entry passing true as the
        // second SetHandling argument.
        WeaponData hand = new WeaponData(8, template, new[]
            {
                new WeaponInfo(0, 0, "Fists")
                    .SetAmmo(5)
                    .SetHandling(5, true, false)
            })
            {Name = StaticData.RUL ? "Ближний бой" : "Fists"};

        // The four pistol variants share their magazine, damage and handling arguments and differ
        // only in their spread and ammo arguments. The Full variant passes zero for all four
        // spread values.
        WeaponData pistols = new WeaponData(2, template, new[]
            {
                new WeaponInfo(10, 0, "G-17", "GLOG")
                    .SetMagazine(17, 1003, 3f, 0.5f)
                    .SetSpread(0f, 0.01f, 0.005f, 0.02f)
                    .SetAmmo(10)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, false),
                new WeaponInfo(11, 0, "G-17 Laser", "GLOG Laser")
                    .SetMagazine(17, 1003, 3f, 0.5f)
                    .SetSpread(0f, 0.009f, 0.0045f, 0.02f)
                    .SetAmmo(10)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, false),
                new WeaponInfo(12, 0, "G-17 Silence", "GLOG Silencer")
                    .SetMagazine(17, 1003, 3f, 0.5f)
                    .SetSpread(0f, 0.007f, 0.0035f, 0.02f)
                    .SetAmmo(8)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, false),
                new WeaponInfo(13, 0, "G-17 Full", "GLOG Full")
                    .SetMagazine(17, 1003, 3f, 0.5f)
                    .SetSpread(0f, 0f, 0f, 0f)
                    .SetAmmo(8)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, false)
            })
            {Name = StaticData.RUL ? "Пистолеты" : "Pistols"};

        // The two submachine gun variants differ only in their spread and ammo arguments.
        WeaponData submachineGun = new WeaponData(1, template, new[]
            {
                new WeaponInfo(20, 0, "ShotShower", "UMD")
                    .SetMagazine(30, 1003, 3f, 0.05f)
                    .SetSpread(0f, 0.015f, 0.002f, 0.03f)
                    .SetAmmo(12)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, false),
                new WeaponInfo(21, 0, "ShotShower Silence", "UMD Silencer")
                    .SetMagazine(30, 1003, 3f, 0.05f)
                    .SetSpread(0f, 0.01f, 0.001f, 0.03f)
                    .SetAmmo(10)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, false)
            })
            {Name = StaticData.RUL ? "Полуавтомат" : "Submachine Gun"};

        // The shotgun passes 10 as the last SetDamage argument where every other weapon passes 1.
        // Along with the assault rifles, it also passes true as the third SetHandling argument.
        WeaponData shotgun = new WeaponData(3, template, new[]
        {
            new WeaponInfo(30, 0, "Stack-1798", "REM98")
                .SetMagazine(8, 1000, 3f, 1f)
                .SetSpread(0.02f, 0.025f, 0.005f, 0.01f)
                .SetAmmo(160)
                .SetDamage(0, 100f, 200f, 250f, 10)
                .SetHandling(5, false, true)
        }) {Name = StaticData.RUL ? "Дробовики" : "Shotguns"};

        // The four rifle variants differ only in their ammo argument and in the Full variant's
        // all-zero spread.
        WeaponData autoRifles = new WeaponData(4, template, new[]
            {
                new WeaponInfo(40, 0, "M-2004", "M4-29")
                    .SetMagazine(30, 1020, 3f, 0.1f)
                    .SetSpread(0f, 0.01f, 0.001f, 0.005f)
                    .SetAmmo(20)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, true),
                new WeaponInfo(41, 0, "M-2004 Collimator", "M4-29 Collimator")
                    .SetMagazine(30, 1020, 3f, 0.1f)
                    .SetSpread(0f, 0.01f, 0.001f, 0.005f)
                    .SetAmmo(20)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, true),
                new WeaponInfo(42, 0, "M-2004 Silence", "M4-29 Silencer")
                    .SetMagazine(30, 1020, 3f, 0.1f)
                    .SetSpread(0f, 0.01f, 0.001f, 0.005f)
                    .SetAmmo(15)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, true),
                new WeaponInfo(43, 0, "M-2004 Full", "M4-29 Full")
                    .SetMagazine(30, 1020, 3f, 0.1f)
                    .SetSpread(0f, 0f, 0f, 0f)
                    .SetAmmo(20)
                    .SetDamage(0, 100f, 200f, 250f, 1)
                    .SetHandling(5, false, true)
            })
            {Name = StaticData.RUL ? "Автоматы" : "Assault Rifles"};

        // The sniper passes zero spread and uses 300 and 1000 as the upper SetDamage values, where
        // most weapons use 200 and 250.
        WeaponData sniper = new WeaponData(5, template, new[]
            {
                new WeaponInfo(50, 0, "SV-106", "CWP")
                    .SetMagazine(10, 1000, 3f, 0.5f)
                    .SetSpread(0f, 0f, 0f, 0f)
                    .SetAmmo(150)
                    .SetDamage(0, 100f, 300f, 1000f, 1)
                    .SetHandling(5, false, false)
            })
            {Name = StaticData.RUL ? "Винтовки" : "Sniper Rifles"};

        // The grenade is the only entry passing 2 as the first SetDamage argument; every other
        // weapon passes 0.
        WeaponData grenade = new WeaponData(7, template, new[]
        {
            new WeaponInfo(70, 0, "Decider")
                .SetMagazine(1, 100, 3f, 0.5f)
                .SetSpread(0f, 0f, 0f, 0f)
                .SetAmmo(1000)
                .SetDamage(2, 100f, 300f, 1000f, 1)
                .SetHandling(5, false, false)
        })
        { Name = StaticData.RUL ? "Гранаты" : "Grenades" };

        // The array order is not the order of the category numbers shown beside each entry. For
        // example, index 0 is Fists, whose category number is 8.
        WeaponData[] datas =
        {
            hand,               //8
            pistols,            //2
            submachineGun,      //1
            shotgun,            //3
            autoRifles,         //4
            sniper,             //5
            grenade                 //7
        };
        return datas;
    }
}
