/*
 * Holds inspector-set categories, each owning models, and finds one model by category ID, model ID
 * and ADD_ID. Subclasses build the DataCategory array through GetCategories.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ControllerSelection<T, T2> : MonoBehaviour, ISelectionCategoryItems where T : TemplateCategory<T2> where T2 : Model
{
    [SerializeField]
    protected List<T> categories;
    public abstract DataCategory[] GetCategories();

    public List<T> GetCategoriesList()
    {
        return categories;
    }
    /// <summary>
    /// Here i is a list index, not a category ID.
    /// </summary>
    public void SetCategoryAvailable(int i, int state)
    {
        categories[i].Available = state;
    }

    public virtual T2 SelectItem(int category, int id, int add_ID = 0)
    {
        for (int i = categories.Count - 1; i >= 0; i--)
        {
            if (categories[i].ID == category)
            {
                T matchedCategory = categories[i];
                for (int j = matchedCategory.Models.Count - 1; j >= 0; j--)
                {
                    var it = matchedCategory.Models[j];
                    if (it.ID == id && it.ADD_ID == add_ID)
                    { return it; }
                }
                // The scan runs from the end and stops at the first category whose ID matches, so
                // with duplicate IDs only the last such category is searched. Any miss yields
                // null.
                break;
            }
        }
        return null;
    }
}
