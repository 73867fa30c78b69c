/*
 * Describes a weapon by Kind and skin ADD_ID. It builds a skinned preview object and an ammo
 * counter string from static weapon data and the player's weapon controller.
 */
using UnityEngine;

/// <summary>
/// Модель оружия вообще будет иметь только одно поле ID, третье поле будет назначается при покупке
/// </summary>
[System.Serializable]
public class WeaponModel : Model {
    public WeaponsKinds Kind;

    #region реализация абстрактной модели
    public override Stats[] ViewStats() {
        return StaticDataObjects.Weapons.ViewStats(this.Kind);
    }
    public override GameObject GetObject() {
        // Uses prefab variant 1. A missing prefab is reported to analytics and yields null.
        GameObject model = StaticDataObjects.Weapons.GetPrefab((int)this.Kind, 1);
        if(model == null)
        {
            UserAnalytics.SendEvent("ERROR:{ WeaponModel.GetObject() no exist model Kind=" + this.Kind + " }");
            return null;
        }
        GameObject obj = GameObject.Instantiate(model);
        // Only the first MeshRenderer found, including inactive children, gets the skin material
        // chosen by ADD_ID.
        MeshRenderer mr = obj.GetComponentInChildren<MeshRenderer>(true);
        if(mr != null) mr.material = StaticDataObjects.Weapons.GetSkinMaterial(this.ADD_ID);
        return obj;
    }
    public override string GetCount() {
        // Weapons not yet opened show an empty count.
        if (PlayerController.I.ControlWeapon.HaveWeaponOpened(Kind))
            return WeaponGameUtility.GetCounterAmmoString(PlayerController.I.ControlWeapon.GetAmmoInfo(Kind));
        return string.Empty;
    }
    public override void Init() {
        // Static info is looked up by Kind cast to int.
        Init(StaticDataObjects.Weapons.GetInfo((int)this.Kind));
    }
    #endregion
}
