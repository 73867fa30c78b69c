/*
 * Copies the ammo count of weapon slot 0 to slot 10 and of slot 3 to slot 40, only when the stored
 * game version equals 1.0.14, keeping the old entries.
 */
using System;
using UnityEngine;

public partial class PlayerData
{
    private const string AmmoMigrationVersion = "1.0.14";

    [Obsolete("TGA3 " + AmmoMigrationVersion)]
    private void MigrateAmmoWeapons()
    {
        if (!IsCurrentVersion(AmmoMigrationVersion))
            return;
        int value = CountAmmoWeapons[0];
        if (value > 0)
            CountAmmoWeapons[10] = value;
        value = CountAmmoWeapons[3];
        if (value > 0)
            CountAmmoWeapons[40] = value;
    }
}
