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

    /// <summary>The city; the hit handlers of earlier tests' managers (gone without their OnDisable) are dropped.</summary>
    static void City()
    {
        Projectile.RegistryHit = null;
        typeof(ManagerHits).GetField("CreateHit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        SceneManager.LoadScene(2);
        Frames(1);
    }

    static Target Box(Vector3 position)
    {
        GameObject go = new GameObject("Box", typeof(BoxCollider), typeof(Rigidbody), typeof(Target), typeof(VehicleEffectReceiver));
        go.transform.position = position;
        Frames(1);
        return go.GetComponent<Target>();
    }

    static void Fire(Vector3 from, Vector3 target, bool byPlayer, IOwner owner)
    {
        WeaponInfo pistol = new WeaponInfo((int)WeaponsKinds.G_17, (int)WeaponsSubTypes.PISTOL, "G-17").SetDamage(0, 100f, 200f, 250f, 1);
        ProjectileData data = new ProjectileData();
        data.Setting(pistol, byPlayer);
        data.Owner = owner;
        IProjectile bullet;
        Assert.True(ManagerProjectile.GetElement(ProjectileType.Bullet).GetElement(out bullet));
        Vector3 dir = target - from;
        bullet.Set(ref from, ref dir, ref data);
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
    public void AWeaponReloadsFromItsReserveOnlyAndAnUnlimitedOneWithoutSpendingIt()
    {
        GlobalWeapon pistol = new GlobalWeapon(new WeaponInfo((int)WeaponsKinds.G_17, (int)WeaponsSubTypes.PISTOL, "G-17").SetMagazine(17, 1003, 3f, 0.5f));
        Assert.True(pistol.IsFullEmpty);
        pistol.AddAmmo(5);
        Assert.True(pistol.IsEmptyCage);
        Assert.False(pistol.IsFullCage);

        pistol.Reload();
        Assert.Equal("5/0", WeaponGameUtility.GetCounterAmmoString(pistol.Ammo));
        Assert.True(pistol.IsFullCage);

        pistol.SubtractBullets(1);
        pistol.SetShowAmmo(false);
        Assert.Equal("4/-", WeaponGameUtility.GetCounterAmmoString(pistol.Ammo));
        Assert.False(pistol.IsFullCage);
        pistol.Reload();
        Assert.Equal(17, pistol.Ammo.CurCountAmmoInCage);
        Assert.Equal(0, pistol.Ammo.CountAmmo);

        pistol.AddAmmo(5000);
        Assert.Equal(1003, pistol.Ammo.CountAmmo);
    }
}
