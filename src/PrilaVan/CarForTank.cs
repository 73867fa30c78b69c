/*
 * Runs a tank's cannon while the player sits in one given vehicle, puts a fire effect on wrecks,
 * and supplies a gun view that does nothing. In MoveTowerTank, Start caches the camera and, one
 * frame later, builds a fixed weapon config and hands it to m_Weapon. OnEnable subscribes to the
 * player's vehicle enter and exit events. Entering m_VI turns the tank on and subscribes to attack
 * clicks, and Update then calls Fire on every frame the button is held. While
 * Kostil_FindPlayerTank is set, entering also shows an ad, and the ad's result either sets police
 * stars or forces the player out.
 */
using UnityEngine;
using System;
using System.Collections;

namespace PrilaVan
{
    public class MoveTowerTank : MonoBehaviour, IOwner, IAnchor
    {
        [SerializeField] Transform m_Tower;
        [SerializeField] Transform m_TowerPivot;
        Transform m_Camera;
        [SerializeField] PropertiesWeapon m_Weapon;

        /// <summary>
        /// GetAnchor returns this pivot for any index, so every anchor the weapon asks for is this
        /// one point.
        /// </summary>
        [SerializeField] Transform m_FirePivot;

        /// <summary>
        /// Mirrors Kostil_FindPlayerTank, which OnAdFinished clears after a fully watched ad.
        /// </summary>
        public bool IsFindPlayerTank { get { return Kostil_FindPlayerTank; } }
        [SerializeField] VehicleInfo m_VI;

        /// <summary>
        /// True only between entering and leaving m_VI; while it is false, Update keeps clearing
        /// attack.
        /// </summary>
        bool m_IsActivate;
        [SerializeField] bool Kostil_FindPlayerTank;
        /// <summary>
        /// Makes the first analytics event go out at most once per component, even if the player
        /// enters the tank many times.
        /// </summary>
        bool EventOnSeatTank;

        /// <summary>
        /// Held state of attack button 2; OnClickAttack sets it, and disable, exit or an inactive
        /// tank clear it.
        /// </summary>
        bool attack;

        /// <summary>
        /// Raised with true when the player enters m_VI and with false when they leave it.
        /// </summary>
        public static event Action<bool> PlayerSeatInTank;


        public TypeOwner GetTypeOwner { get { return TypeOwner.Character; } }

        public GameObject GameObj { get { return gameObject; } }

        public IAnchor Anchor { get { return this; } }

        public Transform GetAnchor(int index)
        {
            return m_FirePivot;
        }

        public bool IsOwner(Transform target)
        {
            return this != null && (gameObject == null || transform == target);
        }

        System.Collections.IEnumerator InitWeapon()
        {
            // Waits one frame before building the weapon, so m_Weapon gets its settings only after
            // the frame in which Start ran.
            yield return null;
            GlobalWeapon wep = new GlobalWeapon(
                new WeaponInfo(70, 1000, "TankFire")
                .SetMagazine(30, 1020, 3f, 1.75f)
                .SetSpread(0, 0, 0, 0)
                .SetAmmo(0)
                .SetDamage(2, 100, 200, 500, 1)
                .SetClip(5));
            // The weapon is refilled and gets SetShowAmmo(false) before TakeSettings binds it with
            // this component as owner.
            wep.Refill();
            wep.SetShowAmmo(false);
            m_Weapon.TakeSettings(this, wep);
        }

        void Start()
        {
            // FreeLookCam.I must already exist when Start runs.
            m_Camera = FreeLookCam.I.camTrans;
            StartCoroutine(InitWeapon());
        }

        void OnEnable()
        {
            PlayerController.I.VehicleControl.InVeh += OnVehicleEnter;
            PlayerController.I.VehicleControl.OutVeh += OnVehicleExit;
        }

        void OnDisable()
        {
            // Also drops the attack subscription, in case the component is disabled while the
            // player is seated.
            UserInterfaceCallback.ClickAttack -= OnClickAttack;
            PlayerController.I.VehicleControl.InVeh -= OnVehicleEnter;
            PlayerController.I.VehicleControl.OutVeh -= OnVehicleExit;
            attack = false;
        }

        private void OnClickAttack(int button, bool pressed)
        {
            // Only button 2 fires this tank; other buttons leave attack unchanged.
            if (button != 2)
            {
                return;
            }

            attack = pressed;
        }


        private void OnVehicleEnter(VehicleInfo vehicle)
        {
            if (vehicle == m_VI)
            {
                m_IsActivate = true;
                // Removing before adding keeps exactly one subscription if the enter event comes
                // twice.
                UserInterfaceCallback.ClickAttack -= OnClickAttack;
                UserInterfaceCallback.ClickAttack += OnClickAttack;
               
                MiniKostilMissionController.AddTankOffeerByAfterWinFirstBattle();

                if (Kostil_FindPlayerTank)
                {
                    if (!EventOnSeatTank)
                    {
                        EventOnSeatTank = true;
                        UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Игрок нашел танк }");
                    }
                    // The player stays seated until OnAdFinished reports the result.
                    AdGenerator.ShowAnyAd(true, 1, OnAdFinished);
                    
                }
                else
                {
                    // Without the flag, entering at once turns rating off and sets stars to 5.
                    ControllerMiscPolice.I.IsTakeRating = false;
                    ControllerMiscPolice.I.Stars = 5;
                }

                // Raised right after the ad is requested, not after it ends.
                if (PlayerSeatInTank != null) PlayerSeatInTank(true);
            }
        }

        private void OnAdFinished(bool watched)
        {
            if (watched) // Если игрок досмотрел рекламу
            {
                // Clearing the flag means later entries skip the ad and take the else branch in
                // OnVehicleEnter.
                Kostil_FindPlayerTank = false;
                ControllerMiscPolice.I.IsTakeRating = false;
                ControllerMiscPolice.I.Stars = 5;
                UserAnalytics.SendEvent($"USER_ACTION_EVENTS:{{ Игрок нашел танк, досмотрел рекламу }}");
            }
            else
            {
                UserAnalytics.SendEvent($"USER_ACTION_EVENTS:{{ Игрок нашел танк, не досмотрел рекламу }}");
                ControllerMiscPolice.I.IsTakeRating = true;
                ControllerMiscPolice.I.Stars = 0;
                // Invoke finds the method by this name string, so ForceOut must keep its name; the
                // 0.1 s delay runs the exit on a later frame.
                Invoke("ForceOut", 0.1f);
            }
        }
        [Obfuscator.Attribute.DoNotRename]
        private void ForceOut()
        {
            PlayerController.I.VehicleControl.ForceExitVehicle();
        }


        private void OnVehicleExit(VehicleInfo vehicle)
        {
            // Rating is turned back on whenever the player leaves any vehicle, not only this tank.
            ControllerMiscPolice.I.IsTakeRating = true;

            if (vehicle == m_VI)
            {
                m_IsActivate = false;
                UserInterfaceCallback.ClickAttack -= OnClickAttack;

                if (PlayerSeatInTank != null) PlayerSeatInTank(false);
                attack = false;
            }
        }

        private void RotateTower()
        {
            var towerAngles = m_Tower.rotation.eulerAngles; var cameraAngles = m_Camera.rotation.eulerAngles; var pivotAngles = m_TowerPivot.rotation.eulerAngles;
            if (cameraAngles.y < 180)
            {
                m_Tower.rotation =
                    Quaternion.Euler(new Vector3(-pivotAngles.x, 0, -pivotAngles.z)) *
                    Quaternion.Euler(Vector3.Lerp(new Vector3(0f, cameraAngles.y + 180f, 0f),
                        new Vector3(0f, towerAngles.y, 0f), Time.deltaTime));
            }
            else
            {
                m_Tower.rotation =
                    Quaternion.Euler(new Vector3(-pivotAngles.x, 0, -pivotAngles.z)) *
                    Quaternion.Euler(Vector3.Lerp(new Vector3(0f, cameraAngles.y - 180f, 0f),
                        new Vector3(0f, towerAngles.y, 0f), Time.deltaTime));
            }
        }

        void Update()
        {
            if (!m_IsActivate)
            {
                attack = false;
                return;
            }

            // Nothing here limits how often Attack runs; it is called on every frame while attack
            // is true.
            if (attack)
            {
                Fire();
            }
        }

        private void Fire()
        {
            m_Weapon.Attack();
        }
    }

    /// <summary>
    /// On Awake, starts a fire effect at the child "FireMobile", or at the wreck's own transform if
    /// no such child exists.
    /// </summary>
    public class VehicleWreck : MonoBehaviour
    {
        [SerializeField] private Transform m_Fire;

        private void Awake()
        {
            if (m_Fire == null)
            {
                Get();
            }
            GameObject e = CARS.VisualEffects.CarVisualEffectController.CreateFire(new DefaultParameters(m_Fire == null ? transform : m_Fire), false);
        }

        /// <summary>
        /// Lets the editor fill m_Fire from the context menu.
        /// </summary>
        [ContextMenu("Get")]
        private void Get()
        {
            m_Fire = transform.Find("FireMobile");
        }
    }

}

/// <summary>
/// A gun view where every method does nothing: the muzzle is at the world origin with identity
/// rotation, and Settings returns default and ignores writes. TargetAim is the only value it
/// stores.
/// </summary>
class EmptyViewFireArm : IViewFireArm
{
    public void Init()
    {
    }

    public void GetMuzzle(out Vector3 position, out Quaternion rotation)
    {
        position = Vector3.zero;
        rotation = Quaternion.identity;
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    public void PlayShot()
    {
    }

    public void StopShot()
    {
    }

    public ViewGunSettings Settings
    {
        get => default;
        // ReSharper disable once ValueParameterNotUsed
        set { }
    }

    public void Reload()
    {
    }

    public void SetParent(Transform parent)
    {
    }

    public void SetHand(Transform hand)
    {
    }

    public void PlayReload()
    {
    }

    public void PlayEmpty()
    {
    }

    public void ResetView()
    {
    }

    public void Attach(Transform parent)
    {
    }

    public void Detach(Transform parent)
    {
    }

    public Transform TargetAim { get; set; }

    public void SetMaterial(Material material)
    {
    }
}
