/*
 * Base for one house section: lists all its categories and models for the UI and tracks whether
 * the section has anything to show.
 */
namespace House {
  public abstract class ControllerHouseElement <T, T2>: ControllerSelection<T, T2>, IHouseElement where T : TemplateCategory<T2> where T2 : Model, IHouseModel {

    public HouseElementType HouseType;
    public int Available;
    protected string[] statusMessage;

    public bool IsAvailable {
      get { return Available == 1; }
    }

    /// <summary>
    /// Собираем полный список всех моделей, доступных в магазине
    /// </summary>
    public override DataCategory[] GetCategories() {
      T t;
      DataCategory category;
      int length = categories.Count;
      // Visibility is not checked here: every category and model is copied to the same index, so
      // three categories give a three-element array.
      DataCategory[] shop = new DataCategory[length];
      for (int i = length - 1; i >= 0; i--) {
        t = categories[i];
        category = new DataCategory() {
          Name = t.Name,
          ID = t.ID,
          Available = t.Available ==1
        };
        int kinds = t.Models.Count;
        category.Types = new TypeData[kinds];
        for (int j = kinds - 1; j >= 0; j--) {
          category.Types[j] = new TypeData() { ID = t.Models[j].ID, ADD_ID = t.Models[j].ADD_ID };
        }
        shop[i] = category;
      }
      return shop;
    }

    public string Name { get; set; }

    public IHouseModel GetHouseModel(int category, int id, int add_ID) {
      return (IHouseModel)SelectItem(category, id, add_ID);
    }

    public string StatusMessage(StatusModelHouse status) {
      // The status enum's integer value indexes statusMessage.
      return statusMessage[(int)status];
    }

    public HouseElementType GetHouseType() {
      return HouseType;
    }

    protected void CheckAvailable() {
      // Available becomes 1 as soon as any category holds a model; with no categories or only
      // empty ones it stays 0, making IsAvailable false.
      Available = 0;
      for (int i = categories.Count - 1; i >= 0; i--) {
        if (categories[i].Models.Count > 0) {
          Available = 1;
          break;
        }
      }
    }
  }
}
