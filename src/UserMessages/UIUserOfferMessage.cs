/*
 * Shows one of several offer views chosen by TypeOffer and reports which button closed it. Awake
 * hooks the button group of each container to one shared handler. SetParameters turns on the
 * containers whose Type matches the request and turns off all the others. Button callbacks with
 * state false call Active(false) and raise ButtonStatus with the button mapped from its id.
 */
using System;
using UnityEngine;

namespace UserMessages {
    public class UIUserOfferMessage : UIUserMessageElement {
        #region Data
        [SerializeField]
        private OfferContainer[] Offers;
        [SerializeField]
        private int iCancel;
        [SerializeField]
        private int iAccept = 1;
        [SerializeField]
        private int iExit = 2;
        #endregion

        public event Action<TypeUserMessage, TypeButton> ButtonStatus;

        private void Validate() {
        }

        private void Awake() {
            Validate();
            LocalInit();
        }

        private void LocalInit() {
            Action<int, bool> callback = OnClickButtonsExtraHelp;
            for (int i = 0; i < Offers.Length; i++) {
                Offers[i].Init(callback);
            }
        }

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
        [Serializable]
        private class OfferContainer {
            public TypeOffer Type;
            [SerializeField]
            private UIOffer Offer;
            [SerializeField]
            private UIPointerDownUpElements Buttons;

            public void Init(Action<int, bool> callbackBtns) {
                if (Buttons != null) {
                    // Removing the handler before adding it keeps a repeated Init from subscribing
                    // it twice.
                    Buttons.Callback -= callbackBtns;
                    Buttons.Callback += callbackBtns;
                }
            }

            public void Active(bool state, string buttonAcceptText, bool additional = false) {
                if (Offer != null) {
                    Offer.Active(state, buttonAcceptText, additional);
                }
            }
        }

        public override bool SetParameters(DefaultUserMessageUIParams prms) {
            var userMessages = prms as UserOfferMessageUIParams;
            if (userMessages == null) {
                return false;
            }

            bool state = false; 
            bool isEnabled = false;
            for (int i = 0; i < Offers.Length; i++) {
                var offer = Offers[i];
                // Every container is updated, so offers shown earlier are turned off too. If
                // several containers share the requested Type, each is shown and Active(true) runs
                // once for each.
                state = offer.Type == userMessages.Type;
                if (state) {
                    isEnabled = true;
                    Active(true);
                }
                // The additional flag is true only for the Review show type.
                offer.Active(state, userMessages.ButtonAcceptMessage, userMessages.ShowType == ShowTypeOffer.Review);
            }            
            // With no matching container, all offers end up off, Active(true) is never called and
            // the result is false.
            return isEnabled;
        }
    }
}
