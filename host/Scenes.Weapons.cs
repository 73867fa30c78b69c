// The weapons' part of the city: the managers that move the projectiles and resolve their hits,
// the bullet and the weapons' prefabs the game loads by path, the combat parts of a character
// (life, combat, effects of hits), and for the hero the crosshair, the weapon choice and the
// sniper scope, with their parts of the game panel. Blank art.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityWeapons()
    {
        WeaponPrefabs();
        WeaponManagers();
        new GameObject("CharacterWeaponData").AddComponent<CharacterWeaponData>().Animations = new CharacterWeaponAnimations[0];
        UIGamePanel panel = WeaponPanels();
        GameObject hero = UnityEngine.Object.FindObjectOfType<Player>().gameObject;
        CharacterWeapons(hero);
        HeroCrosshair(hero);
        HeroWeaponChoice(hero, panel);
    }

    /// <summary>
    /// The in-game prefab of each weapon of the game's data, at "Weapons/Game/" + its name: the
    /// firearm and its view, whose own transform is the muzzle; and the effects that
    /// VisualEffectController makes by name: the explosion (its sound, the damage and the push
    /// around it) and the sparks.
    /// </summary>
    static void WeaponPrefabs()
    {
        foreach (WeaponData data in WeaponDataInit.Get())
        {
            foreach (WeaponInfo info in data.Items)
            {
                string name = info.Name;
                Resources.RegisterPrefab("Weapons/Game/" + name, () =>
                {
                    GameObject gun = new GameObject(name);
                    gun.AddComponent<ViewFireArm>();
                    gun.AddComponent<PropertiesWeapon>();
                    return gun;
                });
            }
        }
        Resources.RegisterPrefab("Game/VisualEffects/Explosion", () =>
            new GameObject("Explosion", typeof(AudioSource), typeof(ExplosionDamage), typeof(ExplosionPhysicsForce)));
        Resources.RegisterPrefab("Game/VisualEffects/Sparks", () => new GameObject("Sparks", typeof(ParticleSystem)));
    }

    /// <summary>
    /// "WeaponManagers": the update order (ManagerControlOrder) runs ManagerBindHitsAndProjectiles,
    /// which moves the projectiles of ManagerProjectile (its pools of bullets and rockets) and resolves their
    /// hits in ManagerHits; ManagerEffects hands each hit's effects to what was hit, and
    /// BulletHitPoolController places the marks of hits.
    /// </summary>
    static void WeaponManagers()
    {
        GameObject root = new GameObject("WeaponManagers");
        root.AddComponent<ManagerControlOrder>();
        ManagerProjectile projectiles = WeaponChild(root, "ManagerProjectile").AddComponent<ManagerProjectile>();
        projectiles.BulletPrefab = EngineLoop.Prefab(() => new GameObject("Bullet", typeof(Projectile)));
        projectiles.RocketPrefab = EngineLoop.Prefab(() =>
        {
            GameObject rocket = new GameObject("Rocket");
            ShopSet(rocket.AddComponent<Rocket>(), "type", ProjectileType.Rocket);
            return rocket;
        });
        ManagerHits hits = WeaponChild(root, "ManagerHits").AddComponent<ManagerHits>();
        ManagerBindHitsAndProjectiles bind = WeaponChild(root, "ManagerBindHitsAndProjectiles").AddComponent<ManagerBindHitsAndProjectiles>();
        ShopSet(bind, "Info", new PriorityInfo { Priority = 0, Use = true });
        ShopSet(bind, "hits", hits);
        ShopSet(bind, "projectiles", projectiles);
        root.AddComponent<ManagerEffects>();
        root.AddComponent<BulletHitPoolController>().BloodPoolPrefab = EngineLoop.Prefab(() => new GameObject("BloodPool"));
    }

    /// <summary>
    /// A character's combat parts: its life (Healther), the combat state machine and the
    /// receiver of the effects of hits. The hero's builder and the tests call it for any character.
    /// </summary>
    public static void CharacterWeapons(GameObject character)
    {
        if (character.GetComponent<Healther>() == null)
            character.AddComponent<Healther>();
        character.AddComponent<CharacterCombat>();
        character.AddComponent<CharacterEffectReceiver>();
    }

    /// <summary>
    /// The hero's crosshair, which picks the target in front (with its fake aim point), and the
    /// marker it shows over a locked target.
    /// </summary>
    static void HeroCrosshair(GameObject hero)
    {
        hero.AddComponent<TargetCrosshair>().ParentForTargets = new GameObject("TargetMarker", typeof(RectTransform));
        hero.AddComponent<PlayerCrosshair>().FakeAimPoint = new GameObject("FakeAimPoint").transform;
    }

    /// <summary>
    /// The weapon parts of the game panel ("GamePanel", when the game's UIGamePanel is on it): the
    /// attack button (buttons 0 and 1), the weapon in hand with its ammo (buttons 0-2: previous,
    /// next, the choice on the pause panel) and the sniper's aim button; on the pause panel
    /// ("PausePanel") one button a weapon subtype and its Close. Returns the game panel.
    /// </summary>
    static UIGamePanel WeaponPanels()
    {
        GameObject game = GameObject.Find("GamePanel");
        UIGamePanel panel = game.GetComponent<UIGamePanel>();

        ButtonAttack attack = UIRect("AttackButton", game.transform, new Vector2(1750, 450), new Vector2(200, 200)).gameObject.AddComponent<ButtonAttack>();
        ShopSet(attack, "Button", UIButtons((RectTransform)attack.transform, 2));
        panel.AttackButton = attack;

        UIPanelChooseWeaponInGame choose = UIRect("ChooseWeapon", game.transform, new Vector2(1700, 950), new Vector2(360, 120)).gameObject.AddComponent<UIPanelChooseWeaponInGame>();
        choose.ButtonsChooseWeapon = UIButtons((RectTransform)choose.transform, 3);
        choose.LabelCountAmmoInGame = UIRect("Ammo", choose.transform, new Vector2(1700, 880), new Vector2(200, 40)).gameObject.AddComponent<Text>();
        choose.WeaponSpritesWeapon = new Sprite[Enum.GetValues(typeof(WeaponsSubTypes)).Length];
        panel.UIChooseWeapon = choose;
        panel.ButtonAim = UIRect("ButtonAim", game.transform, new Vector2(1500, 700), new Vector2(120, 120)).gameObject;

        RectTransform choice = UIRect("ChooseWeaponInPause", GameObject.Find("PausePanel").transform, new Vector2(960, 540), new Vector2(1200, 200));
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
        UIPanelChooseWeaponInPause inPause = choice.gameObject.AddComponent<UIPanelChooseWeaponInPause>();
        UIRect("Close", choice, new Vector2(1820, 1000), new Vector2(90, 90)).gameObject.AddComponent<Button>().onClick.AddListener(() => inPause.Active(false));
        return panel;
    }

    /// <summary>
    /// The hero's weapon choice (ChooseWeaponController, which reads the hero's weapons from
    /// PlayerController and shows them on the panels) and the sniper scope: its camera, the
    /// scope's panel on the game panel and the zoom slider.
    /// </summary>
    static void HeroWeaponChoice(GameObject hero, UIGamePanel panel)
    {
        ChooseWeaponController chooser = new GameObject("ChooseWeaponController").AddComponent<ChooseWeaponController>();
        chooser.UIPanelInPause = GameObject.Find("ChooseWeaponInPause").GetComponent<UIPanelChooseWeaponInPause>();

        GameObject rifle = new GameObject("SniperRifle");
        Weapons.SniperRifleControl sniper = rifle.AddComponent<Weapons.SniperRifleControl>();
        sniper.MainCamera = Camera.main;
        sniper.FirstCamera = WeaponChild(rifle, "SniperCamera").AddComponent<Camera>();
        sniper.Crosshair = hero.GetComponent<PlayerCrosshair>();
        sniper.TargetCrosshair = hero.GetComponent<TargetCrosshair>();
        RectTransform scope = UIRect("SniperUI", panel.transform, new Vector2(960, 540), new Vector2(1920, 1080));
        RectTransform inside = UIRect("Inside", scope, scope.position, scope.sizeDelta);
        Weapons.SniperRifleUI ui = scope.gameObject.AddComponent<Weapons.SniperRifleUI>();
        ShopSet(ui, "m_SniperPanelSight", UIRect("Sight", inside, scope.position, new Vector2(600, 600)));
        ShopSet(ui, "m_SniperExternalParent", panel.transform);
        ui.ZoomRifleSlider = UIRect("Zoom", scope, new Vector2(1800, 540), new Vector2(40, 400)).gameObject.AddComponent<Slider>();
        ui.ZoomText = UIRect("ZoomText", scope, new Vector2(1800, 780), new Vector2(80, 40)).gameObject.AddComponent<Text>();
        ShopSet(sniper, "SniperRifleUI", ui);
    }

    static GameObject WeaponChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
