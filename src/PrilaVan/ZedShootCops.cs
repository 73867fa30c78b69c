/*
 * Drives a non-player character that looks for police cars and police NPCs and shoots at them. At
 * the timer's interval it acts by state: with no target it searches a sphere of LineSightLength
 * for a living police target, and with a target it drops it when it is out of range. Each frame it
 * aims at a live target and requests an attack. When a target dies, police car kills are counted
 * and a dialog bubble appears on the third.
 */
using UnityEngine;

namespace PrilaVan 
{
	public class ZedShootCops : MonoBehaviour
	{
		//* private Data
		private Transform m_Transform;
		private CharacterInfo m_Character;
		private ILife       m_LifeTransform;
		private Collider    m_Collider;
		private Transform m_Parent;
		[SerializeField]private float m_LineSightLength = 50; 
		//* public Data
		public int Killed{get;set;}
		public float LineSightLength { get { return m_LineSightLength;} set {  m_LineSightLength = value;}}	
		public Transform FightTarget 
		{
			get  {return m_Character.CombatControl.Target;}
			set  
			{
				// Assigning the character's own transform is ignored. A target without ILife is
				// not assigned to combat, but the cached life is still cleared.
				if(value == m_Transform)  return;
				if(value == null) 
				{
					m_Character.CombatControl.Target = null;
					m_LifeTransform = null;
					return;
				}
				
				ILife life = value.GetComponent<ILife>();
				if(life != null) 
				{
					m_Character.CombatControl.Target = value;
					m_LifeTransform =  life;
				} 
				else
				{
					m_LifeTransform = null;
				}
			}
		}
		private Collider[] hitColliders = new Collider[50];
		private MasterTimer  m_Timer = new MasterTimer(0.5f,0.5f,1.0f);   
		//* private methods
		private bool IsPlayerCanJack(Collider collider)
		{
			CarDetails details = collider.GetComponent<CarDetails>();
			if(details != null) return details.Police;
			NPC_HumanAI_Townspeople npcAI = collider.GetComponent<NPC_HumanAI_Townspeople>();
			if(npcAI != null)   return npcAI.IsCop;
			return false;
		}
		private void SearchVictim()
		{
			int nearCarCount = Physics.OverlapSphereNonAlloc(m_Transform.position, m_LineSightLength, hitColliders);
			// A full 50-slot buffer may mean results were cut off, so an allocating query replaces
			// the buffer and the buffer grows to the full hit count.
			if(nearCarCount >=hitColliders.Length)
			{
				hitColliders = Physics.OverlapSphere(m_Transform.position, m_LineSightLength);
				nearCarCount = hitColliders.Length;
			}
			
			for(int i=0;  i< nearCarCount; i++)
			{
				ILife life= hitColliders[i].GetComponent<ILife>(); 
				if(life != null&& life.Lived)
				{
					if(IsPlayerCanJack(hitColliders[i]))
					{
						FightTarget = hitColliders[i].transform;
						m_Collider = hitColliders[i];
						break;
					}
				}
			}
		}
		
		//* control
		void Awake()
		{
			m_Transform= transform;
			m_Parent = m_Transform.parent;
			m_Character = GetComponent<CharacterInfo>();
		}
		
		void Update()
		{
			// Does nothing while the player controls this character.
			if(PlayerController.I.PlayerTarget== m_Character)
				return;
		
			m_Transform.localPosition = Vector3.zero;
			m_Transform.rotation = m_Parent.rotation;
			
			if(m_Timer != null&& m_Timer.UpdateAndReset())
			{ 
				if(FightTarget == null)
					SearchVictim();
				else
				{
					float sqrMag = Vector3.SqrMagnitude(m_Transform.position-FightTarget.position);
					// These are squared distances: the target is dropped beyond 100 units (10000)
					// or within 5 units (25).
					if(sqrMag > 10000 || sqrMag< 25) FightTarget = null;
				}
			}
			if(FightTarget != null) 
			{
				if(!m_LifeTransform.Lived)
				{	
					// Killed stops counting at 3, so the bubble shows once. Only targets with
					// CarDetails add to the count, and police NPCs do not.
					if(Killed<3)
					{
						if(FightTarget.GetComponent<CarDetails>() != null)
						{
							Killed++;
						}
						if(Killed == 3)
						{
							MissionsDialogs.ShowBubble(0,9);
						}
					}
					FightTarget = null;
					SearchVictim();
				}
				else if(m_Character.IK.AimIK.AimTransform != null )
				{
					m_Transform.LookAt(FightTarget);
					Vector3 angles = m_Transform.localRotation.eulerAngles;
					// Only yaw is kept, so the character turns toward the target without tilting.
					angles.x =0; angles.z =0;
					m_Transform.localRotation = Quaternion.Euler(angles);
					m_Character.CombatControl.InputData.Attack=1;
				}
			}	
		}
	}
}
