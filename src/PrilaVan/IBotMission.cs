/*
 * Binds one character to a mission and steers it through the current task. Start resolves the
 * character from a spawner, from a getter component on the same object, or from a value already
 * set; it caches the character's MissionAI, forwards vehicle entry and exit to the current task's
 * Check, and starts a coroutine that calls EndInit after m_Delay. IsMissionEnd stays true until
 * that coroutine finishes, so Update does nothing before then. Afterwards, each time m_CheckTimer
 * runs out, the task's speed is applied to the bot and its car AI, and the task is handed to
 * WrapperWaipointToBehaviour.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// хранит в себе один объект для миссии
    /// в теории, некоторые миссии будут состоять из нескольких ботов, (например при грабеже)
    /// </summary>
    public class IBotMission : IMission
    {
        [SerializeField] protected IObjectForWaypoint m_PrefabCharacter;

        //если нет префаба, то попробуй получить данные с родителя
        [SerializeField] protected CharacterInfo m_Character;

        [SerializeField] float m_Delay;

        MissionAI m_BotAI;
        TSTrafficAI m_CarAI;


        /// <summary>
        /// Sets m_BotAI, which ActionForCharacter uses for every speed change.
        /// </summary>
        protected void ChacheCharacter(CharacterInfo currentcharacter)
        {
            m_Character = currentcharacter;
            m_BotAI = m_Character.GetComponent<MissionAI>();
        }

        protected virtual void Start()
        {
            // Keeps Update idle until StartFirstMission has waited out the delay and run EndInit.
            IsMissionEnd = true;

            if (m_PrefabCharacter != null)
            {
                m_Character = m_PrefabCharacter.Get().GetComponent<CharacterInfo>();
            }
            else
            {
                // Fallback when no spawner is set. If the getter returns an object, that object's
                // CharacterInfo replaces m_Character even when the lookup is null; otherwise the
                // inspector value, or one set before base.Start, is kept.
                var temp_chacter = GetComponent<IInstanceGetObject<GameObject>>();




                if (temp_chacter != null)
                {
                    var go = temp_chacter.Get();

                    if (go != null)
                    {
                        var character = go.GetComponent<CharacterInfo>();

                        m_Character = character;
                    }
                }
            }



            if (m_Character != null)
            {
                ChacheCharacter(m_Character);

                // Vehicle events reach the task only through these handlers, which wrap the car in
                // GetInData or GetOutData.
                m_Character.GetCarControl.InVehicle += ActionOnVehicle;
                m_Character.GetCarControl.OutVehicle += ActionOutVehicle;
            }

            StartCoroutine(StartFirstMission(m_Delay));


            // ReturnBehaviour runs each time OnTargetComplete fires.
            OnTargetComplete += ReturnBehaviour;
        }

        IEnumerator StartFirstMission(float delay)
        {
            // With a delay of zero or less the coroutine never yields, so EndInit runs inside
            // Start itself.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            EndInit();

            IsMissionEnd = false;

        }

        /// <summary>
        /// Выключить ИИ будем за пределом миссии
        /// </summary>
        [Obfuscator.Attribute.DoNotRename]
        public void ReturnBehaviour()
        {
            if (m_Character != null && m_Character.AI != null)
            {
                // Returns the character's own AI to dynamic targeting and switches MissionAI to
                // NotFollow.
                m_Character.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;



                if(m_BotAI != null)
                m_BotAI.SetBehaviour(MissionAI.TemporaryKostilBehaviour.NotFollow);
            }
        }

        void ActionOutVehicle(VehicleInfo car)
        {
            var currentwaypoint = GetCurrentTask();

            if (currentwaypoint != null)
            {
                currentwaypoint.Check(new GetOutData(car));
            }
        }

        void ActionOnVehicle(VehicleInfo car)
        {
            var currentwaypoint = GetCurrentTask();
            if (currentwaypoint != null)
            {
                currentwaypoint.Check(new GetInData(car));
            }
        }


        void ActionForCharacter(SimpleWaypoint currentwaypoint)
        {
            if (currentwaypoint != null)
            {

                // m_CarAI is looked up once per stay in a vehicle and cleared on foot, so the next
                // vehicle gets a fresh lookup.
                if (m_Character.GetCarControl.CharInVehicle)
                {
                    var veh = m_Character.GetCarControl.AAAAAAAAAAAAAApo();

                    if (m_CarAI == null)
                    {
                        m_CarAI = veh.GetComponent<TSTrafficAI>();
                    }
                    //Get Car AI
                }
                else
                {
                    m_CarAI = null;
                }

                // None maps to Idle and a car target speed of 0, Half to Walk and 30, and Full to
                // Run and 160; any other value changes nothing.
                switch (currentwaypoint.Speed())
                {
                    case WaypointSpeed.None:
                        m_BotAI.SetMoveType(TypeLinearMove.Idle, currentwaypoint.SpeedPiority());

                        if (m_CarAI != null)
                            m_CarAI.SetPathTargetSpeed(0);

                        break;

                    case WaypointSpeed.Half:
                        m_BotAI.SetMoveType(TypeLinearMove.Walk, currentwaypoint.SpeedPiority());


                        if (m_CarAI != null)
                            m_CarAI.SetPathTargetSpeed(30);

                        break;

                    case WaypointSpeed.Full:
                        m_BotAI.SetMoveType(TypeLinearMove.Run, currentwaypoint.SpeedPiority());

                        if (m_CarAI != null)
                            m_CarAI.SetPathTargetSpeed(160);
                        break;
                }
            }
        }

        protected virtual void Update()
        {
            if (IsMissionEnd) { return; }

            // Limits the work to once per m_CheckTimer period instead of every frame.
            if (m_CheckTimer.UpdateAndCheckEnd())
            {
                var currentwaypoint = GetCurrentTask();


                ActionForCharacter(currentwaypoint);


                WrapperWaipointToBehaviour.DoAction(m_Character, currentwaypoint);


                m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();//перезапуск
            }
        }

    }
}
