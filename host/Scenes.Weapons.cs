// The weapons' part of the city: the managers that move the projectiles and resolve their hits,
// the bullet and the weapons' prefabs the game loads by path, the combat parts of a character
// (life, combat, effects of hits), and for the hero the crosshair, the weapon choice and the
// sniper scope, with their parts of the game panel. Blank art.
// Classes that still wait on other areas are named, not written as types (StartupAdd): until they
// are built, nothing is added for them.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityWeapons()
    {
        WeaponPrefabs();
        WeaponManagers();
        Component weaponData = StartupAdd(new GameObject("CharacterWeaponData"), "CharacterWeaponData");
        if (weaponData != null)
            StartupSet(weaponData, "Animations", Array.CreateInstance(WeaponType("CharacterWeaponAnimations"), 0));
        Component panel = WeaponPanels();
        MonoBehaviour hero = WeaponFind("Player");
        if (hero != null)
        {
            CharacterWeapons(hero.gameObject);
            HeroCrosshair(hero.gameObject);
            if (panel != null && WeaponFind("PlayerController") != null)
                HeroWeaponChoice(hero.gameObject, panel);
        }
    }

    /// <summary>
    /// The in-game prefab of each weapon of the game's data, at "Weapons/Game/" + its name: the
    /// firearm and its view, whose own transform is the muzzle.
    /// </summary>
    static void WeaponPrefabs()
    {
        Type init = WeaponType("WeaponDataInit");
        if (init == null)
            return;
        foreach (WeaponData data in (IEnumerable)init.GetMethod("Get").Invoke(null, null))
        {
            foreach (WeaponInfo info in data.Items)
            {
                string name = info.Name;
                Resources.RegisterPrefab("Weapons/Game/" + name, () =>
                {
                    GameObject gun = new GameObject(name);
                    gun.AddComponent<ViewFireArm>();
                    StartupAdd(gun, "PropertiesWeapon");
                    return gun;
                });
            }
        }
    }

    /// <summary>
    /// "WeaponManagers": the update order (ManagerControlOrder) runs ManagerBindHitsAndProjectiles,
    /// which moves the projectiles of ManagerProjectile (its pool of bullets) and resolves their
    /// hits in ManagerHits; ManagerEffects hands each hit's effects to what was hit, and
    /// BulletHitPoolController places the marks of hits.
    /// </summary>
    static void WeaponManagers()
    {
        GameObject root = new GameObject("WeaponManagers");
        root.AddComponent<ManagerControlOrder>();
        ManagerProjectile projectiles = WeaponChild(root, "ManagerProjectile").AddComponent<ManagerProjectile>();
        projectiles.BulletPrefab = EngineLoop.Prefab(() => new GameObject("Bullet", typeof(Projectile)));
        ManagerHits hits = WeaponChild(root, "ManagerHits").AddComponent<ManagerHits>();
        ManagerBindHitsAndProjectiles bind = WeaponChild(root, "ManagerBindHitsAndProjectiles").AddComponent<ManagerBindHitsAndProjectiles>();
        StartupSet(bind, "Info", new PriorityInfo { Priority = 0, Use = true });
        StartupSet(bind, "hits", hits);
        StartupSet(bind, "projectiles", projectiles);
        root.AddComponent<ManagerEffects>();
        root.AddComponent<BulletHitPoolController>().BloodPoolPrefab = EngineLoop.Prefab(() => new GameObject("BloodPool"));
    }

    /// <summary>
    /// A character's combat parts: its life (Healther), the combat state machine and the
    /// receiver of the effects of hits. The hero's builder and the tests call it for any character.
    /// </summary>
    public static void CharacterWeapons(GameObject character)
    {
        Type life = WeaponType("Healther");
        if (life != null && character.GetComponent(life) == null)
            character.AddComponent(life);
        StartupAdd(character, "CharacterCombat");
        StartupAdd(character, "CharacterEffectReceiver");
    }

    /// <summary>
    /// The hero's crosshair, which picks the target in front (with its fake aim point), and the
    /// marker it shows over a locked target.
    /// </summary>
    static void HeroCrosshair(GameObject hero)
    {
        Component marker = StartupAdd(hero, "TargetCrosshair");
        StartupSet(marker, "ParentForTargets", new GameObject("TargetMarker", typeof(RectTransform)));
        Component crosshair = StartupAdd(hero, "PlayerCrosshair");
        StartupSet(crosshair, "FakeAimPoint", new GameObject("FakeAimPoint").transform);
    }

    /// <summary>
    /// The weapon parts of the game panel ("GamePanel", when the game's UIGamePanel is on it): the
    /// attack button (buttons 0 and 1), the weapon in hand with its ammo (buttons 0-2: previous,
    /// next, the choice on the pause panel) and the sniper's aim button; on the pause panel
    /// ("PausePanel") one button a weapon subtype. Returns the game panel, or null.
    /// </summary>
    static Component WeaponPanels()
    {
        GameObject game = GameObject.Find("GamePanel");
        Type gamePanel = WeaponType("UIGamePanel");
        Component panel = game == null || gamePanel == null ? null : game.GetComponent(gamePanel);
        if (panel == null)
            return null;

        ButtonAttack attack = UIRect("AttackButton", game.transform, new Vector2(1750, 450), new Vector2(200, 200)).gameObject.AddComponent<ButtonAttack>();
        StartupSet(attack, "Button", WeaponButtons(attack.transform, 2));
        StartupSet(panel, "AttackButton", attack);

        UIPanelChooseWeaponInGame choose = UIRect("ChooseWeapon", game.transform, new Vector2(1700, 950), new Vector2(360, 120)).gameObject.AddComponent<UIPanelChooseWeaponInGame>();
        choose.ButtonsChooseWeapon = WeaponButtons(choose.transform, 3);
        choose.LabelCountAmmoInGame = UIRect("Ammo", choose.transform, new Vector2(1700, 880), new Vector2(200, 40)).gameObject.AddComponent<Text>();
        choose.WeaponSpritesWeapon = new Sprite[Enum.GetValues(typeof(WeaponsSubTypes)).Length];
        StartupSet(panel, "UIChooseWeapon", choose);
        StartupSet(panel, "ButtonAim", UIRect("ButtonAim", game.transform, new Vector2(1500, 700), new Vector2(120, 120)).gameObject);

        GameObject pause = GameObject.Find("PausePanel");
        if (pause != null)
        {
            RectTransform choice = UIRect("ChooseWeaponInPause", pause.transform, new Vector2(960, 540), new Vector2(1200, 200));
            foreach (WeaponsSubTypes subType in Enum.GetValues(typeof(WeaponsSubTypes)))
            {
                RectTransform b = UIRect(subType.ToString(), choice, new Vector2(420 + 120 * (int)subType, 540), new Vector2(110, 110));
                UIButtonChooseWeapon button = b.gameObject.AddComponent<UIButtonChooseWeapon>();
                button.TypeButton = subType;
                button.ChooseImage = b.gameObject.AddComponent<Image>();
                button.Images = new[] { button.ChooseImage };
                button.Label = UIRect("Label", b, new Vector2(b.position.x, 500), new Vector2(110, 30)).gameObject.AddComponent<Text>();
                UIRect("Button", b, b.position, b.sizeDelta).gameObject.AddComponent<Button>();
            }
            choice.gameObject.AddComponent<UIPanelChooseWeaponInPause>();
        }
        return panel;
    }

    /// <summary>
    /// A group of on-screen buttons with ids 0 to count - 1, side by side.
    /// </summary>
    static UIPointerDownUpElements WeaponButtons(Transform parent, int count)
    {
        UIPointerDownUpElements buttons = parent.gameObject.AddComponent<UIPointerDownUpElements>();
        buttons.Elements = new UIPointerDownUpElements.Element[count];
        for (int id = 0; id < count; id++)
        {
            RectTransform b = UIRect("Button" + id, parent, (Vector2)parent.position + new Vector2(100 * id, 0), new Vector2(90, 90));
            buttons.Elements[id] = new UIPointerDownUpElements.Element { ID = id, Image = b.gameObject.AddComponent<Image>() };
        }
        return buttons;
    }

    /// <summary>
    /// The hero's weapon choice (ChooseWeaponController, which reads the hero's weapons from
    /// PlayerController and shows them on the panels) and the sniper scope: its camera, the
    /// scope's panel on the game panel and the zoom slider.
    /// </summary>
    static void HeroWeaponChoice(GameObject hero, Component panel)
    {
        GameObject pause = GameObject.Find("ChooseWeaponInPause");
        Component chooser = StartupAdd(new GameObject("ChooseWeaponController"), "ChooseWeaponController");
        if (pause != null)
            StartupSet(chooser, "UIPanelInPause", pause.GetComponent<UIPanelChooseWeaponInPause>());

        GameObject rifle = new GameObject("SniperRifle");
        Component sniper = StartupAdd(rifle, "Weapons.SniperRifleControl");
        StartupSet(sniper, "MainCamera", Camera.main);
        StartupSet(sniper, "FirstCamera", WeaponChild(rifle, "SniperCamera").AddComponent<Camera>());
        StartupSet(sniper, "Crosshair", hero.GetComponent(WeaponType("PlayerCrosshair")));
        StartupSet(sniper, "TargetCrosshair", hero.GetComponent(WeaponType("TargetCrosshair")));
        RectTransform scope = UIRect("SniperUI", panel.transform, new Vector2(960, 540), new Vector2(1920, 1080));
        RectTransform inside = UIRect("Inside", scope, scope.position, scope.sizeDelta);
        Component ui = StartupAdd(scope.gameObject, "Weapons.SniperRifleUI");
        StartupSet(ui, "m_SniperPanelSight", UIRect("Sight", inside, scope.position, new Vector2(600, 600)));
        StartupSet(ui, "m_SniperExternalParent", panel.transform);
        StartupSet(ui, "ZoomRifleSlider", UIRect("Zoom", scope, new Vector2(1800, 540), new Vector2(40, 400)).gameObject.AddComponent<Slider>());
        StartupSet(ui, "ZoomText", UIRect("ZoomText", scope, new Vector2(1800, 780), new Vector2(80, 40)).gameObject.AddComponent<Text>());
        StartupSet(sniper, "SniperRifleUI", ui);
    }

    /// <summary>
    /// The first object of the scene with the game's component of that name, or null.
    /// </summary>
    static MonoBehaviour WeaponFind(string type)
    {
        Type t = WeaponType(type);
        foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (t != null && b.GetType() == t)
                return b;
        }
        return null;
    }

    static Type WeaponType(string name)
    {
        return typeof(Projectile).Assembly.GetType(name);
    }

    static GameObject WeaponChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
