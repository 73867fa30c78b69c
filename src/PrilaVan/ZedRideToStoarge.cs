/*
 * A bot mission that tunes the spawned truck's car controller in Start, then puts the truck's
 * object on layer 27 every frame after running the base update.
 */
using UnityEngine;

namespace PrilaVan
{
	public class ZedRideToStoarge : IBotMission
	{
		[SerializeField]
		private PrefabSpawnerForGetin Truck;

		private GtaStyleCarController gta;

		protected new void Start()
		{
			base.Start();
			// The truck must already be spawned by Start, since the result of Get is used without
			// a null check.
			gta = Truck.Get().GetComponent<GtaStyleCarController>();
			gta.engineTorque = 2000f;
			gta.maxEngineRPM = 4000f;
			gta.MinEngineRPM = 2000f;
			gta.steerAngle = 90f;
			gta.minspeedMaxSteerAngle = 90f;
		}

		protected new void Update()
		{
			base.Update();
			gta.gameObject.layer =  27;
		}
	}
}
