/*
 * Adds ground-vehicle behaviour to VehicleDetails. Awake measures the body from its colliders,
 * places an aim point, hooks the death event and registers the police flasher's audio, and Start
 * then applies a colour. On entry, the player gets the nearer of the first two doors and other
 * characters get doors in seat order. On exit, a short ray probes sideways from a door, other
 * doors are tried if it is blocked, and the passenger is placed beside the body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class GroundVehDetails : VehicleDetails
{
	public MeshRenderer ModelRenderer;

	public int Seats = 4;

	public Transform RootDoors;

	public Transform[] Doors;

	public bool IsSpecialColor;

	public int SpecialColor;

	public bool Police;

	/// <summary>
	/// Lets Start skip the random colour when a colour was already applied.
	/// </summary>
	private bool InitColor;

	/// <summary>
	/// Because it is static, the first Awake fills it once: Russian text when StaticData.RUL is
	/// set, English otherwise.
	/// </summary>
	private static string[] message;

	public Flasher PoliceFlasher;

	[SerializeField]
	private Transform selfAimPoint;

	/// <summary>
	/// Does nothing when the flasher already matches state; a disabled component forces the flasher
	/// off instead of on.
	/// </summary>
	public void ActivePoliceFlasher(bool state)
	{
		if (PoliceFlasher != null && PoliceFlasher.IsActive != state)
		{
			if (base.isActiveAndEnabled)
			{
				PoliceFlasher.SetActive(state);
			}
			else
			{
				PoliceFlasher.SetActive(state: false);
			}
		}
	}

	public event Action<bool> OnChangeChasePlayer;

	/// <summary>
	/// Inactive child colliders are covered too; a null cld does nothing.
	/// </summary>
	public override void SetIgnoreCollider(Collider cld, bool ignore = true)
	{
		if (!(cld == null))
		{
			Collider[] colliders = GetComponentsInChildren<Collider>(includeInactive: true);
			for (int i = 0; i < colliders.Length; i++)
			{
				Physics.IgnoreCollision(cld, colliders[i], ignore);
			}
		}
	}

	/// <summary>
	/// Works like GetCollidersBounds with triggers ignored, but counts only active colliders and
	/// measures the given transform.
	/// </summary>
	public Bounds VehicleSize(Transform vehT)
	{
		Quaternion rotation = vehT.rotation;
		Vector3 position = vehT.position;
		vehT.rotation = TransEx.RotZero;
		vehT.position = TransEx.V3Zero;
		Bounds result = new Bounds(TransEx.V3Zero, TransEx.V3Zero);
		Collider[] colliders = vehT.GetComponentsInChildren<Collider>();
		for (int i = colliders.Length - 1; i >= 0; i--)
		{
			if (!colliders[i].isTrigger)
			{
				result.Encapsulate(colliders[i].bounds);
			}
		}
		vehT.rotation = rotation;
		vehT.position = position;
		return result;
	}

	public void ChangeRandomColor()
	{
		Color color = default(Color);
		if (VehiclesMiscStaticData.GetColorRandom(base.ID.Type, base.ID.ID, out color))
		{
			ModelRenderer.material.color = color;
		}
		InitColor = true;
	}

	public override void SetColor(Color color)
	{
		if (VehiclesMiscStaticData.IsHasColors(base.ID.Type, base.ID.ID))
		{
			ModelRenderer.material.color = color;
		}
		InitColor = true;
	}

	[ContextMenu("fff")]
	public void fff()
	{
		selfAimPoint = base.transform.GetChild(0);
	}

	protected virtual void Awake()
	{
		if (message == null || message.Length == 0)
		{
			message = ((!StaticData.RUL) ? new string[1] { "The door is locked" } : new string[1] { "Дверь заблокирована" });
		}
		thisVehInfo = GetComponent<GroundVehicle>();
		Passengers = new List<PassInfo>(Seats);
		QueuePassengers = new List<PassInfo>(Seats);
		ModelMaterial = ModelRenderer.material;
		if (thisVehInfo != null)
		{
			SizeVeh = thisVehInfo.transform.GetCollidersBounds(true, false).size;
		}
		float halfHeight = SizeVeh.y * 0.5f;
		// Without a serialized aim point, the point goes half the height above the vehicle's
		// pivot, e.g. 0.8 up for a 1.6-tall body.
		if (selfAimPoint == null)
		{
			AddAimPoint(thisVehInfo.TF.position + TransEx.V3Up * halfHeight);
		}
		else
		{
			AddAimPoint(selfAimPoint.position);
		}
		thisVehInfo.LifeControlVehicle.OnDeath += IfDeath;
		if (Police)
		{
			PoliceFlasher.SetAudioRegistered(state: true);
		}
	}

	private void OnDestroy()
	{
		if (Police)
		{
			PoliceFlasher.SetAudioRegistered(state: false);
		}
	}

	/// <summary>
	/// When a child named AimPoint is already found, nothing changes and pos is unused.
	/// </summary>
	private void AddAimPoint(Vector3 pos)
	{
		Transform aimPoint = TransformExtensions.FindNextGeneration(base.transform, "AimPoint");
		if (aimPoint == null)
		{
			aimPoint = new GameObject("AimPoint").transform;
			aimPoint.SetParent(base.transform, worldPositionStays: true);
			aimPoint.position = pos;
		}
	}

	private void IfDeath(GameObject sender)
	{
		KillAllPassengers();
	}

	private void Start()
	{
		if (!InitColor)
		{
			ChangeRandomColor();
		}
		if (IsSpecialColor)
		{
			ChangeToSpecialColor(SpecialColor);
		}
	}

	public void ChangeToSpecialColor(int col)
	{
		Color color = default(Color);
		VehiclesMiscStaticData.GetColor(base.ID.Type, base.ID.ID, col, out color);
		ModelRenderer.material.color = color;
	}

	public override bool TryGetEntrance(Transform targ, out Transform outEnter)
	{
		outEnter = GetEntrance(targ);
		return outEnter != null;
	}

	public override Transform GetEntrance(Transform targ)
	{
		Vector3 position = targ.position;
		// The player only chooses between Doors[0] and Doors[1]; a distance tie goes to Doors[1].
		bool isPlayer = Player.Info.TF == targ;
		if (isPlayer)
		{
			float firstDoorSqrDist = float.MaxValue;
			float secondDoorSqrDist = float.MaxValue;
			Vector3 doorPosition = Doors[0].position;
			firstDoorSqrDist = (position.x - doorPosition.x) * (position.x - doorPosition.x) + (position.y - doorPosition.y) * (position.y - doorPosition.y) + (position.z - doorPosition.z) * (position.z - doorPosition.z);
			doorPosition = Doors[1].position;
			secondDoorSqrDist = (position.x - doorPosition.x) * (position.x - doorPosition.x) + (position.y - doorPosition.y) * (position.y - doorPosition.y) + (position.z - doorPosition.z) * (position.z - doorPosition.z);
			return (!(firstDoorSqrDist < secondDoorSqrDist)) ? Doors[1] : Doors[0];
		}
		// Searching from the passenger count hands doors out in seat order: with one passenger of
		// four seats, Doors[1] is checked first.
		int count = Passengers.Count;
		if (count < this.Seats)
		{
			float minSqrDist = float.MaxValue;
			int result = 0;
			for (int i = count; i < this.Seats; i++)
			{
				Vector3 seatDoorPosition = Doors[i].position;
				if (minSqrDist > (position.x - seatDoorPosition.x) * (position.x - seatDoorPosition.x) + (position.y - seatDoorPosition.y) * (position.y - seatDoorPosition.y) + (position.z - seatDoorPosition.z) * (position.z - seatDoorPosition.z))
				{
					result = i;
					break;
				}
			}
			return Doors[result];
		}
		// A full vehicle yields null, so TryGetEntrance returns false.
		return null;
	}

	protected override bool GetExit(ref int door, out Vector3 pos, bool force)
	{
		// Half the width plus 0.5 along the right axis, so 1.5 units for a 2-wide body.
		Vector3 sideOffset = thisVehInfo.TF.right * (SizeVeh.x * 0.5f + 0.5f);
		if (door > Doors.Length - 1)
		{
			door = Doors.Length - 1;
		}
		Vector3 position = Doors[door].position;
		float x = thisVehInfo.TF.position.x;
		position.x = x;
		// Pow(-1, door + 3) is -1 for even doors and +1 for odd ones, so even doors exit to the
		// left. The 1-unit ray runs at the vehicle's world x, and mask -5 excludes layer 2.
		bool isFree = !Physics.Raycast(position, sideOffset * Mathf.Pow(-1f, door + 3), out var _, 1f, -5, QueryTriggerInteraction.Ignore);
		if (!isFree)
		{
			// Other doors are tried from the last index down, and the first clear one wins.
			for (int i = Doors.Length - 1; i >= 0; i--)
			{
				if (i != door)
				{
					position = Doors[i].position;
					position.x = x;
					isFree = !Physics.Raycast(position, sideOffset * Mathf.Pow(-1f, i + 3), out var _, 1f, -5, QueryTriggerInteraction.Ignore);
					if (isFree)
					{
						door = i;
						break;
					}
				}
			}
		}
		pos = position + sideOffset * Mathf.Pow(-1f, door + 3);
		// The exit is reported as available even when every side is blocked.
		isFree = true;
		return isFree;
	}

	public override bool ExitPass(GameObject passenger, MotoVisualRemove mvr = MotoVisualRemove.Force, bool force = false)
	{
		bool found = TryGetPassenger(passenger, out var info);
		// Integer Random.Range excludes its upper bound, so an unknown passenger with 4 doors gets
		// door 0, 1 or 2.
		int door = (found ? info.Seat : UnityEngine.Random.Range(0, Doors.Length - 1));
		return ExitPassenger(passenger, mvr, door, force);
	}

	protected override bool ExitPassenger(GameObject passenger, MotoVisualRemove mvr, int door = 0, bool force = false)
	{
		// Out-of-range doors clamp to the last one, e.g. 5 becomes 3 with four doors.
		if (door > Doors.Length - 1)
		{
			door = Doors.Length - 1;
		}
		Vector3 pos;
		bool exited = GetExit(ref door, out pos, force);
		if (exited)
		{
			if (!force)
			{
				exited = RemovePassenger(passenger, pos, mvr);
				if (exited)
				{
					removePass(passenger);
				}
			}
			else
			{
				// Forced exits keep GetExit's result; removePass runs only if the second
				// RemovePassenger call succeeds.
				RemovePassenger(passenger, pos, mvr);
				if (RemovePassenger(passenger, pos, mvr))
				{
					removePass(passenger);
				}
			}
		}
		return exited;
	}

	public override void KickAllPassengers(bool toPoolPassengers = false, bool crash = false)
	{
		int door = 0;
		CharacterInfo characterInfo;
		// Runs backwards, so removing dead entries doesn't skip entries not yet visited.
		for (int i = Passengers.Count - 1; i >= 0; i--)
		{
			characterInfo = Passengers[i].CharInfo;
			if (characterInfo == null || characterInfo.gameObject == null)
			{
				Passengers.RemoveAt(i);
				continue;
			}
			MotoVisualRemove mvr = ((!toPoolPassengers) ? MotoVisualRemove.Fall : MotoVisualRemove.Force);
			if (characterInfo.GetCarControl == null)
			{
				// Each such passenger takes the next door index in turn.
				ExitPassenger(characterInfo.GO, mvr, door++);
			}
			else
			{
				characterInfo.GetCarControl.AAAAAAAAAAAAAAAAif(mvr);
			}
			// Pooled non-player passengers go to PeopleForCarController through a police or a
			// civilian method; others time out against this vehicle, and a crash also sets
			// needReturnAI.
			if (toPoolPassengers && characterInfo.GO != Player.Info.GO)
			{
				if (!Police)
				{
					PeopleForCarController.Instance.AAAAAAAAAAAAAAAAAAvl(characterInfo.GO);
				}
				else
				{
					PeopleForCarController.Instance.AAAAAAAAAAAAAAAwg(characterInfo.GO);
				}
			}
			else if (!crash)
			{
				NPC_HumanAI_Controller aiController = characterInfo.GetComponent<NPC_HumanAI_Controller>();
				if (aiController != null)
				{
					aiController.AAAAAAAAAAAAAAAAAAAAbbr();
				}
				characterInfo.Character.TimeOut(thisVehInfo);
			}
			else
			{
				characterInfo.Character.TimeOut(thisVehInfo);
				needReturnAI = true;
			}
		}
		// Passengers sent to the pool are not replaced.
		if (!toPoolPassengers)
		{
			ReplacePassengers();
		}
	}
}
