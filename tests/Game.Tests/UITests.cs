/*
 * Checks the city's UI in scene 2: the cash label's rolling count, the big map and its icons, icon
 * pulsing, the phone's call queue, the black screen's fades and the police stars. Each test starts
 * from TestWorld's fresh world. The helpers build on one another: City loads the scene and runs a
 * frame, WholeCity loads the game's data and saves first, and PhoneCity also holds story missions
 * back. Times are counted as 30 frames a second, so 15 * 30 frames is 15 s.
 */
using System.Linq;
using GameMaps;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UITests : TestWorld
{
    [Fact]
    public void CashLabelRollsToTheNewValueAndRollsAgainAfterBeingHiddenMidway()
    {
        // The label is built by hand on a bare object, and its Text is set before the first frame
        // runs it.
        GameObject go = new GameObject("Money", typeof(Text));
        UILabelWithIncrementEffect label = go.AddComponent<UILabelWithIncrementEffect>();
        label.Label = go.GetComponent<Text>();
        Frames(1);

        // One frame in, the label shows 1000 on its way to 2500; ten more frames bring it to 2500.
        label.Set(2500);
        Frames(1);
        Assert.Equal("1000", label.Label.text);
        Frames(10);
        Assert.Equal("2500", label.Label.text);

        // The label is hidden and shown while it rolls toward 4700; the next Set(300) must still
        // show 300 one frame later, not a stuck or stale value.
        label.Set(4700);
        go.SetActive(false);
        go.SetActive(true);
        label.Set(300);
        Frames(1);
        Assert.Equal("300", label.Label.text);
    }

    /// <summary>
    /// Loads the city scene (build index 2) and runs one frame so its scripts get going.
    /// </summary>
    static void City()
    {
        SceneManager.LoadScene(2);
        Frames(1);
    }

    /// <summary>
    /// Presses and releases button 0, then runs a frame for what the release sets off.
    /// </summary>
    static void Tap(UIPointerDownUpElements button)
    {
        button.DownTrigger(0);
        button.UpTrigger(0);
        Frames(1);
    }

    /// <summary>
    /// A tap on the minimap opens the big map with its camera; the weapon shop's door, 30 m from
    /// the hero, stands on it with its icon where it is in the city. Zoomed out twice as far, the
    /// icons are scaled twice to keep their size on the screen. The info tabs' back button closes it.
    /// </summary>
    [Fact]
    public void TheMinimapOpensTheBigMapWithTheCitysPlacesOnIt()
    {
        City();
        Tap(GameObject.Find("GamePanel").GetComponent<UIGamePanel>().ButtonMiniMap);
        NewMapController map = NewMapController.I;
        Assert.True(map.MapPanel.activeInHierarchy && map.MapCamera.enabled);
        Sprite door = GameObject.Find("WeaponShopEntrance").GetComponent<MappedObject>().Sprite;
        SpriteRenderer icon = GameObject.Find("MapIcons").GetComponentsInChildren<SpriteRenderer>().Single(i => i.sprite == door);
        // Under the map's camera, at the icons' height whatever the object's.
        Assert.Equal(new Vector3(30, 275, 0), icon.transform.position);

        // With the orthographic size doubled, refreshing the icons gives a scale factor of 2, so
        // each icon is drawn twice as big and keeps its size on the screen.
        map.MapCamera.orthographicSize *= 2;
        NewMapController.UpdatePositionIcons();
        Assert.Equal(2f, map.mapScaleFactor);

        // The info tabs' back button closes them on its release, not its press.
        TabButtonsControl tabs = map.MapPanel.GetComponentInParent<TabButtonsControl>();
        tabs.BackButton.DownTrigger(0);
        Assert.True(tabs.gameObject.activeSelf);
        tabs.BackButton.UpTrigger(0);
        Assert.False(tabs.gameObject.activeSelf || map.MapPanel.activeSelf || map.MapCamera.enabled);
    }

    [Fact]
    public void IconsPulseWhileAskedAndGetTheirOwnScaleBackWhenStopped()
    {
        City();
        // The big map icon gets its own scale of 2; the minimap icon is set to shrink and enlarge
        // before its first frame.
        MapIcon icon = Object.Instantiate(PrefabsData.Get("IconMap")).GetComponent<MapIcon>();
        icon.SetScale(new Vector3(2, 2, 2));
        GameObject mini = Object.Instantiate(PrefabsData.Get("IconMiniMap"));
        AnimationsInCanvas miniPulse = mini.GetComponent<AnimationsInCanvas>();
        miniPulse.TA = AnimationsInCanvas.TypeAnimation.ShrinkEnlarge;
        Frames(1);

        // After 7 frames of pulsing, each scale is within 20% of its own (1.6 to 2.4 for the scale
        // of 2, 0.8 to 1.2 for 1) but not equal to it.
        icon.AnimControl.StartPulsing();
        miniPulse.AAAAAAAAAAAAAAAhv();
        Frames(7);
        float big = icon.transform.localScale.x, small = mini.transform.localScale.x;
        Assert.InRange(big, 1.6f, 2.4f);
        Assert.InRange(small, 0.8f, 1.2f);
        Assert.NotEqual(2f, big);
        Assert.NotEqual(1f, small);

        // Stopping puts back each icon's own scale, 2 and 1, within three frames.
        icon.AnimControl.StopPulsing();
        miniPulse.AAAAAAAAAAAAAAAAAAAAAhj();
        Frames(3);
        Assert.Equal(new Vector3(2, 2, 2), icon.transform.localScale);
        Assert.Equal(Vector3.one, mini.transform.localScale);
    }

    /// <summary>The city with the game's data and saves loaded, as the menu leaves it.</summary>
    static void WholeCity()
    {
        StaticData.LoadAllAsset();
        StaticData.LoadPD();
        City();
    }

    [Fact]
    public void MoneyEarnedRollsUpOnTheGamePanel()
    {
        WholeCity();
        UILabel money = GameObject.Find("InfoBar").GetComponent<InfoBar>().MoneyLabel;
        PlayerController.CurrencyControl cash = PlayerController.I.ControlCurrency;
        // 100 frames let the label settle on the money loaded from the saves.
        Frames(100);
        Assert.Equal(cash.Money.ToString(), money.Label.text);

        // With 2500 added, one frame later the label is still rolling; 100 frames later it shows
        // the new sum.
        cash.Money += 2500;
        Frames(1);
        Assert.NotEqual(cash.Money.ToString(), money.Label.text);
        Frames(100);
        Assert.Equal(cash.Money.ToString(), money.Label.text);
    }

    [Fact]
    public void AnObjectsIconFollowsItOnTheMapAndLeavesItFarFromTheHero()
    {
        WholeCity();
        Vector3 hero = Player.CurrentObjectPlayerControl.position;
        GameObject car = new GameObject("Car");
        car.transform.position = hero + new Vector3(10, 0, 0);
        // A moving object, so its icon is expected to follow it on the map.
        car.AddComponent<MappedObject>().StaticPos = false;
        Frames(2);
        Transform icons = MapObjectController.MapIconsRoot;
        // The car's icon is taken as the newest one, the last child of the icons' root.
        MapIcon icon = icons.GetChild(icons.childCount - 1).GetComponent<MapIcon>();
        // The icon sits at the car's x and z, at the icons' height of 275.
        Assert.Equal(new Vector3(hero.x + 10, 275, hero.z), icon.transform.position);

        car.transform.position += new Vector3(0, 0, 5);
        Frames(1);
        Assert.Equal(new Vector3(hero.x + 10, 275, hero.z + 5), icon.transform.position);
        Assert.True(icon.gameObject.activeSelf);

        // Beyond its MaxDist (25 m) from the hero.
        car.transform.position = hero + new Vector3(40, 0, 0);
        Frames(1);
        Assert.False(icon.gameObject.activeSelf);
    }

    /// <summary>
    /// Counts Start and Cancel calls so that tests can see which caller was answered or rejected.
    /// </summary>
    class CountingCaller : Caller
    {
        public int Started, Cancelled;
        public CountingCaller(string name, int type = MobilePhoneControl.CALL_TYPE_SIMPSON_CALLER) : base(name, type) { }
        public override void Start() { Started++; }
        public override void Cancel() { Cancelled++; }
    }

    /// <summary>
    /// The city with story missions held back (as the mission test panel does), so that no
    /// mission keeps the phone silent.
    /// </summary>
    static void PhoneCity()
    {
        MiniKostilMissionController.BlockStartMission = true;
        WholeCity();
    }

    [Fact]
    public void ACallRingsAfterItsDelayAndIsAnswered()
    {
        PhoneCity();
        GameObject panel = GameObject.Find("MobilePhoneUI").transform.Find("MobilePhonePanel").gameObject;
        CountingCaller zed = new CountingCaller("Zed");
        // With a 1 s delay, the panel is still hidden at 20 frames (about 0.67 s) and shows the
        // caller at 40 frames (about 1.33 s).
        MobilePhoneControl.I.AddCaller(zed, 1f);
        Frames(20);
        Assert.False(panel.activeSelf);
        Frames(20);
        Assert.True(panel.activeSelf);
        Assert.Equal("Zed", panel.GetComponentInChildren<Text>().text);

        UIPointerDownUpElements buttons = panel.GetComponentInChildren<UIPointerDownUpElements>();
        // Button 0 answers: the caller is started once, the panel closes and the phone is in
        // mission.
        buttons.DownTrigger(0);
        buttons.UpTrigger(0);
        Assert.Equal(1, zed.Started);
        Assert.False(panel.activeSelf);
        Assert.Equal(MobilePhoneControl.MobileState.InMission, MobilePhoneControl.I.State);
    }

    [Fact]
    public void AnUnansweredCallIsRejectedAfter15SecondsAndTheNextRings30SecondsLater()
    {
        PhoneCity();
        GameObject panel = GameObject.Find("MobilePhoneUI").transform.Find("MobilePhonePanel").gameObject;
        Text name = panel.GetComponentInChildren<Text>(true);
        MobilePhoneControl.I.AddCaller(new CountingCaller("Zed"), 0f);
        // A second call with the same name is dropped.
        MobilePhoneControl.I.AddCaller(new CountingCaller("Zed"), 0f);
        // The duplicate Zed is dropped, so Zed rings first and Rat is next in line.
        MobilePhoneControl.I.AddCaller(new CountingCaller("Rat"), 0f);
        Frames(3);
        Assert.Equal("Zed", name.text);

        // Unanswered for 15 s, Zed is rejected; the phone is still silent 29 s later and Rat rings
        // within 2 s more, so about 30 s after the rejection.
        Frames(15 * 30 + 3);
        Assert.False(panel.activeSelf);
        Frames(29 * 30);
        Assert.False(panel.activeSelf);
        Frames(2 * 30);
        Assert.True(panel.activeSelf);
        Assert.Equal("Rat", name.text);
    }

    [Fact]
    public void RejectingACallCancelsThatCallerNotTheNextInLine()
    {
        PhoneCity();
        GameObject panel = GameObject.Find("MobilePhoneUI").transform.Find("MobilePhonePanel").gameObject;
        CountingCaller zed = new CountingCaller("Zed"), rat = new CountingCaller("Rat");
        MobilePhoneControl.I.AddCaller(zed, 0f);
        MobilePhoneControl.I.AddCaller(rat, 0f);
        Frames(3);
        Assert.True(panel.activeSelf);

        UIPointerDownUpElements buttons = panel.GetComponentInChildren<UIPointerDownUpElements>();
        // Button 1 rejects: only the ringing caller, Zed, is cancelled.
        buttons.DownTrigger(1);
        buttons.UpTrigger(1);
        Assert.False(panel.activeSelf);
        Assert.Equal(1, zed.Cancelled);
        Assert.Equal(0, rat.Cancelled);
    }

    [Fact]
    public void TheMissionCallPanelShowsAndAnswersTheCallerThatRangNotTheNextInLine()
    {
        PhoneCity();
        // Callers of this type ring for 2 s and then open the new mission panel, whose header
        // names the caller that rang.
        CountingCaller zed = new CountingCaller("Zed", MobilePhoneControl.CALL_TYPE_MOSCOW_CALLER);
        CountingCaller rat = new CountingCaller("Rat", MobilePhoneControl.CALL_TYPE_MOSCOW_CALLER);
        MobilePhoneControl.I.AddCaller(zed, 0f);
        MobilePhoneControl.I.AddCaller(rat, 0f);
        // The 2-second ring, then the panel opens.
        Frames(3 + 2 * 30 + 2);
        PrilaVan.UIPanelNewMobile newUI = Object.FindObjectOfType<PrilaVan.UIPanelNewMobile>();
        Assert.Contains("Zed", newUI.transform.Find("Header").GetComponent<Text>().text);

        // Tapping the panel's button starts Zed alone.
        Tap(newUI.GetComponentInChildren<UIPointerDownUpElements>());
        Assert.Equal(1, zed.Started);
        Assert.Equal(0, rat.Started);
    }

    [Fact]
    public void TheBlackScreenFadesInAndOutAndIgnoresAFadeAskedWhileOneRuns()
    {
        City();
        BlackScreen black = BlackScreen.Instance;
        int shown = 0, hidden = 0;
        // The Hide asked while the Show runs is ignored. At 15 frames (0.5 s) the fade is about
        // halfway, with alpha 0.3 to 0.7; at 35 frames the Show has finished once and the Hide's
        // callback has not run.
        black.Show(1f, () => shown++);
        black.Hide(1f, () => hidden++);
        Frames(15);
        Assert.InRange(black.Image.color.a, 0.3f, 0.7f);
        Frames(20);
        Assert.Equal(1, shown);
        Assert.True(black.Image.enabled);

        // A Hide asked once nothing runs fades out in 35 frames and turns the image off.
        black.Hide(1f, () => hidden++);
        Frames(35);
        Assert.Equal(1, hidden);
        Assert.False(black.Image.enabled);
    }

    /// <summary>
    /// Two walkers killed by the hero, a transaction window apart, make a crime rating of one star:
    /// the info bar's stars light the first one and the siren sounds.
    /// </summary>
    [Fact]
    public void ACrimeLightsThePoliceStarsAndSoundsTheSiren()
    {
        City();
        // The hero is set at (0, 0, -5), and the stars start with every sprite off.
        Player.CurrentObjectPlayerControl.position = new Vector3(0, 0, -5);
        Frames(2);
        UIPoliceStars stars = GameObject.Find("PoliceStars").GetComponent<UIPoliceStars>();
        Assert.All(stars.Sprites, s => Assert.Same(stars.OffSprite, s.sprite));

        // The first two walkers found are killed with the hero as the source, 15 frames (0.5 s)
        // apart.
        foreach (WalkerController walker in Object.FindObjectsOfType<WalkerController>().Take(2))
        {
            walker.Character.LifeControl.setDamage(1000, true, Player.Info.GO, Player.Info);
            Frames(15);
        }
        Assert.Equal(1, ControllerMiscPolice.I.Stars);
        // One star lights only the first of the five sprites.
        Assert.Equal(new[] { stars.OnSprite, stars.OffSprite, stars.OffSprite, stars.OffSprite, stars.OffSprite }, stars.Sprites.Select(s => s.sprite));
        Assert.True(GameObject.Find("SoundPolice").GetComponent<AudioSource>().isPlaying);
    }
}
