/*
 * Plays a scripted camera sequence. After an optional start delay it swaps from the main camera to
 * a cutscene camera, then works through the control points one at a time. Each point begins after
 * its own delay, can be snapped or parented to a transform, and is then eased toward in Update
 * until its Commit time has passed; its OnEnd then runs and the next point starts. The
 * StartCutscene and EndCutscene events carry setup and teardown, so AddListeners must run before
 * CutsceneStartF. Progress lives in indexNextPoint, curPoint, m_Timer and m_IsCameraMove, which
 * these methods share.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace PrilaVan
{
    public class CameraEffectCutScene : MonoBehaviour
    {
        /// <summary>
        /// When true, Start adds the listeners and schedules the cutscene; when false nothing plays
        /// until a hard-switch method sets it.
        /// </summary>
        [SerializeField][Tooltip("False may be not an option, think what are you doing")]
        private bool m_IsStart = true;
        [SerializeField]
        private float m_Delay;
        [SerializeField]
        private float m_GeneralSpeedBoost = 5f;
        [SerializeField]
        private bool m_IsHidePlayer;
        [SerializeField]
        private Camera m_MainCamera;
        [SerializeField]
        private Camera m_CutSceneCamera;
        [SerializeField]
        private List<CameraControlPoint> m_ControlPoints;
        /// <summary>
        /// Gates CameraLerpTo: set once a point's delay has passed, and cleared whenever the next
        /// point is chosen.
        /// </summary>
        private bool m_IsCameraMove;
        private Transform m_CameraTF;
        private float m_Timer;
        private float m_FPS;

        [SerializeField]
        private bool DeactiveCutsceneCamByFinish = true;
        [SerializeField]
        private bool ActiveMainCamByFinish = true;
        [SerializeField]
        private float shakeRadius = 1f;
        /// <summary>
        /// The initial delegate shows the game UI panel again; being subscribed first, it runs
        /// before the CutsceneEnd handler that AddListeners adds.
        /// </summary>
        public event Action EndCutscene = delegate {
            UIGamePanel.I.gameObject.SetActive(true);
        };
        public event Action StartCutscene;

        private int indexNextPoint;
        private CameraControlPoint curPoint;
        /// <summary>
        /// Parent of the cutscene camera, captured in CutsceneStart and restored when a point does
        /// not follow and when the cutscene ends.
        /// </summary>
        private Transform OldPaerent;
        /// <summary>
        /// Set to StartCameraMove in Awake and passed as the callback that fires once a point's
        /// delay runs out.
        /// </summary>
        private Action actionForNextPoint;

        private void CutsceneStart()
        {
            PlayerController.I.PlayerTarget.AI.Active(true);
            if (m_IsHidePlayer)
            {
                PlayerController.I.PlayerTarget.GO.SetActive(false);
            }
            m_CameraTF = m_CutSceneCamera.transform;
            // Must be read before any SetupPosition call, since that call may reparent the camera.
            OldPaerent = m_CameraTF.parent;
            m_CutSceneCamera.gameObject.SetActive(true);
            if (m_MainCamera != null)
            {
                m_MainCamera.gameObject.SetActive(false);
            }

            if (PlayerCrosshair.Instance != null)
                PlayerCrosshair.Instance.enabled = false;

            ControllerOfferEvents.BlockAllOffers(true, true); }
        private void CutsceneEnd()
        {
            PlayerController.I.PlayerTarget.AI.Active(false);
            if (m_IsHidePlayer) PlayerController.I.PlayerTarget.GO.SetActive(true);
            // Undoes any Follow parenting from the last point, so the camera returns under its
            // original parent.
            m_CameraTF.SetParent(OldPaerent);
            if(DeactiveCutsceneCamByFinish)
            m_CutSceneCamera.gameObject.SetActive(false);
            if (ActiveMainCamByFinish && null != m_MainCamera)
            {
                m_MainCamera.gameObject.SetActive(true);
            }
            if (PlayerCrosshair.Instance != null)
                PlayerCrosshair.Instance.enabled = true;

            ControllerOfferEvents.BlockAllOffers(false, true);

        }
        private void AddListeners()
        {
            StartCutscene += CutsceneStart;
            EndCutscene += CutsceneEnd;
        }
        /// <summary>
        /// Runs after the current point's delay: the point's pose is applied once, and then Update
        /// starts easing.
        /// </summary>
        private void StartCameraMove()
        {
            m_IsCameraMove = true;
            SetupPosition(curPoint);
            // Caps the stored rate at 30: 60 becomes 30, while 24 stays 24.
            m_FPS = TimeManager.FPS < 30 ? TimeManager.FPS : 30;
        }

        /// <summary>
        /// Precisely snaps to cp.Position, then aims at cp.Target if one is set, or else copies
        /// cp.Position's rotation. Follow then parents the camera to cp.Position at zero local
        /// offset so it moves with it; otherwise the camera goes back under OldPaerent.
        /// </summary>
        private void SetupPosition(CameraControlPoint cp)
        {
            if (cp.Precisely)
            {
                if (cp.Position != null)
                {
                    m_CameraTF.position = cp.Position.position;
                }
                if (cp.Target)
                {
                    m_CameraTF.LookAt(cp.Target.position);
                }
                else if (cp.Position)
                {
                    m_CameraTF.rotation = cp.Position.rotation;
                }
            }
            if (cp.Follow)
            {
                m_CameraTF.SetParent(cp.Position);
                m_CameraTF.localPosition = Vector3.zero;
                m_CameraTF.rotation = cp.Position.rotation;
            }
            else
            {
                m_CameraTF.SetParent(OldPaerent);
            }
        }
        private void NextPointAction(CameraControlPoint cp)
        {
            DelayTimer(cp, actionForNextPoint);
        }
        /// <summary>
        /// Stops easing and resets the timer before choosing, so each point starts from zero
        /// elapsed time. Past the last point it raises EndCutscene; otherwise it advances
        /// indexNextPoint and waits out that point's delay.
        /// </summary>
        private void CheckNextPoint()
        {
            m_IsCameraMove = false;
            m_Timer = 0;
            if (indexNextPoint >= m_ControlPoints.Count)
            {
                EndCutscene();
            }
            else
            {
                curPoint = m_ControlPoints[indexNextPoint++];
                NextPointAction(curPoint);
            }
        }

        /// <summary>
        /// Runs the setup listeners, hides the game UI panel, then loads the first point; with an
        /// empty list, CheckNextPoint ends the cutscene at once.
        /// </summary>
        public void CutsceneStartF()
        {
            if(null != StartCutscene)
            StartCutscene();
            UIGamePanel.I.gameObject.SetActive(false);
            CheckNextPoint();
        }
        private void DelayTimer(CameraControlPoint cp, Action action)
        {
            DelayTimer(cp.Delay, cp.UnscaleTime, action);
        }
        /// <summary>
        /// A positive delay goes through TimerController with the given time scaling. Zero or a
        /// negative delay calls the action immediately, and a null action does nothing.
        /// </summary>
        private void DelayTimer(float delay, bool unscaleTime = false, Action nextAction = null)
        {
            if (delay > 0)
            {
                TimerController.SetTimer(delay, nextAction, unscaleTime);
            }
            else
            {
                if (nextAction != null)
                {
                    nextAction();
                }
            }
        }
        private void Awake()
        {
            actionForNextPoint = StartCameraMove;
        }
        private void Start()
        {
            // Falls back to the shared free-look and cutscene cameras only when none was assigned
            // in the inspector.
            if(null == m_MainCamera)
            if(null != FreeLookCam.I) { m_MainCamera = FreeLookCam.I.cam; }
            if(null == m_CutSceneCamera)
            if(CutSceneCamera.I != null) m_CutSceneCamera = CutSceneCamera.I.Camera;

            if (m_IsStart)
            {
                AddListeners();

                DelayTimer(m_Delay, false, CutsceneStartF);
            }
        }
        // Hard API for cs / not touch
        public void StartCutSceneHardSwitch()
        {
            // Reruns Start only while the flag is off, so a second call cannot add the listeners
            // twice.
            if (!m_IsStart)
            {
                m_IsStart = true;
                Start();
            }
        }
        // Hard API for cs / not touch
        public void P_StartCutSceneHardSwitch()
        {
            // Only sets the flag, which takes effect if this runs before Unity calls Start on this
            // component.
            m_IsStart = true;
        }
        /// <summary>
        /// Fires the finished point's OnEnd before moving on to the next point.
        /// </summary>
        private void MovementEnd()
        {
            curPoint.OnEnd.Invoke();
            CheckNextPoint();
        }

        #region lab
        private void Update()
        {
            CameraLerpTo(Time.deltaTime);
        }
        private void CameraLerpTo(float fixPeriod)
        {
            if (m_ControlPoints.Count <= 0 || !m_IsCameraMove)
            {
                return;
            }
            // When Commit is zero or less, easing is skipped and m_Timer reaches Commit at once,
            // so the point ends on its first frame.
            if (curPoint.Commit > 0)
            {
                // Example: with m_Timer 0.5, Commit 2, Speed 2, frame time 0.02 and boost 5, the
                // factor is 0.25 × 2 × 0.1 = 0.05, so the camera covers 5% of the remaining
                // distance this frame.
                float lt = m_Timer / curPoint.Commit;

                if (Math.Abs(curPoint.Speed) > 0)
                {
                    lt *= Math.Abs(curPoint.Speed);
                }

                lt *= TimeManager.TimeDeltaTime * m_GeneralSpeedBoost;

                Vector3 LTvec = Vector3.Lerp(m_CameraTF.position, curPoint.Position.position, lt);
                if (curPoint.Shake)
                {
                    LTvec += UnityEngine.Random.insideUnitSphere * shakeRadius;
                }

                m_CameraTF.position = LTvec;
                // Turns toward Target from the new position, or toward the Position transform's
                // rotation if no Target is set, using the same factor.
                m_CameraTF.rotation = Quaternion.Slerp(m_CameraTF.rotation, curPoint.Target == null ? curPoint.Position.rotation : Quaternion.LookRotation(curPoint.Target.position - LTvec, m_CameraTF.up), lt);
            }

            // The timer advances by Update's Time.deltaTime, while the easing factor above uses
            // TimeManager.TimeDeltaTime.
            m_Timer += fixPeriod;
            if (m_Timer >= curPoint.Commit)
            {
                MovementEnd();
            }
        }
        #endregion
    }
}
