// The UI's part of the city: the game panel's own parts (the vehicle's and the hero's controls,
// the info bar with health, armor, money, gems and the police stars, the minimap button and the
// info tabs, the gems panel), the big map and the minimap with the icons' prefabs, the phone and
// the black screen. Blank art; positions in screen pixels of the default 1920x1080 screen.
// Private inspector fields are set as a scene would (ShopSet, Scenes.Shop.cs).
// The police's stars display and siren go under the police's root (Scenes.People.cs); the maps
// mark the places the other parts of the city built (MapMarks) and, where those are built, the
// police cars, the story mission's steps and the side missions' car (MapMark).
using GameMaps;
using PrilaVan;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityUI()
    {
        GameObject root = GameObject.Find("UIRoot");
        GameObject game = GameObject.Find("GamePanel");
        GameObject pause = GameObject.Find("PausePanel");
        if (root == null || game == null || pause == null)
            return;
        GamePanelParts(game, pause);
        Maps(game, pause);
        Phone(root, pause);
        GameObject black = StartupChild(root, "BlackScreen");
        Image screen = black.AddComponent<Image>();
        screen.color = Color.black;
        black.AddComponent<BlackScreen>().Image = screen;
    }

    /// <summary>
    /// The game panel's fields that are not the weapons' (Scenes.Weapons.cs): the hero's controls
    /// of the "HeroControls" canvas, the vehicle's panel, the enter button, the minimap button with
    /// the info tabs it opens (on the pause panel, with the gems panel; their right panel holds the
    /// side missions' task panel and the tabs of it and of the map), the stars and the info bar.
    /// </summary>
    static void GamePanelParts(GameObject game, GameObject pause)
    {
        UIGamePanel panel = game.GetComponent<UIGamePanel>();
        GameObject hero = GameObject.Find("HeroControls");
        if (hero != null)
        {
            panel.ButtonsCharControl = hero.transform.Find("ButtonsCharControl").GetComponent<UIPointerDownUpElements>();
            panel.LookTouchPad = hero.GetComponentInChildren<TouchPad>();
            panel.MoveJoystick = hero.GetComponentInChildren<MobileJoystick>();
        }
        panel.Char = StartupChild(game, "Char");

        GameObject vehicle = StartupChild(game, "VehiclePanel");
        panel.VehiclePanel = vehicle;
        panel.VehicleSeatButton = UIButtons(UIRect("VehicleSeat", vehicle.transform, new Vector2(1800, 700), new Vector2(100, 100)), 1);
        panel.ButtonsVehicleControl = UIButtons(UIRect("VehicleControl", vehicle.transform, new Vector2(200, 200), new Vector2(400, 200)), 4);
        // The tank's fire button (element 2, the one MoveTowerTank fires on), shown while in a tank.
        RectTransform fire = UIRect("VehicleAttack", vehicle.transform, new Vector2(1550, 450), new Vector2(200, 200));
        UIPointerDownUpElements fireButtons = UIButtons(fire, 1);
        fireButtons.Elements[0].ID = (int)TabPanelButtons.Jump;
        panel.VehicleButtonAttack = fire.gameObject.AddComponent<ButtonAttack>();
        ShopSet(panel.VehicleButtonAttack, "Button", fireButtons);
        RectTransform enter = UIRect("CarEnterButton", game.transform, new Vector2(1800, 820), new Vector2(100, 100));
        enter.gameObject.AddComponent<Image>();
        panel.CEB = enter.gameObject.AddComponent<CarEnterButton>();

        panel.ButtonMiniMap = UIButtons(UIRect("ButtonMiniMap", game.transform, new Vector2(150, 930), new Vector2(260, 260)), 1);
        panel.MiniMap = UIRect("MiniMap", game.transform, new Vector2(150, 930), new Vector2(260, 260)).gameObject;
        RectTransform info = UIRect("InfoGame", pause.transform, new Vector2(960, 540), new Vector2(1920, 1080));
        TabButtonsControl tabs = info.gameObject.AddComponent<TabButtonsControl>();
        tabs.BackButton = UIButtons(UIRect("Back", info, new Vector2(100, 1000), new Vector2(120, 80)), 1);
        panel.InfoGame = tabs;
        RightPanel right = UIRect("RightPanel", info, new Vector2(1700, 540), new Vector2(400, 1080)).gameObject.AddComponent<RightPanel>();
        // Its panel is the side missions' task panel (the city has them), opened by its tab; the map's
        // tab shows the map again.
        GameObject side = GameObject.Find("SideMissionsCanvas");
        right.Panels = side != null ? new[] { side.transform.Find("TasksPanel").gameObject } : new GameObject[0];
        foreach (GameObject tasks in right.Panels)
            tasks.transform.SetParent(right.transform, false);
        RectTransform tasksTab = UIRect("TasksButton", right.transform, new Vector2(1700, 900), new Vector2(200, 80));
        right.PanelButtons = new[] { tasksTab.gameObject.AddComponent<Image>() };
        tasksTab.gameObject.AddComponent<Button>().onClick.AddListener(() => right.SelectedPanel(0));
        right.MapButton = UIRect("MapButton", right.transform, new Vector2(1700, 1000), new Vector2(200, 80)).gameObject.AddComponent<Image>();
        right.MapButton.gameObject.AddComponent<Button>().onClick.AddListener(() => right.SelectedPanel(-1));
        right.SettingsPanel = UIRect("Settings", right.transform, new Vector2(1700, 540), new Vector2(400, 800)).gameObject;

        RectTransform gems = UIRect("GemsPanel", pause.transform, new Vector2(960, 540), new Vector2(1200, 800));
        UIGemsPanel gemsPanel = gems.gameObject.AddComponent<UIGemsPanel>();
        gemsPanel.InAppButtons = UIButtons(UIRect("InApps", gems, new Vector2(960, 540), new Vector2(1000, 300)), 3);
        gemsPanel.BackButton = UIButtons(UIRect("Back", gems, new Vector2(400, 900), new Vector2(120, 80)), 1);
        gemsPanel.Gems = UIRect("Gems", gems, new Vector2(960, 850), new Vector2(200, 60)).gameObject.AddComponent<Text>();
        panel.GemsPanel = gemsPanel;
        pause.GetComponent<UIPausePanel>().GemsPanel = gemsPanel;

        HeroInfoBar(game, panel);
    }

    /// <summary>
    /// "InfoBar": the hero's health and armor bars, the money and gems counters (a press on the
    /// gems opens the gems panel) and the police stars.
    /// </summary>
    static void HeroInfoBar(GameObject game, UIGamePanel panel)
    {
        RectTransform bar = UIRect("InfoBar", game.transform, new Vector2(960, 1040), new Vector2(1000, 80));
        InfoBar infoBar = bar.gameObject.AddComponent<InfoBar>();
        infoBar.HealthSlider = UIBar("Health", bar, new Vector2(600, 1040));
        infoBar.ArmorSlider = UIBar("Armor", bar, new Vector2(800, 1040));
        UILabelWithIncrementEffect money = UIRect("Money", bar, new Vector2(1050, 1040), new Vector2(200, 60)).gameObject.AddComponent<UILabelWithIncrementEffect>();
        money.Label = money.gameObject.AddComponent<Text>();
        infoBar.MoneyLabel = money;
        RectTransform gems = UIRect("Gems", bar, new Vector2(1300, 1040), new Vector2(200, 60));
        UIPointerDownUpElements gemsButton = UIButtons(gems, 1);
        UIGemsLabel gemsLabel = gems.gameObject.AddComponent<UIGemsLabel>();
        gemsLabel.Label = UIRect("Label", gems, gems.position, gems.sizeDelta).gameObject.AddComponent<Text>();
        gemsLabel.GemsButton = gemsButton;
        infoBar.GemsLabel = gemsLabel;
        panel.GemsButtonLabel = gemsButton;

        RectTransform stars = UIRect("PoliceStars", bar, new Vector2(1500, 1040), new Vector2(300, 60));
        UIPoliceStars draw = stars.gameObject.AddComponent<UIPoliceStars>();
        draw.OnSprite = Resources.Load<Sprite>("UI/StarOn");
        draw.OffSprite = Resources.Load<Sprite>("UI/StarOff");
        draw.Sprites = new Image[5];
        for (int i = 0; i < draw.Sprites.Length; i++)
            draw.Sprites[i] = UIRect(UISpritesDraw.NameSprite, stars, new Vector2(1380 + 60 * i, 1040), new Vector2(50, 50)).gameObject.AddComponent<Image>();
        infoBar.PoliceStars = draw;
        panel.Stars = stars.gameObject;
        PoliceUI(draw);
    }

    /// <summary>
    /// Under the police's root (Scenes.People.cs), where FMPoliceInit hands them the rating's
    /// controller: ControllerUIPolice, which shows the rating's stars, and SoundPolice, whose siren
    /// sounds from the first star.
    /// </summary>
    static void PoliceUI(UIPoliceStars stars)
    {
        GameObject police = GameObject.Find("Police");
        if (police == null)
            return;
        WeaponChild(police, "ControllerUIPolice").AddComponent<ControllerUIPolice>().Stars = stars;
        GameObject siren = WeaponChild(police, "SoundPolice");
        AudioSource source = siren.AddComponent<AudioSource>();
        source.clip = new AudioClip();
        source.loop = true;
        ShopSet(siren.AddComponent<SoundPolice>(), "source", source);
    }

    static UISlider UIBar(string name, Transform parent, Vector2 position)
    {
        RectTransform rt = UIRect(name, parent, position, new Vector2(180, 30));
        UISlider slider = rt.gameObject.AddComponent<UISlider>();
        slider.Slider = rt.gameObject.AddComponent<Slider>();
        return slider;
    }

    /// <summary>A group of on-screen buttons with ids 0 to count - 1 on the object itself.</summary>
    static UIPointerDownUpElements UIButtons(RectTransform rt, int count)
    {
        UIPointerDownUpElements buttons = rt.gameObject.AddComponent<UIPointerDownUpElements>();
        buttons.Elements = new UIPointerDownUpElements.Element[count];
        for (int id = 0; id < count; id++)
        {
            RectTransform b = UIRect("Button" + id, rt, (Vector2)rt.position + new Vector2(100 * id, 0), new Vector2(90, 90));
            buttons.Elements[id] = new UIPointerDownUpElements.Element { ID = id, Image = b.gameObject.AddComponent<Image>() };
        }
        return buttons;
    }

    /// <summary>
    /// "Maps": MapObjectController, which keeps an icon on the big map and on the minimap for each
    /// MappedObject of the city; the big map's camera looking down and its panel (NewMapController),
    /// the minimap's camera following the hero and its panel inside the game panel's minimap
    /// (NewMiniMapController), and MapsControl switching between them. The icons' prefabs are
    /// "Map/IconMap" (a sprite in the world, under the big map's camera) and "Map/IconMiniMap" (an
    /// image on the minimap).
    /// </summary>
    static void Maps(GameObject game, GameObject pause)
    {
        Resources.RegisterPrefab("Map/IconMap", () =>
        {
            GameObject icon = new GameObject("IconMap");
            MapIcon mapIcon = icon.AddComponent<MapIcon>();
            ShopSet(mapIcon, "GO", icon);
            mapIcon.Trans = icon.transform;
            mapIcon.Icon = icon.AddComponent<SpriteRenderer>();
            mapIcon.AnimControl = icon.AddComponent<SpriteAnimations>();
            return icon;
        });
        Resources.RegisterPrefab("Map/IconMiniMap", () =>
        {
            GameObject icon = new GameObject("IconMiniMap", typeof(RectTransform));
            MiniMapIcon miniIcon = icon.AddComponent<MiniMapIcon>();
            ShopSet(miniIcon, "GO", icon);
            ShopSet(miniIcon, "Trans", icon.transform);
            miniIcon.Icon = icon.AddComponent<Image>();
            miniIcon.AnimControl = icon.AddComponent<AnimationsInCanvas>();
            return icon;
        });

        GameObject maps = new GameObject("Maps");
        Camera mapCamera = new GameObject("MapCamera").AddComponent<Camera>();
        mapCamera.orthographic = true;
        mapCamera.orthographicSize = 500;
        mapCamera.transform.position = new Vector3(0, 600, 0);
        mapCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
        NewMapController bigMap = maps.AddComponent<NewMapController>();
        bigMap.MapCamera = mapCamera;
        Transform info = pause.transform.Find("InfoGame");
        bigMap.MapPanel = UIRect("BigMap", info != null ? info : game.transform, new Vector2(760, 540), new Vector2(1500, 1080)).gameObject;

        Camera miniCamera = new GameObject("MiniMapCamera").AddComponent<Camera>();
        miniCamera.orthographic = true;
        miniCamera.orthographicSize = 40;
        miniCamera.transform.position = new Vector3(0, 300, 0);
        miniCamera.gameObject.AddComponent<MiniMapCameraFollow>();
        NewMiniMapController miniMap = maps.AddComponent<NewMiniMapController>();
        miniMap.MiniMapCamera = miniCamera;
        Transform mini = game.transform.Find("MiniMap");
        miniMap.MiniMapPanel = UIRect("MiniMapPanel", mini, mini.position, ((RectTransform)mini).sizeDelta).gameObject;

        MapObjectController objects = maps.AddComponent<MapObjectController>();
        objects.MiniMapCamera = miniCamera;
        objects.mapIconsRoot = new GameObject("MapIcons").transform;
        objects.minimapIconsRoot = UIRect("Icons", miniMap.MiniMapPanel.transform, mini.position, ((RectTransform)mini).sizeDelta);
        objects.playerMinimapArrow = UIRect("PlayerArrow", miniMap.MiniMapPanel.transform, mini.position, new Vector2(30, 30));
        objects.playerMapArrow = new GameObject("PlayerMapArrow").transform;

        MapsControl control = maps.AddComponent<MapsControl>();
        control.BigMap = bigMap;
        control.MiniMap = miniMap;
        control.MapObjects = objects;
        MapMarks();
    }

    /// <summary>
    /// The marks on the maps of what the city holds in its places, shown at any distance: the
    /// quest givers, the doors of the shops and of the house, the garage and the pay-and-spray.
    /// </summary>
    static void MapMarks()
    {
        foreach (OSM.OSMQuestGiver giver in Object.FindObjectsOfType<OSM.OSMQuestGiver>())
            MapMark(giver.gameObject, "QuestGiver", PriorityMapIcon.Default, false);
        foreach (MapInteractiveObject door in Object.FindObjectsOfType<MapInteractiveObject>())
            MapMark(door.gameObject, door.Type.ToString(), PriorityMapIcon.Default, false);
        foreach (GarageController garage in Object.FindObjectsOfType<GarageController>())
            MapMark(garage.gameObject, "Garage", PriorityMapIcon.Default, false);
        foreach (PayAndSpray spray in Object.FindObjectsOfType<PayAndSpray>())
            MapMark(spray.gameObject, "PayAndSpray", PriorityMapIcon.Default, false);
    }

    /// <summary>
    /// An object's mark on the big map and the minimap (its icon "Map/Icons/" + icon), shown at any
    /// distance from the hero (a negative MaxDist); a moving object's mark follows it.
    /// </summary>
    static MappedObject MapMark(GameObject go, string icon, PriorityMapIcon priority, bool moves)
    {
        MappedObject mark = go.AddComponent<MappedObject>();
        mark.Sprite = Resources.Load<Sprite>("Map/Icons/" + icon);
        mark.StaticPriority = priority;
        mark.MaxDist = -1f;
        mark.StaticPos = mark.StaticRot = !moves;
        return mark;
    }

    /// <summary>
    /// "MobilePhone": MobilePhoneControl with its ringing AudioSource, and its two panels: the call
    /// panel with answer (0) and reject (1) on the UI root (MobilePhoneUI), and the panel of the
    /// calls that bring a mission, one of the pause panel's panels (UIPanelNewMobile: 0 answers).
    /// </summary>
    static void Phone(GameObject root, GameObject pause)
    {
        GameObject ui = StartupChild(root, "MobilePhoneUI");
        MobilePhoneUI phoneUI = ui.AddComponent<MobilePhoneUI>();
        GameObject callPanel = StartupChild(ui, "MobilePhonePanel");
        ShopSet(phoneUI, "MobilePhonePanel", callPanel);
        ShopSet(phoneUI, "CallerNameText", UIRect("CallerName", callPanel.transform, new Vector2(960, 700), new Vector2(400, 60)).gameObject.AddComponent<Text>());
        ShopSet(phoneUI, "Buttons", UIButtons(UIRect("Buttons", callPanel.transform, new Vector2(860, 400), new Vector2(200, 100)), 2));

        RectTransform mobile = UIRect("NewMobile", pause.transform, new Vector2(960, 540), new Vector2(600, 900));
        UIPanelNewMobile newUI = mobile.gameObject.AddComponent<UIPanelNewMobile>();
        ShopSet(newUI, "m_HeaderText", UIRect("Header", mobile, new Vector2(960, 900), new Vector2(500, 80)).gameObject.AddComponent<Text>());
        RectTransform answer = UIRect("Answer", mobile, new Vector2(960, 300), new Vector2(300, 100));
        ShopSet(newUI, "m_ButtonText", UIRect("Text", answer, answer.position, answer.sizeDelta).gameObject.AddComponent<Text>());
        ShopSet(newUI, "m_Buttons", UIButtons(answer, 1));

        GameObject phone = new GameObject("MobilePhone", typeof(AudioSource));
        MobilePhoneControl control = phone.AddComponent<MobilePhoneControl>();
        ShopSet(control, "UI", phoneUI);
        ShopSet(control, "NewUI", newUI);
    }
}
