/*
 * Runs a chase mission in which Zed rides in a car while armed police pursue the player. Start
 * resolves the car from its spawner and runs init. Init subscribes to deaths and vehicle exits,
 * gives each policeman a G_17, sets the wanted level to four stars, hides Zed one frame later and
 * lets the police open fire one after another. Every frame, Update aims each living policeman at
 * the player, feeds his attack input from policeAttack and periodically checks the current task.
 * Success reports mission 4 as complete and destroys Zed, while failure resets the waypoint and
 * destroys the mission object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tutorial;
using Obfuscator.Attribute;
using System;

namespace PrilaVan
{
    public class PersuitMission : IMission
    {
        public static event Action PlayerToCar, PlayerRunAwayForCops;

        [SerializeField] private CharacterInfo m_Zed;
        private CharacterInfo[] ciPolice;
        /// <summary>
        /// Attack input per policeman: 0 means hold fire and 1 means attack. It is written into
        /// CombatControl each frame and reset to 0 when that policeman dies.
        /// </summary>
        private int[] policeAttack;
        [SerializeField] private IObjectForWaypoint[] m_Policemans;
        [SerializeField] private GameObject forDestroy;

        /// <summary>
        /// Set by LastCheckPoint and read by ZedInHome.
        /// </summary>
        private bool m_ZedinHome;

        [SerializeField] private IObjectForWaypoint CarSpawner;
        private VehicleInfo m_Car;

        private DestinationData playerDestination = new DestinationData();

        void Start()
        {
            IsMissionEnd = true;
            m_Car = CarSpawner.Get().GetComponent<VehicleInfo>();
            AAAAAAAAAAAAAAAAAAbe();
        }

        /// <summary>
        /// Success keeps the mission object and destroys Zed if he still exists. Failure keeps Zed
        /// and destroys the mission object. Both branches remove the player exit and player death
        /// handlers.
        /// </summary>
        protected void AAAAAAAAAAAAAAba(bool success)
        {
            if (success)
            {
                IsMissionEnd = true;

                PlayerController.I.VehicleControl.OutVeh -= OnPlayerExitVehicle;
                PlayerController.I.ControlHealth.Healther.OnDeath -= OnCharacterDeath;

                MiniKostilMissionController.I.COMPLETE_MISSION(4);

                if (m_Zed != null && m_Zed.gameObject != null)
                    Destroy(m_Zed.gameObject);
            }
            else
            {
                IsMissionEnd = true;

                PlayerController.I.VehicleControl.OutVeh -= OnPlayerExitVehicle;
                PlayerController.I.ControlHealth.Healther.OnDeath -= OnCharacterDeath;

                ResetLocalWaypoint();
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// The death of the player or of Zed fails the mission and passes the dead object on.
        /// </summary>
        private void OnCharacterDeath(GameObject deadObject)
        {
            OnMissionFailed.Invoke(deadObject);
        }

        protected void AAAAAAAAAAAAAAAAAAbe()
        {
            base.EndInit();
            OnCompleteMission += AAAAAAAAAAAAAAba;
            OnMissionFailed += o => AAAAAAAAAAAAAAba(false);
            PlayerController.I.ControlHealth.Healther.OnDeath += OnCharacterDeath;
            m_Zed.LifeControl.OnDeath += OnCharacterDeath;

            IsMissionEnd = false;
            
            // Both arrays are sized to m_Policemans, so index i refers to the same policeman in
            // each.
            ciPolice = new CharacterInfo[m_Policemans.Length];
            policeAttack = new int[m_Policemans.Length];
            for (int i = 0; i < m_Policemans.Length; i++)
            {
                ciPolice[i] = m_Policemans[i].Get().GetComponent<CharacterInfo>();

                CharacterHelper.PrepareWeaponType(ciPolice[i].GO, WeaponsKinds.G_17, 1);

                policeAttack[i] = 0;
                // The copy is needed because a C# for loop shares one i across all iterations;
                // without it, every death handler would reset the slot for i's final value instead
                // of its own.
                var j = i;
                ciPolice[i].LifeControl.OnDeath += go =>
                {
                    policeAttack[j] = 0;
                };
            }

            PlayerController.I.VehicleControl.OutVeh += OnPlayerExitVehicle;

            // Starts the chase at four stars; LeaveMeAlone waits for this to drop to zero.
            ControllerMiscPolice.I.Stars = 4;

            StartCoroutine(Zaglushka());
            StartCoroutine(EnablePoliceAttackOneByOne());


        }

        /// <summary>
        /// Waits one frame, then deactivates Zed's object.
        /// </summary>
        IEnumerator Zaglushka()
        {
            yield return null;
            m_Zed.GO.SetActive(false);
        }


        [DoNotRename]
        public void FirstSeatInVehAXAXAXAX()
        {
            // Passes the chase car and the Passenger seating type to Zed's car control.
            m_Zed.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoj(m_Car, TypeOfPassengers.Passenger);
        }

        /// <summary>
        /// Expects at least four policemen. Slots 0 to 3 are switched to attack at 0, 1.05, 2.1 and
        /// 3.15 seconds after the coroutine starts.
        /// </summary>
        IEnumerator EnablePoliceAttackOneByOne()
        {
            WaitForSeconds wfs = new WaitForSeconds(1.05f);
            policeAttack[0] = 1;
            yield return wfs;
            policeAttack[1] = 1;
            yield return wfs;
            policeAttack[2] = 1;
            yield return wfs;
            policeAttack[3] = 1;
        }

        [DoNotRename]
        public void DialogInVeh()
        {
            // Shows dialog 14 ten seconds after this call.
            StartCoroutine(InvokeAfterDelay(10.0f, ShowInVehicleDialog));
        }

        private void OnPlayerExitVehicle(VehicleInfo vehicle)
        {
            // On any vehicle exit by the player, calls ExitPass on that vehicle for Zed with
            // MotoVisualRemove.Force.
            vehicle.DetailsVehicle.ExitPass(m_Zed.gameObject, MotoVisualRemove.Force, false);
        }

        IEnumerator InvokeAfterDelay(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        private void ShowInVehicleDialog()
        {
            MissionsDialogs.ShowDialog(2, 14, null, false);

        }
        [DoNotRename]
        public void ZedSayVesiDomoy()
        {
            MissionsDialogs.ShowDialog(2, 15, null, false);
        }

        [DoNotRename]
        public void LastCheckPoint()
        {
            m_ZedinHome = true;
            // Sets the home flag before showing dialog 16, so ZedInHome reports true from this
            // point on.
            MissionsDialogs.ShowDialog(2, 16, null, false);
        }

        [DoNotRename]
        public bool ZedInHome()
        {
            return m_ZedinHome;
        }

        [DoNotRename]
        public bool LeaveMeAlone()
        {
            // True once the wanted level has dropped to zero stars or below. PlayerRunAwayForCops
            // is raised on every poll that finds it true, not just the first.
            bool condition = ControllerMiscPolice.I.Stars <= 0;
            if (condition)
                PlayerRunAwayForCops?.Invoke();
            return condition;
        }

        [DoNotRename]
        public bool PlayerSitInVehicle()
        {
            // True when the player is in a vehicle and that vehicle is the chase car m_Car.
            // PlayerToCar is raised on every poll that finds it true.
            bool condition = Player.Info.GetCarControl.CharInVehicle && Player.Info.GetCarControl.AAAAAAAAAAAAAApo() == m_Car;
            if (condition)
                PlayerToCar?.Invoke();
            return condition;
        }

        [DoNotRename]
        public void DestroyObj()
        {
            Destroy(forDestroy);
        }


        void Update()
        {
            if (IsMissionEnd) return;


            for (int i = 0; i < ciPolice.Length; i++)
            {
                // Skips destroyed or missing policemen, since Unity's null check also catches
                // destroyed objects.
                if (ciPolice[i] == null) continue;

                // Target and attack input are rewritten every frame, so a policeman keeps aiming
                // at the player and obeys policeAttack even if something else has changed them.
                ciPolice[i].CombatControl.Target = Player.Info.TF;
                ciPolice[i].CombatControl.InputData.Attack = policeAttack[i];
            }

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
    }
}
