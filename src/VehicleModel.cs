using UnityEngine;
using System;
/// <summary>
/// Модель машины хранит информацию которая уже априори известна,
/// поля ID и Type могут обозначать одно и тоже, ID обозначит номер модели среди всех,
/// а Type будет обозначать номер модели в зависимости от категории транспорта <see cref="VehicleModel.Category"/>.
/// </summary>
public class VehicleModel : Model {
    /// <summary>
    /// This is cast to CategoryVehicle. Only CAR and MOTORCYCLE are handled, and any other value
    /// gives null stats and a null object.
    /// </summary>
    public int Category;

    #region реализация абстрактной модели
    public override Stats[] ViewStats() {
        switch((CategoryVehicle)this.Category)
        {
            case CategoryVehicle.CAR: return StaticDataObjects.Cars.ViewStats(this.ID);
            case CategoryVehicle.MOTORCYCLE: return StaticDataObjects.Moto.ViewStats(this.ID);
        }
        return null;
    }
    public override GameObject GetObject() {
        GameObject model;
        switch((CategoryVehicle)this.Category)
        {
            case CategoryVehicle.CAR: model = StaticDataObjects.Cars.GetPrefab(ID, 0); break;
            case CategoryVehicle.MOTORCYCLE: model = StaticDataObjects.Moto.GetPrefab(ID, 0); break;
            default: model = null; break;
        }
        // This returns a new instance, or null when the category is unknown or no prefab exists.
        return (model == null) ? null : UnityEngine.Object.Instantiate(model);
    }
    public override string GetCount() {return string.Empty;}
    /// <summary>
    /// Info is looked up by Type (the number within the category), while ViewStats and GetObject
    /// use ID. An unknown category passes null to base.Init.
    /// </summary>
    public override void Init() {
        CategoryVehicle kind = (CategoryVehicle)this.Category;
        IdentifierClass ic = null;
        switch(kind)
        {
            case CategoryVehicle.CAR: ic = StaticDataObjects.Cars.GetInfo(this.Type); break;
            case CategoryVehicle.MOTORCYCLE: ic = StaticDataObjects.Moto.GetInfo(this.Type); break;
        }
        base.Init(ic);
    }
    #endregion
}
