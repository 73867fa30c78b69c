/*
 * Checks the city scene's weapon shop, house clothes, low-health offer, pickups, message panels,
 * model preview, bonuses and plus button through xUnit facts built on TestWorld. City loads scene
 * 2, steps two frames, asserts no engine exception was counted and returns the UserMessages root,
 * while WholeCity first loads assets and saved player data so shop and player state exist. Input
 * is simulated by sending OnTriggerEnter with the hero's collider and by Click, a down then up
 * trigger on a UIPointerDownUpElements. State that outlives a scene sits in StaticData.PD,
 * PlayerPrefs and PlayerController.I, so the save and load order in the reload fact matters.
 */
using System.Collections.Generic;
using System.Reflection;
using House;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UserMessages;
using Xunit;

public class ShopTests : TestWorld
{
    /// <summary>
    /// Two frames let the new scene's objects start before the exception count is checked;
    /// GameObject.Find returns null if no UserMessages object is active.
    /// </summary>
    static GameObject City()
    {
        SceneManager.LoadScene(2);
        Frames(2);
        Assert.Equal(0, EngineLoop.ExceptionCount);
        return GameObject.Find("UserMessages");
    }

    /// <summary>The city with the game's data and saves loaded, as the menu leaves it.</summary>
    static void WholeCity()
    {
        // Assets and saved data are loaded before City loads the scene, so the scene starts with
        // them already in place.
        StaticData.LoadAllAsset();
        StaticData.LoadPD();
        City();
    }

    /// <summary>
    /// Walks every category of the scene's ControllerShopWeapons and returns the first model of the
    /// kind, or null if no category holds it.
    /// </summary>
    static ShopWeapon OnSale(WeaponsKinds kind)
    {
        foreach (ShopWeaponCategory category in Object.FindObjectOfType<ControllerShopWeapons>().GetCategoriesList())
            foreach (ShopWeapon weapon in category.Models)
                if (weapon.Kind == kind)
                    return weapon;
        return null;
    }

    [Fact]
    public void ABoughtWeaponCostsItsPriceAndIsStillOwnedAfterAReload()
    {
        WholeCity();
        PlayerController.CurrencyControl cash = PlayerController.I.ControlCurrency;
        // 7000 minus the 1000 asserted after the purchase means this weapon's money price is 6000.
        cash.Money = 7000;
        Assert.True(OnSale(WeaponsKinds.Stack_1798).Buy(CurrencyType.MONEY));
        Assert.Equal(1000, cash.Money);

        // Saving, reloading the data and loading the scene again makes the later asserts read the
        // purchase back from saved data, not from the first scene's objects.
        StaticData.SavePD();
        StaticData.LoadPD();
        City();
        Assert.True(PlayerController.I.ControlWeapon.HaveWeaponOpened(WeaponsKinds.Stack_1798));
        Assert.Equal(StatusModelShop.Bought, OnSale(WeaponsKinds.Stack_1798).GetStatus(CurrencyType.MONEY));
        Assert.Equal(1000, PlayerController.I.ControlCurrency.Money);
    }

    [Fact]
    public void ThroughItsDoorTheShopPanelSellsTheShownWeaponForItsPrice()
    {
        WholeCity();
        ControllerShopWeapons shop = Object.FindObjectOfType<ControllerShopWeapons>();
        PlayerController.CurrencyControl cash = PlayerController.I.ControlCurrency;
        // The expected balance is computed from the price parsed off the first button, so
        // int.Parse throws if that label is not a plain integer.
        cash.Money = 100000;
        // The hero walks into the shop's door and says yes.
        GameObject door = GameObject.Find("WeaponShopEntrance"), dialog = GameObject.Find("UserMessages").transform.Find("DialogMessage").gameObject;
        // The hero is placed at the door and the trigger message is sent directly, so no physics
        // step is needed to enter.
        Player.Info.TF.position = door.transform.position;
        door.SendMessage("OnTriggerEnter", Player.Info.GetComponent<Collider>());
        Assert.Equal(shop.WelcomeMessage, dialog.transform.Find("MainMesageOnly").GetComponent<Text>().text);
        Click(Buttons(dialog), 1);
        // One frame passes after accepting before the shop panel is expected to be active.
        Frames(1);
        Assert.True(shop.UI.gameObject.activeInHierarchy);
        int price = int.Parse(shop.UI.ButtonsStore.Buttons[0].PriceText.text);
        // Buy trigger 0 is the money purchase; the gems fact below uses trigger 1.
        Click(shop.UI.ButtonsStore.BuyButtonsTrigger, 0);
        Assert.Equal(100000 - price, cash.Money);
        Assert.Equal(shop.StatusMessage(StatusModelShop.Bought), shop.UI.ButtonsStore.Buttons[0].Message.text);

        // Its close button leaves the shop and the city runs on.
        shop.UI.transform.Find("Close").GetComponent<Button>().onClick.Invoke();
        Assert.False(shop.UI.gameObject.activeInHierarchy);
        // Closing the shop also leaves GameController unpaused.
        Assert.False(GameController.Paused);
    }

    [Fact]
    public void BackFromTheGemsPanelTheShopShowsAndFollowsTheBalances()
    {
        WholeCity();
        ControllerShopWeapons shop = Object.FindObjectOfType<ControllerShopWeapons>();
        PlayerController.CurrencyControl cash = PlayerController.I.ControlCurrency;
        // With zero gems, the gem purchase below must fail and open the gems panel.
        cash.Gems = 0;
        EnterThroughTheDoor("WeaponShopEntrance");
        // The last pistol costs gems: too few of them opens the gems panel over the shop.
        Click(shop.UI.Items.PrevNextButtons, 0);
        Click(shop.UI.ButtonsStore.BuyButtonsTrigger, 1);
        UIGemsPanel gems = UIPausePanel.I.GemsPanel;
        Assert.True(gems.gameObject.activeSelf);
        Assert.False(shop.UI.gameObject.activeSelf);

        // Gems are changed while the shop is hidden; after Back the head label shows 100, and the
        // money label then follows a balance change with no frame stepped.
        cash.Gems = 100;
        Click(gems.BackButton, 0);
        Assert.True(shop.UI.gameObject.activeSelf);
        Assert.Equal("100", shop.UI.ShopHead.Gems.Label.text);
        cash.Money = 12345;
        Assert.Equal("12345", shop.UI.ShopHead.Money.Label.text);
    }

    [Fact]
    public void TooLittleMoneyOrGemsIsRefusedAndNothingIsTaken()
    {
        WholeCity();
        PlayerController.CurrencyControl cash = PlayerController.I.ControlCurrency;
        // 5999 is one below the 6000 price found in the reload fact, so the money purchase is
        // refused.
        cash.Money = 5999;
        cash.Gems = 39;
        ShopWeapon shotgun = OnSale(WeaponsKinds.Stack_1798), kit = OnSale(WeaponsKinds.G_17_Laser_Muff);
        Assert.Equal(StatusModelShop.NoCanBuyForCurrency, shotgun.GetStatus(CurrencyType.MONEY));
        Assert.False(shotgun.Buy(CurrencyType.MONEY));
        Assert.False(kit.Buy(CurrencyType.GEMS));
        Assert.Equal(5999, cash.Money);
        Assert.Equal(39, cash.Gems);
        Assert.False(PlayerController.I.ControlWeapon.HaveWeaponOpened(WeaponsKinds.Stack_1798));
    }

    [Fact]
    public void OwnedClothesAreWornFromTheHouseAndTakenOffAgain()
    {
        WholeCity();
        // The cloth is added to the owned clothes first; Select works only on owned clothes here.
        PlayerController.I.ControlCloth.AddClothInClothes(ClothKinds.JasonD);
        HouseCloth mask = new HouseCloth(ClothKinds.JasonD);
        // Taking off a cloth that is not worn is refused.
        Assert.False(mask.CanSelect(false));
        Assert.True(mask.Select(true));
        Assert.True(mask.IsUsed());
        // Wearing records the kind's int value among PD.ClothesOnHero values; taking it off
        // removes it.
        Assert.Contains((int)ClothKinds.JasonD, StaticData.PD.ClothesOnHero.Values);
        Assert.Equal(StatusModelHouse.Used, mask.GetStatus());
        // Wearing it a second time is refused, as it is already worn.
        Assert.False(mask.Select(true));
        Assert.True(mask.Select(false));
        Assert.False(mask.IsUsed());
        Assert.DoesNotContain((int)ClothKinds.JasonD, StaticData.PD.ClothesOnHero.Values);
    }

    [Fact]
    public void LowHealthBringsNoOfferWhileNoRewardedAdCanBeShown()
    {
        WholeCity();
        // Every offer's package comes with a rewarded ad; the ads' stand-in has none.
        Assert.False(AdGenerator.CanShowAnyAd(true));
        // HP is set to a fifth of Health, e.g. 20 of 100, and five frames let the game react.
        Player.Info.LifeControl.HP = Player.Info.LifeControl.Health / 5;
        Frames(5);
        // Every child panel of UserMessages must stay hidden.
        foreach (Transform panel in GameObject.Find("UserMessages").transform)
            Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void LowHealthOffersFullHealthGrantedForARewardedAdWatchedToTheEnd()
    {
        // The real reachability is kept and restored in finally so later tests see the original
        // value.
        NetworkReachability reachability = Application.internetReachability;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        try
        {
            WholeCity();
            Assert.True(AdGenerator.CanShowAnyAd(true));
            Player.Info.LifeControl.HP = Player.Info.LifeControl.Health / 5;
            Frames(5);
            GameObject dialog = GameObject.Find("UserMessages").transform.Find("DialogMessage").gameObject;
            Assert.True(dialog.activeSelf);
            // PD.CurrentHealth tracks the lowered HP before the offer is answered.
            Assert.Equal(Player.Info.LifeControl.Health / 5, StaticData.PD.CurrentHealth);

            // Button 1 accepts; two frames later the dialog is closed and saved health equals full
            // Health.
            Click(Buttons(dialog), 1);
            Frames(2);
            Assert.False(dialog.activeSelf);
            Assert.Equal(Player.Info.LifeControl.Health, StaticData.PD.CurrentHealth);
        }
        finally
        {
            Application.internetReachability = reachability;
        }
    }

    [Fact]
    public void PickupsTakenInFullHealthAndArmorAddTheirPackages()
    {
        WholeCity();
        Frames(5);
        int health = StaticData.PD.CountHealthPackage, armor = StaticData.PD.CountArmorPackage;
        // Health and armor are filled first, so each pickup taken is expected to add a package.
        Player.Info.LifeControl.SetFullHealth();
        Player.Info.LifeControl.SetFullArmor();
        // The private field type is read by reflection; GetField returns null if it is renamed,
        // and GetValue then throws.
        FieldInfo type = typeof(BonusPickup.BonusPickup).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic);
        int healthTaken = 0, armorTaken = 0;
        foreach (BonusPickup.BonusPickup pickup in Object.FindObjectsOfType<BonusPickup.BonusPickup>())
        {
            BonusPickup.PickupType kind = (BonusPickup.PickupType)type.GetValue(pickup);
            // Each pickup counts toward at most one of the two totals; other kinds add to neither.
            healthTaken += kind == BonusPickup.PickupType.Health ? 1 : 0;
            armorTaken += kind == BonusPickup.PickupType.Armor ? 1 : 0;
            pickup.gameObject.SendMessage("OnTriggerEnter", Player.Info.GetComponent<Collider>());
            Frames(1);
        }
        // Guards against a scene with no health or armor pickups, where both equalities below
        // would hold trivially.
        Assert.NotEqual(0, healthTaken + armorTaken);
        Assert.Equal(health + healthTaken, StaticData.PD.CountHealthPackage);
        Assert.Equal(armor + armorTaken, StaticData.PD.CountArmorPackage);
    }

    /// <summary>
    /// Transform.Find returns null if the panel has no Buttons child, and GetComponent then throws.
    /// </summary>
    static UIPointerDownUpElements Buttons(GameObject panel)
    {
        return panel.transform.Find("Buttons").GetComponent<UIPointerDownUpElements>();
    }

    /// <summary>
    /// A press is a down then an up on the same id.
    /// </summary>
    static void Click(UIPointerDownUpElements buttons, int id)
    {
        buttons.DownTrigger(id);
        buttons.UpTrigger(id);
    }

    /// <summary>
    /// Each callback appends the message text with accept or cancel, so the log shows which message
    /// was answered, how, and in what order.
    /// </summary>
    static UserDialogMessageParams Dialog(string text, List<string> log)
    {
        return new UserDialogMessageParams
        {
            OnAccept = () => log.Add(text + " accept"),
            OnCancel = () => log.Add(text + " cancel"),
            UIParams = new UserMessageUIParams { main = text, accept = "Yes", cancel = "No", isAccept = true }
        };
    }

    [Fact]
    public void DialogShowsItsTextAndItsButtonAnswersTheLastMessage()
    {
        GameObject panel = City().transform.Find("DialogMessage").gameObject;
        var log = new List<string>();

        ManagerUserMessages.ShowUserMessage(Dialog("first", log));
        Assert.True(panel.activeSelf);
        // Showing a second dialog cancels the first, which is shown by "first cancel" in the log.
        ManagerUserMessages.ShowUserMessage(Dialog("second", log));
        Assert.Equal(new[] { "first cancel" }, log);
        Assert.Equal("second", panel.transform.Find("MainMesageOnly").GetComponent<Text>().text);

        Click(Buttons(panel), 1);
        Assert.False(panel.activeSelf);
        Assert.Equal(new[] { "first cancel", "second accept" }, log);

        // Answered once: hiding it again calls nothing.
        ManagerUserMessages.Hide(TypeUserMessage.Dialog);
        // The count stays at 2: first cancelled, second accepted.
        Assert.Equal(2, log.Count);
    }

    [Fact]
    public void MessagesWithoutCallbacksOrOfAnotherKindAreNotShownAndHidingCancels()
    {
        Transform root = City().transform;
        var log = new List<string>();

        // A dialog with no callbacks is not shown.
        ManagerUserMessages.ShowUserMessage(new UserDialogMessageParams { UIParams = new UserMessageUIParams { main = "x" } });
        Assert.False(root.Find("DialogMessage").gameObject.activeSelf);
        // Dialog settings on the offer panel: the panel refuses them.
        ManagerUserMessages.ShowUserMessage(new UserOfferMessageParams { OnAccept = () => log.Add("offer") });
        Assert.False(root.Find("OfferMessage").gameObject.activeSelf);

        // Hide with no argument closes the top dialog and runs its cancel callback.
        ManagerUserMessages.ShowUserMessage(Dialog("top", log).AsTop());
        ManagerUserMessages.Hide();
        Assert.False(root.Find("TopDialogMessage").gameObject.activeSelf);
        Assert.Equal(new[] { "top cancel" }, log);
    }

    [Fact]
    public void OfferPanelShowsOnlyTheLayoutOfItsOffer()
    {
        Transform offer = City().transform.Find("OfferMessage");
        bool taken = false;

        // Type picks the child layout of that name, ShowType shows the Review child inside it, and
        // ButtonAcceptMessage fills AcceptText.
        ManagerUserMessages.ShowUserMessage(new UserOfferMessageParams
        {
            OnAccept = () => taken = true,
            OnCancel = () => { },
            UIParams = new UserOfferMessageUIParams { Type = TypeOffer.RepairTank, ShowType = ShowTypeOffer.Review, ButtonAcceptMessage = "Repair" }
        });
        Assert.True(offer.gameObject.activeSelf);
        Transform layout = offer.Find("RepairTank");
        Assert.True(layout.gameObject.activeSelf);
        Assert.False(offer.Find("RepairCar").gameObject.activeSelf);
        Assert.True(layout.Find("Review").gameObject.activeSelf);
        Assert.Equal("Repair", layout.Find("AcceptText").GetComponent<Text>().text);

        // Button 1 of the layout accepts, runs OnAccept and closes the offer panel.
        Click(layout.Find("Buttons").GetComponent<UIPointerDownUpElements>(), 1);
        Assert.True(taken);
        Assert.False(offer.gameObject.activeSelf);
    }

    [Fact]
    public void HintAndQuickMessageCloseThemselvesAfterTheirTime()
    {
        City();
        Transform hint = GameObject.Find("ControllerHintMessage").transform.Find("Hint");
        ControllerHintMessage.ShowMessage(new UserMessageUIParams { main = "hint" }, 1f);
        QuickMessageController.Instance.ShowQuickMessage("quick", 2f);
        Assert.True(hint.gameObject.activeSelf);
        Assert.Equal("quick", QuickMessageController.Instance.MessageText.text);

        // Frames are computed from the frame time: at 1/30 s, ceil(1.2 × 30) = 36 frames passes
        // the 1 s hint but not the 2 s quick message, and 30 more frames pass 2 s.
        Frames(Mathf.CeilToInt(1.2f / Time.deltaTime));
        Assert.False(hint.gameObject.activeSelf);
        Assert.True(QuickMessageController.Instance.QuickMessagePanel.activeSelf);
        Frames(Mathf.CeilToInt(1f / Time.deltaTime));
        Assert.False(QuickMessageController.Instance.QuickMessagePanel.activeSelf);
    }

    [Fact]
    public void PreviewPutsTheModelOnItsPlaceAndTurnsItUntilHidden()
    {
        City();
        GameObject model = new GameObject("Model");
        new GameObject("Body").AddComponent<MeshRenderer>().transform.SetParent(model.transform, false);
        // A 64 by 64 render texture is created before the model is shown, and it is checked to
        // exist afterwards.
        CameraViewModel.I.CreateRenderTexture(64, 64);
        CameraViewModel.I.ShowModel(model);

        Transform place = CameraViewModel.I.transform.Find("PlaceModel");
        // The model is parented under PlaceModel at zero local position.
        Assert.Same(place, model.transform.parent);
        Assert.Equal(Vector3.zero, model.transform.localPosition);
        Assert.NotNull(CameraViewModel.I.RenderTexture);
        Quaternion before = place.rotation;
        Frames(10);
        Assert.NotEqual(before, place.rotation);

        // Active(false) stops the turning, so the rotation holds over ten frames.
        CameraViewModel.I.Active(false);
        before = place.rotation;
        Frames(10);
        Assert.Equal(before, place.rotation);
    }

    [Fact]
    public void BonusCountsItsTimeOnlyOnceTakenAndRunsOut()
    {
        int taken = 0, outs = 0;
        var bonus = new BonusContainer("TANK", GiftType.TANK, BonusType.InMoment, 1, 0, () => taken++);
        bonus.SetTime(2);
        bonus.TimeIsOutEvent += t => outs++;
        // Before the bonus is taken, Tick returns false.
        Assert.False(bonus.Tick());

        // Taking it runs the callback once; with time 2, the second Tick raises TimeIsOutEvent
        // once and leaves the bonus inactive.
        bonus.InvokeBonus();
        Assert.Equal(1, taken);
        Assert.True(bonus.IsActive());
        Assert.True(bonus.Tick());
        Assert.True(bonus.Tick());
        Assert.Equal(1, outs);
        Assert.False(bonus.IsActive());

        // Without a callback it can't be taken.
        var empty = new BonusContainer("X", GiftType.MONEY, BonusType.InMoment);
        empty.InvokeBonus();
        Assert.False(empty.IsActive());
    }

    [Fact]
    public void TakeBonusPanelAnswersWithItsButtonsAndCloses()
    {
        City();
        GameObject go = UIPausePanel.I.transform.Find("TakeBonusPanel").gameObject;
        TakeBonusPanel panel = go.GetComponent<TakeBonusPanel>();
        var answers = new List<bool>();
        panel.TakeBonusEvent += a => answers.Add(a);

        // With a null image, BonusImage stays disabled.
        panel.ShowPanel("Tank?", null);
        Assert.True(go.activeSelf);
        Assert.False(panel.BonusImage.enabled);
        // Button 1 answers false and closes the panel; button 0 answers true, giving the order
        // false, true.
        Click(panel.Buttons, 1);
        Assert.False(go.activeSelf);
        panel.ShowPanel("Tank?", null);
        Click(panel.Buttons, 0);
        Assert.Equal(new[] { false, true }, answers);
    }

    [Fact]
    public void PlusButtonStopsPulsingAfterFivePressesEvenAfterARestart()
    {
        City();
        GameObject plus = GameObject.Find("BonusPlusButton");
        Bonuses.ButtonPlus button = plus.GetComponent<Bonuses.ButtonPlus>();
        UIPointerDownUpElements trigger = plus.GetComponent<UIPointerDownUpElements>();
        // Four presses leave ButtonPlus enabled; the fifth disables it and stores 5 under
        // PlayerPrefs key PlusScaling.
        for (int i = 0; i < 4; i++)
            Click(trigger, 0);
        Assert.True(button.enabled);
        Assert.Equal(Vector3.one, plus.transform.localScale);
        Click(trigger, 0);
        Assert.False(button.enabled);
        Assert.Equal(5, PlayerPrefs.GetInt("PlusScaling", 0));

        // The count is kept: the next city starts with the button still.
        SceneManager.LoadScene(2);
        Frames(2);
        Assert.False(GameObject.Find("BonusPlusButton").GetComponent<Bonuses.ButtonPlus>().enabled);
    }
}

/// <summary>
/// Adds AsTop, which builds a top dialog from a dialog message.
/// </summary>
static class ShopTestParams
{
    /// <summary>The same message as a top dialog.</summary>
    public static UserTopDialogMessageParams AsTop(this UserDialogMessageParams p)
    {
        // The new message shares the same delegates and UIParams object, so answering the top
        // dialog runs the original callbacks.
        return new UserTopDialogMessageParams { OnAccept = p.OnAccept, OnCancel = p.OnCancel, UIParams = p.UIParams };
    }
}
