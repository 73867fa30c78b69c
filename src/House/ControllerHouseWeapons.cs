/*
 * Builds the house weapon list from the player's opened weapon skins. For each weapon kind, every
 * opened skin ID of that kind becomes an entry. Entries are grouped into categories keyed by the
 * Type that the weapons static data reports for the kind. Each entry is a kind and skin pair, so
 * one kind can appear several times with different skins. Categories are created on first use and
 * stay unavailable and hidden until an item is added.
 */
using System.Collections.Generic;
using System;
namespace House
{
    public class HouseWeaponCategory : TemplateCategory<HouseWeapon>
    {
        public WeaponsSubTypes Category;

        public HouseWeaponCategory(WeaponsSubTypes category)
        {
            Category = category;
            Init();
            Available = Visible = 0;
        }

        public override void Init()
        {
            Models = new List<HouseWeapon>(WeaponStaticData.CountKinds);
            ID = (int)Category;
            // ID must already be set here, because the category's display name is looked up by it.
            IdentifierClass idf = StaticDataObjects.Weapons.GetData(ID);
            Name = idf.Name;
        }

        public void Additem(WeaponsKinds type, int skinID)
        {
            for (int i = Models.Count - 1; i >= 0; i--)
            {
                // Uniqueness is by the kind and skin pair. A kind with skins 0 and 2 gives two
                // models, and adding skin 2 again is ignored.
                if (Models[i].Kind == type && Models[i].ADD_ID == skinID) return;
            }
            Models.Add(new HouseWeapon(type, skinID));
            Available = Visible = 1;
        }
    }

    /// <summary> Контроллер домашнего оружия.</summary>
    public sealed class ControllerHouseWeapons : ControllerHouseElement<HouseWeaponCategory, HouseWeapon>
    {
        public ControllerHouseWeapons()
        {
            HouseType = HouseElementType.Weapons;
            Name = StaticData.RUL ? "Оружие" : "Weapons";
            // The status strings are chosen once by StaticData.RUL.
            statusMessage = new string[4]
            {
                StaticData.RUL ? "Недоступно" : "Unavailable",
                StaticData.RUL ? "Недоступно" : "Unavailable",
                StaticData.RUL ? "Надето" : "Used",
                StaticData.RUL ? "Надеть" : "Use"
            };
            CheckSlots();
        }

        /// <summary> Добавляет элемент в категории. Смотрит все вместилища доступного оружия.</summary>
        private void CheckSlots()
        {
            // The list is rebuilt from scratch on each call.
            categories = new List<HouseWeaponCategory>(WeaponStaticData.CountSubtypes);

            foreach (var item in StaticData.PD.OpenedSkinWeapons.Keys)
            {
                // A kind with an empty skin collection adds nothing and creates no category.
                foreach (var sk in StaticData.PD.OpenedSkinWeapons[item])
                {
                    AddItem((WeaponsKinds)item, sk);
                }
            }
            // This runs only after all pairs are added.
            CheckAvailable();
        }

        public void AddItem(WeaponsKinds kind, int skinID)
        {
            // The kind's Type decides the category. For example, a kind with Type 1 joins or
            // creates the category with ID 1.
            IdentifierClass idf = StaticDataObjects.Weapons.GetInfo((int)kind);
            for (int i = categories.Count - 1; i >= 0; i--)
            {
                if (categories[i].ID == idf.Type)
                {
                    categories[i].Additem(kind, skinID);
                    // This is set even when the pair was a duplicate and nothing was added.
                    Available = 1;
                    return;
                }
            }
            //если не нашли категорию
            HouseWeaponCategory cat = new HouseWeaponCategory((WeaponsSubTypes)idf.Type);
            cat.Additem(kind, skinID);
            categories.Add(cat);
            Available = 1;
        }
    }
}
