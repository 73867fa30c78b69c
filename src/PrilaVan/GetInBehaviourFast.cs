/*
 * Waypoint action that seats a character in the task's target vehicle with any passenger type. If
 * the character already sits in a different vehicle, it is forced out of that one first.
 */
using UnityEngine;

namespace PrilaVan 
{
	public class GetInBehaviourFast :IWaypointBehaviour 
	{
		#region IWaypointBehaviour implementation
		public void DoAction (CharacterInfo m_Character, SimpleWaypoint task)
		{
			if(m_Character.GetCarControl.CharInVehicle && (m_Character.GetCarControl.AAAAAAAAAAAAAApo() != task.Target())) 
			{
				m_Character.GetCarControl.AAAAAAAAAAAAAApo().DetailsVehicle.ExitPass(m_Character.gameObject, MotoVisualRemove.Force, false);
			}
			m_Character.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoj( task.Target().GetComponent<VehicleInfo>(), TypeOfPassengers.NoMatter);
		}									
		#endregion
	}
}
