/*
 * Tests the game's weapons in a loaded scene: pooled bullets and rockets hitting boxes and
 * characters, the player's weapon choice, aim, reload and ammo rules, armor, head hits and death,
 * the cover fights and shooting lessons, and explosions with their falloff and caps. Each test
 * begins with City, SecondCoverFight or Hallway, which load a scene, and then builds what it
 * shoots at with Box, Character or CarAt. Input goes in through the game's own entry points: pool
 * projectiles through Fire, UI button triggers through HoldAttack and Press, and pointer events
 * through Tap and Swipe. Frames then advances the engine so the effects land before the asserts.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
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
        /// <summary>
        /// Running sum of every damage value passed to SetDamage. Tests compare it with whole
        /// multiples of the weapon's damage, so it is never reset between shots.
        /// </summary>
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
            // Zeroing the impulse means a hit passes no push on to the box, so a hit box stays in
            // place for any later shots.
            impulse = 0;
            return true;
        }

        public void SetDamage(float dmg, bool ignoreArmor, GameObject source, IOwner owner)
        {
            // Armor flag, source and owner are all ignored, so Taken records the raw amount the
            // effect receiver passes on.
            Taken += dmg;
        }

        public bool IsOwner(Transform target)
        {
            // Only the box's own transform counts as owned. The shooter test uses this so that a
            // bullet with this box as its owner leaves it untouched.
            return target == transform;
        }
    }

    /// <summary>The city with the game's data and saves loaded, as the menu leaves it.</summary>
    static void City()
    {
        // Earlier tests' managers went without their OnDisable, so their hit handlers are dropped.
        Projectile.RegistryHit = null;
        // The private static field is found by reflection and cleared, because ManagerHits has no
        // public way to drop a handler left by an earlier test.
        typeof(ManagerHits).GetField("CreateHit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // All assets are loaded, then the saves, before the scene loads, so the city's scripts
        // find both ready when they start.
        StaticData.LoadAllAsset();
        StaticData.LoadPD();
        SceneManager.LoadScene(2);
        // SceneManager.LoadScene finishes only at the next frame, so one frame must pass before
        // the city's singletons exist.
        Frames(1);
    }

    /// <summary>A character of the city's kind (the host's body) with the city's weapon parts on it.</summary>
    static CharacterInfo Character(string name, Vector3 position, int health)
    {
        // Set inside the Build callback, so it stays null until that callback has run.
        CharacterInfo info = null;
        EngineLoop.Build(() =>
        {
            GameObject go = Scenes.HeroBody(name, position);
            Scenes.CharacterWeapons(go);
            // Health goes to the Healther while the body is built, and again to LifeControl.HP
            // after the frame. Every later HP assert therefore starts from the given value.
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
        // The same control object is returned, so callers can read CurrentWeapon and its ammo
        // after firing.
        PlayerWeaponControl control = PlayerController.I.ControlWeapon;
        // Ammo is added before the weapon is selected, so that the kind is owned when SelectWeapon
        // asks for it.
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
        // Pointer id 0 is used for both press and release, so the button pairs them as one hold
        // lasting the given number of frames.
        button.DownTrigger(0);
        Frames(frames);
        button.UpTrigger(0);
        // Two frames after release let the last shots and the button's up state settle before the
        // test reads results.
        Frames(2);
    }

    static Target Box(Vector3 position)
    {
        // The Rigidbody lets hits reach the box through physics. Its VehicleEffectReceiver makes
        // EffectReceiver non-null and routes the hit's damage to SetDamage.
        GameObject go = new GameObject("Box", typeof(BoxCollider), typeof(Rigidbody), typeof(Target), typeof(VehicleEffectReceiver));
        go.transform.position = position;
        Frames(1);
        return go.GetComponent<Target>();
    }

    /// <summary>
    /// The pistol used by Fire when no weapon is given. The tests expect 100 per round on a
    /// character and half of that on a box.
    /// </summary>
    static readonly WeaponInfo Pistol = new WeaponInfo((int)WeaponsKinds.G_17, (int)WeaponsSubTypes.PISTOL, "G-17").SetDamage(0, 100f, 200f, 250f, 1);

    static IProjectile Fire(Vector3 from, Vector3 target, bool byPlayer, IOwner owner, WeaponInfo weapon = null)
    {
        // Pistol is a single shared instance, so every default shot carries the same settings.
        weapon = weapon ?? Pistol;
        ProjectileData data = new ProjectileData();
        data.Setting(weapon, byPlayer);
        data.Owner = owner;
        IProjectile shot;
        // The pool chosen by the weapon's projectile type must hand out an element. If it is
        // empty, the assert fails here rather than later as a null shot.
        Assert.True(ManagerProjectile.GetElement((ProjectileType)weapon.TypeProjectile).GetElement(out shot));
        // The direction is left unnormalised, so its length is the distance to the target. Set
        // takes it, the origin and the data by ref.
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

        // From beside the hero, who stands at the centre.
        Fire(new Vector3(2, 1, 0), near.transform.position, true, null);
        // The near box is about 10.2 away (dx 2, dz 10), and one frame is enough for it to be hit.
        Frames(1);
        // A vehicle takes half of it.
        Assert.Equal(50, near.Taken);

        Fire(new Vector3(2, 1, 0), far.transform.position, false, null);
        // The far box is about 62.6 away (dx 18, dz 60). After 3 frames it is still untouched,
        // which shows the shot travels over frames rather than instantly.
        Frames(3);
        Assert.Equal(0, far.Taken);
        Frames(12);
        // By the 15th frame the far shot has landed. The near box still holds 50, so a shot hits
        // only along its own line.
        Assert.Equal(50, far.Taken);
        Assert.Equal(50, near.Taken);
    }

    [Fact]
    public void ABulletPassesThroughItsShooterAndStopsAtTheFirstThingItHits()
    {
        City();
        Target shooter = Box(new Vector3(2, 1, 0));
        Target first = Box(new Vector3(2, 1, 10));
        Target behind = Box(new Vector3(2, 1, 20));

        // The shot starts inside the shooter's own collider and is aimed through the first box
        // towards the one behind it.
        Fire(shooter.transform.position, behind.transform.position, true, shooter);
        Frames(2);

        // The shooter was passed as owner, and its IsOwner matches its own transform, so the
        // bullet ignores it.
        Assert.Equal(0, shooter.Taken);
        Assert.Equal(50, first.Taken);
        // The bullet stops at the first box, so the box behind never takes damage.
        Assert.Equal(0, behind.Taken);
    }

    [Fact]
    public void ARocketOfTheCityPoolHitsWhatIsInFrontWithTheRocketsDamage()
    {
        City();
        Target target = Box(new Vector3(50, 1, 30));
        // The first argument of SetDamage here is 2 where the pistol has 0. The pool looked up by
        // the weapon's projectile type hands out a Rocket, as the IsType assert checks.
        WeaponInfo decider = new WeaponInfo(70, 0, "Decider").SetDamage(2, 100f, 300f, 1000f, 1);

        IProjectile rocket = Fire(new Vector3(50, 1, 0), target.transform.position, true, null, decider);
        Frames(2);

        Assert.IsType<Rocket>(rocket);
        Assert.Equal(50, target.Taken);
        // After its hit the rocket's object is inactive, so it is no longer in flight.
        Assert.False(((Rocket)rocket).gameObject.activeSelf);
    }

    static void Press(UIPointerDownUpElements buttons, int id)
    {
        buttons.DownTrigger(id);
        // Down and up on the same id in one call count as a tap. The frame that follows lets the
        // panel act on it.
        buttons.UpTrigger(id);
        Frames(1);
    }

    [Fact]
    public void TheWeaponButtonsTakeTheNextOwnedWeaponInHandWithItsAmmo()
    {
        City();
        PlayerWeaponControl control = PlayerController.I.ControlWeapon;
        control.AddAmmo(WeaponsKinds.G_17, 34);
        // Zero rounds still make the rifle owned, so the weapon row wraps round to it below.
        control.AddAmmo(WeaponsKinds.M_2004, 0);
        UIPanelChooseWeaponInGame panel = UIGamePanel.I.UIChooseWeapon;

        // No sniper has been given, so this selection does not take, and the hand stays with
        // fists.
        control.SelectWeapon(WeaponsSubTypes.SNIPER);
        Assert.Equal(WeaponsKinds.Fists, control.CurrentTypeWeapon);
        // Button 1 steps forward to the next owned weapon: from fists to the G_17.
        Press(panel.ButtonsChooseWeapon, 1);

        Assert.Equal(WeaponsKinds.G_17, control.CurrentTypeWeapon);
        // The label shows 17/17, while the save below still holds all 34 rounds given.
        Assert.Equal("17/17", panel.LabelCountAmmoInGame.text);
        GameObject inHand;
        // Slot 5 of the hero's inventory holds the weapon object now in hand.
        Assert.True(Hero.Inventory.Slots.GetSlot(5, out inHand));
        Assert.NotNull(inHand.GetComponent<PropertiesWeapon>());
        Assert.Equal(34, StaticData.PD.CountAmmoWeapons[(int)WeaponsKinds.G_17]);
        // Back to the fists, and on back round the end of the row to the rifle.
        Press(panel.ButtonsChooseWeapon, 0);
        Assert.Equal(WeaponsKinds.Fists, control.CurrentTypeWeapon);
        // Stepping back from fists wraps round the end of the row to the M_2004, the last owned
        // weapon.
        Press(panel.ButtonsChooseWeapon, 0);
        Assert.Equal(WeaponsKinds.M_2004, control.CurrentTypeWeapon);
        // Button 2 opens the choice on the pause panel; its pistol's button, then its Close.
        Press(panel.ButtonsChooseWeapon, 2);
        Transform choice = GameObject.Find("ChooseWeaponInPause").transform;
        // Opening the choice pauses the game by setting the time scale to 0.
        Assert.Equal(0f, Time.timeScale);
        choice.Find("PISTOL/Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        choice.Find("Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Frames(1);
        Assert.False(choice.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Closing restores the time scale to 1, and the pistol picked on the pause panel is now in
        // hand.
        Assert.Equal(WeaponsKinds.G_17, control.CurrentTypeWeapon);
    }

    [Fact]
    public void TheAimButtonOfTheSniperRifleLooksThroughItsScopeAndBack()
    {
        City();
        PlayerWeaponControl control = PlayerController.I.ControlWeapon;
        control.AddAmmo(WeaponsKinds.SV_106, 10);
        // The rifle is owned with 10 rounds, so this selection takes, unlike the one in the weapon
        // buttons test.
        control.SelectWeapon(WeaponsSubTypes.SNIPER);
        Frames(1);
        Assert.True(UIGamePanel.I.ButtonAim.activeSelf);
        Camera main = Camera.main;
        UIPointerDownUpElements buttons = GameObject.Find("ButtonsCharControl").GetComponent<UIPointerDownUpElements>();

        // Button 0 of the character controls toggles the scope: the first press turns it on.
        Press(buttons, 0);
        Assert.Equal(Weapons.SniperControlState.On, Weapons.SniperRifleControl.I.State);
        // While looking through the scope, the main camera and the crosshair are off and the
        // sniper UI is shown.
        Assert.False(main.enabled);
        Assert.False(PlayerCrosshair.Instance.enabled);
        Assert.True(Object.FindObjectOfType<Weapons.SniperRifleUI>().gameObject.activeSelf);

        // A second press of the same button turns the scope off and brings back both camera and
        // crosshair.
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
        // Not every round spent has to hit, but each hit takes exactly 100. For example, 5 rounds
        // spent means 100 to 500 taken, in steps of 100.
        Assert.InRange(taken, 100, 100 * spent);
        Assert.Equal(0, taken % 100);
        // The hero's own health is unchanged, so his shots do not hit him.
        Assert.Equal(health, Hero.LifeControl.HP);
    }

    /// <summary>
    /// Firing with nothing locked, the crosshair locks the NPC in front (tagged AI, its skin shown
    /// to the crosshair by its NPC_AI_Main), and the lock holds after the button is let go; the
    /// city's shootout lesson, not started yet, lets the lock be without a fault.
    /// </summary>
    [Fact]
    public void FiringLocksTheNPCInFrontAndTheLockHoldsAfterTheButtonIsLetGo()
    {
        City();
        CharacterInfo target = Character("Target", new Vector3(0, 0, 10), 1000);
        // The AI tag and the NPC_AI_Main component are both needed for the crosshair to treat this
        // body as an NPC it may lock.
        target.tag = "AI";
        target.gameObject.AddComponent<NPC_AI_Main>();
        Armed(WeaponsKinds.G_17, 34);

        HoldAttack(5);

        // Holding the button for 5 frames and letting go leaves the lock on this body.
        Assert.Same(target.transform, PlayerCrosshair.Instance.TARGET);
    }

    [Fact]
    public void AnEmptyWeaponDoesNotFire()
    {
        City();
        CharacterInfo target = Character("Target", new Vector3(0, 0, 10), 1000);
        // The rifle is selected with zero rounds, so the hold below has nothing to fire.
        PlayerWeaponControl control = Armed(WeaponsKinds.M_2004, 0);

        HoldAttack(30);

        Assert.Equal(WeaponsKinds.M_2004, control.CurrentTypeWeapon);
        // The empty weapon stays in hand with FullAmmo still 0, and the target's health is
        // untouched.
        Assert.Equal(0, control.CurrentWeapon.Ammo.FullAmmo);
        Assert.Equal(1000, target.LifeControl.HP);
    }

    [Fact]
    public void AShotOfAnotherCharacterFliesToItsTargetAndNeverHitsItsShooter()
    {
        City();
        CharacterInfo shooter = Character("Shooter", new Vector3(20, 0, 0), 100);
        CharacterInfo target = Character("Target", new Vector3(20, 0, 60), 1000);
        // The weapon data is built straight from the static weapon list, outside the player's
        // inventory.
        GlobalWeapon pistol = new GlobalWeapon(StaticDataObjects.Weapons.GetInfo((int)WeaponsKinds.G_17));
        // Refill fills the clip to its size of 17, which the count of 16 after one shot confirms.
        pistol.Refill();
        PropertiesWeapon gun = Object.Instantiate(Resources.Load<GameObject>("Weapons/Game/G-17")).GetComponent<PropertiesWeapon>();
        // Setup ties the gun to the shooter, so the shooter is the shot's owner.
        gun.Setup(shooter, pistol);
        Frames(1);

        // Attack returns true when a shot is fired. The target 60 away is not hit after 3 frames,
        // but is hit by the 15th.
        Assert.True(gun.Attack());
        Frames(3);
        Assert.Equal(1000, target.LifeControl.HP);
        Frames(12);
        Assert.Equal(900, target.LifeControl.HP);
        Assert.Equal(100, shooter.LifeControl.HP);
        Assert.Equal(16, pistol.Ammo.CurCountAmmoInCage);

        // Point blank, the muzzle already inside the target's body: the shot hurts it all the same.
        target.transform.position = new Vector3(20.2f, 0, 0.3f);
        // The gun is left unused for 15 frames before it is fired again.
        Frames(15);
        Assert.True(gun.Attack());
        Frames(2);
        // The point-blank shot also takes 100, bringing health from 900 to 800, and the shooter
        // stays at 100.
        Assert.Equal(800, target.LifeControl.HP);
        Assert.Equal(100, shooter.LifeControl.HP);
    }

    [Fact]
    public void AWeaponReloadsFromItsReserveOnlyAndAnUnlimitedOneWithoutSpendingIt()
    {
        City();
        GlobalWeapon pistol = new GlobalWeapon(StaticDataObjects.Weapons.GetInfo((int)WeaponsKinds.G_17));
        // Five rounds go into reserve only. The clip is filled by the reload below.
        pistol.AddAmmo(5);
        PropertiesWeapon gun = Object.Instantiate(Resources.Load<GameObject>("Weapons/Game/G-17")).GetComponent<PropertiesWeapon>();
        gun.Setup(Hero, pistol);
        Frames(1);

        // Reload returns true when it starts, and the 100 frames let it finish.
        Assert.True(gun.Reload());
        Frames(100);
        Assert.Equal(5, pistol.Ammo.CurCountAmmoInCage);
        Assert.Equal(0, pistol.Ammo.CountAmmo);
        // With the reserve at 0, a reload does not start and returns false.
        Assert.False(gun.Reload());

        // Turning ammo display off marks the weapon unlimited, and the counter string shows the
        // reserve as a dash.
        pistol.SetShowAmmo(false);
        Assert.Equal("5/-", WeaponGameUtility.GetCounterAmmoString(pistol.Ammo));
        Assert.True(gun.Reload());
        Frames(100);
        // An unlimited reload fills the clip to 17 while the reserve stays at 0.
        Assert.Equal(17, pistol.Ammo.CurCountAmmoInCage);
        Assert.Equal(0, pistol.Ammo.CountAmmo);
    }

    [Fact]
    public void FistsAreTakenInHandAndPutAwayByTheirCombatStates()
    {
        City();
        CharacterInfo hero = Hero;
        int changes = 0;
        // Counts ChangeWeapon events. Taking fists in hand and putting them away must raise none.
        hero.CombatControl.ChangeWeapon += () => changes++;

        Frames(10);
        Assert.True(hero.CombatControl.IsEquipWeapon);
        Assert.Equal(CharacterWeaponCombat.Relax, hero.CombatControl.CurrentState);

        // Auto-equip is turned off first, so the put-away request is not undone by an automatic
        // equip.
        hero.CombatControl.AutoEquipWeapon = false;
        hero.CombatControl.InputData.ReturnInBackWeapon = 1;
        Frames(10);
        Assert.False(hero.CombatControl.IsEquipWeapon);
        Assert.Equal(CharacterWeaponCombat.Relax, hero.CombatControl.CurrentState);
        // Putting the fists away left the state at Relax and raised no ChangeWeapon event.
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
        // The head object sits under the character and has a collider and a limb marked Head, so
        // damage aimed at it counts as a head hit.
        head.AddComponent<CharacterLimb>().Limb = TypeCharacterLimb.Head;
        // Armor and ARMOR are both set to 30, and the assert reads ARMOR.
        target.LifeControl.Armor = 30;
        target.LifeControl.ARMOR = 30;

        // Worked through: 25 doubled on the head is 50. Armor absorbs 30 and drops to 0, and the
        // remaining 20 takes health from 100 to 80.
        target.EffectReceiver.SetEffect(new DamageEffect { Damage = 25 }, head);

        Assert.Equal(0, target.LifeControl.ARMOR);
        Assert.Equal(80, target.LifeControl.HP);
        // A body hit with no armor left takes the plain 25, from 80 to 55.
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

        // While invulnerable, 40 damage leaves health at 100, and the handlers count nothing.
        target.LifeControl.isInvulnerable = true;
        target.LifeControl.SetDamage(40, false, null, null);
        Assert.Equal(100, target.LifeControl.HP);
        target.LifeControl.isInvulnerable = false;

        target.LifeControl.SetDamage(150, false, null, null);
        // The first 150 takes health to 0 and kills. The second finds the character dead and takes
        // nothing, so death and damage are each reported once.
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
        // Clip size and current ammo are both 2, so a full clip is two shots.
        gun.clipSize = gun.currentAmmo = 2;
        CoverCombatMainCharController cover = hero.GO.AddComponent<CoverCombatMainCharController>();
        cover.gun = gun;
        Frames(1);

        cover.CrouchR();
        cover.Fire();
        Assert.True(hero.Anim.GetBool("CoverR"));
        // Three fire cycles against a clip of 2 leave 0. The third finds the clip empty and does
        // not go below 0.
        cover.FireCycle();
        cover.FireCycle();
        cover.FireCycle();
        Assert.Equal(0, gun.currentAmmo);

        cover.StartReload();
        Assert.True(cover.IsReloading());
        // Starting a reload clears the animator's fire flag.
        Assert.False(hero.Anim.GetBool("fire"));
        // Completing the reload refills current ammo to the clip size and ends the reloading
        // state.
        cover.ReloadComplete();
        Assert.Equal(2, gun.currentAmmo);
        Assert.False(cover.IsReloading());

        // Leaving cover clears both the right and left cover flags.
        cover.Unsheltered();
        Assert.False(hero.Anim.GetBool("CoverR"));
        Assert.False(hero.Anim.GetBool("CoverL"));
    }

    // The cover fights and the shooting lessons of the story (CoverSystem, NewCoverSystem,
    // NewShootingTutorial, NewShootoutTutorial).

    static PointerEventData Tap(Vector2 at)
    {
        // The event is made with no EventSystem. Position and press position are equal, so it
        // reads as a tap at one point.
        return new PointerEventData(null) { position = at, pressPosition = at };
    }

    /// <summary>Scene 3 with the hero gone into its second cover fight and at its first cover point.</summary>
    static CoverSystem SecondCoverFight()
    {
        TutorialTests.Tutorial();
        CoverSystem cover = Object.FindObjectOfType<CoverSystem>();
        // The trigger message is sent by hand with the player's collider, which starts the fight
        // without the player having to walk into the trigger.
        cover.gameObject.SendMessage("OnTriggerEnter", cover.player.GetComponent<Collider>());
        // No root motion: the hero is put at the point his AI runs him to.
        cover.player.transform.position = cover.combatLines[0].linePoints[0].transform.position;
        // Two frames let the fight react to the hero standing at the point.
        Frames(2);
        return cover;
    }

    [Fact]
    public void InTheTutorialsSecondCoverFightTheHeroTakesCoverAndFiresAtThePickedEnemy()
    {
        CoverSystem cover = SecondCoverFight();
        CoverCombatMainCharController hero = cover.player.GetComponent<CoverCombatMainCharController>();
        Animator anim = cover.player.GetComponent<Animator>();
        Assert.True(anim.GetBool("CoverR"));
        Assert.True(cover.IsMoveItBitch());
        Assert.False(cover.joystick.activeSelf);

        Transform aim = cover.combatLines[0].lineEnemies[1].targetPos;
        Vector2 enemy = cover.TPCam.WorldToScreenPoint(aim.position);
        // The tap is made at the enemy's screen position as seen by the fight's camera, so the
        // touch pad picks that enemy as the target.
        cover.tpad.OnPointerDown(Tap(enemy));
        cover.tpad.OnPointerUp(Tap(enemy));
        Assert.Same(aim.gameObject, cover.targeter.target);
        Assert.True(cover.IsAimPointExist());

        // A pointer down on the shoot button's EventTrigger starts firing. Where it is tapped does
        // not matter here.
        cover.ShootButton.GetComponent<EventTrigger>().OnPointerDown(Tap(Vector2.zero));
        Frames(1);
        Assert.True(anim.GetBool("fire"));
        hero.FireCycle(); // the fire animation's event
        // One fire-animation event spends one round from a full clip.
        Assert.Equal(hero.gun.clipSize - 1, hero.gun.currentAmmo);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void InCoverAnEmptyClipIsReloadedAndTheLastEnemysDeathEndsTheFightAndGivesTheControlsBack()
    {
        CoverSystem cover = SecondCoverFight();
        CoverCombatMainCharController hero = cover.player.GetComponent<CoverCombatMainCharController>();
        int won = 0;
        // KillAllCops is a static event. It is counted here to show it is raised exactly once,
        // when the last enemy dies.
        CoverSystem.KillAllCops += () => won++;
        hero.gun.currentAmmo = 0;
        Frames(1);
        // An empty clip starts a reload by itself within one frame.
        Assert.True(hero.IsReloading());
        hero.ReloadComplete();

        // Damage of 1000 with armor ignored kills the first enemy, but the fight stays on while
        // the second lives.
        cover.combatLines[0].lineEnemies[0].GetComponent<Healther>().SetDamage(1000, true, null, null);
        Frames(1);
        Assert.True(cover.enabled);
        Assert.Equal(0, won);
        cover.combatLines[0].lineEnemies[1].GetComponent<Healther>().SetDamage(1000, true, null, null);
        Frames(1);
        // Killing the second enemy ends the fight: the cover system switches off, the joystick
        // comes back, the touch pad hides and the hero leaves cover.
        Assert.Equal(1, won);
        Assert.False(cover.enabled);
        Assert.True(cover.joystick.activeSelf);
        Assert.False(cover.tpad.gameObject.activeSelf);
        Assert.False(cover.player.GetComponent<Animator>().GetBool("CoverR"));
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    /// <summary>The city with its shooting lessons and the hallway fight, the hero armed.</summary>
    static NewCoverSystem Hallway(WeaponsKinds kind, int ammo)
    {
        City();
        // One more frame after the city loads, before arming the hero.
        Frames(1);
        Armed(kind, ammo);
        return NewCoverSystem.Instance;
    }

    /// <summary>The hero's AI runs him to the cover point by root motion, which the stand-in does not make: he is put there.</summary>
    static void Reach(CoverPoint point)
    {
        Hero.transform.position = point.transform.position;
        Frames(2);
    }

    [Fact]
    public void InTheHallwayFightTheHeroTakesCoverAtTheStartPointAndShootsTheEnemyAheadFromIt()
    {
        NewCoverSystem cover = Hallway(WeaponsKinds.G_17, 34);
        HallwayMission mission = cover.CurrentMission;
        EnemyHallway enemy = mission.Lines[0].EnemiesInLine[0];

        // Starting combat turns the free-look camera off for the fight's duration.
        cover.StartCombat();
        Assert.True(cover.InCombat);
        Assert.False(FreeLookCam.I.enabled);
        Reach(mission.StartPoint);
        // At the start point the hero is in right cover and turned to the point's rotation.
        Assert.True(Hero.Anim.GetBool(AnimHashes.b_CoverR));
        Assert.Equal(mission.StartPoint.transform.rotation, Hero.transform.rotation);
        Assert.Equal(100, enemy.selfHealther.HP);

        HoldAttack(30);
        // Thirty frames of fire from cover hurt the enemy and spend rounds from the 17-round clip.
        Assert.True(enemy.selfHealther.HP < 100);
        Assert.True(PlayerController.I.ControlWeapon.CurrentWeapon.Ammo.CurCountAmmoInCage < 17);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    static void Swipe(float dx)
    {
        // Pointer down at (100,100) and up dx pixels to the right make a horizontal swipe on the
        // touch pad.
        TouchPad.I.OnPointerDown(Tap(new Vector2(100, 100)));
        TouchPad.I.OnPointerUp(Tap(new Vector2(100 + dx, 100)));
    }

    [Fact]
    public void TheHallwayLetsTheHeroOnlyToAFreedPointAndEndsWhenTheLastLineIsFreedGivingThePoliceAndCameraBack()
    {
        NewCoverSystem cover = Hallway(WeaponsKinds.G_17, 34);
        HallwayMission mission = cover.CurrentMission;
        cover.StartCombat();
        Reach(mission.StartPoint);
        // Police stars are capped at 0 while the hallway fight runs.
        Assert.Equal(0, ControllerMiscPolice.I.MaxStar);
        Swipe(200);
        // A swipe while the first line's enemy lives leaves the hero at the start point.
        Assert.Same(mission.StartPoint, mission.CurrentCoverPoint);

        mission.Lines[0].EnemiesInLine[0].selfHealther.SetDamage(1000, true, null, null);
        // With the first line freed, the swipe moves the current point to the second line's first
        // point.
        Swipe(200);
        Reach(mission.CurrentCoverPoint);
        Assert.Same(mission.Lines[1].LinePoints[0], mission.CurrentCoverPoint);
        Assert.True(cover.InCombat);

        mission.Lines[1].EnemiesInLine[0].selfHealther.SetDamage(1000, true, null, null);
        // Killing the last line's enemy completes the mission right away, without a frame. The
        // mission is cleared, combat ends, the camera comes back and stars go back to 5.
        Assert.Equal(HallwayMissionState.COMPLETE, mission.MissionState);
        Assert.Null(cover.CurrentMission);
        Assert.False(cover.InCombat);
        Assert.True(FreeLookCam.I.enabled);
        Assert.Equal(5, ControllerMiscPolice.I.MaxStar);
        Assert.False(cover.EndGovnoETO.IsActive());
        // EndGovnoETO is inactive just after the fight and active after 150 more frames.
        Frames(150);
        Assert.True(cover.EndGovnoETO.IsActive());
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void TheShootoutLessonMarksEachEnemyInTurnAndShowsTheSwipeToTheNextCoverAfterAKill()
    {
        NewCoverSystem cover = Hallway(WeaponsKinds.G_17, 34);
        HallwayMission mission = cover.CurrentMission;
        // The hips bone of each line's first enemy is what the lesson's marker is expected to
        // point at.
        Transform[] hips = new Transform[2];
        for (int i = 0; i < 2; i++)
            hips[i] = mission.Lines[i].EnemiesInLine[0].GetComponentInChildren<Animator>().GetBoneTransform(HumanBodyBones.Hips);
        RectTransform finger = PrilaVan.SplashTutorial.I.GetShootoutFinger();
        cover.StartCombat();
        Tutorial.NewShootoutTutorial.I.StartTutorial(); // as the second mission's shoot-out part starts
        Reach(mission.StartPoint);
        TargeterController marker = ImageViewer.I.Places[1].GetComponentInChildren<TargeterController>();
        Assert.Same(hips[0].gameObject, marker.target);
        Assert.True(marker.highlighted);

        HoldAttack(30);
        Assert.True(mission.Lines[0].EnemiesInLine[0].IsDead());
        // After the kill the swipe finger is shown and the marker loses its highlight.
        Assert.True(finger.gameObject.activeSelf);
        Assert.False(marker.highlighted);

        // The swipe to the next cover hides the finger. Reaching the next point moves the marker
        // to the second enemy's hips and highlights it again.
        Swipe(200);
        Assert.Same(mission.Lines[1].LinePoints[0], mission.CurrentCoverPoint);
        Assert.False(finger.gameObject.activeSelf);
        Reach(mission.CurrentCoverPoint);
        Assert.Same(hips[1].gameObject, marker.target);
        Assert.True(marker.highlighted);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void TheShootingLessonMarksTheVehiclesInTurnAndEndsWhenBothAreDestroyed()
    {
        City();
        Frames(1);
        // The lesson's two vehicles are the CarLife objects under Equipment, in child order.
        CarLife[] tech = GameObject.Find("Equipment").GetComponentsInChildren<CarLife>();
        int first = 0, second = 0;
        // Both destruction events are static and counted, to show each is raised once.
        NewShootingTutorial.PlayerDestroyFirstTech += () => first++;
        NewShootingTutorial.PlayerDestroySecondTech += () => second++;
        // The fourth story mission hands itself over when its dialog with Zed ends; it is not built.
        GameObject mission = new GameObject("Mission4");
        // The object is made inactive, so the ElectroMission added to it does not run its Awake
        // while the lesson holds it.
        mission.SetActive(false);

        NewShootingTutorial.I.StartTutorial(mission.AddComponent<PrilaVan.ElectroMission>());
        Frames(1);
        TargeterController[] markers = ImageViewer.I.Places[1].GetComponentsInChildren<TargeterController>();
        // Only the first of the two markers is highlighted, and the second vehicle cannot be
        // targeted yet. Touch look is off and the camera is fixed.
        Assert.Equal(2, markers.Length);
        Assert.True(markers[0].highlighted);
        Assert.False(markers[1].highlighted);
        Assert.True(tech[1].GetComponent<CarDetails>().BlockHowTarget);
        Assert.False(TouchPad.I.enabled);
        Assert.Equal(CameraState.FixedDirection, FreeLookCam.I.CurrentState);

        tech[0].SetDamage(100000, true, null, null);
        // Destroying the first vehicle raises its event, highlights the second marker and unblocks
        // the second vehicle.
        Frames(1);
        Assert.Equal(1, first);
        Assert.True(markers[1].highlighted);
        Assert.False(tech[1].GetComponent<CarDetails>().BlockHowTarget);
        tech[1].SetDamage(100000, true, null, null);
        Frames(1);
        Assert.Equal(1, second);
        // Destroying the second vehicle removes every lesson marker.
        Assert.Empty(ImageViewer.I.Places[1].GetComponentsInChildren<TargeterController>());
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    // Explosions: VisualEffectController makes the city's explosion (ExplosionDamage, ExplosionPhysicsForce).

    /// <summary>A car of the data at that place (GroundVehicle keeps it on the layer named GunsCamera).</summary>
    static CarLife CarAt(Vector3 at)
    {
        // The car is made from the data by its id at the given place, and its LifeControl is
        // returned.
        CarInfo car = StaticDataObjects.Cars.CreateGameVehicleByIDAtPosition((int)CarsKinds.GrandTur, at, Quaternion.identity);
        Frames(1);
        return car.LifeControl;
    }

    /// <summary>A script that makes an explosion in its frame, as the game's scripts do, with damage radii 10 and 2.</summary>
    public class Blaster : MonoBehaviour
    {
        public bool Tr;
        public int MaxDamage;

        /// <summary>
        /// Runs once: the explosion is made in this component's first Update, and then the
        /// component removes itself.
        /// </summary>
        void Update()
        {
            VisualEffectController.AAAAAAAAAAAAAAAAAAAAAsy(new DefaultParameters(transform.position, Quaternion.identity), Tr, true, 4, 1f, 10f, 2f, MaxDamage);
            Destroy(this);
        }
    }

    /// <summary>An explosion there; the frame after it does its damage.</summary>
    static void Explode(Vector3 at, bool tr, int maxDamage = -1)
    {
        GameObject go = new GameObject("Blaster");
        go.transform.position = at;
        Blaster blaster = go.AddComponent<Blaster>();
        blaster.Tr = tr;
        blaster.MaxDamage = maxDamage;
        // Two frames: one for the Blaster's Update to make the explosion and one for its damage.
        Frames(2);
    }

    [Fact]
    public void ARocketExplodesWhereItHitsHurtingTheCharacterAndTheCarAroundByTheirDistanceAndPushingThemAway()
    {
        City();
        Target wall = Box(new Vector3(50, 1, 30));
        CharacterInfo man = Character("Man", new Vector3(54, 1, 29.5f), 100);
        CarLife car = CarAt(new Vector3(44, 1, 29.5f));

        // The same rocket weapon as in the rocket pool test. Its blast fits radii 10 and 2: (10 -
        // 4) / (10 - 2) = 0.75 of 100 is 75 for the man, and (10 - 6) / 8 = 0.5 is 50 for the car.
        Fire(new Vector3(50, 1, 0), wall.transform.position, true, null, new WeaponInfo(70, 0, "Decider").SetDamage(2, 100f, 300f, 1000f, 1));
        Frames(3);

        // It explodes on the wall's face at z 29.5: the man is 4 away, the car 6, of radii 10 and 2.
        Assert.Equal(100 - 75, man.LifeControl.HP);
        Assert.Equal(100 - 50, car.HealthPoints);
        Assert.True(man.MoveControl.IsFallState);
        // The man at x 54 is pushed towards +x and the car at x 44 towards -x, both away from the
        // blast at x 50.
        Assert.True(man.RB.velocity.x > 0);
        Assert.True(car.GetComponent<Rigidbody>().velocity.x < 0);
    }

    [Fact]
    public void AnExplosionDoesFullDamageWithinItsInnerRadiusNoneFromItsRadiusOnAndNoneWithoutTr()
    {
        City();
        Vector3 at = new Vector3(60, 1, 60);
        CharacterInfo near = Character("Near", at + new Vector3(1.5f, 0, 0), 100);
        // Its body reaches into the radius, its centre is beyond.
        CharacterInfo far = Character("Far", at + new Vector3(-10.3f, 0, 0), 100);

        // With Tr false the explosion neither hurts nor pushes the near character.
        Explode(at, false);
        Assert.Equal(100, near.LifeControl.HP);
        Assert.Equal(Vector3.zero, near.RB.velocity);

        // The near character at 1.5 is inside the inner radius 2 and takes the full 100. The far
        // one's centre at 10.3 is beyond 10, so it takes nothing.
        Explode(at, true);
        Assert.Equal(0, near.LifeControl.HP);
        Assert.Equal(100, far.LifeControl.HP);
    }

    [Fact]
    public void ACharactersDamageIsCutToWholePointsAndUncappedWhileACarsIsCappedAtTheMaxDamage()
    {
        City();
        Vector3 at = new Vector3(60, 1, 60);
        CharacterInfo man = Character("Man", at + new Vector3(6.5f, 0, 0), 100);
        CarLife car = CarAt(at + new Vector3(-6.5f, 0, 0));

        // MaxDamage 30 caps the car's damage only.
        Explode(at, true, 30);

        // Both would take 43.75 of their 100.
        Assert.Equal(100 - 43, man.LifeControl.HP);
        Assert.Equal(100 - 30, car.HealthPoints);
    }

    [Fact]
    public void ADestroyedCarExplodesWithTheExplosionsOwnRadiiHurtingTheCharacterBesideIt()
    {
        City();
        CarLife car = StaticDataObjects.Cars.CreateGameVehicleByIDAtPosition((int)CarsKinds.GrandTur, new Vector3(60, 1, 60), Quaternion.identity).LifeControl;
        CharacterInfo man = Character("Man", new Vector3(64, 1, 60), 100);

        // 1000 damage destroys the car. Two frames later its object is inactive and its blast has
        // landed.
        car.SetDamage(1000);
        Frames(2);

        Assert.False(car.gameObject.activeSelf);
        // The man 4 away takes 75, the same as in the rocket case at that distance, which fits
        // radii 10 and 2.
        Assert.Equal(100 - 75, man.LifeControl.HP);
    }
}
