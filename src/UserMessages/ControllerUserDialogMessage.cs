/*
 * Builds two reusable rewarded-ad prompts, one for death and one for a failed mission, and shows
 * them through ManagerUserMessages. The texts are chosen once in Start from StaticData.RUL and the
 * accept sprite is read from SpriteData.I, so both must be ready by then, and a later language
 * change does not update the prompts. Each show call refreshes isAccept from
 * AdGenerator.CanShowReward(), hides any open message, swaps in the caller's callbacks and then
 * displays the prompt.
 */
using UnityEngine;
using System;

namespace UserMessages
{
    public class ControllerUserDialogMessage : MonoBehaviour
    {
        public static ControllerUserDialogMessage I;

        private UserDialogMessageParams _MessageGameOver;
        private UserDialogMessageParams _MessageLossComplited;

        private void Awake()
        {
            // Set in Awake so other scripts can reach it from their Start, but the prompts
            // themselves exist only after this object's Start has run.
            I = this;
        }

        void Start()
        {
            InitMessageParams();
        }

        public event Action<int> ResultButtonClick;

        void InitMessageParams()
        {
            _MessageGameOver = new UserDialogMessageParams()
            {
                UIParams = new UserMessageUIParams()
                {
                    main = StaticData.RUL ? "Ты погиб.\n Продолжить?" : "You died.\n Continue?",
                    cancel = StaticData.RUL ? "Рестарт" : "Restart",
                    accept = StaticData.RUL ? "Бесплатно" : "Free",
                    mainSprite = null,
                    IsADS = true,
                    acceptSprite = SpriteData.I.AdVideoWatch
                }
            };

            _MessageLossComplited = new UserDialogMessageParams()
            {
                UIParams = new UserMessageUIParams()
                {
                    main = StaticData.RUL ? "Миссия провалена.\n Продолжить с контрольной точки?" : "Mission failed.\n Continue from last checkpoint?",
                    cancel = StaticData.RUL ? "Сначала" : "Try again",
                    accept = StaticData.RUL ? "C контрольной точки" : "From last checkpoint",
                    mainSprite = null,
                    IsADS = true,
                    acceptSprite = SpriteData.I.AdVideoWatch
                }
            };
        }

        void Show(DefaultUserMessageParams prmts)
        {
            ManagerUserMessages.Hide();
            ManagerUserMessages.ShowUserMessage(prmts);
        }

        #region public

        public void ShowGameOverMessage(Action onAccept, Action onCancel)
        {
            _MessageGameOver.UIParams.isAccept = AdGenerator.CanShowReward();
            // The same params object is reused, so an open prompt is hidden (running its own
            // OnCancel) before this call overwrites the callbacks.
            ManagerUserMessages.Hide();
            _MessageGameOver.OnAccept = onAccept;
            _MessageGameOver.OnCancel = onCancel;
            Show(_MessageGameOver);
        }

        /// <summary>
        /// Mirrors ShowGameOverMessage with the checkpoint prompt, and the same hide-before-assign
        /// order is required here.
        /// </summary>
        public void ShowLossMessage(Action onAccept, Action onCancel)
        {
            _MessageLossComplited.UIParams.isAccept = AdGenerator.CanShowReward();
            ManagerUserMessages.Hide();
            _MessageLossComplited.OnAccept = onAccept;
            _MessageLossComplited.OnCancel = onCancel;
            Show(_MessageLossComplited);
        }
        #endregion
    }
}
