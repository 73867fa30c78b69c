/*
 * Fills a dialog from UserMessageUIParams, shows it, then reports which button closed it. For the
 * main, cancel and accept parts, SetParameters chooses between a text placed beside an image and a
 * separate text-only element, depending on whether a sprite is given. It also sets the accept
 * button's colour and active state and the cancel button's sprite, then calls Active(true). Button
 * callbacks with state false and a completed slide on SlideEvent both call Active(false), but only
 * the button callbacks raise ButtonStatus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UserMessages {
    public class UIUserDialogMessage : UIUserMessageElement {
        #region Data
        /// <summary>
        /// Ids of the buttons in Buttons; they map callback ids to TypeButton and address SetColor,
        /// SetSprite and SetButtonActive.
        /// </summary>
        [SerializeField]
        private int iCancel;
        [SerializeField]
        private int iAccept = 1;
        [SerializeField]
        private int iExit = 2;
        [SerializeField]
        private Text MainMessage;
        [SerializeField]
        private Text MainMesageOnly;
        [SerializeField]
        private Image MainImage;
        [SerializeField]
        private Image MainImageOnly;
        [SerializeField]
        private Text CancelMessage;
        [SerializeField]
        private Text CancelMessageOnly;
        [SerializeField]
        private Image CancelImage;
        [SerializeField]
        private Text AcceptMesssage;
        [SerializeField]
        private Text AcceptMesssageOnly;
        [SerializeField]
        private Image AcceptImage;
        [SerializeField]
        private UIPointerDownUpElements Buttons;
        [SerializeField]
        private Sprite Cancel;
        [SerializeField]
        private Sprite Accept;
        [SerializeField]
        private Sprite Default;

        [SerializeField]
        private Color Green;
        [SerializeField]
        private Color Gray;

        [SerializeField]
        private UISlideEvent SlideEvent;
        #endregion

        public event Action<TypeUserMessage, TypeButton> ButtonStatus;

        private void Validate() {
        }

        private void Awake() {
            if (Buttons) {
                Buttons.Callback += OnClickButtonsExtraHelp;
            }
            Validate();
            if (SlideEvent) {
                SlideEvent.Slide += OnSlide;
            }
        }

        private void OnSlide() {
            Active(false);
        }

        /// <summary>
        /// Calls with state true are ignored, so only the false call closes the dialog. Ids are
        /// checked in the order accept, cancel, exit, so if two are set equal the first match wins,
        /// and an id matching none is reported as Error.
        /// </summary>
        private void OnClickButtonsExtraHelp(int id, bool state) {
            if (state) {
                return;
            }
            Active(false);
            if (ButtonStatus != null) {
                var btn = TypeButton.Error;
                if (id == iAccept) {
                    btn = TypeButton.Accept;
                } else if (id == iCancel) {
                    btn = TypeButton.Cancel;
                } else if (id == iExit) {
                    btn = TypeButton.Exit;
                }
                ButtonStatus(TypeMessage, btn);
            }
        }

        [SerializeField] private GameObject ADS;
        public override bool SetParameters(DefaultUserMessageUIParams prms) {
            var userMessages = prms as UserMessageUIParams;
            // Any other parameter type returns false and leaves every element as it was.
            if (userMessages == null) {
                return false;
            }

            // The ad element shows only when the accept button does and IsADS is set.
            if (ADS != null) ADS.SetActive(userMessages.isAccept && userMessages.IsADS);

            var hasMainSprite = userMessages.mainSprite != null;
            var isAccept = userMessages.isAccept;
            var hasAcceptSprite = userMessages.acceptSprite != null;
            var hasCancelSprite = userMessages.cancelSprite != null;
            var hasAcceptText = !string.IsNullOrEmpty(userMessages.accept);
            var hasMainText = !string.IsNullOrEmpty(userMessages.main);

            // True when there is a main sprite but no main text and MainImageOnly is assigned; the
            // sprite then goes to MainImageOnly instead of MainImage.
            var MainByOnlyText = !hasMainText && MainImageOnly && hasMainSprite;


            /* основной текст */
            if (MainMessage) {
                // IgnoreMainOnly keeps the text beside the image even without a sprite. Example:
                // with no sprite and IgnoreMainOnly false, MainMesageOnly shows the text and
                // MainMessage is hidden; with both a sprite and text, MainMessage and MainImage
                // are both shown.
                if (hasMainSprite || userMessages.IgnoreMainOnly) {
                    MainMessage.text = userMessages.main;
                }
                MainMessage.enabled = hasMainSprite || userMessages.IgnoreMainOnly;
            }
            if (MainMesageOnly) {
                if (!hasMainSprite && !userMessages.IgnoreMainOnly) {
                    MainMesageOnly.text = userMessages.main;
                }
                MainMesageOnly.enabled = !hasMainSprite && !userMessages.IgnoreMainOnly;
            }
            if (MainImageOnly) {
                MainImageOnly.enabled = MainByOnlyText;
                if (MainByOnlyText) {
                    MainImageOnly.sprite = userMessages.mainSprite;
                }
            }
            if (MainImage) {
                MainImage.enabled = hasMainSprite && !MainByOnlyText;
                if (hasMainSprite && !MainByOnlyText) {
                    MainImage.sprite = userMessages.mainSprite;
                }
            }

            /* сообщения об отмене */
            if (CancelImage) {
                // The sprite is assigned even when it is null, in which case the image stays
                // disabled.
                CancelImage.enabled = userMessages.cancelSprite != null;
                CancelImage.sprite = userMessages.cancelSprite;
            }
            // Cancel text goes beside the image when there is a cancel sprite and to
            // CancelMessageOnly otherwise, even when the text is empty.
            if (CancelMessage) {
                CancelMessage.enabled = hasCancelSprite;
                if (hasCancelSprite) {
                    CancelMessage.text = userMessages.cancel;
                }
            }
            if (CancelMessageOnly) {
                CancelMessageOnly.enabled = !hasCancelSprite;
                if (!hasCancelSprite) {
                    CancelMessageOnly.text = userMessages.cancel;
                }
            }

            /* сообщения о согласии */
            if (AcceptMesssage) {
                // Every accept element stays hidden when isAccept is false, whatever sprite or
                // text is given.
                AcceptMesssage.enabled = isAccept && hasAcceptSprite;
                if (isAccept && hasAcceptSprite) {
                    AcceptMesssage.text = userMessages.accept;
                }
            }
            if (AcceptMesssageOnly) {
                AcceptMesssageOnly.enabled = isAccept && !hasAcceptSprite;
                if (isAccept && !hasAcceptSprite) {
                    AcceptMesssageOnly.text = userMessages.accept;
                }
            }
            if (AcceptImage) {
                AcceptImage.enabled = hasAcceptSprite && isAccept;
                if (hasAcceptSprite && isAccept) {
                    AcceptImage.sprite = userMessages.acceptSprite;
                }
            }
            
            /* обновления кнопки */
            if (Buttons) {
                // When isAccept is false, the accept button is both greyed out and deactivated.
                Buttons.SetColor(iAccept, isAccept ? Green : Gray);
                var sprite = Default;
                // TypeCancel Red puts the Cancel sprite on the cancel button, Green the Accept sprite.
                // Any other value keeps Default.
                if (userMessages.TypeCancel == TypeSpriteButton.Red) {
                    sprite = Cancel;
                } else if (userMessages.TypeCancel == TypeSpriteButton.Green) {
                    sprite = Accept;
                }
                Buttons.SetSprite(iCancel, sprite);
                Buttons.SetButtonActive(iAccept, isAccept);
            }
            Active(true);
            return true;
        }
    }
}
