/*
 * Shows one of several full-screen tutorial overlays while the game is paused, then dismisses it
 * on the right input. ShowTutorial finds the TextElements entry whose Type matches, fills its
 * labels through SetTexts, starts MoveLoop animations and blocks raycasts. EnableInputDelayed
 * later wires OnClick or OnInteractiveButton to the UI. Either handler calls HideTutorial, which
 * undoes these steps and raises TutorialIsOff. The facade getters hand the shootout finger, trace,
 * points and shooting text to NewShootoutTutorial, which animates them itself.
 */
namespace PrilaVan
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class SplashTutorial : MonoBehaviour
    {
        /// <summary>
        /// Singleton set in Awake; a second instance destroys only its own component.
        /// </summary>
        public static SplashTutorial I;

        [Serializable]
        public class TextInfo
        {
            public string Name;
            public Text Txt;
        }

        /// <summary>
        /// One entry per tutorial kind, and ShowTutorial uses the first one whose Type matches.
        /// HandPosition is only tested for null: when it is set, the hand moves by HandShifting,
        /// which PlusButton also uses for the triangle.
        /// </summary>
        [Serializable]
        public class TextElements
        {
            public SplashTutorialType Type;
            public GameObject GO;
            public RectTransform HandPosition;
            public Vector2 HandShifting;
            public TextInfo[] Texts;
        }

        [SerializeField] private Text m_ForShootingTutorial;
        [SerializeField] private RectTransform m_ForShootoutTutorial;
        [SerializeField] private RectTransform m_ForShootoutTraceTutorial;
        [SerializeField] private Transform m_ParentPointsForShootoutTutorial;

        [SerializeField] private RectTransform hand;
        [SerializeField] private RectTransform m_leftFinger;
        [SerializeField] private RectTransform m_rightFinger;
        [SerializeField] private RectTransform m_TriangleForPlus;
        [SerializeField] private AnimationCurve handCurve;

        [SerializeField] private Text buttonText;

        [SerializeField] private UIPointerDownUpElements button;

        [SerializeField] private UIPointerDownUpElements m_InteractiveButtons;
        [SerializeField] private TextElements[] textElem;

        [SerializeField] private UIPointerDownUpElements m_BackGround;

        public event Action TutorialIsOff;

        /// <summary>
        /// Index into textElem of the tutorial on screen, or -1 when ShowTutorial found no match;
        /// HideTutorial reads it back.
        /// </summary>
        private int typeTutor;

        private GameObject go;
        private Coroutine crtn;
        private Coroutine crtnMove1;
        private Coroutine crtnMove2;

        /// <summary>
        /// Records whether the joystick was visible, so HideTutorial shows it again only in that
        /// case.
        /// </summary>
        private bool joystickIsBeenActive;
        private Image m_BackgroundImage;

		private void Awake()
		{
			if (I != null)
				Destroy(this);
			else
				I = this;

            // Every panel and the hand's parent start hidden until ShowTutorial turns them on.
            go = hand.transform.parent.gameObject;
            go.SetActive(false);

            for (int i = 0; i < textElem.Length; i++)
            {
                textElem[i].GO.SetActive(false);
            }

			#region Static text
			// StaticData.RUL picks the Russian label, otherwise the English one; SetTexts and
			// NewShootoutTutorial use the same switch.
			buttonText.text = StaticData.RUL ? "ПОНЯТНО" : "OK";
			#endregion

			m_ForShootingTutorial.gameObject.SetActive(false);
            m_ForShootoutTutorial.gameObject.SetActive(false);
            m_ForShootoutTraceTutorial.gameObject.SetActive(false);
            m_ParentPointsForShootoutTutorial.gameObject.SetActive(false);

            // Cached so ShowTutorial, EnableInputDelayed and OnDisable can switch background
            // clicks on and off.
            m_BackgroundImage = m_BackGround.GetComponent<Image>();
        }

        #region --Facade--
        public Text GetShootingText()
        {
            return m_ForShootingTutorial;
        }

        public RectTransform GetShootoutFinger()
        {
            return m_ForShootoutTutorial;
        }

        public RectTransform GetShootoutFingerTrace()
        {
            return m_ForShootoutTraceTutorial;
        }

        public Transform GetShootoutFingerPoints()
        {
            return m_ParentPointsForShootoutTutorial;
        }
        #endregion

        public static event Action MissClickTutorSplashScreen;

        [ContextMenu("Test")]
        private void TestPlusButton()
        {
            ShowTutorial(SplashTutorialType.PlusButton);
        }

        public void ShowTutorial(SplashTutorialType type)
        {
            var getUI = transform.GetChild(0).gameObject;
			getUI.SetActive(true);

            typeTutor = -1;

            for (int i = 0; i < textElem.Length; i++)
            {
                if (textElem[i].Type == type)
                {
                    typeTutor = i;
                    break;
                }
            }

            // With no matching entry nothing else is set up, the game is not paused and no input
            // is wired.
            if (typeTutor == -1)
                return;

            SetTexts(textElem[typeTutor].Texts, type);

            textElem[typeTutor].GO.SetActive(true);

            if (textElem[typeTutor].HandPosition != null)
            {
                hand.gameObject.SetActive(true);
                // The hand follows handCurve; crtn is kept so HideTutorial can stop it.
                crtn = StartCoroutine(MoveLoop(textElem[typeTutor].HandShifting, hand, handCurve));
            }
            if (type == SplashTutorialType.Moving)
            {
                MissionTooltip.Instance.AAAAAAAAAAAAAAAAAdf();

                // Moving runs two more loops: the left finger bobs 40 units vertically and the
                // right one sweeps 100 units horizontally.
                crtnMove1 = StartCoroutine(MoveLoop(new Vector2(0, 40), m_leftFinger));
                crtnMove2 = StartCoroutine(MoveLoop(new Vector2(100, 0), m_rightFinger));
            }

            if (type == SplashTutorialType.PlusButton)
            {
                // The real plus button stays hidden while the triangle loops; case 1 of
                // OnInteractiveButton shows it again.
                BonusesController.Instance.PlusButton.gameObject.SetActive(false);

                crtn = StartCoroutine(MoveLoop(textElem[typeTutor].HandShifting, m_TriangleForPlus, handCurve));
            }

            GameController.SetPause_t(true);

            joystickIsBeenActive = MobileJoystick.I.gameObject.activeSelf;

            if (joystickIsBeenActive)
            {
                MobileJoystick.I.Hide();
            }

            // Until the delay ends, the background and both interactive buttons are set below not
            // to take raycasts.
            StartCoroutine(EnableInputDelayed(type));

            m_BackgroundImage.raycastTarget = false;
            m_InteractiveButtons.RaycastObject(0, false);
            m_InteractiveButtons.RaycastObject(1, false);
        }

        /// <summary>
        /// Counts 1.5 seconds down with TimeManager.UnscaledDeltaTime before accepting input.
        /// </summary>
        private IEnumerator EnableInputDelayed(SplashTutorialType type)
        {
            float time = 1.5f;
            while(time > 0)
            {
                time -= TimeManager.UnscaledDeltaTime;
                yield return null;
            }

            // CarDrive and Moving are dismissed by releasing anywhere on the background. Other
            // types listen to the interactive buttons, but only CarSeat enables button 0 and only
            // PlusButton enables button 1.
            if (type == SplashTutorialType.CarDrive || type == SplashTutorialType.Moving)
            {
                m_BackGround.Callback += OnClick;
                m_BackgroundImage.raycastTarget = true;
            }
            else
            {
                m_InteractiveButtons.Callback += OnInteractiveButton;

                if (type == SplashTutorialType.CarSeat)
                {
                    m_InteractiveButtons.RaycastObject(0, true);
                }
                if (type == SplashTutorialType.PlusButton)
                {
                    m_InteractiveButtons.RaycastObject(1, true);
                }
            }
        }

        /// <summary>
        /// Turns all three raycast targets back on so the disabled overlay does not leave them off.
        /// </summary>
        private void OnDisable()
        {
            m_BackgroundImage.raycastTarget = true;
            m_InteractiveButtons.RaycastObject(0, true);
            m_InteractiveButtons.RaycastObject(1, true);
        }

        /// <summary>
        /// Reverses ShowTutorial: it stops the animations, unpauses, restores the joystick, drops
        /// both input handlers and hides the root child. TutorialIsOff is raised last, after that
        /// state is restored. Removing a delegate that was never added does nothing.
        /// </summary>
        public void HideTutorial()
        {
            textElem[typeTutor].GO.SetActive(false);

            // Stopping crtn also hides the hand, including for PlusButton, where crtn drove the
            // triangle.
            if (crtn != null)
            {
                StopCoroutine(crtn);
                crtn = null;
                hand.gameObject.SetActive(false);
            }

            // Only when typeTutor is 2 are the two finger loops stopped and the second
            // MissionTooltip call made.
            if (typeTutor == 2)
            {
                MissionTooltip.Instance.AAAAAAAAAAAAAAAAAbd();

                if (crtnMove1 != null)
                {
                    StopCoroutine(crtnMove1);
                    crtnMove1 = null;
                }

                if (crtnMove2 != null)
                {
                    StopCoroutine(crtnMove2);
                    crtnMove2 = null;
                }
            }

            GameController.SetPause_t(false);

            if (joystickIsBeenActive)
            {
                MobileJoystick.I.Show();
            }

            m_BackGround.Callback -= OnClick;

            m_InteractiveButtons.Callback -= OnInteractiveButton;

            transform.GetChild(0).gameObject.SetActive(false);

            if (TutorialIsOff != null)
                TutorialIsOff();
        }

        /// <summary>
        /// Loops forever between the start position plus shift and the start position, which is
        /// read once when the loop begins. time climbs from 0 to 1 over one second of unscaled
        /// delta time, then falls back. Because Lerp runs from endPos to starPos, time 0 puts the
        /// target at start plus shift. Example: shift (0, 40), no curve, time 0.25 gives start +
        /// (0, 30). With a curve, curve.Evaluate(time) is used as the blend.
        /// </summary>
        private IEnumerator MoveLoop(Vector2 shift, RectTransform target, AnimationCurve curve = null)
        {
            float time = 0;
            float sign = 1;
            float multi = 1;

            Vector2 starPos = target.anchoredPosition;
            Vector2 endPos = starPos + shift;
            while (true)
            {
                time += TimeManager.UnscaledDeltaTime * sign * multi;

                if (time > 1)
                {
                    time = 1;
                    sign = -1;
                }
                if (time < 0)
                {
                    time = 0;
                    sign = 1;
                }

                target.anchoredPosition = Vector2.Lerp(endPos, starPos, curve != null ? curve.Evaluate(time) : time);

                yield return null;
            }
        }

        private void OnClick(int id, bool state)
        {
            // Acts on release only (state false); presses are ignored.
            if (!state) 
                HideTutorial();
        }

        /// <summary>
        /// Also acts on release only. id 0 hides the tutorial, then calls the two car-control
        /// methods. id 1 shows the plus button again and sends it DownTrigger then UpTrigger for
        /// element 0.
        /// </summary>
        private void OnInteractiveButton(int id, bool state)
        {
            if (state)
                return;

            switch (id)
            {
                case 0:
                    HideTutorial();
                    Player.Info.GetCarControl.AAAAAAAAAAAAAAAAig(Player.Info.GetCarControl.AAAAAAAAAAAAAAApo(), TypeOfPassengers.NoMatter);
                    break;
                case 1:
                    HideTutorial();
                    BonusesController.Instance.PlusButton.gameObject.SetActive(true);
                    BonusesController.Instance.PlusButton.DownTrigger(0);
                    BonusesController.Instance.PlusButton.UpTrigger(0);
                    break;
                default:
                    HideTutorial();
                    break;
            }
        }

        private void OnMissClick(int id, bool state)
        {
            if (!state)
            {
                if (MissClickTutorSplashScreen != null)
                    MissClickTutorSplashScreen();
            }
        }

        /// <summary>
        /// Labels are written by fixed index, so Texts needs at least 1 entry for CarSeat and
        /// PlusButton, 2 for Moving and 5 for CarDrive. Other types keep their current text.
        /// </summary>
        private void SetTexts(TextInfo[] texts, SplashTutorialType type)
        {
            switch (type)
            {
                case SplashTutorialType.CarSeat:
                    texts[0].Txt.text = StaticData.RUL ? "СЕСТЬ В ТАЧКУ" : "SEAT IN CAR";
                    break;
                case SplashTutorialType.CarDrive:
                    texts[0].Txt.text = StaticData.RUL ? "САДИСЬ В ТАЧКУ" : "SEAT IN CAR";
                    texts[1].Txt.text = StaticData.RUL ? "ГАЗ" : "ACCELERATION";
                    texts[2].Txt.text = StaticData.RUL ? "ТОРМОЗ" : "BRAKE";
                    texts[3].Txt.text = StaticData.RUL ? "ВЛЕВО" : "LEFT";
                    texts[4].Txt.text = StaticData.RUL ? "ВПРАВО" : "RIGHT";
                    break;
                case SplashTutorialType.Moving:
                    texts[0].Txt.text = StaticData.RUL ? "ИДТИ ВПЕРЕД" : "MOVING";
                    texts[1].Txt.text = StaticData.RUL ? "ОБЗОР" : "VIEW";
                    break;
                case SplashTutorialType.PlusButton:
                    texts[0].Txt.text = StaticData.RUL ? "ЕСЛИ НЕ ХВАТАЕТ РЕСУРСОВ,\nВСЕГДА МОЖЕШЬ ПОПОЛНИТЬ ТАМ" : "IF YOU DON'T HAVE ENOUGH RESOURCES,\nCAN ALWAYS FILL UP THERE";
                    break;
            }
        }
    }
}
