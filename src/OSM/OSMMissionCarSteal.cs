/*
 * Implements three missions on OSMMissionTemplate, each taking its OSMMissionInfo in the
 * constructor and overriding m_Start, which sets up and subscribes, and Cancel, which undoes those
 * subscriptions. The two car missions spawn a vehicle with a following icon and point
 * CheckPointArrow at it. They swap the arrow target, checkpoint visibility and icon as the player
 * gets in or out of that vehicle, and fail if the vehicle is destroyed. Timer ticks from
 * OSMTimeController are written back into Info.CurrentTimer before InvokeChange, and player death
 * fails every mission. The chaos mission instead sets the police star level and wins when its
 * timer reaches zero.
 */
using OSM;
using UnityEngine;


namespace OSM
{
    /// <summary>
    /// Delivery mission: a marked car spawns at the final checkpoint. Car death, player death or
    /// the timer running out fail the mission. Entering MainCheckPoint goes to the inherited
    /// m_Complete.
    /// </summary>
    public class OSMMissionCarSteal : OSMMissionTemplate
    {
        /// <summary>
        /// The spawned target car. GenerateCar sets it, and the vehicle callbacks compare against
        /// it by reference so that other vehicles the player uses are ignored.
        /// </summary>
        VehicleInfo DesiredCar;
        /// <summary>
        /// Icon that follows the target car; it is hidden while the player drives the car and shown
        /// again on exit.
        /// </summary>
        IconFollower MarkCar;
        public OSMMissionCarSteal(OSMMissionInfo _info)
        {
            Info = _info;
        }

        /// <summary>
        /// Spawns a random vehicle at the final checkpoint facing a yaw of 270 degrees. Attaches a
        /// copy of the "Icon" prefab, scaled up 30 times, to follow it, and activates the car's
        /// object if it was created inactive.
        /// </summary>
        void GenerateCar()
        {
            Vector3 position = WaypointsCars.I.GetFinalCheckpoint().position;
            Quaternion rotation = new Quaternion(); rotation.eulerAngles = new Vector3(0, 270, 0);

            DesiredCar = VehiclesMiscStaticData.CreateRandom(position, rotation);

            Transform _mark = GameObject.Instantiate(PrefabsData.Get("Icon")).transform;
            _mark.localScale = Vector3.one * 30;
            MarkCar = _mark.gameObject.GetComponent<IconFollower>();
            MarkCar.Init(DesiredCar.transform);

            if (!DesiredCar.GO.activeSelf)
            {
                DesiredCar.GO.SetActive(true);
            }
        }

        override protected void m_Start()
        {
            // The timer runs only in Time mode. Cancel removes it under the same check,
            // so TypeMissionMod must not change while loaded.
            if ( Info.TypeMissionMod == OSMTypeMissionMod.Timed )
            {
                OSMTimeController.I.StartTimer(Info.CurrentTimer, false);
                OSMTimeController.I.TimedEvent += Callback_TimeMissionLeft;
            }

            // GenerateCar must run before the next two steps, which both read DesiredCar.
            GenerateCar();
            CheckPointArrow.Instance.AddTarget(DesiredCar.TF, Vector3.zero);

            DesiredCar.LifeControlVehicle.OnDeath += Callback_CarDestroyed;

            WaypointsCars.I.MainCheckPoint.Enter += m_Complete;

            // Подписки на функции договорного авто
            PlayerController.I.VehicleControl.InVeh += Callback_InCar;
            PlayerController.I.VehicleControl.OutVeh += Callback_OutCar;

            // Если игрок умрет, то миссия сразу проваливается
            Player.Info.LifeControl.OnDeath += Callback_PlayerDeath;

            InvokeChange();
        }

        private void Callback_PlayerDeath(GameObject obj)
        {
            m_Fail();
        }

        /// <summary>
        /// Only the target car counts: leaving it points the arrow back at the car and shows the
        /// final checkpoint ring and the car's icon.
        /// </summary>
        void Callback_OutCar(VehicleInfo info)
        {
            if (info == DesiredCar)
            {
                CheckPointArrow.Instance.AddTarget(DesiredCar.TF, Vector3.zero);

                WaypointsCars.I.ShowFinalCheckpoint();

                MarkCar.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Entering the target car retargets the arrow through the single-argument AddTarget with
        /// the car's transform, and hides the final checkpoint ring and the car's icon.
        /// </summary>
        void Callback_InCar(VehicleInfo info)
        {
            if (info == DesiredCar)
            {
                    CheckPointArrow.Instance.AddTarget(info.transform);

                    WaypointsCars.I.HideFinalCheckpoint();

                    MarkCar.gameObject.SetActive(false);
            }
        }

        void Callback_CarDestroyed(GameObject obj)
        {
            m_Fail();
        }

        /// <summary>
        /// A tick stores the remaining time and notifies before the check, so listeners still see
        /// the last value. A tick of zero or any negative span fails the mission.
        /// </summary>
        void Callback_TimeMissionLeft(System.TimeSpan time)
        {
            Info.CurrentTimer = time;

            InvokeChange();

            if (Info.CurrentTimer.TotalSeconds <= 0)
            {
                m_Fail();
            }
        }

        /// <summary>
        /// Undoes m_Start: detaches each handler it added, clears the arrow, shows the final
        /// checkpoint ring that Callback_InCar hides, and removes the car. The black screen is
        /// hidden only when TasksPanelUI.lockZone is false.
        /// </summary>
        override protected void Cancel()
        {
            if (DesiredCar != null)
            {
                DesiredCar.LifeControlVehicle.OnDeath -= Callback_CarDestroyed;
            }

            CheckPointArrow.Instance.Clear();
            // Отображаем круг
            WaypointsCars.I.ShowFinalCheckpoint();

            WaypointsCars.I.MainCheckPoint.Enter -= m_Complete;

            PlayerController.I.VehicleControl.InVeh -= Callback_InCar;
            PlayerController.I.VehicleControl.OutVeh -= Callback_OutCar;

            if ( !TasksPanelUI.lockZone )
			{
				BlackScreen.Instance.Hide(1, null, false);
			}

            // The player is forced out before the car object is destroyed below.
            PlayerController.I.VehicleControl.ForceExitVehicle(false);

            // Отключаем подписку
            Player.Info.LifeControl.OnDeath -= Callback_PlayerDeath;

            // Удалить объект

            UnityEngine.Object.Destroy(DesiredCar.GO);

            // Same Time-mode check as in m_Start, so the timer is stopped only when it was
            // started.
            if (Info.TypeMissionMod == OSMTypeMissionMod.Timed)
            {
                OSMTimeController.I.StopTimer();
                OSMTimeController.I.TimedEvent -= Callback_TimeMissionLeft;
            }
        }
    }

    /// <summary>
    /// Mission with no car. It raises the police star level to Info.TargetCount, fails on player
    /// death, and completes when the timer runs down.
    /// </summary>
    public class OSMMissionChaosWalker : OSMMissionTemplate
    {
        public OSMMissionChaosWalker(OSMMissionInfo _info)
        {
            Info = _info;
        }

        
        override protected void m_Start()
        {
            // Временная метка мода
            OSMTimeController.I.StartTimer(Info.CurrentTimer, false);
            OSMTimeController.I.TimedEvent += Callback_TimeMissionLeft;

            // Подписки
            Player.Info.LifeControl.OnDeath += Callback_PlayerDeath;

            // Cancel sets the stars back to 0.
            ControllerMiscPolice.I.Stars = Info.TargetCount;

            Debug.Log("TODO: FREEZE STARS RESURRECTION");

            InvokeChange();
        }

        private void Callback_TimeMissionLeft(System.TimeSpan time)
        {
            Info.CurrentTimer = time;

            InvokeChange();

            // Unlike the car missions, reaching zero here is a success.
            if (Info.CurrentTimer.TotalSeconds <= 0)
            {
                Debug.Log("AA");
                m_Complete();
            }
        }

        override protected void Cancel()
        {

            // Отключаем подписку
            Player.Info.LifeControl.OnDeath -= Callback_PlayerDeath;

            if (Info.TypeMissionMod == OSMTypeMissionMod.Timed)
            {
                OSMTimeController.I.StopTimer();
                OSMTimeController.I.TimedEvent -= Callback_TimeMissionLeft;
            }

            ControllerMiscPolice.I.Stars = 0;

            Debug.Log("TODO: FREEZE STARS RESURRECTION");
        }

        private void Callback_PlayerDeath(GameObject obj)
        {
            m_Fail();
        }
    }

    /// <summary>
    /// Car mission that runs a loop of checkpoints in CheckpointsCars. The car spawns at the main
    /// checkpoint, each pass through that checkpoint adds time, and the Finish event completes the
    /// mission.
    /// </summary>
    public class OSMMissionCheckPoints : OSMMissionTemplate
    {
        VehicleInfo DesiredCar;
        IconFollower MarkCar;
        public OSMMissionCheckPoints(OSMMissionInfo _info)
        {
            Info = _info;
        }

        void GenerateCar()
        {
            // Same setup as the car steal mission, but the car comes from CreateByKindInCategory
            // with argument 0 at the main checkpoint instead of at random.
            Vector3 position = CheckpointsCars.I.MainCheckPoint.transform.position;
            Quaternion rotation = new Quaternion(); rotation.eulerAngles = new Vector3(0, 270, 0);

            DesiredCar = VehiclesMiscStaticData.CreateByKindInCategory(0, position, rotation);

            Transform _mark = GameObject.Instantiate(PrefabsData.Get("Icon")).transform;
            _mark.localScale = Vector3.one * 30;
            MarkCar = _mark.gameObject.GetComponent<IconFollower>();
            MarkCar.Init(DesiredCar.transform);

            if (!DesiredCar.GO.activeSelf)
            {
                DesiredCar.GO.SetActive(true);
            }
        }

        override protected void m_Start()
        {
            if ( Info.TypeMissionMod == OSMTypeMissionMod.Timed )
            {
                OSMTimeController.I.StartTimer(Info.CurrentTimer, false);
                OSMTimeController.I.TimedEvent += Callback_TimeMissionLeft;
            }

            GenerateCar();

            CheckPointArrow.Instance.AddTarget(DesiredCar.TF, Vector3.zero);

            DesiredCar.LifeControlVehicle.OnDeath += Callback_CarDestroyed;


            // Checkpoint entries advance the loop; only Finish completes the mission.
            CheckpointsCars.I.MainCheckPoint.Enter += Callback_Enter_MainCheckpoint;

            CheckpointsCars.I.Finish += m_Complete;

            // Подписки на функции договорного авто
            PlayerController.I.VehicleControl.InVeh += Callback_InCar;
            PlayerController.I.VehicleControl.OutVeh += Callback_OutCar;

            // Если игрок умрет, то миссия сразу проваливается
            Player.Info.LifeControl.OnDeath += Callback_PlayerDeath;

            InvokeChange();
        }

        /// <summary>
        /// The handler unsubscribes itself first so that one entry is counted once. It then
        /// advances progress and adds GetAddedSeconds to the timer, truncated to whole seconds (7.9
        /// gives 7). It re-subscribes only when ContinueLoop returns false, so once ContinueLoop
        /// returns true, further entries are no longer handled here.
        /// </summary>
        private void Callback_Enter_MainCheckpoint()
        {
            CheckpointsCars.I.MainCheckPoint.Enter -= Callback_Enter_MainCheckpoint;
            CheckpointsCars.I.ProgressNext();
            OSMTimeController.I.AddTimeToTimer(new System.TimeSpan(0, 0, (int)CheckpointsCars.I.GetAddedSeconds()));
            if (!CheckpointsCars.I.ContinueLoop())
            {
                CheckpointsCars.I.MainCheckPoint.Enter += Callback_Enter_MainCheckpoint;
            }
        }

        private void Callback_PlayerDeath(GameObject obj)
        {
            m_Fail();
        }

        /// <summary>
        /// Leaving the target car adds the main checkpoint and then the car as arrow targets, and
        /// shows every checkpoint.
        /// </summary>
        void Callback_OutCar(VehicleInfo info)
        {
            if (info == DesiredCar)
            {
                // Даем указатель к пункту назначения и указываем
                CheckPointArrow.Instance.AddTarget(CheckpointsCars.I.MainCheckPoint.transform);
                
                CheckPointArrow.Instance.AddTarget(DesiredCar.TF, Vector3.zero);

                CheckpointsCars.I.ShowAllCheckpoint();
            }
        }

        /// <summary>
        /// Entering it retargets the arrow to the car and hides every checkpoint.
        /// </summary>
        void Callback_InCar(VehicleInfo info)
        {
            if (info == DesiredCar)
            {
                CheckPointArrow.Instance.AddTarget(info.TF);

                CheckpointsCars.I.HideAllCheckpoit();
            }
        }

        void Callback_CarDestroyed(GameObject obj)
        {
            m_Fail();
        }

        void Callback_TimeMissionLeft(System.TimeSpan time)
        {
            Info.CurrentTimer = time;

            InvokeChange();

            if (Info.CurrentTimer.TotalSeconds <= 0)
            {
                m_Fail();
            }
        }

        /// <summary>
        /// Mirrors the car steal Cancel, except that the car is destroyed only when it and its
        /// object exist, the exit call uses its default argument, and CheckpointsCars is reset
        /// last.
        /// </summary>
        override protected void Cancel()
        {
            if (DesiredCar != null)
            {
                DesiredCar.LifeControlVehicle.OnDeath -= Callback_CarDestroyed;
            }

            CheckPointArrow.Instance.Clear();

            CheckpointsCars.I.MainCheckPoint.Enter -= Callback_Enter_MainCheckpoint;
            CheckpointsCars.I.Finish -= m_Complete;
            PlayerController.I.VehicleControl.InVeh -= Callback_InCar;
            PlayerController.I.VehicleControl.OutVeh -= Callback_OutCar;

            if ( !TasksPanelUI.lockZone )
			{
				BlackScreen.Instance.Hide(1, null, false);
			}

            PlayerController.I.VehicleControl.ForceExitVehicle();

            // Отключаем подписку
            Player.Info.LifeControl.OnDeath -= Callback_PlayerDeath;

            // Удалить объект

            if (DesiredCar != null && DesiredCar.GO != null)
            {
                UnityEngine.Object.Destroy(DesiredCar.GO);
            }

            if (Info.TypeMissionMod == OSMTypeMissionMod.Timed)
            {
                OSMTimeController.I.StopTimer();
                OSMTimeController.I.TimedEvent -= Callback_TimeMissionLeft;
            }

            CheckpointsCars.I.ResetCheckpoints();
        }
    }
}
