/*
 * Runs one block of a multi-step heist mission with Zed, two vans and a group of guards. Start
 * hands this object to the child spawners, then CheckInit hooks completion and failure, reuses or
 * spawns the vans and Zed through the static store st, and ConditionControl runs the steps chosen
 * by the serialized m_BlockType. Update then polls the current waypoint on a timer, keeps the
 * guards attacking once a fight has started, and watches whether Zed rides with the player. The
 * public OnActivation_, Check and Condition_ methods are not called inside the class and serve as
 * hooks for outside code. Completion or failure removes the listeners and destroys this object,
 * while st keeps the vans and Zed for the next block until a failure or a completed GoToPort block
 * clears it.
 */
using Obfuscator.Attribute;
using System;
using System.Collections;
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Миссия HiJack!
    /// </summary>
    public class HiJackMissionPrototype : IMission, IGetObjectByKey<int, GameObject>
    {
        #region Analytics
        /// <summary>
        /// Игрок едет к Заду
        /// </summary>
        public static event Action PlayerDriveToZed;
        /// <summary>
        /// Игрок взял с собой Зада
        /// </summary>
        public static event Action PlayerTakeZed;
        /// <summary>
        /// Игрок забрал маску
        /// </summary>
        public static event Action PlayerBuyMask;
        /// <summary>
        /// Игрок зашел в магазин одежды
        /// </summary>
        public static event Action PlayerInClothShop;
        /// <summary>
        /// Игрок умер
        /// </summary>
        public static event Action PlayerDead;
        /// <summary>
        /// Игрок едет к рельсам
        /// </summary>
        public static event Action PlayerDriveToTracks;
        /// <summary>
        /// Игрок первый раз сел в машину
        /// </summary>
        public static event Action PlayerSeatInTruck;
        /// <summary>
        /// Игрок едет в сторону порта
        /// </summary>
        public static event Action PlayerDriveToPort;
        /// <summary>
        /// Игрок заехал в триггер в порту, что б поставить фургон
        /// </summary>
        public static event Action PlayerDriveInTriggerInPort;
        #endregion

        /// <summary>
        /// Тригер, что б определить момент когда игрок приедет к порту
        /// </summary>
        [SerializeField]
        private TriggerZone m_ForAnalyticsPort;

        /// <summary>
        /// Shop controller, looked up only when the player owns no item of clothes set 1. Its Enter
        /// event tells when the player reaches the shop, so it stays null when the player already
        /// has an item.
        /// </summary>
        private ControllerShopClothes csc;
        /// <summary>
        /// True when the player already owned an item of clothes set 1 at shop setup. PutMaskOnZed
        /// then skips dialog 2/2.
        /// </summary>
        private bool isHaveMask;
        /// <summary>
        /// Makes CurrentMaskToPlayer run once, because both BlockShop and PlayerDriveToTrack call
        /// it.
        /// </summary>
        private bool isInitShop;
        /// <summary>
        /// Value returned by CheckBuyCloth. It is set either at shop setup, when the player already
        /// owns an item, or when a MASKS purchase event arrives.
        /// </summary>
        private bool buyCloth;

        #region Last message
        /// <summary>
        /// Tooltip text captured by SaveLastMsg when the player drives off without Zed.
        /// CheckLastMsg puts it back once that condition ends.
        /// </summary>
        private string lastMsg;
        /// <summary>
        /// Stays false until a message has been saved, so CheckLastMsg does nothing before the
        /// first save.
        /// </summary>
        private bool m_IsLastMsg;
        #endregion

        #region Flags
        /// <summary>
        /// Диалог с игроком уже запущен!
        /// </summary>
        private bool m_IsStartDialog;
        /// <summary>
        /// Зед уже одет!
        /// </summary>
        private bool isGetMask;
        /// <summary>
        /// Кол-во живых охранников
        /// </summary>
        private int SecurityCount;
        /// <summary>
        /// Начато сражение с охранниками > вызывать обновление?
        /// </summary>
        private bool m_IsFight;
        /// <summary>
        /// Первый раз сел в фургон
        /// </summary>
        private bool firstSeat;
        /// <summary>
        /// Стадия выполнения №2
        /// </summary>
        private bool m_Stage2;
        /// <summary>
        /// Обработка машин зада
        /// </summary>
        private bool zedCarCheck;
        /// <summary>
        /// Миссия закончена!
        /// </summary>
        private bool isEndTarget;
        #endregion

        #region Assign variables
        /// <summary>
        /// Тип блокировки
        /// </summary>
        [SerializeField]
        private Block m_BlockType;
        /// <summary>
        /// Охрана
        /// </summary>
        [SerializeField]
        private CharacterInfo[] Security;
        [SerializeField]
        private Transform EndPath;
        /// <summary>
        /// Spawner for the first van, stored as veh1 and st.Veh1. Car2 does the same for veh2. Both
        /// are activated only when st lacks a van.
        /// </summary>
        [SerializeField]
        private PrefabSpawnerForGetin Car1;
        [SerializeField]
        private PrefabSpawnerForGetin Car2;

        /// <summary>
        /// Spawns Zed when st holds none and the block is not GoToZed.
        /// </summary>
        [SerializeField]
        private IObjectForWaypoint m_ZedSpawner;
        #endregion

        /// <summary>
        /// Зед
        /// </summary>
        [SerializeField]
        private CharacterInfo m_Zed;
        /// <summary>
        /// Tracks the state read by CheckingCarsByZed: -1 before the first check, 1 while the
        /// player sits in a vehicle and Zed does not, 0 otherwise. Starting at -1 makes the first
        /// check count as a change whatever the state.
        /// </summary>
        private int noZed = -1;

        /// <summary>
        /// A single instance is reused on every waypoint check, and its position is refreshed
        /// before each call.
        /// </summary>
        private DestinationData playerDestination = new DestinationData();

        #region Vehicle control
        /// <summary>
        /// veh1 and veh2 are overwritten from st at the end of SetVehicleToVeh, so every block
        /// works on the same stored vans. veh1 is the van that CharInIncassator and the end
        /// condition test.
        /// </summary>
        private GroundVehicle veh1;
        private GroundVehicle veh2;
        #endregion

        #region Methods
        /// <summary>
        /// Инициализация спавнеров
        /// </summary>
        void InitSpawners()
        {
            // Passing true includes inactive children, so spawners on disabled objects are also
            // wired.
            SpawnerFromGlobalData[] childs = GetComponentsInChildren<SpawnerFromGlobalData>(true);
            for (int i = 0; i < childs.Length; i++)
            {
                // Passes this object, which implements IGetObjectByKey. Its Get resolves keys 1 to
                // 3 into Zed, veh1 and veh2 through st.
                childs[i].SetInstanceGO(this);
            }
        }
        
        /// <summary>
        /// Создание данных объектов
        /// </summary>
        void Start()
        {            
            // Spawners are wired before CheckInit, which may activate and query spawners.
            InitSpawners();
            CheckInit();
        }

        #region ВЫХОД ИЗ МАШИНЫ

        /// <summary>
        /// Subscribed only by the RemoveStars block. If the player leaves veh1 before the end
        /// target is reached, the tooltip is shown again with the prompt to get back in. After
        /// OnActivation_EndTarget sets isEndTarget, exits are ignored.
        /// </summary>
        void OutOfVeh(VehicleInfo vehicle)
        {
            if (isEndTarget)
                return;
            if (veh1 == vehicle && veh1 != null)
            {
                MissionTooltip.Show();
                MissionGetInVan();
            }
        }

        /// <summary>
        /// Shared death handler for the player, Zed and both vans. It raises the failure event,
        /// which calls CompleteMission01(false). It then calls FamilyHit(…, false) on each item of
        /// clothes set 1 that the player has.
        /// </summary>
        void SetMissionFail(GameObject deadObject)
        {
            OnMissionFailed(deadObject);
            DestroyShopElements();
        }
        #endregion

        /// <summary>
        /// Инициализация данных
        /// </summary>
        protected void CheckInit()
        {
            // The base initialisation runs before the completion and failure handlers are
            // attached.
            base.EndInit();
            OnCompleteMission += CompleteMission01;
            // The failure handler drops the dead object and routes into the same teardown with
            // complete set to false.
            OnMissionFailed += delegate { CompleteMission01(false); };
            IsMissionEnd = false;

            // Must run before ConditionControl, because every block reads veh1, veh2 and m_Zed.
            SetVehicleToVeh();

            AddListenerPlayerDead(true);

            // Runs the steps of the block chosen in m_BlockType. Unlisted values do nothing.
            ConditionControl();
        }

        void DriveToZed()
        {
            if (PlayerDriveToZed != null)
            {
                PlayerDriveToZed();
            }
            // Listens for Zed finishing his seating. GetMask removes itself on the first call, so
            // the dialog and the PlayerTakeZed event happen once per subscription.
            m_Zed.GetCarControl.EndSeat += GetMask;
        }

        private void GetMask()
        {
            m_Zed.GetCarControl.EndSeat -= GetMask;
            GoToZed();
            if (PlayerTakeZed != null)
            {
                PlayerTakeZed();
            }
        }

        /// <summary>
        /// Analytics - Игрок первый раз сел в фургон!
        /// </summary>
        [DoNotRename]
        public void PlayerSeatInTruckAnalytics()
        {
            // firstSeat stays true for the life of this object, so the analytics event fires at
            // most once per block.
            if (firstSeat)
                return;
            firstSeat = true;
            if (PlayerSeatInTruck != null)
            {
                PlayerSeatInTruck();
            }
        }

        /// <summary>
        /// Добавлении ивентов выхода из машины
        /// </summary>
        void AddListenerGetOutOfVeh(bool toAdd)
        {
            // Removing before adding keeps exactly one subscription, even when this is called with
            // true several times.
            PlayerController.I.VehicleControl.OutVeh -= OutOfVeh;
            if (toAdd)
                PlayerController.I.VehicleControl.OutVeh += OutOfVeh;
        }
        /// <summary>
        /// добавить/удалить ивенты смерти от квеста
        /// </summary>
        void AddListenerPlayerDead(bool toAdd)
        {
            // Both handlers are removed first for the same reason. PlayerDeadAnalytics also
            // removes itself after its first call.
            PlayerController.I.ControlHealth.Healther.OnDeath -= SetMissionFail;
            PlayerController.I.ControlHealth.Healther.OnDeath -= PlayerDeadAnalytics;
            if (toAdd)
            {
                PlayerController.I.ControlHealth.Healther.OnDeath += SetMissionFail;
                PlayerController.I.ControlHealth.Healther.OnDeath += PlayerDeadAnalytics;
            }
        }
        /// <summary>
        /// Analytics - Игрок умер
        /// </summary>
        void PlayerDeadAnalytics(GameObject deadObject)
        {
            PlayerController.I.ControlHealth.Healther.OnDeath -= PlayerDeadAnalytics;
            if (PlayerDead != null)
            {
                PlayerDead();
            }
        }
        /// <summary>
        /// Подписка на посадку пассажиров в фургон 1
        /// </summary>
        void AddSetListenerToTransportSecurity(bool toAdd, Action<GameObject, GameObject> call)
        {
            // Without veh1, or when veh1 has no IPassengers component, no subscription is made and
            // PlayerInVeh never fires.
            if (veh1 == null)
                return;
            IPassengers pas = veh1.GetComponent<IPassengers>();
            if (pas == null)
                return;
            // Removing first avoids a double subscription when StartFight runs more than once on
            // the same van.
            pas.OnAddPassenger -= call;
            if (toAdd)
                pas.OnAddPassenger += call;
        }
        /// <summary>
        /// Когда игрок сел в фургон 1
        /// </summary>
        void PlayerInVeh(GameObject passenger, GameObject vehicle)
        {
            // Only the player boarding counts. It raises police stars to 3 and unsubscribes, so a
            // later boarding does not reset the stars.
            if (passenger == Player.Info.GO)
            {
                ControllerMiscPolice.I.Stars = 3;
                AddSetListenerToTransportSecurity(false, PlayerInVeh);
                MissionRunFromPolice();
            }
        }

        #region DIALOGS
        //конец диалога
        [DoNotRename]
        public void ZedSayGotoCrane()
        {
            MissionsDialogs.ShowDialog(2, 7, null, true);
        }
        #endregion
        
        //Присадить и сбросить звук машин
        void SoundCarLogic(bool isOn)
        {
            // With true, plays the reserved audio of the player's current vehicle and hides the
            // star display, but only when that vehicle has a GtaStyleCarController. With false, it
            // only shows the stars again.
            if (isOn)
            {
                VehicleInfo vehicle = PlayerController.I.PlayerTarget.GetCarControl.AAAAAAAAAAAAAApo();
                if (vehicle != null)
                {
                    GtaStyleCarController controller = vehicle.GetComponent<GtaStyleCarController>();
                    if (controller != null)
                    {
                        controller.ReservedAudioPlay();
                        UIGamePanel.I.SwitchStarsActive(false);
                    }
                }
            }
            if (!isOn)
            {
                UIGamePanel.I.SwitchStarsActive(true);
            }
        }

        #region UI

        #region !!!--ЗАДАНИЯ--!!!

        /// <summary>
        /// Each tooltip method picks the Russian or English text from StaticData.RUL. The texts
        /// that mention Zed insert the inherited Z_a string.
        /// </summary>
        void MissionMeetZed()
        {
            TooltipShow(true, StaticData.RUL ? "Доберись до " + Z_a + "!" : "Go to " + Z_a + "!");
        }

        void MissionBuyClothes()
        {
            TooltipShow(true, StaticData.RUL ? "Доберись до магазина одежды!" : "Go to cloth shop!");
        }

        void MissionBuyClothesAnswer()
        {
            TooltipShow(true, StaticData.RUL ? "Подбери " + Z_a + "!" : "Pick up " + Z_a + "!");
        }

        void MissionRunFromPolice()
        {
            TooltipShow(true, StaticData.RUL ? "Уйди от полиции" : "Get away from the police");
        }

        void MissionGoToPort()
        {
            TooltipShow(true, StaticData.RUL ? "Езжай в порт!" : "Go to port!");
        }

        void MissionGetInVan()
        {
            TooltipShow(true, StaticData.RUL ? "Садись в фургон!" : "Get in the car!");
        }

        void MissionGoTrackers()
        {
            TooltipShow(true, StaticData.RUL ? "Перехвати фургоны!" : "Intercept cars!");
        }

        void MissionBlockRoadTrackers()
        {
            TooltipShow(true, StaticData.RUL ? "Заблокируй дорогу!" : "Block the road!");
        }

        void MissionKillSecurity()
        {
            TooltipShow(true, StaticData.RUL ? "Убей охрану!" : "Kill them!");
        }

        void MissionToStealVan()
        {
            if (StaticData.RUL)
                TooltipShow(true, "Угони фургон!");
            else
                TooltipShow(true, "Steal the van!");
        }
        #endregion

        #region !!!--Last Message!--!!!

        /// <summary>
        /// Captures the current tooltip through AAAAAAAAAAAAAAAAAde before MissionBuyClothesAnswer
        /// replaces it.
        /// </summary>
        void SaveLastMsg()
        {
            m_IsLastMsg = true;
            lastMsg = MissionTooltip.Instance.AAAAAAAAAAAAAAAAAde();
        }

        void CheckLastMsg()
        {
            if (m_IsLastMsg)
            {
                // An empty or null saved text hides the tooltip instead of showing a blank one.
                TooltipShow(!string.IsNullOrEmpty(lastMsg), lastMsg);
            }
        }

        #endregion

        #endregion

        #region FLOWS Realization

        /// <summary>
        /// Начало миссии
        /// </summary>
        void BlockGoToZed()
        {
            MissionMeetZed();
        }

        [DoNotRename]
        public void StartZedCarCheck()
        {
            // Turns on CheckingCarsByZed in Update. BlockShop and PlayerDriveToTrack also set the
            // flag, and OnActivation_BlockRoad clears it.
            zedCarCheck = true;
        }

        /// <summary>
        /// Запуск диалога с Зедом (один раз)
        /// </summary>
        void GoToZed()
        {
            // m_IsStartDialog is never reset, so dialog 2/1 opens once even though
            // CheckingCarsByZed calls this every frame while both are on foot.
            if (!m_IsStartDialog)
            {
                m_IsStartDialog = true;
                MissionsDialogs.ShowDialog(2, 1, null, true);
            }
        }

        [DoNotRename]
        public bool CheckBuyCloth()
        {
            return buyCloth;
        }

        /// <summary>
        /// Посещение магазина одежды
        /// </summary>
        [DoNotRename]
        public void OnActivation_ClothShop()
        {
        }

        /// <summary>
        /// Блок магазина одежды
        /// </summary>
        void BlockShop()
        {
            // The shop block hides the stars and plays car audio, starts watching Zed's car, waits
            // for Zed to be seated, sets the shop tooltip, then prepares the mask check.
            SoundCarLogic(true);
            zedCarCheck = true;
            DriveToZed();
            MissionBuyClothes();
            CurrentMaskToPlayer();
        }

        void CurrentMaskToPlayer()
        {
            // Runs once per object. Whichever of BlockShop and PlayerDriveToTrack comes first does
            // the setup.
            if (isInitShop)
                return;

            isInitShop = true;
            // If the player already owns any item of clothes set 1, that counts as having the mask
            // and no shop listeners are added.
            isHaveMask = CheckShopOneItem();
            if (!isHaveMask)
            {
                csc = ControllerEnterToBuilding.I.GetComponentInChildren<ControllerShopClothes>();
                ConnectTo(true);
            }
            else
            {
                buyCloth = true;
            }
        }

        void CheckInTrigger(ClothesSubTypes buy)
        {
            // Only a MASKS purchase counts. The handler then removes itself, so later purchases
            // change nothing.
            if (buy == ClothesSubTypes.MASKS)
            {
                House.ShopCloth.BuyEvent -= CheckInTrigger;
                buyCloth = true;
            }
        }

        void ConnectTo(bool _on)
        {
            // All three handlers are removed before any is added, so ConnectTo(true) twice leaves
            // single subscriptions, and ConnectTo(false) from RemoveEvents clears them. csc is
            // null-checked because it is only assigned when the player lacked an item.
            House.ShopCloth.BuyEvent -= CheckInTrigger;
            House.ShopCloth.BuyEvent -= CheckBuyMaskAnalytics;
            if (csc != null)
            {
                csc.Enter -= PlayerInTriggerShop;
            }

            if (_on == true)
            {
                House.ShopCloth.BuyEvent += CheckInTrigger;
                House.ShopCloth.BuyEvent += CheckBuyMaskAnalytics;
                if (csc != null)
                {
                    csc.Enter += PlayerInTriggerShop;
                }
            }
        }

        void CheckBuyMaskAnalytics(ClothesSubTypes buy)
        {
            if (buy == ClothesSubTypes.MASKS)
            {
                House.ShopCloth.BuyEvent -= CheckBuyMaskAnalytics;
                if (PlayerBuyMask != null)
                {
                    PlayerBuyMask();
                }
            }
        }

        /// <summary>
        /// Зашли в триггер магазина
        /// </summary>
        void PlayerInTriggerShop(int shopID)
        {
            // One-shot, so the money top-up and the tutorial hit happen on the first entry only.
            csc.Enter -= PlayerInTriggerShop;
            //give deposit!
            if (PlayerController.I.ControlCurrency.Money < 5000)
            {
                // Tops the player up to at least 5000. For example, 1200 becomes 5000, while 8000
                // stays 8000.
                PlayerController.I.ControlCurrency.Money = 5000;
            }
            KostylForTutorial.I.HitTutorCloth();
            if (PlayerInClothShop != null)
            {
                PlayerInClothShop();
            }
        }

        void GetClothes()
        {
            if (CheckShop())
            {
                Player.Info.Inventory.Clothes.StoreCloth(ClothKinds.JasonD);
            }
        }

        /// <summary>
        /// True only when the player owns every item of clothes set 1. An empty set gives true.
        /// </summary>
        bool CheckShop()
        {
            ClothInfo[] items = StaticDataObjects.Clothes.GetData(1).Items;
            for (int i = 0; i < items.Length; i++)
            {
                if (!Player.Info.Inventory.Clothes.CheckExistence((ClothKinds)items[i].ID))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stops at the first owned item of set 1, calls FamilyHit(…, true) on it and returns true.
        /// An empty set or no owned item gives false.
        /// </summary>
        bool CheckShopOneItem()
        {
            ClothInfo[] items = StaticDataObjects.Clothes.GetData(1).Items;
            ClothInventory cl = Player.Info.Inventory.Clothes;
            for (int i = 0; i < items.Length; i++)
            {
                if (cl.CheckExistence((ClothKinds)items[i].ID))
                {
                    cl.FamilyHit((ClothKinds)items[i].ID, true);
                    return true;
                }
            }
            return false;
        }

        void DestroyShopElements()
        {
            ClothInfo[] items = StaticDataObjects.Clothes.GetData(1).Items;
            for (int i = 0; i < items.Length; i++)
            {
                if (Player.Info.Inventory.Clothes.HasCloth((ClothKinds)items[i].ID))
                {
                    Player.Info.Inventory.Clothes.FamilyHit((ClothKinds)items[i].ID, false);
                }
            }
        }

        /// <summary>
        /// Покупка маски Зеду
        /// </summary>
        void PutMaskOnZed()
        {
            // isGetMask makes this run once. Zed gets the item and wears it, and dialog 2/2
            // appears only when the player had to buy one.
            if (isGetMask)
                return;
            isGetMask = true;
            m_Zed.Inventory.Clothes.AddAndWearCloth(ClothKinds.JasonD);
            if (!isHaveMask)
            {
                MissionsDialogs.ShowDialog(2, 2, null, true);
            }
        }
        #endregion

        #region BLOCK_FUNCTIONS
        void DriveGoToFire()
        {
            MissionsDialogs.ShowDialog(2, 3, null, true);
            if (PlayerDriveToTracks != null)
            {
                PlayerDriveToTracks();
            }
        }

        /// <summary>
        /// Переход ко второй стадии
        /// </summary>
        void StageNext()
        {
            m_Stage2 = true;
        }

        void OwnCarForTwoStage()
        {
            // Stops the player's current vehicle. If Zed sits in the same vehicle,
            // AAAAAAAAAAAAAAAAif runs for Zed before the player. Nothing happens when the player
            // is on foot.
            VehicleInfo vehicle = Player.Info.GetCarControl.AAAAAAAAAAAAAApo();
            VehicleInfo zedVeh = m_Zed.GetCarControl.AAAAAAAAAAAAAApo();
            if (vehicle != null)
            {
                vehicle.GetComponent<Rigidbody>().velocity = Vector3.zero;
                if (vehicle == zedVeh)//Если наша машина совпадает с машиной зеда!
                {
                    m_Zed.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Standart, false);
                }
                Player.Info.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Standart, false);
            }
        }

        void CarsTooFar()
        {
            // Arms Zed with M_2004_Collim_Muff, passing 0 as the third argument.
            Tutorial.CharacterHelper.PrepareWeaponType(m_Zed.gameObject, WeaponsKinds.M_2004_Collim_Muff, 0);
        }

        bool IsPlayerInVehicle()
        {
            return Player.Info.GetCarControl.CharInVehicle;
        }

        VehicleInfo GetPlayerVehicle()
        {
            return Player.Info.GetCarControl.AAAAAAAAAAAAAApo();
        }

        /// <summary>
        /// Блок поездки к рельсам
        /// </summary>
        void PlayerDriveToTrack()
        {
            // Watches Zed's car, gives Zed the mask, sets the intercept tooltip, and runs the shop
            // setup if this object has not done it yet. It also makes the vans immortal and ties
            // their deaths to failure.
            zedCarCheck = true;
            PutMaskOnZed();
            MissionGoTrackers();
            CurrentMaskToPlayer();
            ProtectVehicles();
        }

        /// <summary>
        /// Игрок едет к рельсам
        /// </summary>
        [DoNotRename]
        public void OnActivation_GoToFire()
        {
            DriveGoToFire();
            MissionBlockRoadTrackers();
        }

        /// <summary>
        /// Заблокировать дорогу транспорту
        /// </summary>
        [DoNotRename]
        public void OnActivation_BlockRoad()
        {
            // Stops the Zed car check first, so the Zed tooltip logic does not overwrite the
            // kill-security tooltip set last.
            zedCarCheck = false;
            StartFight();
            OwnCarForTwoStage();
            StageNext();
            CarsTooFar();
            MissionKillSecurity();
        }

        /// <summary>
        /// Охрана убита
        /// </summary>
        [DoNotRename]
        public void OnActivation_KillSecurity()
        {
            MissionGetInVan();
        }

        [DoNotRename]
        public void OnActivation_GetIn()
        {
            PlayerSeatInTruckAnalytics();
        }

        /// <summary>
        /// Блок убийства охраны
        /// </summary>
        void BlockKillSecurity()
        {
            // Same steps as OnActivation_BlockRoad for a block that starts at the fight. Here the
            // vans are protected first, and the player's car is not stopped.
            ProtectVehicles();
            MissionKillSecurity();
            StartFight();
            StageNext();
            CarsTooFar();
        }

        /// <summary>
        /// Добавление или удаление ивентов смерти фургонов
        /// </summary>
        void AddListenerVehicleDeath(bool toAdd)
        {
            // Each van is handled on its own, so a missing van is skipped. Removing before adding
            // keeps one subscription per van.
            if (veh1 != null)
            {
                veh1.LifeControlVehicle.OnDeath -= SetMissionFail;
                if (toAdd)
                    veh1.LifeControlVehicle.OnDeath += SetMissionFail;
            }
            if (veh2 != null)
            {
                veh2.LifeControlVehicle.OnDeath -= SetMissionFail;
                if (toAdd)
                    veh2.LifeControlVehicle.OnDeath += SetMissionFail;
            }
        }

        /// <summary>
        /// The vans cannot die, be seated or be targeted until every guard is dead. The death
        /// handler in SecurityAttack lifts this.
        /// </summary>
        void ProtectVehicles()
        {
            AddListenerVehicleDeath(true);
            VehicleImmortal(true);
        }

        [DoNotRename]
        public bool CheckKillSecurity()
        {
            // SecurityCount is 0 until StartFight sets it, and the guard death handlers count it
            // down.
            return SecurityCount == 0;
        }

        /// <summary>
        /// Начало сражения с охраной
        /// </summary>
        void StartFight()
        {
            // The count starts at the array length. Each guard's death handler decrements it once.
            SecurityCount = Security.Length;
            AddSetListenerToTransportSecurity(true, PlayerInVeh);
            StartCoroutine(SecurityAttack());
        }

        IEnumerator SecurityAttack()
        {
            // Guards are activated first. The routine then waits for the end of this frame and one
            // more frame before setting their AI and weapons on the newly active objects.
            for (int i = 0; i < Security.Length; i++)
            {
                Security[i].gameObject.SetActive(true);
            }
            yield return new WaitForEndOfFrame();
            yield return null;
            for (int i = 0; i < Security.Length; i++)
            {
                Security[i].NPC_AI.fightHandler.targetTF = PlayerController.I.PlayerTarget.transform;
                Security[i].NPC_AI.fightHandler.points.agroSomething = 900;
                Security[i].NPC_AI.fightHandler.points.AddPoint(AI_NPC_AgroPoints.Agro_Something);
                Security[i].AI.SetTarget(Player.Info.TF);
                Security[i].AI.HuntTarget = true;
                Tutorial.CharacterHelper.PrepareWeaponType(Security[i].gameObject, WeaponsKinds.G_17, 3);
                // For example, with 3 guards the third death brings the count to 0. The vans then
                // lose immortality and seat blocking, and the tooltip asks to steal the van.
                Security[i].LifeControl.OnDeath += delegate
                {
                    SecurityCount--;
                    if (SecurityCount <= 0)
                    {
                        VehicleImmortal(false);
                        MissionToStealVan();
                    }
                };
            }
            // Set only after setup, so Update does not start forcing attacks before targets and
            // weapons are assigned.
            m_IsFight = true;
        }

        /// <summary>
        /// Инициализация спавнеров для машин
        /// </summary>
        void InitCarSpawner()
        {
            // Each spawner is activated and its object is cast to CarInfo. A result of another
            // type leaves that van null.
            if (Car1 != null)
            {
                Car1.gameObject.SetActive(true);
                veh1 = Car1.Get() as CarInfo;
            }
            if (Car2 != null)
            {
                Car2.gameObject.SetActive(true);
                veh2 = Car2.Get() as CarInfo;
            }
        }
        #endregion

        /// <summary>
        /// Определенный блок для определенного условия
        /// </summary>
        void ConditionControl()
        {
            switch (m_BlockType)
            {
                case Block.GoToZed: BlockGoToZed(); break;
                case Block.Shop: BlockShop(); break;
                case Block.GoToFire: PlayerDriveToTrack(); break;
                case Block.KillSecurity: BlockKillSecurity(); break;
                case Block.RemoveStars: RemoveTracer(); break;
                case Block.GoToPort: PlayerControlDriveToPort(); break;
            }
        }

        #region Endtarget

        [DoNotRename]
        public bool CharInIncassator()
        {
            // True only when veh1 exists and is the player's current vehicle. Condition_EndTarget
            // uses the same test.
            return PlayerController.I.PlayerTarget.GetCarControl.AAAAAAAAAAAAAApo() == veh1 && veh1 != null;
        }

        [DoNotRename]
        public void OnActivation_ClearStars()
        {
            // Writes the current veh1 back into the shared store.
            st.Veh1 = veh1;
        }

        /// <summary>
        /// Проверка звезд полиции
        /// </summary>
        [DoNotRename]
        public bool CheckStars()
        {
            // True once the police stars drop to 0 or below.
            return ControllerMiscPolice.I.Stars <= 0;
        }

        /// <summary>
        /// Блок ухода от полиции
        /// </summary>
        void RemoveTracer()
        {
            // Watches for the player leaving the van, calls AAAAAAAAAAAAAAAAAAAAAoj with veh1 for
            // the player and veh2 for Zed, and ties van deaths to failure.
            AddListenerGetOutOfVeh(true);
            MissionRunFromPolice();
            Player.Info.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoj(veh1, TypeOfPassengers.NoMatter);
            m_Zed.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoj(veh2, TypeOfPassengers.NoMatter);
            AddListenerVehicleDeath(true);
        }
        #endregion

        /// <summary>
        /// Блок поездки в порт
        /// </summary>
        void PlayerControlDriveToPort()
        {
            MissionGoToPort();
            if (m_ForAnalyticsPort != null)
            {
                // The handler is removed before it is added to prevent duplicates. It removes
                // itself on the first entry, so PlayerDriveToPort fires once.
                m_ForAnalyticsPort.Enter -= PlayerDriveToPortTriggerAnalytics;
                m_ForAnalyticsPort.Enter += PlayerDriveToPortTriggerAnalytics;
            }
            AddListenerVehicleDeath(true);
        }

        /// <summary>
        /// Analytics - Игрок едет в сторону порта
        /// </summary>
        void PlayerDriveToPortTriggerAnalytics()
        {
            m_ForAnalyticsPort.Enter -= PlayerDriveToPortTriggerAnalytics;
            if (PlayerDriveToPort != null)
            {
                PlayerDriveToPort();
            }
        }

        /// <summary>
        /// Достижение триггера порта
        /// </summary>
        [DoNotRename]
        public void OnActivation_EndTarget()
        {
            // isEndTarget makes OutOfVeh ignore later exits from the van.
            isEndTarget = true;
            TooltipShow(false, null);
            if (PlayerDriveInTriggerInPort != null)
            {
                PlayerDriveInTriggerInPort();
            }
        }

        [DoNotRename]
        public bool Condition_EndTarget() { return CharInIncassator(); }

        bool IGetObjectByKey<int, GameObject>.Get(int key, out GameObject value)
        {
            // Keys resolve through st.Get: 1 gives Zed, 2 gives van 1 and 3 gives van 2. Any other
            // key, or a destroyed object, returns false.
            value = st.Get(key);
            return value != null;
        }

        [DoNotRename]
        public bool Stage2()
        {
            return m_Stage2;
        }

        /// <summary>
        /// Окончание взаимодействия с шопом
        /// </summary>
        void OutEndShopTrigger(VehicleInfo vehicle)
        {
            // Apart from a failure, only the Shop block restores the star display. It does so once,
            // when Zed enters a vehicle, and then the handler removes itself.
            if (m_BlockType != Block.Shop)
                return;

            // Both null checks guard against Zed having been destroyed before the handler is
            // removed.
            SoundCarLogic(false);
            if (m_Zed == null || m_Zed.gameObject == null)
                return;
            m_Zed.GetCarControl.InVehicle -= OutEndShopTrigger;
        }

        /// <summary>
        /// Добавление ивентов смерти Зеда и его посадки в транспорт
        /// </summary>
        void AddListenerToZedSpawner(bool _on)
        {
            // When Zed is missing or destroyed, nothing is added or removed.
            if (m_Zed == null || m_Zed.gameObject == null)
                return;
            m_Zed.LifeControl.OnDeath -= SetMissionFail;
            m_Zed.GetCarControl.InVehicle -= OutEndShopTrigger;
            if (_on == true)
            {
                m_Zed.LifeControl.OnDeath += SetMissionFail;
                m_Zed.GetCarControl.InVehicle += OutEndShopTrigger;
            }
        }

        /// <summary>
        /// Condition Zed need to stay in vehicle
        /// </summary>
        [DoNotRename]
        public bool Condition_ZedNeedInVeh()
        {
            // False only while the player is in a vehicle without Zed. The starting -1 and the
            // state 0 both give true.
            return !(noZed == 1);
        }

        /// <summary>
        /// Неприкосновенность машин
        /// </summary>
        void VehicleImmortal(bool Set)
        {
            // With true, each van cannot die, cannot be entered and is not a target. With false,
            // all three are lifted. A missing van is skipped.
            if (veh1 != null)
            {
                veh1.LifeControl.Immortal = Set;
                veh1.DetailsVehicle.BlockSeat = Set;
                veh1.DetailsVehicle.BlockHowTarget = Set;
            }
            if (veh2 != null)
            {
                veh2.LifeControl.Immortal = Set;
                veh2.DetailsVehicle.BlockSeat = Set;
                veh2.DetailsVehicle.BlockHowTarget = Set;
            }
        }

        [DoNotRename]
        public bool CheckPlayerInVeh1()
        {
            // False when veh1 is null, even if the player is on foot.
            return veh1 != null && GetPlayerVehicle() == veh1;
        }

        [DoNotRename]
        public void TempTeleportPlayer()
        {
            Player.CurrentObjectPlayerControl.position = new Vector3(-400f, 20f, 860f);
        }

        void RemoveEvents()
        {
            // Drops the player, van-exit and shop listeners, resets the local waypoint and hides
            // the tooltip.
            AddListenerPlayerDead(false);
            AddListenerGetOutOfVeh(false);
            ResetLocalWaypoint();
            ConnectTo(false);
            TooltipShow(false, null);
        }

        /// <summary>
        /// завершение миссии
        /// </summary>
        protected void CompleteMission01(bool complete)
        {
            if (complete)
            {
                // On success the stored objects stay alive for the next block. Only their
                // listeners are removed, unless this was the GoToPort block, which clears st.
                AddListenerToZedSpawner(false);
                AddListenerVehicleDeath(false);
                if (m_BlockType == Block.GoToPort)
                {
                    st.RemoveData();
                }
            }
            else
            {
                // A failure in any block destroys the stored vans and Zed, so the next attempt
                // spawns them again, and shows the stars the Shop block may have hidden.
                st.RemoveData();
                SoundCarLogic(false);
            }
            // IsMissionEnd is set before teardown, so Update stops acting on this object before it
            // is destroyed.
            IsMissionEnd = true;
            RemoveEvents();
            Destroy(gameObject);
        }

        /// <summary>
        /// Поиск тригера на сцене и проверка его состояния
        /// </summary>
        void CheckTriggerPlayer()
        {
            // The waypoint is checked only when m_CheckTimer runs out, not on every frame. The
            // timer is reset after each check.
            if (m_CheckTimer.UpdateAndCheckEnd())
            {
                SimpleWaypoint waypoint = GetCurrentTask();
                if (waypoint != null)
                {
                    // The player position passes through the shared playerDestination. The current
                    // waypoint decides whether its trigger is met.
                    waypoint.Check(playerDestination.SetPosition(Player.CurrentObjectPlayerControl.position));
                }
                m_CheckTimer.Reset();
            }
        }

        /// <summary>
        /// Hit update
        /// </summary>
        void Update()
        {
            if (IsMissionEnd)
                return;
            // Guards are pushed every frame only after SecurityAttack has finished its setup.
            if (m_IsFight)
                NPCUpdateManyTarget();
            CheckTriggerPlayer();
            if (zedCarCheck)
                CheckingCarsByZed();
        }

        /// <summary>
        /// Охрана атакует игрока
        /// </summary>
        void NPCUpdateManyTarget()
        {
            for (int i = 0; i < Security.Length; i++)
            {
                // Living guards get the player as target and attack input each frame. Dead guards
                // have their AI target cleared.
                if (Security[i].LifeControl.isLived)
                {
                    Security[i].CombatControl.Target = Player.Info.TF;
                    Security[i].CombatControl.InputData.Attack = 1;
                }
                else
                {
                    Security[i].AI.SetTarget(null);
                }
            }
        }

        /// <summary>
        /// Проверка, что Зед едет вместе с игроком
        /// </summary>
        void CheckingCarsByZed()
        {
            bool playerInVehicle = IsPlayerInVehicle();
            bool zedInVehicle = m_Zed.GetCarControl.CharInVehicle;

            // Only in the shop block, both being on foot prompts the Zed dialog. GoToZed shows it
            // once.
            if (m_BlockType == Block.Shop)
            {
                if (!playerInVehicle && !zedInVehicle)
                {
                    GoToZed();
                }
            }

            // For example, when the player drives off and leaves Zed on foot, newV is 1. The
            // current tooltip is saved and replaced with the pick-up prompt. When Zed boards, newV
            // becomes 0 and the saved text returns. The tooltip changes only when the state
            // changes.
            int newV = playerInVehicle && !zedInVehicle ? 1 : 0;
            if (newV != noZed)
            {
                noZed = newV;
                if (noZed == 1)
                {
                    MissionTooltip.Show();
                    SaveLastMsg();
                    MissionBuyClothesAnswer();
                }
                else
                {
                    CheckLastMsg();
                }
            }
        }

        /// <summary>
        /// Создание Зеда из спавнера
        /// </summary>
        void CreateOrAssignZedStack()
        {
            // The GoToZed block never spawns Zed. m_Zed keeps its serialized value there.
            if (m_BlockType == Block.GoToZed)
                return;

            if (m_ZedSpawner == null)
                return;

            m_ZedSpawner.gameObject.SetActive(true);
            // The spawned object must carry a CharacterInfo, which then gets the death and
            // boarding listeners.
            m_Zed = m_ZedSpawner.Get().GetComponent<CharacterInfo>();
            AddListenerToZedSpawner(true);
            // Zed gets M_2004 as his current weapon, with skin 0.
            CharacterInventory zedInventory = m_Zed.Inventory;
            if (zedInventory != null)
            {
                zedInventory.Weapons.AddOrActivateWeapon(WeaponsKinds.M_2004);
                zedInventory.Weapons.SetCurrentWeapon(WeaponsKinds.M_2004);
                zedInventory.Weapons.AddWeaponData(WeaponsKinds.M_2004, false);
                zedInventory.Weapons.CurrentWeapon.SkinID = 0;
            }
        }

        /// <summary>
        /// Создание или получение машин и Зеда из хранилища
        /// </summary>
        void SetVehicleToVeh()
        {
            // If either stored van is missing, both are destroyed and respawned, so the pair
            // always comes from the same spawn. For example, if Veh1 is alive and Veh2 was
            // destroyed, Veh1 is destroyed as well.
            if (st.Veh1 == null || st.Veh2 == null)
            {
                st.FindVehicleAndDestroy(st.Veh1);
                st.FindVehicleAndDestroy(st.Veh2);
                InitCarSpawner();
                st.Veh1 = veh1; st.Veh2 = veh2;
                if (veh1 != null)
                {
                    // Unparenting keeps the vans alive when CompleteMission01 destroys this
                    // object, so the next block can reuse them through st.
                    veh1.transform.SetParent(null);
                }
                if (veh2 != null)
                {
                    veh2.transform.SetParent(null);
                }
            }
            if (st.Zed == null)
            {
                CreateOrAssignZedStack();
                st.Zed = m_Zed;
                if (m_Zed != null)
                {
                    m_Zed.transform.SetParent(null);
                }
            }
            else
            {
                // A stored Zed is reused, and only the listeners are attached to this object.
                m_Zed = st.Zed;
                AddListenerToZedSpawner(true);
            }
            // Local fields are taken from st, so respawned and reused vans follow the same path.
            veh1 = st.Veh1;
            veh2 = st.Veh2;
        }
        #endregion

        /// <summary>
        /// Хранилище данных между блоками миссии
        /// </summary>
        static class st
        {
            /// <summary>
            /// Static fields outlive every mission object. That is how vans and Zed pass between
            /// blocks until RemoveData clears them.
            /// </summary>
            public static GroundVehicle Veh1;
            public static GroundVehicle Veh2;
            public static CharacterInfo Zed;

            public static GameObject Get(int id)
            {
                if(id == 1)
                {
                    return Zed == null ? null : Zed.gameObject;
                }
                else if(id == 2)
                {
                    return Veh1 == null ? null : Veh1.gameObject;
                }
                else if(id == 3)
                {
                    return Veh2 == null ? null : Veh2.gameObject;
                }

                return null;
            }

            //Уничтожение данных
            public static void RemoveData()
            {
                FindVehicleAndDestroy(Veh1);
                FindVehicleAndDestroy(Veh2);
                FindVehicleAndDestroy(Zed);
            }

            /// <summary>
            /// да. вот так решил - негоден - уничтожить!
            /// </summary>
            public static void FindVehicleAndDestroy(MonoBehaviour vehicle)
            {
                // Unity's null check also catches objects already destroyed. Destruction is
                // delayed by 0.1 seconds.
                if (vehicle != null)
                {
                    GameObject go = vehicle.gameObject;
                    if (go != null)
                    {
                        Destroy(go, 0.1f);
                    }
                }
            }

            public static void SetData(GroundVehicle V1, GroundVehicle V2, CharacterInfo Z)
            {
                Veh1 = V1;
                Veh2 = V2;
                Zed = Z;
            }
        }

        /// <summary>
        /// Unity serializes m_BlockType by number, so these values must keep their numbers for
        /// existing scene data.
        /// </summary>
        private enum Block
        {
            GoToZed = 0,
            Shop = 1,
            GoToFire = 2,
            KillSecurity = 3,
            RemoveStars = 4,
            GoToPort = 5,
        }
    }
}
