/*
 * Guides the player through shooting a list of hallway mobs, one at a time. StartTutorial runs
 * Init once to borrow UI from SplashTutorial and UIGamePanel. GetData then builds one entry per
 * mob, and StartCoroutines points a targeter at the head of the list. Update swaps the targeter
 * highlight for a flashing attack button whenever the crosshair gains a target. The head's death
 * starts a finger swipe, and NewCoverSystem's running events drop that head and advance to the
 * next; Clear undoes everything on disable.
 */
namespace Tutorial
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using PrilaVan;

    public class NewShootoutTutorial : MonoBehaviour
    {
        public static NewShootoutTutorial I;

        /// <summary>
        /// Per mob: the hips bone the targeter follows, its Healther and its finger swipe
        /// endpoints.
        /// </summary>
        private class STargetInfo
        {
            public Transform AIMPoints;
            public Healther Health;
            public STargeterInfo Points;
        }

        private class STargeterInfo
        {
            public Vector2 Start;
            public Vector2 End;
            public Vector2 StartTrace;
            public float StartTraceWidth;
            public float StartTraceAngle;
            public float EndTraceX;
        }

        /// <summary>
        /// The list is used from index 0, so this order is the shooting order.
        /// </summary>
        [SerializeField] private Transform[] m_TutorialHallwayMobs;
        [SerializeField] private GameObject m_TargeterPrefab;

        private List<STargetInfo> m_ListSOMI;
        private TargeterController m_TargeterController;

        private Transform m_PointsForFinger;
        private RectTransform m_FingerRT;
        private RectTransform m_FingerTraceRT;
        private UIPointerDownUpElements m_AttackButtonPointer;

        private Sprite m_SpriteOn;
        private Sprite m_SpriteOff;

        private Text m_Text;


        private bool init;
        private Coroutine initCrtn;
        private Coroutine swipeCrtn;
        private Coroutine flickCrtn;
        /// <summary>
        /// Crosshair state from the previous Update, so each change is handled once.
        /// </summary>
        private bool haveTarget;

        /// <summary>
        /// While true, Update does nothing; only StartCoroutines clears it.
        /// </summary>
        private bool dontHaveTarget = true;
        /// <summary>
        /// Makes OnRun ignore the first running event it receives.
        /// </summary>
        private bool firstShelter = true;

		private void Awake()
		{
			// Without a targeter prefab the component never registers as I.
			if (m_TargeterPrefab == null)
				return;
			
            if (I != null)
                Destroy(this);
            else
                I = this;
        }

        /// <summary>
        /// Needs SplashTutorial.I and UIGamePanel.I to exist already.
        /// </summary>
        private void Init()
        {
            m_ListSOMI = new List<STargetInfo>(m_TutorialHallwayMobs.Length);

            m_FingerRT = SplashTutorial.I.GetShootoutFinger();
            m_FingerTraceRT = SplashTutorial.I.GetShootoutFingerTrace();
            m_PointsForFinger = SplashTutorial.I.GetShootoutFingerPoints();

            m_AttackButtonPointer = UIGamePanel.I.AttackButton.GetComponent<UIPointerDownUpElements>();

            m_SpriteOn = UIGamePanel.I.AttackButton.ShootOn;
            m_SpriteOff = UIGamePanel.I.AttackButton.ShootOff;

            m_Text = SplashTutorial.I.GetShootingText();
            m_Text.text = StaticData.RUL ? "ЗАЖМИ" : "HOLD";

            init = true;
        }

        /// <summary>
        /// Returns false at the first mob that lacks an Animator, hips bone or Healther; entries
        /// already added for earlier mobs stay in the list.
        /// </summary>
        private bool GetData()
        {
            for (int i = 0; i < m_TutorialHallwayMobs.Length; i++)
            {
                Animator animator = m_TutorialHallwayMobs[i].GetComponentInChildren<Animator>(true);

                if (animator == null)
                    return false;

                STargetInfo newTarget = new STargetInfo();

                newTarget.AIMPoints = animator.GetBoneTransform(HumanBodyBones.Hips);

                if (newTarget.AIMPoints == null)
                    return false;

                newTarget.Health = m_TutorialHallwayMobs[i].GetComponentInChildren<Healther>(true);

                if (newTarget.Health == null)
                    return false;

                STargeterInfo pointsTarget = new STargeterInfo();
                // Each mob owns a block of four children under the points parent: mob i uses child
                // 4i as the swipe start and 4i+1 as the end, so mob 1 reads children 4 and 5.
                pointsTarget.Start = m_PointsForFinger.GetChild(i * 4).GetComponent<RectTransform>().anchoredPosition;
                pointsTarget.End = m_PointsForFinger.GetChild(i * 4 + 1).GetComponent<RectTransform>().anchoredPosition;

                newTarget.Points = pointsTarget;

                m_ListSOMI.Add(newTarget);
            }

            NewCoverSystem.Instance.OnRunning += OnRun;

            return true;
        }

		private void OnDisable()
		{
            Clear();
        }

        #region --Facade--

		public void StartTutorial()
		{
            if (!init)
                Init();

            if (!GetData())
                return;

            StartCoroutines();
        }

        /// <summary>
        /// Calls GetData again each frame. tryCount is raised before the check, so the 101st
        /// failure ends the loop.
        /// </summary>
        private IEnumerator DoCoroutineStart()
        {
            int tryCount = 0;
            while (true)
            {
                tryCount++;

                if (!GetData())
                {
                    if (tryCount > 100)
                        yield break;

                    yield return null;
                }
                else
                {
                    StartCoroutines();
                    initCrtn = null;
                    break;
                }
            }
        }

        private void StartCoroutines()
        {
            // If the list has run out, Clear takes over instead.
            if (m_ListSOMI.Count <= 0)
            {
                Clear();
                return;
            }

            // The targeter is created once, then reused for later targets.
            if (m_TargeterController == null)
            {
                GameObject go = Instantiate(m_TargeterPrefab);

                if (go == null)
                    return;

                m_TargeterController = go.GetComponent<TargeterController>();

                if (m_TargeterController == null)
                    return;

                m_TargeterController.transform.SetParent(ImageViewer.I.Places[1].transform, false);

                m_TargeterController.TurnOn(false);
                m_TargeterController.combatCam = FreeLookCam.I.cam;
            }

            m_TargeterController.target = m_ListSOMI[0].AIMPoints.gameObject;
            m_TargeterController.highlighted = true;
            dontHaveTarget = false;

            // Only the head mob's death is watched; OnDeathTarget removes this handler.
            m_ListSOMI[0].Health.OnDeath += OnDeathTarget;
        }

        /// <summary>
        /// Stops Update and loops the swipe from the head's start point until OnRun stops it. If
        /// the button was flashing, its sprite is reset and the HOLD text hidden. The head stays in
        /// the list until running starts.
        /// </summary>
        private void OnDeathTarget(GameObject go)
        {
            m_ListSOMI[0].Health.OnDeath -= OnDeathTarget;

            m_TargeterController.highlighted = false;
            dontHaveTarget = true;

            m_FingerRT.gameObject.SetActive(true);
            m_FingerRT.anchoredPosition = m_ListSOMI[0].Points.Start;

            swipeCrtn = StartCoroutine(Swipe(m_ListSOMI[0].Points));

            if (flickCrtn != null)
            {
                StopCoroutine(flickCrtn);
                flickCrtn = null;
                m_AttackButtonPointer.SetSprite(0, m_SpriteOff);
                m_Text.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves the finger from Start to End over one second of TimeDeltaTime. It then resets time
        /// to 0 and waits 0.5 s before starting again from Start.
        /// </summary>
        private IEnumerator Swipe(STargeterInfo info)
        {
            float time = 0;
            float sign = 1;
            WaitForSeconds wfs = new WaitForSeconds(0.5f);
            while (true)
            {
                time += TimeManager.TimeDeltaTime * sign;

                if (time >= 1)
                {
                    time = 0;
                    yield return wfs;
                }

                m_FingerRT.anchoredPosition = Vector2.Lerp(info.Start, info.End, time);

                yield return null;
            }
        }

        /// <summary>
        /// Example with two mobs: after the first dies, running true leaves one entry and running
        /// false targets the second. After the second dies, the same pair of events empties the
        /// list and Clear runs.
        /// </summary>
        private void OnRun(bool state)
        {
            if (firstShelter)
            {
                firstShelter = false;
                return;
            }

            if (state)
            {
                if (swipeCrtn != null)
                {
                    StopCoroutine(swipeCrtn);
                    m_FingerRT.gameObject.SetActive(false);
                    swipeCrtn = null;
                }

                if (m_ListSOMI.Count > 0)
                    m_ListSOMI.RemoveAt(0);
            }
            else
            {
                StartCoroutines();
            }
        }

        /// <summary>
        /// timer swings between 0 and 1, showing the on sprite while rising and the off sprite
        /// while falling, so the button blinks in a two-second cycle.
        /// </summary>
        private IEnumerator Flick()
        {
            float timer = 0;
            float sign = 1;

            m_AttackButtonPointer.SetSprite(0, m_SpriteOn);
            while (true)
            {
                timer += TimeManager.TimeDeltaTime * sign;

                if (timer >= 1)
                {
                    timer = 1;
                    sign = -1;
                    m_AttackButtonPointer.SetSprite(0, m_SpriteOff);
                }
                if (timer <= 0)
                {
                    timer = 0;
                    sign = 1;
                    m_AttackButtonPointer.SetSprite(0, m_SpriteOn);
                }

                yield return null;
            }
        }

        private void Clear()
        {
            dontHaveTarget = true;

            if (NewCoverSystem.Instance != null)
                NewCoverSystem.Instance.OnRunning -= OnRun;

            if (m_ListSOMI != null && m_ListSOMI.Count > 0 && m_ListSOMI[0].Health != null)
                m_ListSOMI[0].Health.OnDeath -= OnDeathTarget;

            if (m_TargeterController != null && m_TargeterController.gameObject != null)
                Destroy(m_TargeterController.gameObject);

            m_TargeterController = null;

            if (swipeCrtn != null)
            {
                StopCoroutine(swipeCrtn);
                swipeCrtn = null;
            }

            if (initCrtn != null)
            {
                StopCoroutine(initCrtn);
                initCrtn = null;
            }

            if (flickCrtn != null)
            {
                StopCoroutine(flickCrtn);
                flickCrtn = null;

                if (m_AttackButtonPointer != null)
                    m_AttackButtonPointer.SetSprite(0, m_SpriteOff);

                if (m_Text != null && m_Text.gameObject != null)
                    m_Text.gameObject.SetActive(false);
            }

            I = null;
        }

        private void Update()
        {
            if (dontHaveTarget)
                return;

            bool have = PlayerCrosshair.Instance.HAS_TARGET;

            // On gaining a target, the targeter is switched off and Flick starts with the HOLD
            // text. On losing it, both are reversed.
            if (have && !haveTarget)
            {
                haveTarget = true;

                if (m_TargeterController != null)
                {
                    m_TargeterController.highlighted = false;
                    m_TargeterController.TurnOn(false);
                }

                if (flickCrtn == null)
                {
                    flickCrtn = StartCoroutine(Flick());
                    m_Text.gameObject.SetActive(true);
                }
            }
            if (!have && haveTarget)
            {
                haveTarget = false;

                if (m_TargeterController != null)
                {
                    m_TargeterController.highlighted = true;
                    m_TargeterController.TurnOn(true);
                }

                if (flickCrtn != null)
                {
                    StopCoroutine(flickCrtn);
                    flickCrtn = null;

                    m_AttackButtonPointer.SetSprite(0, m_SpriteOff);
                    m_Text.gameObject.SetActive(false);
                }
            }
        }

        #endregion
    }
}
