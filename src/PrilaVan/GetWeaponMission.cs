using System;
using UnityEngine;
using Obfuscator.Attribute;

namespace PrilaVan
{
    /// <summary>
    /// Mission that waits for the player to buy a weapon. It either finds the purchase already made
    /// or listens to the shop's buy event.
    /// </summary>
    public class GetWeaponMission : IMission
    {

        /// <summary>
        /// Категория оружия
        /// </summary>
        [SerializeField]
        private WeaponsSubTypes m_Category;
        [SerializeField]
        private WeaponsKinds m_Kind;
        /// <summary>
        /// Считается ли купленным ячейка в счет покупки?
        /// </summary>
        [SerializeField]
        private bool m_CountAsCage;
        /// <summary>
        /// Количество оружие для покупки
        /// </summary>
        [SerializeField]
        private int m_Count;
        /// <summary>
        /// Сообщение внутри миссии
        /// </summary>
        [SerializeField]
        private TempLocalization m_MessageKey;

        /// <summary>
        /// Действие покупки
        /// </summary>
        public event Action<WeaponsSubTypes, WeaponsKinds> BuyWeapon;

        /// <summary>
        /// Куплено ли оружие
        /// </summary>
        private bool buyWeapon;

        /// <summary>
        /// Asks the helper again each time instead of reading the buyWeapon flag.
        /// </summary>
        protected bool CheckMission()
        {
            return IsWeaponBought();
        }

        /// <summary>
        /// Покупали ли мы оружие
        /// </summary>
        private bool IsWeaponBought()
        {
            return Tutorial.CharacterHelper.IsPlayerHasMinAmountAmmo(m_Category, m_Count, m_CountAsCage);
        }

        /// <summary>
        /// Задание к покупке
        /// </summary>
        private void AskBuyWeapon()
        {
            //проверяем куплено ли оружие
            buyWeapon = IsWeaponBought();
            if (!buyWeapon)//если не куплено ждем его покупки
            {
                // Subscribes only when nothing is bought yet. The handler removes itself after a
                // sniper purchase.
                House.ShopWeapon.BuyEvent += OnBuyWeapon;
                TooltipShow(true, (string)m_MessageKey);
            }
        }

        void Start()
        {
            IsMissionEnd = true; //задача для миссий инсталляции, чтобы сразу комментарий после инсталтяции появлялся
            ActivateMission();
        }

        /// <summary>
        /// активация миссии
        /// </summary>
        protected new void ActivateMission()
        {
            base.EndInit();
            // Both completion and failure end in EndInstalMission, which destroys this object.
            OnCompleteMission += EndInstalMission;
            OnMissionFailed += (GameObject GO) => EndInstalMission(false);
            PlayerController.I.ControlHealth.Healther.OnDeath += LoseGame;//подписка на смерть игрока
            AskBuyWeapon();
        }
        /// <summary>
        /// событие смерти игрока
        /// </summary>
        private void LoseGame(GameObject go)
        {
            OnMissionFailed(go);
        }

        /// <summary>
        /// Задание для покупки оруждия
        /// выполнено ли?
        /// </summary>
        [DoNotRename]
        public bool CheckBuyWeapon()
        {
            return buyWeapon;
        }

        /// <summary>
        /// Обработка покупки оружия
        /// </summary>
        private void OnBuyWeapon(WeaponsSubTypes sT, WeaponsKinds kind)
        {
            // Only sniper purchases are counted. Other purchases leave the handler subscribed.
            if (sT == WeaponsSubTypes.SNIPER)
            {
                // Unsubscribes before raising BuyWeapon, so a sniper purchase is handled only
                // once.
                House.ShopWeapon.BuyEvent -= OnBuyWeapon;
                buyWeapon = true;
                if (BuyWeapon != null)
                {
                    BuyWeapon(sT, kind);
                }
            }
        }

        private void EndMission()
        {
            // Removed first so that a later death no longer raises OnMissionFailed for this
            // mission.
            PlayerController.I.ControlHealth.Healther.OnDeath -= LoseGame;//отписка от смерти игрока
            TooltipShow(false, null);
            ResetLocalWaypoint();
        }

        /// <summary>
        /// закончил ли игрок задание
        /// </summary>
        protected void EndInstalMission(bool complete)
        {
            IsMissionEnd = true;
            EndMission();
            // Comes after EndMission, so the tooltip is hidden and the death handler removed
            // before the object goes.
            Destroy(gameObject);//нужно удалить объект
        }
    }
}
