using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WeaponsTests : TestWorld
{
    /// <summary>
    /// Something that can be shot: its collider takes every hit whole, and the damage the hit's
    /// effects bring through its VehicleEffectReceiver is added up.
    /// </summary>
    public class Target : MonoBehaviour, IReceiver, IRangeHitReceiver, IDamageReceiver, IOwner
    {
        public float Taken;
        public IMeleeHitReceiver MeleeHitReceiver { get { return null; } }
        public IRangeHitReceiver RangeHitReceiver { get { return this; } }
        public ICollisionReceiver CollisionReceiver { get { return null; } }
        public IEffectReceiver EffectReceiver { get { return GetComponent<VehicleEffectReceiver>(); } }
        public bool CanDamage { get { return true; } }
        public TypeOwner GetTypeOwner { get { return TypeOwner.Character; } }
        public GameObject GameObj { get { return gameObject; } }
        public IAnchor Anchor { get { return null; } }

        public bool SetRangeHitAbsorbLogicImpulse(ref RaycastHit hit, ref Vector3 dir, ref float impulse)
        {
            impulse = 0;
            return true;
        }

        public void SetDamage(float dmg, bool ignoreArmor, GameObject source, IOwner owner)
        {
            Taken += dmg;
        }

        public bool IsOwner(Transform target)
        {
            return target == transform;
        }
    }

    /// <summary>The city with the game's data and saves loaded, as the menu leaves it.</summary>
    static void City()
    {
        // Earlier tests' managers went without their OnDisable, so their hit handlers are dropped.
        Projectile.RegistryHit = null;
        typeof(ManagerHits).GetField("CreateHit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        StaticData.LoadAllAsset();
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        Frames(1);
    }

    /// <summary>A character of the city's kind (the host's body) with the city's weapon parts on it.</summary>
    static CharacterInfo Character(string name, Vector3 position, int health)
    {
        CharacterInfo info = null;
        EngineLoop.Build(() =>
        {
            GameObject go = Scenes.HeroBody(name, position);
            Scenes.CharacterWeapons(go);
            go.GetComponent<Healther>().Health = health;
            info = go.GetComponent<CharacterInfo>();
        });
        Frames(1);
        info.LifeControl.HP = health;
        return info;
    }

    /// <summary>The city's hero, with the weapon of that kind in hand and that many rounds.</summary>
    static PlayerWeaponControl Armed(WeaponsKinds kind, int ammo)
    {
        PlayerWeaponControl control = PlayerController.I.ControlWeapon;
        control.AddAmmo(kind, ammo);
        control.SelectWeapon(kind);
        Frames(1);
        return control;
    }

    static CharacterInfo Hero { get { return PlayerController.I.PlayerTarget; } }

    /// <summary>The player holds the attack button of the game panel for that many frames.</summary>
    static void HoldAttack(int frames)
    {
        UIPointerDownUpElements button = UIGamePanel.I.AttackButton.GetComponent<UIPointerDownUpElements>();
        button.DownTrigger(0);
        Frames(frames);
        button.UpTrigger(0);
        Frames(2);
    }

    static Target Box(Vector3 position)
    {
        GameObject go = new GameObject("Box", typeof(BoxCollider), typeof(Rigidbody), typeof(Target), typeof(VehicleEffectReceiver));
        go.transform.position = position;
        Frames(1);
        return go.GetComponent<Target>();
    }

    static readonly WeaponInfo Pistol = new WeaponInfo((int)WeaponsKinds.G_17, (int)WeaponsSubTypes.PISTOL, "G-17").SetDamage(0, 100f, 200f, 250f, 1);

    static IProjectile Fire(Vector3 from, Vector3 target, bool byPlayer, IOwner owner, WeaponInfo weapon = null)
    {
        weapon = weapon ?? Pistol;
        ProjectileData data = new ProjectileData();
        data.Setting(weapon, byPlayer);
        data.Owner = owner;
        IProjectile shot;
        Assert.True(ManagerProjectile.GetElement((ProjectileType)weapon.TypeProjectile).GetElement(out shot));
        Vector3 dir = target - from;
        shot.Set(ref from, ref dir, ref data);
        return shot;
    }

    [Fact]
    public void ABulletOfTheCityPoolHitsWhatIsInFrontAndBringsItItsWeaponsDamage()
    {
        City();
        Target near = Box(new Vector3(0, 1, 10));
        Target far = Box(new Vector3(20, 1, 60));

        Fire(new Vector3(0, 1, 0), near.transform.position, true, null);
        Frames(1);
        // A vehicle takes half of it.
        Assert.Equal(50, near.Taken);

        Fire(new Vector3(0, 1, 0), far.transform.position, false, null);
        Frames(3);
        Assert.Equal(0, far.Taken);
        Frames(12);
        Assert.Equal(50, far.Taken);
        Assert.Equal(50, near.Taken);
    }

    [Fact]
    public void ABulletPassesThroughItsShooterAndStopsAtTheFirstThingItHits()
    {
        City();
        Target shooter = Box(new Vector3(0, 1, 0));
        Target first = Box(new Vector3(0, 1, 10));
        Target behind = Box(new Vector3(0, 1, 20));

        Fire(shooter.transform.position, behind.transform.position, true, shooter);
        Frames(2);

        Assert.Equal(0, shooter.Taken);
        Assert.Equal(50, first.Taken);
        Assert.Equal(0, behind.Taken);
    }

    [Fact]
    public void ARocketOfTheCityPoolHitsWhatIsInFrontWithTheRocketsDamage()
    {
        City();
        Target target = Box(new Vector3(50, 1, 30));
        WeaponInfo decider = new WeaponInfo(70, 0, "Decider").SetDamage(2, 100f, 300f, 1000f, 1);

        IProjectile rocket = Fire(new Vector3(50, 1, 0), target.transform.position, true, null, decider);
        Frames(2);

        Assert.IsType<Rocket>(rocket);
        Assert.Equal(50, target.Taken);
        Assert.False(((Rocket)rocket).gameObject.activeSelf);
    }

    static void Press(UIPointerDownUpElements buttons, int id)
    {
        buttons.DownTrigger(id);
        buttons.UpTrigger(id);
        Frames(1);
    }

    [Fact]
    public void TheWeaponButtonsTakeTheNextOwnedWeaponInHandWithItsAmmo()
    {
        City();
        PlayerWeaponControl control = PlayerController.I.ControlWeapon;
        control.AddAmmo(WeaponsKinds.G_17, 34);
        control.AddAmmo(WeaponsKinds.M_2004, 0);
        UIPanelChooseWeaponInGame panel = UIGamePanel.I.UIChooseWeapon;

        control.SelectWeapon(WeaponsSubTypes.SNIPER);
        Assert.Equal(WeaponsKinds.Fists, control.CurrentTypeWeapon);
        Press(panel.ButtonsChooseWeapon, 1);

        Assert.Equal(WeaponsKinds.G_17, control.CurrentTypeWeapon);
        Assert.Equal("17/17", panel.LabelCountAmmoInGame.text);
        GameObject inHand;
        Assert.True(Hero.Inventory.Slots.GetSlot(5, out inHand));
        Assert.NotNull(inHand.GetComponent<PropertiesWeapon>());
        Assert.Equal(34, StaticData.PD.CountAmmoWeapons[(int)WeaponsKinds.G_17]);
        // Back to the fists, and on back round the end of the row to the rifle.
        Press(panel.ButtonsChooseWeapon, 0);
        Assert.Equal(WeaponsKinds.Fists, control.CurrentTypeWeapon);
        Press(panel.ButtonsChooseWeapon, 0);
        Assert.Equal(WeaponsKinds.M_2004, control.CurrentTypeWeapon);
    }

    [Fact]
    public void TheAimButtonOfTheSniperRifleLooksThroughItsScopeAndBack()
    {
        City();
        PlayerWeaponControl control = PlayerController.I.ControlWeapon;
        control.AddAmmo(WeaponsKinds.SV_106, 10);
        control.SelectWeapon(WeaponsSubTypes.SNIPER);
        Frames(1);
        Assert.True(UIGamePanel.I.ButtonAim.activeSelf);
        Camera main = Camera.main;
        UIPointerDownUpElements buttons = GameObject.Find("ButtonsCharControl").GetComponent<UIPointerDownUpElements>();

        Press(buttons, 0);
        Assert.Equal(Weapons.SniperControlState.On, Weapons.SniperRifleControl.I.State);
        Assert.False(main.enabled);
        Assert.False(PlayerCrosshair.Instance.enabled);
        Assert.True(Object.FindObjectOfType<Weapons.SniperRifleUI>().gameObject.activeSelf);

        Press(buttons, 0);
        Assert.Equal(Weapons.SniperControlState.Off, Weapons.SniperRifleControl.I.State);
        Assert.True(main.enabled);
        Assert.True(PlayerCrosshair.Instance.enabled);
    }

    [Fact]
    public void ShotAtTheCharacterInFrontLowersItsHealthAndSpendsItsRounds()
    {
        City();
        CharacterInfo target = Character("Target", new Vector3(0, 0, 10), 1000);
        PlayerWeaponControl control = Armed(WeaponsKinds.G_17, 34);
        float health = Hero.LifeControl.HP;

        HoldAttack(30);

        // Each round that hits takes the pistol's 100.
        int spent = 17 - control.CurrentWeapon.Ammo.CurCountAmmoInCage;
        float taken = 1000 - target.LifeControl.HP;
        Assert.InRange(taken, 100, 100 * spent);
        Assert.Equal(0, taken % 100);
        Assert.Equal(health, Hero.LifeControl.HP);
    }

    [Fact]
    public void AnEmptyWeaponDoesNotFire()
    {
        City();
        CharacterInfo target = Character("Target", new Vector3(0, 0, 10), 1000);
        PlayerWeaponControl control = Armed(WeaponsKinds.M_2004, 0);

        HoldAttack(30);

        Assert.Equal(WeaponsKinds.M_2004, control.CurrentTypeWeapon);
        Assert.Equal(0, control.CurrentWeapon.Ammo.FullAmmo);
        Assert.Equal(1000, target.LifeControl.HP);
    }

    [Fact]
    public void AShotOfAnotherCharacterFliesToItsTargetAndNeverHitsItsShooter()
    {
        City();
        CharacterInfo shooter = Character("Shooter", new Vector3(20, 0, 0), 100);
        CharacterInfo target = Character("Target", new Vector3(20, 0, 60), 1000);
        GlobalWeapon pistol = new GlobalWeapon(StaticDataObjects.Weapons.GetInfo((int)WeaponsKinds.G_17));
        pistol.Refill();
        PropertiesWeapon gun = Object.Instantiate(Resources.Load<GameObject>("Weapons/Game/G-17")).GetComponent<PropertiesWeapon>();
        gun.Setup(shooter, pistol);
        Frames(1);

        Assert.True(gun.Attack());
        Frames(3);
        Assert.Equal(1000, target.LifeControl.HP);
        Frames(12);
        Assert.Equal(900, target.LifeControl.HP);
        Assert.Equal(100, shooter.LifeControl.HP);
        Assert.Equal(16, pistol.Ammo.CurCountAmmoInCage);
    }

    [Fact]
    public void AWeaponReloadsFromItsReserveOnlyAndAnUnlimitedOneWithoutSpendingIt()
    {
        City();
        GlobalWeapon pistol = new GlobalWeapon(StaticDataObjects.Weapons.GetInfo((int)WeaponsKinds.G_17));
        pistol.AddAmmo(5);
        PropertiesWeapon gun = Object.Instantiate(Resources.Load<GameObject>("Weapons/Game/G-17")).GetComponent<PropertiesWeapon>();
        gun.Setup(Hero, pistol);
        Frames(1);

        Assert.True(gun.Reload());
        Frames(100);
        Assert.Equal(5, pistol.Ammo.CurCountAmmoInCage);
        Assert.Equal(0, pistol.Ammo.CountAmmo);
        Assert.False(gun.Reload());

        pistol.SetShowAmmo(false);
        Assert.Equal("5/-", WeaponGameUtility.GetCounterAmmoString(pistol.Ammo));
        Assert.True(gun.Reload());
        Frames(100);
        Assert.Equal(17, pistol.Ammo.CurCountAmmoInCage);
        Assert.Equal(0, pistol.Ammo.CountAmmo);
    }

    [Fact]
    public void FistsAreTakenInHandAndPutAwayByTheirCombatStates()
    {
        City();
        CharacterInfo hero = Hero;
        int changes = 0;
        hero.CombatControl.ChangeWeapon += () => changes++;

        Frames(10);
        Assert.True(hero.CombatControl.IsEquipWeapon);
        Assert.Equal(CharacterWeaponCombat.Relax, hero.CombatControl.CurrentState);

        hero.CombatControl.AutoEquipWeapon = false;
        hero.CombatControl.InputData.ReturnInBackWeapon = 1;
        Frames(10);
        Assert.False(hero.CombatControl.IsEquipWeapon);
        Assert.Equal(CharacterWeaponCombat.Relax, hero.CombatControl.CurrentState);
        Assert.Equal(0, changes);
    }

    [Fact]
    public void AHitOnTheHeadDoesDoubleDamageAndArmorTakesItFirst()
    {
        City();
        CharacterInfo target = Character("Target", Vector3.zero, 100);
        GameObject head = new GameObject("Head");
        head.transform.SetParent(target.TF, false);
        head.AddComponent<BoxCollider>();
        head.AddComponent<CharacterLimb>().Limb = TypeCharacterLimb.Head;
        target.LifeControl.Armor = 30;
        target.LifeControl.ARMOR = 30;

        target.EffectReceiver.SetEffect(new DamageEffect { Damage = 25 }, head);

        Assert.Equal(0, target.LifeControl.ARMOR);
        Assert.Equal(80, target.LifeControl.HP);
        target.EffectReceiver.SetEffect(new DamageEffect { Damage = 25 }, target.GO);
        Assert.Equal(55, target.LifeControl.HP);
    }

    [Fact]
    public void DeathIsReportedOnceAndADeadOrInvulnerableCharacterTakesNoDamage()
    {
        City();
        CharacterInfo target = Character("Target", Vector3.zero, 100);
        int deaths = 0, hits = 0;
        target.LifeControl.OnDeath += go => deaths++;
        target.LifeControl.TakenDamage += (s, e) => hits++;

        target.LifeControl.isInvulnerable = true;
        target.LifeControl.SetDamage(40, false, null, null);
        Assert.Equal(100, target.LifeControl.HP);
        target.LifeControl.isInvulnerable = false;

        target.LifeControl.SetDamage(150, false, null, null);
        target.LifeControl.SetDamage(150, false, null, null);

        Assert.Equal(0, target.LifeControl.HP);
        Assert.False(target.LifeControl.isLived);
        Assert.Equal(1, deaths);
        Assert.Equal(1, hits);
    }

    [Fact]
    public void TakingCoverCrouchesToItsSideAndFiringFromItSpendsTheClipUntilReloaded()
    {
        City();
        CharacterInfo hero = Hero;
        Gunfire gun = new GameObject("CoverGun").AddComponent<Gunfire>();
        gun.clipSize = gun.currentAmmo = 2;
        CoverCombatMainCharController cover = hero.GO.AddComponent<CoverCombatMainCharController>();
        cover.gun = gun;
        Frames(1);

        cover.CrouchR();
        cover.Fire();
        Assert.True(hero.Anim.GetBool("CoverR"));
        cover.FireCycle();
        cover.FireCycle();
        cover.FireCycle();
        Assert.Equal(0, gun.currentAmmo);

        cover.StartReload();
        Assert.True(cover.IsReloading());
        Assert.False(hero.Anim.GetBool("fire"));
        cover.ReloadComplete();
        Assert.Equal(2, gun.currentAmmo);
        Assert.False(cover.IsReloading());

        cover.Unsheltered();
        Assert.False(hero.Anim.GetBool("CoverR"));
        Assert.False(hero.Anim.GetBool("CoverL"));
    }
}
