/*
 * Groups Inspector references for a browsing screen: top category buttons, reload and back
 * buttons, a money panel, a scrollable category list, an item panel with navigation, seat and
 * dress buttons, a buy button with price, and stats headers with sliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContainerUI : IPanelElementUI
{
    [Header("Top line")]
    public GameObject TopButtonsPanel;
    public Button WeaponsButton;
    public Button CarsButton;
    public Button ClothesButton;

    public SelectElementByClick[] ButtonForegrounds;

    [Header("Top buttons")]
    public GameObject ReloadButton;
    public GameObject BackButton;

    [Header("Money panel")]
    public GameObject MoneyPanel;
    public Text MoneyText;
    public Image ValutIconImage;

    [Header("Scrollrect panel")]
    public GameObject CategoriesPanel;
    public ScrollRect CategoriesScrollRect;
    public RectTransform CategoriesContentRect;
    public Text[] CategoriesNameStrings;
    public Button[] CategoriesButtons;
    public Image[] CategoriesLockImages;
    public GameObject PrevCategoryButton;
    public GameObject NextCategoryButton;

    [Header("Generate scrollrect prefab")]
    public GameObject CategoryPrefabButton;
    /// <summary>
    /// Replaced with an empty list in Awake, so entries set in the Inspector do not survive.
    /// </summary>
    public List<CategoryContainer> CategoriesContainers;

    [Header("Item panel")]
    public GameObject ItemPanel;
    public Button PrevItemButton;
    public Button NextItemButton;
    public Text ItemsNumbersText;
    public Text ItemNameText;
    public Image LockItemImage;
    public GameObject AddsInfoContainer;
    public Text AddsInfoText;
    public Image AddsInfoImage;
    public Text CurrentSlotText;
    public Button SeatToCarButton;

    public Button DressClothesButton;
    public Text ClothesButtonText;

    [Header("Buy item button")]
    public Button BuyButton;
    public Text PriceItemText;
    public Image CoinsIcon;
    public Image ValutIcon;

    [Header("Stats panel")]
    public GameObject StatsPanel;
    public Text[] StatsHeaders;
    public Slider[] StatsSliders;

    [Header("Test: Sprites")]
    public Sprite[] IconsForButton;

    void Awake()
    {
        CategoriesContainers = new List<CategoryContainer>();

        if (!ClothesButtonText)
        {
            // Runs only when no Text is assigned; the search starts at DressClothesButton's own
            // GameObject and takes the first Text found there or in its children.
            ClothesButtonText = DressClothesButton.GetComponentInChildren<Text>();
        }
    }
}
