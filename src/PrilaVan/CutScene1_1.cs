/*
 * Holds two cutscene controllers. CutScene1_1 places the player, pins the police star level at 3
 * and raises CutsceneBomj; its End puts the star range back to 0–5 and clears the stars.
 * CutScene1_2 clears traffic and police, places the player and caches the car controllers of a
 * truck and two police cars. It then drives those cars from four timers polled in Update, and
 * shakes the cutscene camera when a police car dies and while the Zed shooter has a target. Its
 * End reopens police spawning and resets the star range.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PrilaVan
{
    public class CutScene1_1 : MonoBehaviour
    {
        [SerializeField]
        private Transform m_PlayerPosition;

        private void Start()
        {
            Tutorial.CharacterHelper.ChangeActivePlayerAndPassenger(m_PlayerPosition);
            // With both max and min at 3, the star level stays at 3 until End widens the range
            // again.
            ControllerMiscPolice.I.MaxStar = 3;
            ControllerMiscPolice.I.MinStar = 3;
            ControllerMiscPolice.I.Stars = 3;
            if (CutsceneBomj != null)
                CutsceneBomj();            
        }

        [Obfuscator.Attribute.DoNotRename]
        public void End()
        {
            ControllerMiscPolice.I.MaxStar = 5;
            ControllerMiscPolice.I.MinStar = 0;
            ControllerMiscPolice.I.Stars = 0;
        }

        public static event Action CutsceneBomj;
    }

    public class CutScene1_2 : MonoBehaviour
    {
        [SerializeField]
        private Transform m_PlayerPosition;

        [SerializeField]
        private IObjectForWaypoint m_Truck;

        [SerializeField]
        private IObjectForWaypoint m_Police1;

        [SerializeField]
        private IObjectForWaypoint m_Police2;

        [SerializeField]
        private IObjectForWaypoint m_Zed;

        [SerializeField]
        private AudioSource Explosion, Alarm, Alarm2;

        private ZedShootCops m_ZedShootCops;

        /// <summary>
        /// Index 0 holds the truck and indexes 1 and 2 the two police cars, as filled in Start.
        /// PoliceStop relies on this order by looping from 1.
        /// </summary>
        private GtaStyleCarController[] gta = new GtaStyleCarController[3];

        [SerializeField]
        private float m_GoForward = 7f;

        [SerializeField]
        private float m_StopDelay = 5f;

        [SerializeField] private float m_PoliceRazvorot = 3f;

        [SerializeField]
        private float m_StopPolice = 7f;

        private Vector3 lastPosition;

        private bool startshake = false;
        
        private MasterTimer m_Timer;
        private MasterTimer m_TimerPolice;
        private MasterTimer m_TimerForward;
        private MasterTimer m_TimerStopPolice;

        public static event Action CutsceneCops;
        
        private void Start()
        {
            // Traffic and police spawning are switched off here. End switches police spawning back
            // on.
            TSTrafficSpawner.I.SetSpawning(false, true);
            
            FMPoliceController.SetSpawnStopAll(true);
            FMPoliceTraffic.StopPoliceEvent(true);    
            
            //remove everything
            FMPoliceController.DespawnAllControllers();
            FMPoliceTraffic.DestroyAll();
            
            Tutorial.CharacterHelper.ChangeActivePlayerAndPassenger(m_PlayerPosition);

            gta[0] = m_Truck.Get().GetComponent<GtaStyleCarController>();
            gta[1] = m_Police1.Get().GetComponent<GtaStyleCarController>();
            gta[2] = m_Police2.Get().GetComponent<GtaStyleCarController>();

            // Each timer gets its serialized value as both of its first two arguments (defaults:
            // stop 5, police turn 3, forward 7, police stop 7) and is polled in Update.
            m_Timer = new MasterTimer(m_StopDelay, m_StopDelay, 1f);
            m_TimerPolice = new MasterTimer(m_PoliceRazvorot, m_PoliceRazvorot, 1f);
            
            m_TimerForward = new MasterTimer(m_GoForward, m_GoForward, 1f);
            m_TimerStopPolice = new MasterTimer(m_StopPolice, m_StopPolice, 1f);

            // Init waits one frame before it reads components from the waypoint objects and
            // attaches the death handlers.
            StartCoroutine(Init());

            if (CutsceneCops != null)
                CutsceneCops();            
        }

        void OnCop2Died(GameObject player)
        {
            // Shake(15) jitters the camera for 15 frames, with offsets of up to 15 × 0.01 = 0.15
            // on each axis. A spatialBlend of 0 plays the explosion fully 2D. The second police
            // car's death stops Alarm, while the first one's stops Alarm2.
            this.ShakeCamera(15);
            this.Explosion.spatialBlend = 0;
            this.Explosion.PlayOneShot(this.Explosion.clip);
            this.Alarm.Stop();
        }

        void OnCop1Died(GameObject player)
        {
            this.ShakeCamera(15);
            this.Explosion.spatialBlend = 0;
            this.Explosion.PlayOneShot(this.Explosion.clip);
            this.Alarm2.Stop();
        }
        
        private void ShakeCamera(int shakeAmount)
        {
            StartCoroutine(Shake(shakeAmount));
        }
        
        IEnumerator Shake(int shakeAmount)
        {
            Vector3 originalPos = CutSceneCamera.I.TF.localPosition;

            for (int i = 0; i < shakeAmount; ++i)
            {
                var shakeSpot = new Vector3();

                // NextDouble returns a value in [0, 1), so each component lies in [-1, 1) before
                // it is scaled by shakeAmount × 0.01.
                shakeSpot.x = (float)MasterScript.rand.NextDouble() * 2f - 1f;
                shakeSpot.y = (float)MasterScript.rand.NextDouble() * 2f - 1f;
                shakeSpot.z = (float)MasterScript.rand.NextDouble() * 2f - 1f;

                CutSceneCamera.I.TF.localPosition = originalPos + shakeAmount * shakeSpot * 0.01f;

                yield return null;
            }

            // The camera goes back to the position it had before the first shake frame.
            CutSceneCamera.I.TF.localPosition = originalPos;
        }

        private IEnumerator Init()
        {
            yield return null;

            m_ZedShootCops = m_Zed.Get().GetComponent<ZedShootCops>();
            // With FightTarget cleared, the camera jitter in Update stays off until the shooter
            // gets a target.
            m_ZedShootCops.FightTarget = null;

            //Cop1

            CarLife healther = m_Police1.Get().GetComponent<CarLife>();
            healther.OnDeath += this.OnCop1Died;

            //Cop2

            CarLife healther1 = m_Police2.Get().GetComponent<CarLife>();
            healther1.OnDeath += this.OnCop2Died;

            this.Alarm.Play();
            yield return new WaitForSeconds(0.2f);
            this.Alarm2.Play();
        }
        
        private void CarStop()
        {
            gta[0].CanControl = false;
            gta[0].brakeInput = 40f;
        }

        private void PoliceStop()
        {
            for (int i = 1; i < gta.Length; i++)
            {
                gta[i].CanControl = false;
                gta[i].brakeInput = 40f;
            }
        }

        private void Righten()
        {
            gta[0].p_FrontLeft.WC.steerAngle = 40f;
            gta[0].DontTouchCurSteerAngle = true;
        }

        public void End()
        {            
            FMPoliceController.SetSpawnStopAll(false);
            FMPoliceTraffic.StopPoliceEvent(false);
            ControllerMiscPolice.I.MaxStar = 5;
            ControllerMiscPolice.I.MinStar = 0;
            ControllerMiscPolice.I.Stars = 0;
        }

        private void Forward()
        {
            gta[0].p_FrontLeft.WC.steerAngle = 40f;
            gta[0].DontTouchCurSteerAngle = true;
            gta[0].CanControl = true;
        }

        private void Update()
        {
            
            // Each frame the camera first returns to lastPosition and then gets a fresh x offset
            // in [-0.05, 0.05), so the offsets don't add up. lastPosition is refreshed only on
            // frames without a fight target.
            if (startshake == true)
            {
                CutSceneCamera.I.TF.localPosition = lastPosition;
            }
            
            if (m_ZedShootCops != null && m_ZedShootCops.FightTarget != null)
            {
                Vector3 shakeSpot = Vector3.zero;
                
                shakeSpot.x = (((float) MasterScript.rand.NextDouble() * 2f - 1f)) * 0.05f;
                
                CutSceneCamera.I.TF.localPosition = CutSceneCamera.I.TF.localPosition + shakeSpot * 1f;
                
                startshake = true;
            }
            else
            {
                lastPosition = CutSceneCamera.I.TF.localPosition;
                
                startshake = false;
            } 
           
            // Righten and Forward both set the truck's front-left steer angle to 40 and lock it.
            // Forward also gives control back to the truck.
            if (m_TimerPolice != null && m_TimerPolice.UpdateAndCheckEnd())
            {
                Righten();
            }
            
            if (m_TimerForward != null && m_TimerForward.UpdateAndCheckEnd())
            {
                Forward();
            }
            else if (m_Timer != null && m_Timer.UpdateAndCheckEnd())
            {
                gta[0].CanControl = false;
                gta[0].brakeInput = 40f;
            }

            // PoliceStop takes control from both police cars and brakes them with brakeInput 40.
            if (m_TimerStopPolice != null && m_TimerStopPolice.UpdateAndCheckEnd())
            {
                PoliceStop();
            }
        }
    }
}
