/*
 * Holds a mission, camera cutscene effects and two transforms. SetSpawners passes a debug flag to
 * Mission and to every IMission below this object, including inactive ones, and does nothing when
 * Mission is null.
 */
using UnityEngine;

namespace PrilaVan
{
	public class SubMission : MonoBehaviour
	{
		public CameraEffectCutScene Before;
		public Transform MissionRespawnPoint;
		public Transform TeleportToBeginMission;


		public IMission Mission;
		public CameraEffectCutScene After;

		public void SetSpawners(bool _value)
		{
			if (Mission != null)
			{
				Mission.AbleDebug(_value);

				IMission[] missions = GetComponentsInChildren<IMission>(true);
				for (int i = 0; i < missions.Length; i++)
				{
					missions[i].AbleDebug(_value);
				}
			}
		}
	}
}
