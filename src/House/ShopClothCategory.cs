/*
 * A clothing shop category that copies its ID and Name from static clothes data keyed by its
 * Category enum, then initializes each model.
 */
using System;

namespace House
{
    [Serializable]
    public class ShopClothCategory : TemplateCategory<ShopCloth>
    {
        public ClothesSubTypes Category;

        public override void Init()
        {
            IdentifierClass buf = StaticDataObjects.Clothes.GetData((int)Category);
            ID = buf.ID;
            Name = buf.Name;
            for (int i = Models.Count - 1; i >= 0; i--) { Models[i].Init(); }
        }
    }
}
