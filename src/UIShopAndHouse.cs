/*
 * Drives one panel that browses categories of items and shows each item as a 3D model, in either
 * shop or house mode. SetStore or SetHouse first calls SetTypeObject, which shows the matching
 * header and buttons and points the SetItem delegate at SetShopItem or SetHouseItem. Then
 * SetSelection loads the categories and selects the first available one. Category, previous/next
 * and action buttons all come back through callbacks registered in Awake. Each click moves
 * indexCategory or indexItem, then calls SetItem to fetch the model, fill the texts and stats,
 * show the model and refresh the buy or select button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIShopAndHouse : IPanelElementUI
{
    [Serializable] public class WindowCategories
    {
        public UIShopContainer[] Categories;
        public UIPointerDownUpElements CategoryButtons;
        public TypeSwitchImage SwitchImg;
        public Sprite ActiveSprite, DeactiveSprite;
        public Color ActiveColor, DeactiveColor;

        /// <summary>
        /// Adds the handler to the category buttons and gives every tab the same sprite or colour
        /// styling.
        /// </summary>
        public void Init(Action<int, bool> callback)
        {
            CategoryButtons.Callback += callback;
            for (int i = 0; i < Categories.Length; ++i)
                Categories[i].Init(SwitchImg, ActiveSprite, DeactiveSprite, ActiveColor, DeactiveColor);
        }

        /// <summary>
        /// Tabs beyond the number of data categories are hidden. For example, with 5 tabs and 3
        /// categories, tabs 3 and 4 are deactivated.
        /// </summary>
        public void Set(UIDataCategoriesWindow data)
        {
            int length= data.Categories.Length;
            for (int i = 0; i < Categories.Length; ++i)
                if (i<length)
                    Categories[i].Set(data.Categories[i]);
                else 
                    Categories[i].Active(false);
        }

        /// <summary>
        /// An out-of-range index is ignored and changes nothing. Otherwise every tab is set
        /// inactive first, so only the chosen one ends up highlighted.
        /// </summary>
        public void SetActiveCategory(int activeCategory)
        {
            if (activeCategory < 0 || activeCategory >= Categories.Length)
                return;
                 
            for(int i=0; i < Categories.Length;++i)
                Categories[i].Toggled(false);
                                 
            Categories[activeCategory].Toggled(true);
        }
    }

    [Serializable] public class WindowItems
    {
        public UIPointerDownUpElements PrevNextButtons;
        public ItemsInfo InfoItems;
        public PropertyItems Property;
        public Text Count;
        
        public void Init(Action<int, bool> PrevNextCallback) { PrevNextButtons.Callback += PrevNextCallback; }


        /// <summary>
        /// The lock image shows whenever item.Available is anything other than 1.
        /// </summary>
        public void Set(Model item, int ind, int count) 
        {
            InfoItems.Set(item.DisplayName, !(item.Available==1), item.GetCount());
            Property.Set(item.ViewStats());
            SetCount(ind, count);
        }

        public void SetCount(int current, int count)
        {
            // The counter is hidden for fewer than two items. For index 0 of 3 it reads "1/3",
            // because the index is zero-based.
            Count.text = count<2 ? string.Empty:(current+1) + "/" + (count);
        }

        [Serializable]
        public class ItemsInfo
        {
            public Text Name;
            public Image LockImg;
            public Image IconItem;
            public Text Count;
            public void Set(string _name, bool isLock, string count="")
            {
                Name.text = _name;
                // The item icon beside the count appears only when a count string is given.
                IconItem.enabled = !string.IsNullOrEmpty(count);
                Count.text = count;
                LockImg.enabled = isLock;
            }
        }  

        [Serializable]
        public class PropertyItems
        {
            public PropertyStats[] stats;

            /// <summary>
            /// A null array leaves the current rows untouched.
            /// </summary>
            public void Set(Stats[] local_stats)
            {
                if (local_stats==null)
                    return;

                // Slot i is filled only if a stat exists at i and has a non-empty name; otherwise
                // the slot is hidden. For example, 4 slots with 2 named stats hide slots 2 and 3.
                for (int i = 0; i < stats.Length; ++i)
                    if (i < local_stats.Length && !string.IsNullOrEmpty(local_stats[i].Name))
                        stats[i].Set(local_stats[i]);                   
                    else
                        stats[i].Active(false);
            }
            [Serializable]
            public class PropertyStats
            {
                public Text Name;
                public Slider Slider;
                public void Set(Stats _stats)
                {
                    Name.text = _stats.Name;
                    Slider.value = _stats.Value;
                    Active(true);
                }
                public void Active(bool status)
                {
                    GameObject go = Slider.gameObject;
                    // Guards like this one skip SetActive and enabled writes that would not change
                    // anything.
                    if (go.activeSelf != status)
                        go.SetActive(status);
                    if (Name.enabled != status)
                        Name.enabled = status;
                }
            }
        }      
    }      
    
    [Serializable] public class ShopHeadLine
    {
        public GameObject HeadLinePanel;
        public UILabel Money;
        public UILabel Gems;
        public void Active(bool status)
        {
            if (HeadLinePanel.activeSelf != status)
                HeadLinePanel.SetActive(status);
        }      

        public void SetMoney(int count) { Money.Set(count); }
        public void SetGems(int count) { Gems.Set(count); }
    }   

    [Serializable] public class BuyButtons
    {
        [Serializable] public class BuyButton
        {
            public Text PriceText;
            public Image IconCurrency;
            public Text Message;

            /// <summary>
            /// Starts at -1, matching neither 0 nor 1, so the first Active call always applies its
            /// state.
            /// </summary>
            int isActive= -1;
            public bool IsActive { get { return isActive == 1; } }

            public void Active(bool status)
            {
                int _s = status ? 1 : 0; 
                if (isActive == _s)
                    return;
                PriceText.enabled = status;
                IconCurrency.enabled = status;
                Message.enabled = status;
                isActive = _s;
            }

            /// <summary>
            /// With an icon, the button shows the price text and currency sprite. Without one, it
            /// shows only the message text. Either way the button counts as active afterwards.
            /// </summary>
            public void Set(string str, Sprite sprite, bool withIcon)
            {    
                PriceText.enabled = withIcon;
                Message.enabled = !withIcon;
                IconCurrency.enabled = withIcon;
                if (withIcon)
                {
                    IconCurrency.sprite = sprite;
                    PriceText.text = str;
                }
                else
                    Message.text = str;
                isActive = 1;
            }
        }

        public BuyButton[] Buttons;
        public UIPointerDownUpElements BuyButtonsTrigger;
        public TypeSwitchImage SwitchImg;
        public Sprite ActiveSprite, DeactiveSprite;
        public Color ActiveColor, DeactiveColor;
        Action<int> callback;

        public void Init(Action<int> call)
        {
            this.callback = call;
            BuyButtonsTrigger.Callback += OnClickButtonTrigger;
        }

        /// <summary>
        /// Acts only when the trigger reports false; a true status is ignored.
        /// </summary>
        void OnClickButtonTrigger(int id, bool status)
        {
            if (status)
                return;
            if (callback!=null)
                callback(id);
        }

        /// <summary>
        /// The id is the button index and also the currency type. Every button is first switched
        /// off, untoggled and made non-clickable. Then only button id is restyled by the active
        /// flag, and it takes clicks only when active is true.
        /// </summary>
        public void Set(int id, string str, bool active, bool withIcon, Sprite sprite)
        {
            for (int i=0;i< Buttons.Length;++i)
            {
                Buttons[i].Active(false);   
                BuyButtonsTrigger.ToggledObject(i, false);  
                BuyButtonsTrigger.RaycastObject(i, false);
            }
            
            // Active(true) turns on all three elements; Set then hides the ones this mode does not
            // use.
            Buttons[id].Active(true);
            Buttons[id].Set(str, sprite, withIcon);
            
            BuyButtonsTrigger.ToggledObject(id, true);

            if (SwitchImg == TypeSwitchImage.Sprite || SwitchImg == TypeSwitchImage.SpriteAndColor)
                BuyButtonsTrigger.SetSprite(id, active ? ActiveSprite : DeactiveSprite);
            if (SwitchImg == TypeSwitchImage.Color || SwitchImg == TypeSwitchImage.SpriteAndColor)
                BuyButtonsTrigger.SetRectTransformColor(id, active ? ActiveColor : DeactiveColor);
            BuyButtonsTrigger.RaycastObject(id, active);
        }

        public void Active(bool status)
        {
            BuyButtonsTrigger.ToggledObject(0, status);
            for (int i = 0; i < Buttons.Length; ++i)
            {
                Buttons[i].Active(status);
            }
        }          
    } 

    [Serializable] public class HouseHeadLine
    {
        public GameObject HeadLinePanel;
        public Text[] Names;

        public UIPointerDownUpElements Buttons;
        public TypeSwitchImage SwitchImg;
        public Sprite ActiveSprite, DeactiveSprite;
        public Color ActiveColor, DeactiveColor;
        Action<int> callback;

        /// <summary>
        /// Copies as many names as both arrays hold; extra labels keep their text.
        /// </summary>
        public void Init(Action<int> call, string[] names)
        {
            Buttons.Callback += OnClickButtons;
            for (int i = 0; i < Names.Length; ++i)
                if (i<names.Length)
                    Names[i].text = names[i];

            callback = call;
        }

        void OnClickButtons(int id, bool status)
        {
            if (status)
                return;
            if (callback!=null)
                callback(id);
        }

        public void Active(bool status)
        {
            if (HeadLinePanel.activeSelf != status)
                HeadLinePanel.SetActive(status);
        }

        /// <summary>
        /// Gives every button the inactive look, then overrides button id with the active look.
        /// </summary>
        public void Set(int id)
        {
            if (SwitchImg == TypeSwitchImage.Sprite || SwitchImg == TypeSwitchImage.SpriteAndColor)
            {
                Buttons.SetSprite(DeactiveSprite);
                Buttons.SetSprite(id, ActiveSprite);
            }
            if (SwitchImg == TypeSwitchImage.Color || SwitchImg == TypeSwitchImage.SpriteAndColor)
            {
                Buttons.SetRectTransformColor(DeactiveColor);
                Buttons.SetRectTransformColor(id, ActiveColor);
            }
        }
    }   

    [Serializable] public class HouseButtons
    {
        public Text Message;
        public UIPointerDownUpElements ButtonTrigger;
        public TypeSwitchImage SwitchImg;
        public Sprite ActiveSprite, DeactiveSprite;
        public Color ActiveColor, DeactiveColor;
        private Action callback;

        public void Init(Action call)
        {
            callback = call;
            ButtonTrigger.Callback += OnClickButtonTrigger;
        }

        private void OnClickButtonTrigger(int id, bool status)
        {
            if (status)
                return;
            if (callback!=null)
                callback();
        }

        /// <summary>
        /// The panel has one trigger, at index 0. Its look and clickability both follow the active
        /// flag.
        /// </summary>
        public void Set(string str, bool active)
        {
            Message.text = str;

            if (SwitchImg == TypeSwitchImage.Sprite || SwitchImg == TypeSwitchImage.SpriteAndColor)
                ButtonTrigger.SetSprite(0, active ? ActiveSprite : DeactiveSprite);

            if (SwitchImg == TypeSwitchImage.Color || SwitchImg == TypeSwitchImage.SpriteAndColor)
                ButtonTrigger.SetRectTransformColor(0, active ? ActiveColor : DeactiveColor);

            ButtonTrigger.RaycastObject(0, active);
        }  

        public void Active(bool status)
        {
            ButtonTrigger.ToggledObject(0, status);
            Message.enabled = status;
        }      
    }

    [Serializable] public class ViewModel
    {
        /// <summary>
        /// Holds no data used in this class.
        /// </summary>
        class InnerCacheItem
        {
            public GameObject GO;
            public Model Model;
        }
        /// <summary>
        /// Width and height, in pixels, of the render texture that Init asks the model camera to
        /// create.
        /// </summary>
        public int SizeRT= 256;
        const int cacheCount = 20;
        public RawImage Img;
        const float beginDestroy = 5.0f, endDestroy = 15.0f;

        /// <summary>
        /// Caches one model object per Model, so going back to an item reuses its object. The
        /// initial capacity of 20 does not limit the size.
        /// </summary>
        System.Collections.Generic.Dictionary<Model, GameObject> models = new System.Collections.Generic.Dictionary<Model, GameObject>(cacheCount);
        RenderTexture rt;
        GameObject lastGO;

        /// <summary>
        /// Creates and assigns the render texture only when the camera has none yet.
        /// </summary>
        public void Init()
        {
            RenderTexture tex= CameraViewModel.I.RenderTexture;
            if (tex != null)
                return;
            CameraViewModel.I.CreateRenderTexture(SizeRT, SizeRT);
            Img.texture = CameraViewModel.I.RenderTexture;
        }

        /// <summary>
        /// A cached entry whose object has been destroyed, reading as null, gets a fresh object
        /// from GetObject. This is how items are rebuilt after deferred release. The previously
        /// shown object is hidden before the new one goes to the camera.
        /// </summary>
        public void Set(Model item)
        {
            if (item == null)
                return;
            GameObject go;
            if (models.TryGetValue(item, out go))
            {
                if (go == null)
                {
                    go = item.GetObject();
                    models[item] = go;
                }
            }
            else
            {
                go = item.GetObject();
                models.Add(item, go);
            }

            if (lastGO != null)
                lastGO.SetActive(false);
            lastGO = go;
            CameraViewModel.I.ShowModel(go);
        }

        /// <summary>
        /// Schedules release of every cached object after a random delay of 5 to 15 seconds. The
        /// entries stay in the dictionary.
        /// </summary>
        void DeferredClear()
        {
            if (models.Count == 0)
                return;
            foreach (var v in models.Values)
                DeferredReleaseObjects.I.Release(v, UnityEngine.Random.Range(5.0f, endDestroy));                
        }

        /// <summary>
        /// Cancels pending releases and shows the last object again. This applies only while the
        /// cache is not empty.
        /// </summary>
        void StopClear()
        {
            if (models.Count == 0)
                return;
            if (lastGO != null)
                lastGO.SetActive(true);
            foreach (var v in models.Values)
                    DeferredReleaseObjects.I.Cancel(v);
        }

        public void Clear()
        {
            if (lastGO != null)
                lastGO.SetActive(false);
            DeferredClear();
        }      

        /// <summary>
        /// Deactivating hides the model and starts deferred release; reactivating cancels it.
        /// Quickly reopening the panel therefore keeps the objects.
        /// </summary>
        public void Active(bool state)
        {
            if (CameraViewModel.Can)
                CameraViewModel.I.Active(state);
            
            if (state)
                StopClear();
            else
                Clear();
        }
    }

    public WindowItems Items;
    public WindowCategories Categories;

    ISelectionCategoryItems cntr;
    UIDataCategoriesWindow CategoriesData = new UIDataCategoriesWindow();

    int indexCategory, indexItem, countCategories, countItems;
    DataCategory curCat;

    /// <summary>
    /// Maps id 0 to -1 and id 1 to +1, through id + id - 1, and wraps around at both ends. With 3
    /// items, stepping back from index 0 gives -1, which becomes 2. Stepping forward from index 2
    /// gives 3, which becomes 0.
    /// </summary>
    void OnClickNextPrevButton(int id, bool status)
    {
        if (status)
            return;

        if (countCategories == 0 || countItems == 0)
            return;

        indexItem = indexItem + id + id - 1;
        if (indexItem < 0)
            indexItem = curCat.Types.Length - 1;
        else if (indexItem == curCat.Types.Length)
            indexItem = 0;
        SetItem();
    }

    void OnClickCategoryButtons(int id, bool status)
    {
        if (status)
            return;
        // Ignores ids outside the loaded category list.
        if (id < 0 || id >= CategoriesData.Categories.Length)
            return;
        SetCategory(id);
    }

    /// <summary>
    /// Activates the panel before SetData, because SetCategory does nothing unless isActive equals
    /// 1.
    /// </summary>
    public void SetSelection(ISelectionCategoryItems control)
    {
        Active(true);
        cntr = control;
        SetData();
    }

    /// <summary>
    /// Negative indexes, and categories outside the loaded list, are ignored. An item index past
    /// the category's list is stored, but SetItem then leaves the view unchanged.
    /// </summary>
    public void SetCategory(int indCateg, int indItem= 0)
    {
        if (isActive != 1)
            return;
        if (indCateg < 0 || indItem < 0 || indCateg >= CategoriesData.Categories.Length)
            return;
        indexCategory = indCateg;
        indexItem = indItem;
        curCat = CategoriesData.Categories[indexCategory];
        countItems = curCat.Types.Length;
        Categories.SetActiveCategory(indexCategory);
        SetItem();
    }

    #region Shop
    public event System.Action ActiveGemsPanel;
    public ShopHeadLine ShopHead;
    public BuyButtons ButtonsStore;
    IStore storeCntrl;
    IShopModel shopModel;

    /// <summary>
    /// A successful purchase refreshes the item. A failed one raises ActiveGemsPanel only if the
    /// item is priced in gems and the status says the player lacks that currency.
    /// </summary>
    void OnClickBuyButton(int currencyType)
    {
        if (shopModel.Buy((CurrencyType)currencyType))
            SetShopItem();
        else 
            if (shopModel.GetCurrency() == CurrencyType.GEMS && shopModel.GetStatus(CurrencyType.GEMS) == StatusModelShop.NoCanBuyForCurrency && ActiveGemsPanel != null)
                    ActiveGemsPanel();
    }

    /// <summary>
    /// SetTypeObject must come before SetSelection, since SetSelection ends in SetItem. Removing
    /// the handlers before adding them keeps repeated calls from subscribing twice. The header is
    /// then filled with the current balances.
    /// </summary>
    public void SetStore(ISelectionCategoryItems selector, IStore control)
    {
        storeCntrl = control;
        SetTypeObject(MyObjectType.SHOP);

        PlayerController.I.ControlCurrency.ChangeMoney -= OnChangeMoney;
        PlayerController.I.ControlCurrency.ChangeGems  -= OnChangeGems;        

        PlayerController.I.ControlCurrency.ChangeMoney += OnChangeMoney;
        PlayerController.I.ControlCurrency.ChangeGems  += OnChangeGems;        

        OnChangeMoney(PlayerController.I.ControlCurrency.Money);
        OnChangeGems(PlayerController.I.ControlCurrency.Gems);
        SetSelection(selector);
    }

    void SetShopItem()
    {
        if (indexItem >= curCat.Types.Length)
            return;

        // The model is looked up by category ID plus the item's ID and ADD_ID.
        shopModel = storeCntrl.GetShopModel(curCat.ID, curCat.Types[indexItem].ID, curCat.Types[indexItem].ADD_ID);
        Model item = shopModel.GetModel;

        Items.Set(item, indexItem, curCat.Types.Length);
        ModelView.Set(item);

        CurrencyType curcur = shopModel.GetCurrency();
        StatusModelShop status = shopModel.GetStatus(curcur);
        // Prices appear for CanBuy and NoCanBuyForCurrency; any other status shows the store's
        // status message.
        bool withIcon = status == StatusModelShop.CanBuy || status == StatusModelShop.NoCanBuyForCurrency;
        string str = withIcon ? shopModel.GetPrice(curcur).ToString() : storeCntrl.StatusMessage(status);

        // The button is clickable when the item can be bought, or when it lacks gems, so a click
        // can open the gems panel. Currency value 0 gets the money sprite and any other value gets
        // the gems sprite.
        ButtonsStore.Set((int)curcur, str, (status == StatusModelShop.CanBuy) || (curcur == CurrencyType.GEMS && status == StatusModelShop.NoCanBuyForCurrency), withIcon, (int)curcur==0 ? SpriteData.I.Money:SpriteData.I.Gems);
    }

    void OnChangeMoney(int count) { ShopHead.SetMoney(count); }
    void OnChangeGems (int count) { ShopHead.SetGems(count); }
    #endregion

    #region House
    public HouseHeadLine HouseHead;
    public HouseButtons ButtonsHouse;
    House.IHouseElement houseCntrl;
    House.IHouseModel houseModel;

    void OnClickHouseButton()
    {
        // Passes whether the item is usable now. A true result refreshes the item to show its new
        // status.
        bool flag= houseModel.Select(houseModel.GetStatus() == StatusModelHouse.CanUse);
        if (flag)
            SetHouseItem();
    }

    public void SetHouse(ISelectionCategoryItems selector, House.IHouseElement control)
    {
        houseCntrl = control;
        SetTypeObject(MyObjectType.HOUSE);

        // The header tab is chosen by casting the house type to an index.
        HouseHead.Set((int)control.GetHouseType());
        SetSelection(selector);
    }

    void SetHouseItem()
    {
        if (indexItem >= curCat.Types.Length)
            return;

        houseModel = houseCntrl.GetHouseModel(curCat.ID, curCat.Types[indexItem].ID, curCat.Types[indexItem].ADD_ID);
        Model item = houseModel.GetModel;

        Items.Set(item, indexItem, curCat.Types.Length);        
        ModelView.Set(item);

        StatusModelHouse status = houseModel.GetStatus();
        // The button's clickable state comes from the model's CanSelect for the current status.
        ButtonsHouse.Set(houseCntrl.StatusMessage(status), houseModel.CanSelect(status == StatusModelHouse.CanUse));    
    }
    #endregion

    #region Set class
    public ViewModel ModelView;
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Registers every button callback once. UIShopBuyButton and the house button both act only on
    /// a false status.
    /// </summary>
    void Awake()
    {
        Items.Init (OnClickNextPrevButton);
        Categories.Init(OnClickCategoryButtons);
        ButtonsStore.Init(OnClickBuyButton);
        ButtonsHouse.Init(OnClickHouseButton);
    }

    void OnEnable()
    {
        ModelView.Active(true);
        // Currency handlers are re-attached only in shop mode, detected by comparing the SetItem
        // delegate with SetShopItem. The same remove-then-add pattern keeps a single subscription.
        if (SetItem == (Action)SetShopItem && PlayerController.Can)
        {
            PlayerController.I.ControlCurrency.ChangeMoney -= OnChangeMoney;
            PlayerController.I.ControlCurrency.ChangeGems  -= OnChangeGems;
            PlayerController.I.ControlCurrency.ChangeMoney += OnChangeMoney;
            PlayerController.I.ControlCurrency.ChangeGems  += OnChangeGems;
            OnChangeMoney(PlayerController.I.ControlCurrency.Money);
            OnChangeGems(PlayerController.I.ControlCurrency.Gems);
        }
    }

    /// <summary>
    /// Hides the model view and detaches the currency handlers, but only if a PlayerController
    /// instance is available.
    /// </summary>
    void OnDisable()
    {
        ModelView.Active(false);
        if (PlayerController.Can)
        {
            PlayerController.I.ControlCurrency.ChangeMoney -= OnChangeMoney;
            PlayerController.I.ControlCurrency.ChangeGems  -= OnChangeGems;
        }
    }
    #endregion

    #region other

    /// <summary>
    /// Reloads the categories from the selector and selects the first available one. The model
    /// image stays visible only if such a category exists. With no available category, nothing is
    /// selected and the previous item data is left as it was.
    /// </summary>
    void SetData()
    {
        countCategories = countItems = 0;
        ModelView.Init();
        CategoriesData.Categories = cntr.GetCategories();
        countCategories = CategoriesData.Categories.Length;
        Categories.Set(CategoriesData);

        ModelView.Img.enabled = countCategories > 0;

        bool find = false;
        for (int i = 0; i< CategoriesData.Categories.Length; ++i)
            if (CategoriesData.Categories[i].Available)
            {
                SetCategory(i);
                find = true;
                break;
            }

        ModelView.Img.enabled = find;
    }

    Action SetItem;
    /// <summary>
    /// Shows only the header and buttons of the given mode. It also sets the delegate that every
    /// category and item change calls to refresh the view.
    /// </summary>
    void SetTypeObject(MyObjectType type)
    {
        ButtonsHouse.Active(type == MyObjectType.HOUSE);
        ButtonsStore.Active(type == MyObjectType.SHOP);

        HouseHead.Active(type == MyObjectType.HOUSE);
        ShopHead.Active(type == MyObjectType.SHOP);

        if (type == MyObjectType.SHOP)
            SetItem = SetShopItem;
        if (type == MyObjectType.HOUSE)
            SetItem = SetHouseItem;        
    }
    #endregion
}
