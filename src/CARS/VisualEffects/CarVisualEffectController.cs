/*
 * Builds car effect objects through VisualEffectController.Create; the fire and smoke helpers
 * first set the prefab name on the given parameters to the matching constant's string.
 */
using UnityEngine;

namespace CARS.VisualEffects
{
	public class CarVisualEffectController : VisualEffectController
	{
		public const string fire = "CarEngineFire";

		public const string smoke = "CarEngineSmoke";

		public const string wheelSlipAsphalt = "wheelSlipAsphalt";

		public const string wheelSlipSand = "wheelSlipSand";

		public static GameObject CreateEffect(DefaultParameters parameters)
		{
			return VisualEffectController.Create(parameters);
		}

		public static GameObject CreateFire(DefaultParameters parameters, bool loop = false)
		{
			// namePrefab is overwritten here, so any prefab name already set in parameters is not
			// used.
			parameters.namePrefab = "CarEngineFire";
			GameObject result = VisualEffectController.Create(parameters);
			return result;
		}

		public static GameObject CreateSmoke(DefaultParameters parameters)
		{
			parameters.namePrefab = "CarEngineSmoke";
			return VisualEffectController.Create(parameters);
		}
	}
}
