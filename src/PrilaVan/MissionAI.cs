/*
 * Makes a character follow a target Transform each frame while its behaviour is set to Follow.
 * UpdateFollow looks up the target's CharacterInfo when the target changes. If the target sits in
 * a vehicle, it sends this character to that vehicle as a passenger and subscribes to the target's
 * OutVehicle event. Otherwise it sets the character hunting the target on foot, running or walking
 * by squared distance. Start must run before the first Update, because it fills m_character and
 * m_Transform from the CharacterInfo on this object. OnDestroy removes the OutVehicle
 * subscription.
 */
using UnityEngine;

namespace PrilaVan
{
    public class MissionAI : MonoBehaviour
    {
        public enum TemporaryKostilBehaviour
        {
            NotFollow,
            Follow
        }

        [SerializeField] Transform m_Target;

        CharacterInfo m_character;
        Transform m_Transform;

        public bool VisibleDebug;

        public void SetBehaviour(TemporaryKostilBehaviour behaviour)
        {
            m_Behaviour = behaviour;
        }
        public void SetTarget(Transform target)
        {
            m_Target = target;
        }
        Transform LastTarget;
        CharacterInfo TargetCharacter;

        TemporaryKostilBehaviour m_Behaviour;

        public void UpdateFollow()
        {
            if (m_Behaviour != TemporaryKostilBehaviour.Follow)
            {
                return;
            }

            // GetComponent is called only when m_Target differs from the cached LastTarget, not on
            // every frame.
            if (m_Target != LastTarget)
            {
                LastTarget = m_Target;
                TargetCharacter = m_Target.GetComponent<CharacterInfo>();
            }

            if (TargetCharacter == null)
            {
                return;
            }

            // While this character is falling, no follow orders are issued that frame.
            if (m_character.MoveControl.IsFallState)
            {
                return;
            }

            if (!m_character.LifeControl.isLived)
            {            
                m_character.AI.Stop();
            }

            bool inVehicle = TargetCharacter.GetCarControl.CharInVehicle;

            // If the target is in a vehicle and this character is already seating or seated, the
            // frame ends here. If the target is on foot, AAAAAAAAAAAAAApp is called on this
            // character's own GetCarControl.
            if (inVehicle)
            {
                if (m_character.GetCarControl.Mode == GetVehicleMode.SeatProcess || m_character.GetCarControl.Mode == GetVehicleMode.Seat)
                {
                    return;
                }
            }
            else
            {
                m_character.GetCarControl.AAAAAAAAAAAAAApp();
            }

            Vector3 myPosition = m_Transform.position;
            Vector3 targetPosition = m_Target.position;

            // Squared distance, compared below with 50 and 40 (about 7.07 and 6.32 units). At a
            // squared distance of 45 neither branch fires, so the previous run or walk setting
            // stays and the move type does not flip back and forth each frame.
            float iLengthSquared = (targetPosition.x - myPosition.x) * (targetPosition.x - myPosition.x) +
                                   (targetPosition.y - myPosition.y) * (targetPosition.y - myPosition.y) +
                                   (targetPosition.z - myPosition.z) * (targetPosition.z - myPosition.z);

            ImprovedAICharacterControl AI = m_character.AI;

            if (inVehicle)
            {
                VehicleInfo targetVehicle = TargetCharacter.GetCarControl.AAAAAAAAAAAAAApo();
                if (targetVehicle != null)
                {
                    VisualGetInCar visualgetincar = m_character.GetCarControl;                
                    visualgetincar.SquareDistanceToBrake = -1f;                
                    AI.SetStoppingDistance(0.5f);
                    AI.TypeMove = TypeLinearMove.Run;
                    AI.HuntTarget = false;

                    visualgetincar.AAAAAAAAAAAAAAAAig(targetVehicle, TypeOfPassengers.Passenger);
                    // This branch runs on every frame the target stays in its vehicle. Removing
                    // the handler before adding it keeps a single subscription, and the new
                    // delegate matches the old one because delegate equality compares target and
                    // method.
                    TargetCharacter.GetCarControl.OutVehicle -= new System.Action<VehicleInfo>(OnTargetOutVehicle);
                    TargetCharacter.GetCarControl.OutVehicle += new System.Action<VehicleInfo>(OnTargetOutVehicle);
                    return;
                }
            }

            // This character is already hunting this target, so only the move type is refreshed.
            // The stopping distance and target are not set again.
            if (AI.GetTarget == TargetCharacter.TF && AI.HuntTarget)
            {
                if (iLengthSquared > 50f)
                {
                    AI.TypeMove = TypeLinearMove.Run;
                }
                else if (iLengthSquared < 40f)
                {
                    AI.TypeMove = TypeLinearMove.Walk;
                }
                return;
            }

            // Reached when following on foot has just begun, or after the vehicle branch turned
            // HuntTarget off. From the next frame the branch above handles updates.
            AI.SetStoppingDistance(2f);

            if (iLengthSquared > 50f)
            {
                AI.TypeMove = TypeLinearMove.Run;
            }
            else if (iLengthSquared < 40f)
            {
                AI.TypeMove = TypeLinearMove.Walk;
            }

            AI.HuntTarget = true;
            AI.SetTarget(TargetCharacter.TF);
        }

        public void OnTargetOutVehicle(VehicleInfo vehicle)
        {
            // Runs when the followed character raises OutVehicle. It calls AAAAAAAAAAAAAAAAif on
            // this character's own GetCarControl.
            m_character.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Standart, false);
        }


        private void Cleanup()
        {
            UnsubscribeFromTarget();
        }
        /// <summary>
        /// Only the last resolved TargetCharacter is unsubscribed.
        /// </summary>
        public void UnsubscribeFromTarget()
        {
            if (TargetCharacter != null)
                TargetCharacter.GetCarControl.OutVehicle -= new System.Action<VehicleInfo>(OnTargetOutVehicle);
        }

        /// <summary>
        /// With force the move type is always set. Without force it changes only when moveType is
        /// lower than the current value in TypeLinearMove order. Before Start has filled
        /// m_character, the call does nothing.
        /// </summary>
        public void SetMoveType(TypeLinearMove moveType, bool force)
        {
            if (m_character == null || m_character.AI == null)
            {
                return;
            }

            if (force)
            {
                m_character.AI.TypeMove = moveType;
            }
            else if(moveType < m_character.AI.TypeMove)
            {
                m_character.AI.TypeMove = moveType;
            }
        }

        void Start()
        {
            m_character = GetComponent<CharacterInfo>();
            m_Transform = m_character.TF;
        }

        public void Attack(Transform attackTarget)
        {
            m_character.CombatControl.Target = attackTarget;
            // Sets the attack input to 1. StopAttack below clears only the target.
            m_character.CombatControl.InputData.Attack = 1;
        }
        public void StopAttack()
        {
            m_character.CombatControl.Target = null;
        }

        void Update()
        {
            UpdateFollow();
        }

        void OnDestroy()
        {
            Cleanup();
        }
    }
}
