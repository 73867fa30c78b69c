/*
 * Builds the house clothing list from the player's clothes dictionary and groups the owned kinds
 * into categories. The constructor reads the dictionary and adds each kind whose stored value is
 * above -1. Each kind goes into the category whose ID equals the Type that the clothes static data
 * reports for that kind. A category is created on the first kind of its type. It starts with
 * Available and Visible at 0, and its first item sets both to 1.
 */
using System.Collections.Generic;
using System;
namespace House
{
    public class HouseClothCategory : TemplateCategory<HouseCloth>
    {
        /// <summary>
        /// Init casts this value to int for ID, so ID and Category always agree.
        /// </summary>
        public ClothesSubTypes Category;

        public HouseClothCategory(ClothesSubTypes category)
        {
            Category = category;
            // Init must run first because it creates Models. The flags are cleared afterwards, so
            // a category with no items stays unavailable and hidden.
            Init();
            Available = Visible = 0;
        }

        public override void Init()
        {
            Models = new List<HouseCloth>(ClothStaticData.CountKinds);
            ID = (int)Category;
            IdentifierClass idf = StaticDataObjects.Clothes.GetData(ID);
            Name = idf.Name;
        }

        public void Additem(ClothKinds type)
        {
            // The scan keeps each kind unique in a category. Adding a kind already present leaves
            // both the list and the flags untouched.
            for (int i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].Kind == type) return;
            }
            Models.Add(new HouseCloth(type));
            Available = Visible = 1;
        }
    }

    /// <summary> Контроллер домашнего снаряжения.</summary>
    public sealed class ControllerHouseClothes : ControllerHouseElement<HouseClothCategory, HouseCloth>
    {
        public ControllerHouseClothes() : base()
        {
            HouseType = HouseElementType.Clothes;
            Name = StaticData.RUL ? "Одежда" : "Clothes";
            // The four status strings are localized once, at construction, by StaticData.RUL.
            statusMessage = new string[4]
            {
                StaticData.RUL ? "Недоступно" : "Unavailable",
                StaticData.RUL ? "Недоступно" : "Unavailable",
                StaticData.RUL ? "Снять" : "Used",
                StaticData.RUL ? "Надеть" : "Use"
            };
            CheckSlots();
        }

        /// <summary> Добавляет элемент в категории. Смотрит все вместилища доступной одежды.</summary>
        private void CheckSlots()
        {
            // The list is replaced rather than appended to, so categories come only from the
            // current dictionary contents.
            categories = new List<HouseClothCategory>(ClothStaticData.CountSubtypes);
            foreach (var item in StaticData.PD.Clothes.Keys)
            {
                // For example, an entry with value 0 adds its kind, while an entry with value -1
                // is skipped.
                if (StaticData.PD.Clothes[item] > -1) AddItem((ClothKinds)item);
            }
            // This runs after every kind is added, so it sees the final category list.
            CheckAvailable();
        }

        public void AddItem(ClothKinds kind)
        {
            // The kind's Type selects the category. For example, a kind with Type 3 joins the
            // category with ID 3, or creates it.
            IdentifierClass idf = StaticDataObjects.Clothes.GetInfo((int)kind);
            for (int i = categories.Count - 1; i >= 0; i--)
            {
                if (categories[i].ID == idf.Type)
                {
                    categories[i].Additem(kind);
                    // This is set even when Additem ignored a duplicate kind.
                    Available = 1;
                    return;
                }
            }
            //если не нашли категорию
            HouseClothCategory cat = new HouseClothCategory((ClothesSubTypes)idf.Type);
            cat.Additem(kind);
            categories.Add(cat);
            Available = 1;
        }
    }
}
