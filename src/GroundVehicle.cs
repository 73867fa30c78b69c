/*
 * Links a traffic car's components, fetched once in Awake, and acts as a hit receiver. Ranged hits
 * are absorbed with zero impulse and a bullet-hit effect, unless the hit collider is the AI's
 * player sensor. Each frame the object is moved to the layer named GunsCamera while the car is
 * roughly upright, and back to its starting layer when tilted.
 */
using System;
using UnityEngine;

public class GroundVehicle : VehicleInfo, IReceiver, IRangeHitReceiver
{
	[NonSerialized]
	[HideInInspector]
	public TSTrafficAI AI;

	[NonSerialized]
	[HideInInspector]
	public TSNavigation Navigation;

	[NonSerialized]
	[HideInInspector]
	public GroundVehDetails Details;

	[NonSerialized]
	[HideInInspector]
	public CarLife LifeControl;

	[NonSerialized]
	[HideInInspector]
	public ILinkToController<CarInputOutputData> linkToController;

	private VehicleEffectReceiver effectReceiver;

	private int defLayer;

	/// <summary>
	/// The sentinel -10000 means the layer has not been looked up yet; the first Awake of any
	/// instance resolves it for all.
	/// </summary>
	private static int optimiseLayer = -10000;

	private static readonly float optimizeAngle = 25f;

	public IOwner Owner
	{
		get
		{
			GameObject driver = Details.GetDriver();
			if (!(driver == null))
			{
				return driver.GetComponent<IOwner>();
			}
			return null;
		}
	}

	public bool CanTakeEffects => true;

	public IMeleeHitReceiver MeleeHitReceiver => null;

	public IRangeHitReceiver RangeHitReceiver => this;

	public ICollisionReceiver CollisionReceiver => null;

	public IEffectReceiver EffectReceiver => effectReceiver;

	public bool SetRangeHitAbsorbLogicImpulse(ref RaycastHit hit, ref Vector3 dir, ref float impulse)
	{
		GameObject gameObject = hit.collider.gameObject;
		if (AI.playerSensor != null && AI.playerSensor.gameObject == gameObject)
		{
			return false;
		}
		impulse = 0f;
		BulletHitPoolController.I.AAAAAAAAAAAAAAxn(2, ref hit, ref dir);
		return true;
	}

	protected override void Awake()
	{
		base.Awake();
		Details = GetComponent<GroundVehDetails>();
		LifeControl = GetComponent<CarLife>();
		AI = GetComponent<TSTrafficAI>();
		Navigation = GetComponent<TSNavigation>();
		effectReceiver = GetComponent<VehicleEffectReceiver>();
		defLayer = GO.layer;
		if (optimiseLayer == -10000)
		{
			optimiseLayer = LayerMask.NameToLayer("GunsCamera");
		}
	}

	private void Update()
	{
		Vector3 eulerAngles = TF.rotation.eulerAngles;
		// Upright means pitch and roll both within 25 degrees of zero; Euler angles run 0 to 360,
		// so 350 counts as -10 and passes.
		if ((eulerAngles.x < optimizeAngle || eulerAngles.x > 360f - optimizeAngle) && (eulerAngles.z < optimizeAngle || eulerAngles.z > 360f - optimizeAngle))
		{
			GO.layer = optimiseLayer;
		}
		else
		{
			GO.layer = defLayer;
		}
	}
}
