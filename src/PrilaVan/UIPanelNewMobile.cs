/*
 * Panel for type 0 calls that shows who is calling and a single answer button, with texts in one
 * of two languages chosen by StaticData.RUL. SetCaller builds the header. A button release closes
 * the panel, and only button id 0 raises Answer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    public class UIPanelNewMobile : IPanelElementUI
    {
        public event Action Reject;
        public event Action Answer;

        [SerializeField]
        private Text m_HeaderText;
        [SerializeField]
        private Text m_ButtonText;
        [SerializeField]
        private UIPointerDownUpElements m_Buttons;


        private string strCalling;
        private string defaultName = "Mobile";
        /// <summary>
        /// Guards Awake so SetCaller can run it early, before Unity does, without repeating the
        /// setup.
        /// </summary>
        private bool init = false;

        private void Awake()
        {
            if (init)
                return;

            m_ButtonText.text = StaticData.RUL ? "ПРИНЯТЬ ЗВОНОК" : "ANSWER THE CALL";
            strCalling = StaticData.RUL ? "ЗВОНИТ " : " CALLING";
            init = true;
        }
        // Use this for initialization
        void Start()
        {
            m_Buttons.Callback += OnClick;
        }
        private void OnClick(int id, bool state)
        {
            if (state)
                return;
            Active(false);
            switch (id)
            {
                case 0: if (Answer != null) Answer();break;
            }
        }

        public void SetCaller(string _name)
        {
            if (string.IsNullOrEmpty(strCalling))
                Awake();
            if (string.IsNullOrEmpty(_name))
                _name = defaultName;
            // The calling text goes before the name when RUL is set and after it otherwise. With
            // RUL false and the name Driver, the header reads "Driver CALLING", using the leading
            // space in strCalling.
            m_HeaderText.text = StaticData.RUL ? strCalling+_name : _name + strCalling;
        }

    }
}
