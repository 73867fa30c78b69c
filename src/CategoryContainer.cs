/*
 * Category button holder whose click handler is wired only for non-negative ids and does nothing
 * when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryContainer : MonoBehaviour {
    public Button CategoryButton;
    public GameObject LockObject;
    public Text CategoryNameText;

    public RectTransform selfRect;

    private int id = -1;

    /// <summary>
    /// A negative id leaves the button with no listener.
    /// </summary>
    public void SetActionButton(int id)
    {
        this.id = id;
        CategoryButton.onClick.RemoveAllListeners();

        if (this.id >= 0)
        {
            CategoryButton.onClick.AddListener(() =>
            {
                OnClickCategoryButton();
            });
        }
    }

    private void OnClickCategoryButton()
    {
    }
}
