/*
 * Holds two missions built on IMission. Both set IsMissionEnd to true in Start and back to false
 * at the end of StartMission, so Update does nothing until setup finishes. After that, Update uses
 * m_CheckTimer to check the player's position against the current waypoint. Mission1_1 is a police
 * chase: it pins four stars, sends every police car after the car spawner's object and fails on
 * player death. It activates the Enough trigger when its own timer ends or when the Zed shooter
 * reaches four kills. Both missions finish in CompleteMission, which the completion and failure
 * events call and which destroys the mission object.
 */
namespace PrilaVan
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.AI;

    public class Mission1_1 : IMission
    {
        /// <summary>
        /// Because the flag is static, the driving tutorial shows only for the first Mission1_1
        /// started in the process.
        /// </summary>
        private static bool IsTutorShown = false;

        private MasterTimer m_TriggerActive;

        private ZedShootCops m_ZedShootCops;

        [SerializeField] private IObjectForWaypoint m_CarSpawner;

        [SerializeField] private IObjectForWaypoint m_ZedSpawner;
        private CharacterInfo m_Zed;

        [SerializeField] private SwitchTrigger Enough;
        [SerializeField] private float PokatyshkyInSec;

        [SerializeField] private IObjectForWaypoint[] m_Police;

        private DestinationData playerDestination = new DestinationData();

        public static event Action PlayerBamInStaticObject;

        public static event Action EventStartMission;

        private void Start()
        {
            this.IsMissionEnd = true;

            this.StartMission();
        }

        private void OnPlayerDeath(GameObject player)
        {
            OnMissionFailed(player);
        }

        protected void StartMission()
        {
            base.EndInit();

            // m_Zed stays null when there is no Zed spawner, and CompleteMission and the
            // ZedShootCops property then skip it.
            if(m_ZedSpawner != null)
                m_Zed = m_ZedSpawner.Get().GetComponent<CharacterInfo>();

            // Подписка на события
            OnCompleteMission += CompleteMission;
            // Any failure, including player death through OnPlayerDeath, ends the mission through
            // CompleteMission(false).
            OnMissionFailed += (GameObject o) => { CompleteMission(false); };
            PlayerController.I.PlayerTarget.LifeControl.OnDeath += this.OnPlayerDeath;

            this.IsMissionEnd = false;

            ControllerMiscPolice.I.MaxStar = 4;
            ControllerMiscPolice.I.MinStar = 4;
            ControllerMiscPolice.I.Stars = 4;
            
            // PokatyshkyInSec sets the timer whose end activates the Enough trigger in Update.
            float cash = PokatyshkyInSec;

            m_TriggerActive =
                new MasterTimer(cash, cash, 1f);

            StartCoroutine(ReActivatePolice());

            // Every police car is set to Chaser, with the car spawner's transform as its
            // chase target.
            for (int i = 0; i < m_Police.Length; i++)
            {
                TSTrafficAI AItraffic = m_Police[i].Get().GetComponent<TSTrafficAI>();
                AItraffic.SetChaseTarget(m_CarSpawner.Get().transform);
                AItraffic.behaviorSelector = TSTrafficAI.AIMode.Chaser;
            }

            if (IsTutorShown == false)
            {
                StartCoroutine(TutorialDelay());
                IsTutorShown = true;
            }

            StartCoroutine(SkipFrame());
            
            this.AbleGetTank(true);
            
            if(EventStartMission!=null)
                EventStartMission();
        }

        /// <summary>
        /// Traffic spawning pauses for 2 seconds at mission start and then switches back on.
        /// </summary>
        private IEnumerator ReActivatePolice()
        {
            TSTrafficSpawner.I.SetSpawning(false, true);
            
            yield return new WaitForSeconds(2f);
            
            TSTrafficSpawner.I.SetSpawning(true, true);
        }

        private IEnumerator TutorialDelay()
        {
            yield return new WaitForSeconds(0.1f);
            
            BlackScreen.Instance.Hide(-1f, null, false);
            FreeLookCam.I.LookAtForwardTarget();
            SplashTutorial.I.ShowTutorial(SplashTutorialType.CarDrive);
            
        }

        /// <summary>
        /// The camera turns forward at once and again after two end-of-frame waits. The tooltip
        /// appears 3 seconds later, with its text chosen by StaticData.RUL.
        /// </summary>
        IEnumerator SkipFrame()
        {
            FreeLookCam.I.LookAtForwardTarget();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            FreeLookCam.I.LookAtForwardTarget();
            yield return new WaitForSeconds(3f);
            this.TooltipShow(true, StaticData.RUL ? "Уйди от полиции" : "Get away from the police");
        }

        [ContextMenu("END")]
        private void PlayerAwaySafetly()
        {
            OnCompleteMission(true);
        }

        protected void CompleteMission(bool complete)
        {
            // The death handler is detached first so it no longer points at this mission once the
            // object is destroyed.
            PlayerController.I.PlayerTarget.LifeControl.OnDeath -= this.OnPlayerDeath;
            
            this.TooltipShow(false, null);
            
            if (complete)
            {
                UIGamePanel.I.CEB.Active(true);
            }
            
            this.IsMissionEnd = true;
            this.ResetLocalWaypoint();

            // The Zed's object is destroyed with the mission whether it succeeded or failed.
            if (m_Zed != null && m_Zed.GO != null)
                Destroy(m_Zed.GO);

            UIGamePanel.I.CEB.Active(true);

            this.AbleGetTank(false);
            Destroy(this.gameObject);
        }

        [Obfuscator.Attribute.DoNotRename]
        public void PlayDialog1()
        {
            MissionsDialogs.ShowDialog(0, 8);
        }

        [Obfuscator.Attribute.DoNotRename]
        public void PlayDialog2()
        {

        }

        [Obfuscator.Attribute.DoNotRename]
        public void BlockCar()
        {
            CarDetails cardetails = m_CarSpawner.Get().GetComponent<CarDetails>();
            cardetails.BlockSeat = true;
            UIGamePanel.I.CEB.Active(false);
        }

        private void Update()
        {
            if (this.IsMissionEnd)
                return;


            // The waypoint check runs only when m_CheckTimer ends, and the timer is then reset, so
            // the check repeats at the timer's interval rather than every frame.
            if (m_CheckTimer != null && m_CheckTimer.UpdateAndCheckEnd())
            {
                SimpleWaypoint waypoint = this.GetCurrentTask();

                if (waypoint != null)
                {
                    /// проверка зоны достижения цели. Цель достигнута ?
                    waypoint.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
                }

                // Four or more kills activate Enough just as the PokatyshkyInSec timer does. For
                // example, with 3 kills the mission waits for the timer, while a fourth kill
                // triggers Enough on the next check.
                if (this.ZedShootCops != null && this.ZedShootCops.Killed >= 4)
                {
                    Enough.SetActive();
                }

                m_CheckTimer.Reset();
            }

            // Unlike m_CheckTimer, this timer is not reset after it ends.
            if (m_TriggerActive != null && m_TriggerActive.UpdateAndCheckEnd())
            {
                Enough.SetActive();
            }
        }

        /// <summary>
        /// The property looks up ZedShootCops on the Zed only once and caches it; it stays null
        /// while m_Zed is null.
        /// </summary>
        private ZedShootCops ZedShootCops
        {
            get
            {
                if (m_ZedShootCops == null && m_Zed != null)
                {
                    m_ZedShootCops = m_Zed.GetComponent<ZedShootCops>();
                }

                return m_ZedShootCops;
            }
        }
    }

    public class Mission1_3 : IMission
    {
        private DestinationData playerDestination = new DestinationData();

        private void Start()
        {
            this.IsMissionEnd = true;

            this.StartMission();
        }

        protected void StartMission()
        {
            base.EndInit();

            // Подписка на события
            OnCompleteMission += CompleteMission;
            // Failure ends Mission1_3 the same way completion does. The mission also switches
            // traffic spawning back on.
            OnMissionFailed += (GameObject o) => { CompleteMission(false); };
            
            TSTrafficSpawner.I.SetSpawning(true, true);
            
            this.IsMissionEnd = false;
        }

        protected void CompleteMission(bool complete)
        {
            this.IsMissionEnd = true;
            this.ResetLocalWaypoint();

            Destroy(this.gameObject);
        }

        private void Update()
        {
            if (this.IsMissionEnd)
                return;

            if (m_CheckTimer != null && m_CheckTimer.UpdateAndCheckEnd())
            {
                SimpleWaypoint waypoint = this.GetCurrentTask();

                if (waypoint != null)
                {
                    /// проверка зоны достижения цели. Цель достигнута ?
                    waypoint.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
                }

                m_CheckTimer.Reset();
            }
        }
    }
}
