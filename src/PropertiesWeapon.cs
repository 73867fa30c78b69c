/*
 * Drives a ranged weapon through a four-state cycle in which coroutines move ReadyGun between
 * Ready, BetweenShots and Reload and back. TakeSettings must run before Attack, Reload or CanFire,
 * because they read ammo and timing from _info. Attack starts the between-shots wait and spawns
 * projectiles from BulletFactory. Each projectile widens _currentDispersion, and a separate
 * coroutine narrows it again while the gun is Ready. OnEnable makes the gun Ready, while OnDisable
 * and StopRun cancel both coroutines and leave it Busy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropertiesWeapon : MonoBehaviour, IRangeWeapon
{
    /// <summary>
    /// One instance shared by every weapon for the end-of-frame wait.
    /// </summary>
    private static YieldInstruction YieldEndFrame = new WaitForEndOfFrame();

    /// <summary>
    /// Only Ready lets Attack and Reload proceed. BetweenShots and Reload are set by coroutines,
    /// which return the gun to Ready when their wait ends.
    /// </summary>
    private enum StateGun
    {
        Busy,
        Ready,
        Reload,
        BetweenShots
    }

    private GlobalWeapon _info;
    /// <summary>
    /// Spread passed to ComputeForwardSpreadVector. SetDispersion keeps it between MinDispersion
    /// and MaxDispersion, and StopBetweenShotsReload resets it to 0.
    /// </summary>
    private float _currentDispersion;


    public WeaponsKinds Type;
    public IOwner Owner;
    public IViewFireArm ViewControl;
    public IGetElement<IProjectile> BulletFactory;

    YieldInstruction waitFire;
    YieldInstruction waitReload;
    YieldInstruction waitEndFrame;
    StateGun ReadyGun;

    private Coroutine _coroutineBetweenShots;
    private Coroutine _coroutineDispersion;
    private bool _isCoroutineDispersion;

    private ProjectileData _dataProjectile = new ProjectileData();

    public IViewFireArm GetView { get { return ViewControl; } }
    public IAmmo Ammo { get { return _info; } }
    public IRangeWeaponInfo Info { get { return _info; } }

    public bool FastAction()
    {
        return false;
    }

    public void StopRun()
    {
        StopBetweenShotsReload();
        ReadyGun = StateGun.Busy;
    }

    /// <summary>
    /// The int maps by declaration order: 0 Busy, 1 Ready, 2 Reload, 3 BetweenShots. Running
    /// coroutines are stopped before the switch so that a pending wait cannot later overwrite the
    /// new state.
    /// </summary>
    public void SetStateGun(int state)
    {
        StateGun stateGun = (StateGun)state;
        if (ReadyGun == stateGun)
        {
            return;
        }
        StopBetweenShotsReload();
        ReadyGun = stateGun;
    }

    public void SetStateGun(bool state)
    {
        ReadyGun = StateGun.Ready;
    }

    /// <summary>
    /// Returns true whenever the gun was Ready, even if the cage is empty. StartCoroutine runs to
    /// its first yield at once, so the state is already BetweenShots before any projectile is
    /// created.
    /// </summary>
    public virtual bool Attack()
    {
        if (ReadyGun != StateGun.Ready)
        {
            return false;
        }

        _coroutineBetweenShots = StartCoroutine(CoroutineBetweenShots());
        // CreateBullet is only reached with a non-empty cage, and one bullet is subtracted per
        // shot, however many projectiles ProjsPerShot spawns.
        if (!_info.IsEmptyCage && CreateBullet())
        {
            _info.SubtractBullets(1);
            ViewControl.PlayShot();
        }
        else
        {
            ViewControl.PlayEmpty();
        }

        return true;
    }

    IEnumerator CoroutineBetweenShots()
    {
        ReadyGun = StateGun.BetweenShots;
        yield return waitFire;
        yield return YieldEndFrame;
        ReadyGun = StateGun.Ready;
    }

    IEnumerator CoroutineReload()
    {
        ReadyGun = StateGun.Reload;
        yield return waitReload;
        yield return YieldEndFrame;
        ReadyGun = StateGun.Ready;
        // The cage is filled only after the full reload wait has passed.
        FillCage();
    }

    public virtual bool Reload()
    {
        if (ReadyGun != StateGun.Ready || _info.IsFullCage)
        {
            return false;
        }
        ViewControl.PlayReload();

        // Stored in the same field as the shot wait, so StopBetweenShotsReload also cancels a
        // reload.
        _coroutineBetweenShots = StartCoroutine(CoroutineReload());
        return true;
    }

    /// <summary>
    /// Finishes a reload at once: the wait is cancelled, the cage is filled and the gun becomes
    /// Ready, unless it is Busy or already full.
    /// </summary>
    public void StopReload()
    {
        if (ReadyGun == StateGun.Busy || _info.IsFullCage)
        {
            return;
        }
        StopBetweenShotsReload();
        FillCage();
        ReadyGun = StateGun.Ready;
    }

    /// <summary>
    /// For example, BetweenShots with a half-empty cage gives 1, while Reload gives 0.
    /// </summary>
    public int CanReload
    {
        get
        {
            return ((ReadyGun != StateGun.Reload) && !_info.IsFullCage) ? 1 : 0;
        }
    }

    public int IsReady
    {
        get
        {
            return ReadyGun == StateGun.Ready ? 1 : 0;
        }
    }

    public int IsReload
    {
        get
        {
            return ReadyGun == StateGun.Reload ? 1 : 0;
        }
    }

    public int IsAttack
    {
        get
        {
            return ReadyGun == StateGun.BetweenShots ? 1 : 0;
        }
    }

    private void FillCage()
    {
        _info.AddBulletsToCage();
    }

    /// <summary>
    /// Each frame while Ready, dispersion drops by DispersionDamp times the frame delta. Frames in
    /// other states are skipped without ending the loop, which stops once SetDispersion clamps the
    /// value to MinDispersion.
    /// </summary>
    IEnumerator CoroutineDispersion()
    {
        _isCoroutineDispersion = true;
        while (_currentDispersion > _info.Info.MinDispersion)
        {
            yield return waitEndFrame;
            if (ReadyGun != StateGun.Ready) { continue; }
            SetDispersion(-_info.DispersionDamp * TimeManager.TimeDeltaTime);
        }
        yield return YieldEndFrame;
        _isCoroutineDispersion = false;
        _coroutineDispersion = null;
    }

    /// <summary>
    /// A positive step clamps to the maximum and a negative one to the minimum. For example, with
    /// max 5, current 4.5 and step 1, the result is 5. Any change starts the decay coroutine if it
    /// is not already running.
    /// </summary>
    private void SetDispersion(float addedDispersion)
    {
        if(addedDispersion == 0f)
        {
            return;
        }

        _currentDispersion += addedDispersion;

        if(addedDispersion > 0f)
        {
            float max = _info.Info.MaxDispersion;
            if (_currentDispersion > max)
            {
                _currentDispersion = max;
            }
        }
        else
        {
            float min = _info.Info.MinDispersion;
            if (_currentDispersion < min)
            {
                _currentDispersion = min;
            }
        }

        if(!_isCoroutineDispersion)
        {
            _coroutineDispersion = StartCoroutine(CoroutineDispersion());
        }
    }

    [ContextMenu("CreateBullet")]
    private bool CreateBullet()
    {
        Vector3 pos;
        Quaternion rot;
        ViewControl.GetMuzzle(out pos, out rot);
        IProjectile bullet;
        Vector3 dir;

        bool isCreated = false;
        for(int i = 0; i < _info.Info.ProjsPerShot; i++)
        {
            isCreated = BulletFactory.GetElement(out bullet);
            if(!isCreated)
            {
                continue;
            }
            // Each projectile uses the spread from before its own step. With dispersion 1 and step
            // 0.5, three projectiles get 1, 1.5 and 2, subject to the max.
            dir = rot * MathUtils.ComputeForwardSpreadVector(_currentDispersion);
            SetDispersion(_info.DispersionStep);
            bullet.Set(ref pos, ref dir, ref _dataProjectile);
        }

        return isCreated;
    }

    private void ChangeSkin()
    {
        ViewControl.SetMaterial(StaticDataObjects.Weapons.GetSkinMaterial(_info.SkinID));
    }

    public void TakeSettings(IOwner owner, GlobalWeapon globalWeapon)
    {
        // The old weapon's ChangeSkin is unsubscribed before the new one is subscribed, so only
        // the current weapon's skin events reach this view.
        Owner = owner;
        if (_info != null)
        {
            _info.ChangeSkin -= ChangeSkin;
        }
        _info = globalWeapon;
        if (_info != null)
        {
            _info.ChangeSkin += ChangeSkin;
        }
        ChangeSkin();

        TakeSettingsForBullet(ManagerProjectile.GetElement((ProjectileType)globalWeapon.Info.TypeProjectile));
        waitFire = new WaitForSeconds(globalWeapon.FireTime);
        waitReload = new WaitForSeconds(globalWeapon.ReloadTime);
        // The flag is true when this owner's object is the player's.
        _dataProjectile.Setting(globalWeapon.Info, Player.Info.GO == owner.GameObj);
        ViewControl.Attach(owner.Anchor.GetAnchor(globalWeapon.Info.SlotType));
        _dataProjectile.Owner = owner;
    }

    public void Setup(IOwner owner, GlobalWeapon weapon)
    {
        TakeSettings(owner, weapon);
    }

    public bool CanFire()
    {
        return ReadyGun == StateGun.Ready && !_info.IsEmptyCage;
    }

    public void StartReload()
    {
        Reload();
    }

    public bool TryFire()
    {
        return Attack();
    }

    public void TakeSettingsNoneGlobal(IOwner owner)
    {
        Owner = owner;
        // Deactivating runs OnDisable, which leaves the gun Busy.
        if (owner == null)
        {
            gameObject.SetActive(false);
        }
        _dataProjectile.Owner = owner;
    }

    public void TakeSettingsForBullet(IGetElement<IProjectile> getBullets)
    {
        if (getBullets == null)
        {
            // Substitutes EmptyFactoryProjectile, so CreateBullet never calls a null factory.
            BulletFactory = new EmptyFactoryProjectile();
            return;
        }
        BulletFactory = getBullets;
    }

    public void Active(bool status) { }

    void Awake()
    {
        ViewControl = GetComponent<IViewFireArm>();
        if (ViewControl == null)
        {
            // The empty fallback lets every ViewControl call run without null checks.
            ViewControl = new EmptyViewFireArm();
        }
        ViewControl.Settings = new ViewGunSettings
        {
            Audio = true,
            Fire = true,
            Bullet = true
        };
    }

    /// <summary>
    /// Leaves ReadyGun unchanged; each caller sets the state afterwards.
    /// </summary>
    private void StopBetweenShotsReload()
    {
        ViewControl.ResetView();
        if(_coroutineBetweenShots != null)
        {
            StopCoroutine(_coroutineBetweenShots);
        }
        _currentDispersion = 0f;
        if (_coroutineDispersion != null)
        {
            StopCoroutine(_coroutineDispersion);
        }
        _isCoroutineDispersion = false;
    }

    void OnDisable()
    {
        StopBetweenShotsReload();
        ReadyGun = StateGun.Busy;
    }

    void OnEnable()
    {
        ReadyGun = StateGun.Ready;
    }
}
