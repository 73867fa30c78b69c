/*
 * Runs a mission as a sequence of SubMission prefabs taken from the front of m_SubMissions.
 * StartSubMission instantiates the first entry and plays its Before cutscene if there is one. It
 * then activates the Mission object and hooks its completion and failure events. On success,
 * MissionComplete plays the After cutscene. EndabCutscene then unhooks everything, removes the
 * entry, and either starts the next one or reports the end through OnCompleteFullMission. On
 * failure, a loss dialog either restarts the same sub-mission through PlayerRespawn or ends the
 * whole mission as failed. The handler added in Start resets map priority, raises MissionChange
 * and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UserMessages;
using GameMaps;

namespace PrilaVan
{
    /// <summary>
    /// Класс управляет запуском и завершением мисиий
    /// </summary>
    public class WholeMissionControllerSpawner : MonoBehaviour, IClientLog
    {
        /// <summary>
        /// Starting with an empty lambda lets MissionChange be invoked without a null check when
        /// nobody has subscribed.
        /// </summary>
        public static event System.Action<bool> MissionChange = (a) => 
        { 
            return;
        };

        enum State
        {
            None,
            Start,
            StartSub,
            Restart,
            EndSub,
            End
        }

        //Флаг включения логов
        [SerializeField]
        bool IsLog = false;
        [SerializeField]
        List<SubMission> m_SubMissions;
        [SerializeField]
        bool m_KickFromCarOnEnd = true;
        /// <summary>
        /// Only the EndSub value is ever read, in MissionComplete, to ignore a second end report
        /// for the same sub-mission.
        /// </summary>
        State m_State = State.None;
        SubMission m_CurrentMission;
        /// <summary>
        /// Событие о завершении всей миссии
        /// </summary>
        public System.Action<bool> OnCompleteFullMission;

        [SerializeField]
        string startNameChild = "SubMission";
        
        List<SubMission> CompletedMissions = new List<SubMission>();

        /// <summary>
        /// BeginTeleportOffer sets this once and nothing resets it. The teleport offer therefore
        /// starts at most once per controller, and restarts do not offer again.
        /// </summary>
        bool m_FirstMissionBegin = false;
        UserTopDialogMessageParams m_Message;
        /// <summary>
        /// True only while OfferTeleportRoutine hides the dialog itself after its timeout. OnCancel
        /// skips its Cancel analytics while it is set.
        /// </summary>
        bool m_Kostyl_IgnoreMessage = false;

        /// <summary>
        /// Only the current sub-mission receives SetSpawners. Sub-missions started later get IsLog
        /// through Mission.AbleDebug instead.
        /// </summary>
        public void SetLog(bool state)
        {
            IsLog = state;

            if (m_CurrentMission != null)
            {
                m_CurrentMission.SetSpawners(state);
            }
        }

        private void VersionEvents(bool state)
        {
            ControllerOfferEvents.BlockAllOffers(state, true);
        }

        private void OfflineMissionPolice()
        {
            FMPoliceController.SetSpawnStopAll(false);
            FMPoliceTraffic.StopPoliceEvent(false);

            EventsHandlerPolice.I.Active(true);
            ControllerMiscPolice.I.Stars = 0;
            ControllerMiscPolice.I.MaxStar = 5;
            ControllerMiscPolice.I.MinStar = 0;
        }

        public void PoppyInvolved(Transform botPoppy)
        {
            CharacterHelper.ChangeActivePlayerAndPassenger(botPoppy);
        }

        public void RatInvolved(Transform botRat)
        {
            CharacterHelper.ChangeActivePlayerAfterRagdoll(botRat);
        }

        /// <summary>
        /// A failure never removes m_SubMissions[0], so destroying the instance and calling
        /// StartSubMission makes the player retry the same sub-mission.
        /// </summary>
        private void PlayerRespawn() 
        {
            m_State = State.Restart;

            StopTeleportOffer();
            OfflineMissionPolice();
            VersionEvents(false);
            WreckedVehiclesController.I.HideAllWrecks();

            
            if (m_CurrentMission != null && m_CurrentMission.gameObject != null)
            {            
                Destroy(m_CurrentMission.gameObject);            
            }

            // Reads the respawn point from the list entry, not from the instance destroyed just
            // above.
            if (m_SubMissions[0].MissionRespawnPoint != null)
            {         
                PoppyInvolved(m_SubMissions[0].MissionRespawnPoint);
                WalkLifeController.I._UnSetRagdoll();            
            }
            else
            {
                WalkLifeController.I.RestartWorld();
            }

            StartCoroutine(StartSubMission());
        }

        /// <summary>
        /// Passed to the loss dialog as its second callback. It clears the failure text and ends
        /// the whole mission with false.
        /// </summary>
        void FalseLoadPlayerPos() 
        {
            VersionEvents(false);
            MiniKostilMissionController.I.MissionUI.Failed.Set(string.Empty);        
            FullMissionComplete(false);
        }

        /// <summary>
        /// Only acts while the player is in a vehicle. With m_KickFromCarOnEnd off, the
        /// GetCarControl transform is just unparented. With it on, AAAAAAAAAAAAAAAAif is called
        /// with Force.
        /// </summary>
        void KickPlayerOnMissionFinish()
        {
            if (PlayerController.I.PlayerTarget.GetCarControl.CharInVehicle)
            {
                if (!m_KickFromCarOnEnd)
                {
                    PlayerController.I.PlayerTarget.GetCarControl.transform.SetParent(null);
                }
                else
                {
                    PlayerController.I.PlayerTarget.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Force, true);
                }
            }
        }

        /// <summary>
        /// Runs when the Before cutscene raises EndCutscene, or directly when the sub-mission has
        /// no Before cutscene.
        /// </summary>
        private void StartBeforeMissionCutscene()
        {
            if (m_CurrentMission.Before != null)
            {
                m_CurrentMission.Before.gameObject.SetActive(false);
            }

            if (m_CurrentMission.Mission != null)
            {
                m_CurrentMission.Mission.OnCompleteMission += new System.Action<bool>(MissionComplete);
                m_CurrentMission.Mission.OnMissionFailed += new System.Action<UnityEngine.GameObject>(CompleteMission);
                m_CurrentMission.Mission.AbleDebug(IsLog);

                m_CurrentMission.Mission.gameObject.SetActive(true);
                BeginTeleportOffer();
            }
            else
            {
                // A sub-mission with no Mission object counts as completed at once and goes on to
                // its After cutscene.
                MissionComplete(true);
            }
        }

        IEnumerator StartSubMission()
        {
            m_State = State.StartSub;

            MapObjectController.I.SetMinPriority(PriorityMapIcon.Mission);

            // The instance is parented to this controller, so destroying the controller also
            // destroys the last sub-mission instance.
            m_CurrentMission = Instantiate<SubMission>(m_SubMissions[0]);
            m_CurrentMission.transform.SetParent(transform, true);

            if (m_CurrentMission.Before != null)
            {
                m_CurrentMission.Before.P_StartCutSceneHardSwitch();
                m_CurrentMission.Before.EndCutscene += new System.Action(StartBeforeMissionCutscene);

                m_CurrentMission.Before.gameObject.SetActive(true);
            }
            else
            {
                StartBeforeMissionCutscene();
            }
            // All the work happens synchronously before this yield.
            yield break;
        }

        /// <summary>
        /// Runs when the After cutscene ends, or directly when there is none. It removes the
        /// handlers from the current instance before that instance is destroyed or the mission
        /// ends.
        /// </summary>
        void EndabCutscene() 
        {        
            if (m_CurrentMission.After != null)
            {
                m_CurrentMission.After.gameObject.SetActive(false);
            }

            if(m_CurrentMission.Before != null)
            {
                m_CurrentMission.Before.EndCutscene -= new System.Action(StartBeforeMissionCutscene);
            }

            if (m_CurrentMission.Mission != null)
            {
                m_CurrentMission.Mission.OnCompleteMission -= new System.Action<bool>(MissionComplete);
                m_CurrentMission.Mission.OnMissionFailed -= new System.Action<UnityEngine.GameObject>(CompleteMission);
            }

            if (m_CurrentMission.After != null)
            {
                m_CurrentMission.After.EndCutscene -= new System.Action(EndabCutscene);
            }

            // Only a completed sub-mission is removed, and this removal is what moves the sequence
            // forward. When the list becomes empty, the last instance remains a child until the
            // completion handler destroys this object.
            m_SubMissions.RemoveAt(0);

            if (m_SubMissions.Count > 0)
            {
                Destroy(m_CurrentMission.gameObject);            
                StartCoroutine(StartSubMission());
            }
            else
            {
                VersionEvents(false);
                FullMissionComplete(true);
            }
        }

        void FullMissionComplete(bool result)
        {
            m_State = State.End;
            // Start adds a handler before the first sub-mission begins, so this delegate is not
            // null here.
            OnCompleteFullMission.Invoke(result); 
        }

        /// <summary>
        /// Adapts OnMissionFailed's GameObject argument. Any failure is handled as
        /// MissionComplete(false).
        /// </summary>
        private void CompleteMission(GameObject go)
        {
            MissionComplete(false);
        }

        private void MissionComplete(bool result)
        {
            // Completion and failure can both arrive for one sub-mission. The first report wins
            // until StartSubMission sets StartSub again.
            if (m_State == State.EndSub) return;
            m_State = State.EndSub;

            if (result)
            {
                if (m_CurrentMission.Mission != null)
                {
                    m_CurrentMission.Mission.gameObject.SetActive(false);

                    if (m_CurrentMission.Mission.KickPlayerFromVehicleOnComplete)
                    {
                        KickPlayerOnMissionFinish();
                    }
                }
                else
                {
                    KickPlayerOnMissionFinish();
                }

                if (m_CurrentMission.After != null)
                {
                    m_CurrentMission.After.P_StartCutSceneHardSwitch();
                    m_CurrentMission.After.EndCutscene += new System.Action(EndabCutscene);

                    m_CurrentMission.After.gameObject.SetActive(true);
                }
                else
                {
                    EndabCutscene();
                }
            }
            else
            {
                // On failure, the teleport offer is stopped, offers are blocked, and the loss
                // dialog appears after a 2 second timer.
                StopTeleportOffer();
                KickPlayerOnMissionFinish();         
                VersionEvents(true);
                WalkLifeController.I.IClickedRestart = true;

                // The first callback calls AdGenerator.ShowAnyAd and then PlayerRespawn. The
                // second, FalseLoadPlayerPos, ends the whole mission as failed.
                TimerController.SetTimer(2f, () =>
                {
                    ControllerUserDialogMessage.I.ShowLossMessage(
                        () => 
                        {
                            AdGenerator.ShowAnyAd(true, 1, null);
                            PlayerRespawn();
                        }, 
                        FalseLoadPlayerPos
                    );
                    return;
                }, true);
                return;
            }
        }

        void Start()
        {
            CreateUserMessages();

            // Every path through FullMissionComplete reaches this handler, which raises
            // MissionChange and destroys this controller.
            OnCompleteFullMission += (b) =>
            {
                MapObjectController.I.SetMinPriority(PriorityMapIcon.Default);
                CheckPointArrow.Instance.ResetTargets();

                MissionChange(b);
                Destroy(gameObject);
            };
            StartCoroutine(StartSubMission());
        }

        void StopTeleportOffer()
        {
            if (m_CoroutineOfferTeleportToBeginMission != null)
            {
                StopCoroutine(m_CoroutineOfferTeleportToBeginMission);
                m_CoroutineOfferTeleportToBeginMission = null;
                ManagerUserMessages.Hide(TypeUserMessage.TopDialog);
            }
        }

        /// <summary>
        /// Called only when a sub-mission with a Mission object is activated. Because of
        /// m_FirstMissionBegin, only the first such activation starts the offer routine.
        /// </summary>
        private void BeginTeleportOffer()
        {
            if (!m_FirstMissionBegin)
            {
                m_FirstMissionBegin = true;
                StopTeleportOffer();
                m_CoroutineOfferTeleportToBeginMission = StartCoroutine(OfferTeleportRoutine());
            }
        }

        void OfferTeleportDialog()
        {
            if (m_CurrentMission != null && m_CurrentMission.TeleportToBeginMission != null)
            {
                RatInvolved(m_CurrentMission.TeleportToBeginMission);
            }
        }

        void CreateUserMessages() 
        {
            m_Message = new UserTopDialogMessageParams()
            {
                UIParams = new UserMessageUIParams()
                {
                    main = StaticData.RUL ? "Перейти к миссии" : "Go to the mission",
                    accept = StaticData.RUL ? "Да" : "Yes",
                    cancel = StaticData.RUL ? "Нет" : "No",
                    isAccept = true
                },
                OnAccept = () =>
                {
                    StopTeleportOffer();
                    OfferTeleportDialog();
                    MissionAnalyticHelper.OnTeleportWindowChange(WindowState.Hide, UserAction.Accept);
                },
                OnCancel = () =>
                {
                    StopTeleportOffer();
                    if (!m_Kostyl_IgnoreMessage)
                    {
                        MissionAnalyticHelper.OnTeleportWindowChange(WindowState.Hide, UserAction.Cancel);
                    }
                }
            };
        }

        /// <summary>
        /// A one-second wait cached and reused by OfferTeleportRoutine.
        /// </summary>
        readonly YieldInstruction yi = new WaitForSeconds(1f);
        private Coroutine m_CoroutineOfferTeleportToBeginMission;

        IEnumerator OfferTeleportRoutine()
        {
            // With no teleport point the handle is cleared, so StopTeleportOffer will not try to
            // stop or hide anything.
            if (m_CurrentMission.TeleportToBeginMission == null)
            {
                m_CoroutineOfferTeleportToBeginMission = null;
                yield break;
            }

            yield return yi;
            if (m_CurrentMission.TeleportToBeginMission != null)
            {
                float sqrDist = (m_CurrentMission.TeleportToBeginMission.position - Player.CurrentObjectPlayerControl.position).sqrMagnitude;
                // The offer is shown only when the player is more than 50 units from the teleport
                // point. Squared distance is compared with 2500 to avoid a square root.
                if (sqrDist > 50f * 50f)
                {
                    ManagerUserMessages.ShowUserMessage(m_Message);
                    MissionAnalyticHelper.OnTeleportWindowChange(WindowState.Show, UserAction.None);
                    // If the dialog is left unanswered for 20 seconds, it is hidden and reported
                    // as Ignore.
                    yield return new WaitForSeconds(20f);
                    m_Kostyl_IgnoreMessage = true;
                    ManagerUserMessages.Hide(TypeUserMessage.TopDialog);
                    MissionAnalyticHelper.OnTeleportWindowChange(WindowState.Hide, UserAction.Ignore);
                    m_Kostyl_IgnoreMessage = false;
                }
            }
        }
    }
}
