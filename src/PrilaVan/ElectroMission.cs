/*
 * Runs a mission in which the player gets a shotgun, enters an interior with Zed, shoots a set of
 * objects while an alarm plays, and then leaves. Start prepares ammo, clothes and Zed's AI, then
 * the init routine subscribes to player, Zed and object deaths, arms the destroyed-object counter
 * and shows the first task. The public methods either report mission flags, such as shotgun owned,
 * shop entered or objects destroyed, or run a step, such as moving the player in or out, showing a
 * dialog or switching AI. Update periodically checks the current task against the player's
 * position. Completion and failure both clean up and destroy the mission object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Tutorial;
using UnityEngine.Events;
using Obfuscator.Attribute;

namespace PrilaVan
{
    public class ElectroMission : IMission
    {
        /// <summary>
        /// These events are static, so subscribers hear them without a reference to this instance;
        /// they are raised with ?.Invoke, so raising one with no subscribers does nothing.
        /// </summary>
        public static event Action BuyWeapon, PlayerToWeaponShop;
        public static event Action PlayerToElectronic, ZedTalking, NeedDestroyElectronic, PlayerExitToElectro,
            CutsceneAfterExitToElectro, PlayerDestroyMoreCountTech;

        /// <summary>
        /// Shotgun round count used twice: in Start to decide whether the player already has enough
        /// ammo, and in EnterShop as the top-up amount.
        /// </summary>
        private const int countForShotGun = 14;
        private bool speakAtZes;
        private bool m_technoIsDestroyed;
        /// <summary>
        /// Objects still standing: starts at m_ObjectCount, drops by one on each object death, and
        /// ends the shooting stage when it reaches zero.
        /// </summary>
        private int m_SavedObjectCount;
        /// <summary>
        /// Set on the first object death so the alarm sound is started once.
        /// </summary>
        private bool playSignaling;
        /// <summary>
        /// Handle returned by AudioController.PlayAtPosition for the alarm and passed back to
        /// AudioController in ExitShop; stays 0 if the alarm never started.
        /// </summary>
        private int asiNumber;

        private MasterTimer mtZed;

        /// <summary>
        /// m_BuyShotgun is true when the player already has at least 14 shotgun rounds at Start or
        /// buys a shotgun; m_IsEnterInShop is set by EnterShop; m_Stage1 is set during init.
        /// </summary>
        private bool m_BuyShotgun, m_IsEnterInShop, m_Stage1;

        private MissionAI mAI;
        [SerializeField] private CharacterInfo m_Zed;
        [SerializeField] private Transform m_TeleportIfFalse, m_TeleportIfTrue, m_TeleportIfTrueZed;
        [SerializeField] private CarLife[] m_Objects;
        [SerializeField] private GameObject LightIn;
        /// <summary>
        /// Number of object deaths needed to finish the shooting stage; it is counted on its own
        /// and does not depend on how many entries m_Objects has.
        /// </summary>
        [SerializeField] private int m_ObjectCount = 15;
        /// <summary>
        /// Looked up only when the player lacks shotgun ammo at Start, so it stays null otherwise.
        /// </summary>
        private ControllerShopWeapons controllerShopWeapons;
        /// <summary>
        /// IBotMission component on this object; it is disabled when the shooting tutorial starts
        /// and re-enabled by AAAAAAAAAAAAAbao.
        /// </summary>
        private IBotMission oldIBM;
        [SerializeField] private GameObject playerExitZone;


        [SerializeField] private AudioClip signaling;

        [SerializeField] private GameObject m_Shop;

        private bool[] testTPS = new bool[3];

        /// <summary>
        /// A single instance that is reused for every position check in Update.
        /// </summary>
        private DestinationData playerDestination = new DestinationData();

        #region StageRegion

        #region Stage0

        /// <summary>
        /// The tooltip helpers pick Russian or English text from StaticData.RUL.
        /// </summary>
        private void ShowGoToWeaponShopTask()
        {
            TooltipShow(true,
                StaticData.RUL ? "Доберись до магазина оружия" : "Go to weapon shop");
        }

        private void ShowGoToTargetTask()
        {
            TooltipShow(true,
                StaticData.RUL ? "Доберись до " + Z_a : "Go to " + Z_a);
        }

        private void ShowShootObjectsTask()
        {
            TooltipShow(true,
                StaticData.RUL ? "Стреляй по технике!" : "Shoot at objects!");
        }

        private void ShowExitShopTask()
        {
            TooltipShow(true,
                StaticData.RUL ? "Беги к выходу!" : "Get out shop!");
        }

        #endregion

        #region TutorElectro

        /// <summary>
        /// Makes the player invulnerable and moves them inside, hides the black screen and shows
        /// dialog 10 of set 2. OnGoToZedDialogShown is attached before the dialog is shown and
        /// OnZedDialogShown after it, so on the next notification they run in that order. Each
        /// handler removes itself, so each reacts to a single notification.
        /// </summary>
        [DoNotRename]
        public void OnActivation_GoToZed()
        {
            EnterShopInvulnerable();
            DialogViewer.I.OnDialogWasShown += OnGoToZedDialogShown;
            BlackScreen.Instance.Hide(-1, null, false);
            MissionsDialogs.ShowDialog(2, 10, null, true);
            DialogViewer.I.OnDialogWasShown += OnZedDialogShown;
            ZedTalking?.Invoke();
        }

        /// <summary>
        /// Starts the shooting tutorial with this mission, then disables the IBotMission component
        /// and stops Zed's AI.
        /// </summary>
        private void OnZedDialogShown()
        {
            DialogViewer.I.OnDialogWasShown -= OnZedDialogShown;
            NewShootingTutorial.I.StartTutorial(this);

            oldIBM.enabled = false;
            m_Zed.AI.Stop();
        }

        #endregion

        #region Exit

        /// <summary>
        /// Reaching the exit zone hides the tooltip, moves the player outside, covers the screen
        /// and clears the invulnerability that was set on entry.
        /// </summary>
        [DoNotRename]
        public void OnActivation_PlayerExitZone()
        {
            TooltipShow(false, null);
            ExitShop();
            ShowBlackScreen();
            SetPlayerInvulnerable(false);
        }

        #endregion

        #region EndTutorial

        /// <summary>
        /// After the shotgun purchase step, points the player to Z_a.
        /// </summary>
        [DoNotRename]
        public void OnActivation_BuyShotgun()
        {
            AAAAAAAAAAAAAAAAAAAAys();
            ShowGoToTargetTask();
        }

        #endregion

        #endregion

        /// <summary>
        /// Editor context-menu action that inserts a null entry at index 1 of m_Tasks, which shifts
        /// every later task up by one place.
        /// </summary>
        [ContextMenu("ADDCELL")]
        public void AAAAAAAAAAAAAAAAAAAAAzo()
        {
            m_Tasks.Insert(1, null);
        }

        private void Start()
        {
            mtZed = new MasterTimer(3, 3, 1);
            // True when the player already carries at least 14 shotgun rounds; in that case the
            // weapon shop controller is never looked up.
            m_BuyShotgun =
                CharacterHelper.IsPlayerHasMinAmountAmmo(WeaponsSubTypes.SHOTGUN, countForShotGun, false);
            if (!m_BuyShotgun)
                controllerShopWeapons = ControllerEnterToBuilding.I.GetComponentInChildren<ControllerShopWeapons>();

            oldIBM = GetComponent<IBotMission>();

            mAI = m_Zed.GetComponent<MissionAI>();
            Player.Info.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Standart);
            // MissionAI is switched off one frame later, and OnGoToZedDialogShown switches it back
            // on.
            StartCoroutine(DisableZedAINextFrame());

            Player.Info.Inventory.Clothes.AddAndWearCloth(ClothKinds.JasonD);
            m_Zed.Inventory.Clothes.AddAndWearCloth(ClothKinds.JasonD);
            // Runs the mission init, which sets up subscriptions, the object counter and the first
            // task.
            AAAAAAAAAAAAAAAAAAbe();

            AAAAAAAAAAAAAAAAAAAAAzp();
        }

        /// <summary>
        /// Yields one frame, then disables Zed's MissionAI if it was found.
        /// </summary>
        private IEnumerator DisableZedAINextFrame()
        {
            yield return null;
            if (mAI != null) mAI.enabled = false;
        }


        public void AAAAAAAAAAAAAAAAAAAAAzp()
        {
            if (!testTPS[0]) return;
        }

        public void AAAAAAAAAAAAAAAAAAAAys()
        {
            if (!testTPS[1]) return;
        }

        public void AAAAAAAAAAAAAAAAzu()
        {
            if (!testTPS[2]) return;
        }

        #region DialogsAndAction

        [DoNotRename]
        public void ZedStopShoot()
        {
            // Stops Zed's MissionAI attack; OnAllObjectsDestroyed does the same.
            mAI.StopAttack();
        }

        /// <summary>
        /// Invulnerability is set before the move into the shop and is cleared again in
        /// OnActivation_PlayerExitZone.
        /// </summary>
        private void EnterShopInvulnerable()
        {
            SetPlayerInvulnerable(true);
            EnterShop();
        }

        /// <summary>
        /// Re-enables MissionAI, then moves Zed to m_TeleportIfTrueZed while his object is inactive
        /// and reactivates it before the shooting task is shown.
        /// </summary>
        private void OnGoToZedDialogShown()
        {
            DialogViewer.I.OnDialogWasShown -= OnGoToZedDialogShown;

            if (mAI != null) mAI.enabled = true;
            m_Zed.gameObject.SetActive(false);

            m_Zed.transform.position = m_TeleportIfTrueZed.position;
            m_Zed.gameObject.SetActive(true);

            AAAAAAAAAAAAAAAAzu();
            ShowShootObjectsTask();
        }

        [DoNotRename]
        public bool ConditionSpeakAtZed()
        {
            return speakAtZes;
        }

        #endregion

        /// <summary>
        /// Undoes the init: unblocks offers, hides the tooltip, resets the waypoint, removes the
        /// death and vehicle-entry handlers and turns tank access off.
        /// </summary>
        private void Cleanup()
        {
            ControllerOfferEvents.BlockAllOffers(false);
            TooltipShow(false, null);

            ResetLocalWaypoint();
            m_Zed.LifeControl.OnDeath -= OnCharacterDeath;
            PlayerController.I.ControlHealth.Healther.OnDeath -= OnCharacterDeath;
            PlayerController.I.VehicleControl.InVeh -= OnPlayerEnterVehicle;
            AbleGetTank(false);
        }


        /// <summary>
        /// Shared end path for completion and failure; success is not read, so both outcomes clean
        /// up and destroy the mission object.
        /// </summary>
        protected void AAAAAAAAAAAAAAba(bool success)
        {
            IsMissionEnd = true;
            Cleanup();
            Destroy(gameObject);
        }

        /// <summary>
        /// Passes a vehicle entry to the current task as GetInData; nothing happens when there is
        /// no current task.
        /// </summary>
        private void OnPlayerEnterVehicle(VehicleInfo vehicle)
        {
            var sw = GetCurrentTask();
            if (sw != null) sw.Check(new GetInData(vehicle));
        }

        /// <summary>
        /// Mission init, called from Start once the Zed and shop references are resolved.
        /// </summary>
        protected void AAAAAAAAAAAAAAAAAAbe()
        {
            base.EndInit();
            ControllerOfferEvents.BlockAllOffers(true);
            PlayerController.I.VehicleControl.InVeh += OnPlayerEnterVehicle;
            OnCompleteMission += AAAAAAAAAAAAAAba;
            // Failure goes through the same end path with success set to false.
            OnMissionFailed += o => AAAAAAAAAAAAAAba(false);
            PlayerController.I.ControlHealth.Healther.OnDeath += OnCharacterDeath;
            m_Zed.LifeControl.OnDeath += OnCharacterDeath;
            IsMissionEnd = false;
            m_Stage1 = true;
            m_SavedObjectCount = m_ObjectCount;
            // Each object death lowers the count. With m_ObjectCount at 15, the first death brings
            // it to 14, starts the alarm and shows dialog 11. The fifteenth death brings it to 0
            // and calls OnAllObjectsDestroyed unless the destroyed flag is already set. Any later
            // death takes it below zero and matches neither check.
            for (var i = 0; i < m_Objects.Length; i++)
            {
                m_Objects[i].OnDeath += o =>
                {
                    m_SavedObjectCount--;
                    if (!playSignaling)
                        PlaySignaling();
                    if (m_SavedObjectCount == m_ObjectCount - 1)
                        ShowFirstObjectDestroyedDialog();
                    if (m_SavedObjectCount == 0 && !m_technoIsDestroyed)
                        OnAllObjectsDestroyed();
                };
            }

            ShowGoToWeaponShopTask();
            AbleGetTank(true);
        }

        /// <summary>
        /// The death of the player or of Zed fails the mission and passes the dead object on.
        /// </summary>
        private void OnCharacterDeath(GameObject deadObject)
        {
            OnMissionFailed.Invoke(deadObject);
        }

        private void PlaySignaling()
        {
            playSignaling = true;
            // The alarm plays at the exit zone's position, and the returned handle is kept for
            // ExitShop.
            asiNumber = AudioController.PlayAtPosition(signaling, playerExitZone.transform.position, 2, 0.5f);
        }

        /// <summary>
        /// Passed as the callback of dialog 12, so ConditionTechnoIsDestroyed turns true through
        /// that dialog.
        /// </summary>
        private void SetTechnoDestroyed()
        {
            m_technoIsDestroyed = true;
        }

        #region ZedDialogs

        [DoNotRename]
        public bool ZedConditionTimer()
        {
            return mtZed.UpdateAndReset();
        }

        #endregion

        #region MissionFunc

        [DoNotRename]
        public void InitDialog()
        {
            // Asks whether to enter the shop. Accepting enters without setting invulnerability.
            // Cancelling moves the player outside and calls UncompleteLLMissions.
            var message = new UserMessages.UserDialogMessageParams
            {
                UIParams = new UserMessages.UserMessageUIParams
                {
                    main = StaticData.RUL ? "Зайти в магазин электроники?" : "Enter to electronic shop?",
                    cancel = StaticData.RUL ? "Неохота" : "Cancel",
                    accept = StaticData.RUL ? "Зайдем" : "Go",
                    mainSprite = null,
                    cancelSprite = null,
                    acceptSprite = null,
                    isAccept = true
                },
                OnAccept = () => { EnterShop(); },
                OnCancel = () => { CancelEnterShop(); }
            };
            ManagerUserMessages.ShowUserMessage(message);
        }

        /// <summary>
        /// Activates the shop and its interior light, turns the sun off and moves the player to
        /// m_TeleportIfTrue. It then makes sure there is shotgun ammo, selects the shotgun and
        /// raises PlayerToElectronic.
        /// </summary>
        private void EnterShop()
        {
            m_Shop.SetActive(true);
            m_IsEnterInShop = true;

            LightIn.SetActive(true);
            SunLight.I.gameObject.SetActive(false);
            PlayerController.I.PlayerTarget.transform.position = m_TeleportIfTrue.position;

            var sg = PlayerController.I.ControlWeapon.GetByType(WeaponsKinds.Stack_1798);

            // Tops up ammo when the player has no weapon of this kind or fewer than 14 rounds.
            // With 5 rounds, AddAmmo is called with 14; with 14 or more, nothing is added.
            if (sg == null || sg.Ammo.FullAmmo < countForShotGun)
            {
                PlayerController.I.ControlWeapon.AddAmmo(WeaponsKinds.Stack_1798, countForShotGun);
            }

            Player.Info.Inventory.Weapons.SetCurrentWeapon(WeaponsSubTypes.SHOTGUN);
            PlayerToElectronic?.Invoke();
        }

        private void ShowFirstObjectDestroyedDialog()
        {
            MissionsDialogs.ShowDialog(2, 11, null, false);
        }

        /// <summary>
        /// Raises NeedDestroyElectronic, shows dialog 12, whose callback sets the destroyed flag,
        /// shows the exit prompt and stops Zed's attack.
        /// </summary>
        private void OnAllObjectsDestroyed()
        {
            NeedDestroyElectronic?.Invoke();
            MissionsDialogs.ShowDialog(2, 12, SetTechnoDestroyed, false);
            ShowExitShopTask();
            mAI.StopAttack();
        }

        private void CancelEnterShop()
        {
            ExitShop();
            UncompleteLLMissions();
        }

        /// <summary>
        /// Reverses EnterShop's lighting and sends the player to m_TeleportIfFalse, with the camera
        /// turned toward that transform. The shop object stays active and m_IsEnterInShop stays
        /// set.
        /// </summary>
        private void ExitShop()
        {
            LightIn.SetActive(false);
            SunLight.I.gameObject.SetActive(true);
            PlayerController.I.PlayerTarget.transform.position = m_TeleportIfFalse.position;
            FreeLookCam.I.FreeLookTargetDirection(m_TeleportIfFalse);
            AudioController.AAAAAAAAAAAAAAAAAAAmi(asiNumber);
            PlayerExitToElectro?.Invoke();
        }

        public void AAAAAAAAAAAAAAAAAAAyg()
        {
            StartCoroutine(WaitCutsceneEndedForMissionCheck());
        }

        /// <summary>
        /// Waits 0.5 seconds before calling ExitShop.
        /// </summary>
        private IEnumerator WaitCutsceneEndedForMissionCheck()
        {
            yield return new WaitForSeconds(0.5f);
            ExitShop();
        }

        [DoNotRename]
        public bool ConditionBuyShotgun()
        {
            return m_BuyShotgun;
        }

        /// <summary>
        /// Only shotgun purchases count; the handler then removes itself, so BuyWeapon is raised
        /// once.
        /// </summary>
        private void OnWeaponBought(WeaponsSubTypes subType, WeaponsKinds kind)
        {
            if (subType == WeaponsSubTypes.SHOTGUN)
            {
                House.ShopWeapon.BuyEvent -= OnWeaponBought;
                BuyWeapon?.Invoke();
                m_BuyShotgun = true;
            }
        }

        private void OnEnterWeaponShop(int index)
        {
            // Gives money only below 3000: a player with 1200 ends up with 4200, while one with
            // exactly 3000 gets nothing.
            if (PlayerController.I.ControlCurrency.Money < 3000)
            {
                PlayerController.I.ControlCurrency.Money += 3000;
            }

            // Removes itself, so the bonus and the event happen once.
            controllerShopWeapons.Enter -= OnEnterWeaponShop;
            TooltipShow(false, null);
            KostylForTutorial.I.AAAAAAAAAAAAAAAAAAAAAtg();
            PlayerToWeaponShop?.Invoke();
        }

        [DoNotRename]
        public bool ConditionTechnoIsDestroyed()
        {
            return m_technoIsDestroyed;
        }

        #endregion

        [DoNotRename]
        public void SetOnExitTrigger()
        {
            // Points both Zed's character AI and his MissionAI at the player.
            m_Zed.AI.SetTarget(Player.Info.TF);
            mAI.SetTarget(Player.Info.TF);
        }

        private void SetPlayerInvulnerable(bool invulnerable)
        {
            Player.Info.LifeControl.isInvulnerable = invulnerable;
        }

        #region Stage2Electro

        [DoNotRename]
        public bool IsEnterInShop()
        {
            return m_IsEnterInShop;
        }

        [DoNotRename]
        public bool Stage2()
        {
            return m_IsEnterInShop;
        }

        [DoNotRename]
        public bool Stage1()
        {
            return m_Stage1;
        }

        private void ShowBlackScreen()
        {
            BlackScreen.Instance.Show();
        }

        /// <summary>
        /// Re-enables the IBotMission component that OnZedDialogShown disabled.
        /// </summary>
        public void AAAAAAAAAAAAAbao()
        {
            oldIBM.enabled = true;
        }

        #endregion
        #region Chekers
        private void Update()
        {
            // Once the mission has ended, no further task checks run.
            if (IsMissionEnd) return;
            // Each time m_CheckTimer ends, the current task is checked against the player's
            // position, and then AAANNNNAME_NO_TIMERSSSSS is called on the timer.
            if (m_CheckTimer.UpdateAndCheckEnd())
            {
                var sw = GetCurrentTask();
                if (sw != null)
                    sw.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
                m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();
            }
        }
        #endregion
    }
}
