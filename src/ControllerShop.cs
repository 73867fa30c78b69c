/*
 * Generic shop base that turns its categories and models into the DataCategory list the shop UI
 * shows, keeping only entries whose Visible is 1. Start first initializes every category, then
 * runs the subclass Init; ActiveByID later binds this shop to the UI and raises Enter with the
 * chosen ID.
 */
using System;
using UnityEngine;

public abstract class ControllerShop<T, T2> : ControllerSelection<T, T2>, IBuildingInteractive, IStore where T : TemplateCategory<T2> where T2 : Model, IShopModel {

    public UIShopAndHouse UI;
    public event Action<int> Enter;
    protected string[] statusMessage;
    protected int currentID;

    protected abstract void Init();

    #region IStore
    public ShopType Type { get; set; }
    public Sprite Icon {
      // The shop's Type value is used as an index into SpriteData.I.Shops.
      get { return SpriteData.I.Shops[(int)Type]; }
    }

    /// <summary>
    /// Собираем полный список всех моделей, доступных в магазине
    /// </summary>
    public override DataCategory[] GetCategories() {

      System.Collections.Generic.List<T2> lst;
      T t;
      T2 t2;
      DataCategory category;

      int size = 0;
      // The first pass counts visible categories so the array has exact size; the second fills it
      // from the end, keeping source order: visibility 1,0,1 gives size 2, with category 2 in slot
      // 1 and category 0 in slot 0.
      for (int i = categories.Count - 1; i >= 0; i--) {
        if (categories[i].Visible == 1) {
          size++;
        }
      }

      DataCategory[] shop = new DataCategory[size];
      for (int i = categories.Count - 1, j = size - 1; i >= 0; i--) {
        t = categories[i];
        if (t.Visible != 1) { continue; }

        category = new DataCategory() {
          Name = t.Name,
          ID = t.ID,
          Available = t.Available ==1
        };

        int kinds = 0;
        lst = t.Models;
        int length = lst.Count;

        for (int k = length - 1; k >= 0; k--) {
          if (lst[k].Visible == 1) { kinds++; }
        }

        category.Types = new TypeData[kinds];
        // Models use the same count-then-fill-backwards scheme, with q as the write index.
        for (int k = length - 1, q = kinds - 1; k >= 0; k--) {
          t2 = lst[k];
          if (t2.Visible != 1) { continue; }
          category.Types[q--] = new TypeData() {
            ID = t2.ID,
            ADD_ID = t2.ADD_ID
          };
        }
        shop[j--] = category;
      }
      return shop;
    }
    #endregion

    #region Interface IBuilding
    public string WelcomeMessage { get; set; }
    public void ActiveByID(int ID) {
      currentID = ID;
      UI.SetStore(this, this);

      if (Enter != null) {
        Enter(currentID);
      }
    }
    #endregion

    public IShopModel GetShopModel(int category, int id, int add_ID) {
      return (IShopModel)SelectItem(category, id, add_ID);
    }

    public string StatusMessage(StatusModelShop status) {
      // The status enum's integer value indexes statusMessage.
      return statusMessage[(int)status];
    }

    private void Start() {
      for (int i = categories.Count - 1; i >= 0; i--) {
        categories[i].Init();
      }
        
      Init();
    }
}
