/*
 * Connects one character's car-control component to game events. It re-raises that component's
 * enter, exit and set-vehicle callbacks as its own events and tracks the current vehicle. On entry
 * it takes the vehicle from traffic AI; on exit it gives the vehicle back. Init must run before
 * use: it subscribes to the UI vehicle button and to this object's ActivityVehicle event, then
 * calls SetCharacter. SetCharacter moves the callback subscriptions from any previous character to
 * the new one. Entering and leaving vehicles also drive a timed ad roll once all missions are
 * complete.
 */
using System;
using UnityEngine;
public class VehicleUserMover
{
	private bool isInVehicle;
	private VehicleInfo currentVehicle;
	private CharacterInfo character;
	private float lastAdTime;
	/// <summary>
	/// -1 means no roll pending; 0 shows an ad on entry, 1 defers it to the next exit.
	/// </summary>
	private int adRoll = -1;
	public event Action<VehicleInfo> InVeh;
	public event Action<VehicleInfo> OutVeh;
	public event Action<VehicleInfo> SetVeh;
	public event Action<bool> ActivityVehicle;
	public event Action<bool> SetVehIcon;
	public void Init(CharacterInfo newCharacter)
	{
		UserInterfaceCallback.ClickButtonVeh += OnClickVehicleButton;
		ActivityVehicle += OnActivityVehicle;
		SetCharacter(newCharacter);
	}
	public void SetVehicleIcon(bool show)
	{
		SetVehIcon(show);
	}
	public void SetControlActive(bool active)
	{
		if (active)
		{
			character.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoh();
		}
		else
		{
			character.GetCarControl.AAAAAAAAAAAAAAAAoi();
		}
	}
	public void SitInVehicle(VehicleInfo vehicle)
	{
		if (vehicle == null)
		{
			return;
		}
		character.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoj(vehicle, TypeOfPassengers.NoMatter);
	}
	public void EnterAsDriver(VehicleInfo vehicle)
	{
		if (vehicle == null)
		{
			return;
		}
		character.GetCarControl.AAAAAAAAAAAAAAAAig(vehicle, TypeOfPassengers.Driver);
	}
	public void ExitVehicle()
	{
		character.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Standart, false);
	}
	public bool HasVehicle()
	{
		return currentVehicle != null;
	}
	public bool IsCarKind(CarsKinds kind)
	{
		return VehicleHelper.IsCar(currentVehicle, kind);
	}
	public bool IsMotoKind(MotoKinds kind)
	{
		return VehicleHelper.IsMoto(currentVehicle, kind);
	}
	public void ExitVehicleBlockingOffers()
	{
		// Remembers whether offers were already blocked, so only a block made here is lifted
		// afterwards.
		bool isBlock = ControllerOfferEvents.IsBlock;
		if (!isBlock)
		{
			ControllerOfferEvents.BlockAllOffers(true, true);
		}
		character.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Standart, false);
		if (!isBlock)
		{
			ControllerOfferEvents.BlockAllOffers(false, true);
		}
	}
	public void ForceExitVehicle(bool instant = false)
	{
		character.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Force, instant);
	}
	public void SetCharacter(CharacterInfo newCharacter)
	{
		if (newCharacter == null)
		{
			return;
		}
		// The old character is detached first so its vehicle callbacks stop reaching this object.
		if (character != null)
		{
			character.GetCarControl.AAAAAAAAAAAAAAAAoi();
			character.GetCarControl.InVehicle -= OnInVehicle;
			character.GetCarControl.OutVehicle -= OnOutVehicle;
			character.GetCarControl.SetVehicle -= OnSetVehicle;
		}
		character = newCharacter;
		character.GetCarControl.InVehicle += OnInVehicle;
		character.GetCarControl.OutVehicle += OnOutVehicle;
		character.GetCarControl.SetVehicle += OnSetVehicle;
		character.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoh();
	}
	public bool IsInVehicle()
	{
		return isInVehicle;
	}
	public VehicleInfo GetVehicle()
	{
		return currentVehicle;
	}
	public bool IsCurrentVehicle(VehicleInfo vehicle)
	{
		if (vehicle == null)
		{
			return false;
		}
		return vehicle == currentVehicle;
	}
	public bool IsCurrentVehicle(GameObject vehicleObject)
	{
		// A null object, or one without VehicleInfo, gives false.
		return IsCurrentVehicle((!(vehicleObject == null)) ? vehicleObject.GetComponent<VehicleInfo>() : null);
	}
	private void OnBrakeSeat()
	{
		// Undoes SubscribeDriverInput, including this handler itself, then switches the
		// character's AI off.
		if (MobileJoystick.I != null)
		{
			MobileJoystick.I.JoystickLaunched -= character.GetCarControl.AAAAAAAAAAAAAApp;
		}
		character.GetCarControl.BrakeSeat -= OnBrakeSeat;
		character.AI.Active(false);
		character.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoh();
	}
	private void SubscribeDriverInput()
	{
		if (MobileJoystick.I != null)
		{
			MobileJoystick.I.JoystickLaunched += character.GetCarControl.AAAAAAAAAAAAAApp;
		}
		character.GetCarControl.BrakeSeat += OnBrakeSeat;
	}
	private void ReleaseVehicleToAI()
	{
		// A released vehicle is tagged "Wreck", keeps layer 28, and has its controller input reset
		// and handed to AI.
		currentVehicle.GO.tag = "Wreck";
		currentVehicle.GO.layer = 28;
		GroundVehicle groundVehicle = currentVehicle.GetComponent<GroundVehicle>();
		if (groundVehicle.linkToController != null)
		{
			groundVehicle.linkToController.ResetInput();
			groundVehicle.linkToController.SetAIController(true);
			groundVehicle.linkToController.Reset1(false, false);
		}
	}
	private void TakeVehicleControl(GroundVehicle vehicle)
	{
		// Reads currentVehicle, so OnInVehicle must assign it before this call.
		currentVehicle.GO.tag = "Player";
		currentVehicle.GO.layer = 28;
		if (vehicle != null && vehicle.linkToController != null)
		{
			vehicle.linkToController.Reset1(true, false);
			vehicle.linkToController.SetAIController(false);
		}
	}
	private void OnSetVehicle(VehicleInfo vehicle)
	{
		if (this.SetVeh != null)
		{
			this.SetVeh(vehicle);
		}
	}
	private void OnInVehicle(VehicleInfo vehicle)
	{
		currentVehicle = vehicle;
		// Traffic navigation and AI are stopped first so the vehicle stops driving itself once the
		// player has it.
		GroundVehicle groundVehicle = currentVehicle.GetComponent<GroundVehicle>();
		groundVehicle.Navigation.killYourself(true);
		groundVehicle.Navigation.enabled = false;
		groundVehicle.AI.Mode = TSTrafficAI.AIMode.None;
		groundVehicle.AI.enabled = false;
		TakeVehicleControl(vehicle as GroundVehicle);
		Vector3 sizeVeh = vehicle.DetailsVehicle.SizeVeh;
		// Motorcycles raise the camera size by 1 and set z to -2: a size of (1, 1.2, 2) becomes
		// (1, 2.2, -2).
		if (vehicle.VehicleType == CategoryVehicle.MOTORCYCLE)
		{
			sizeVeh.y += 1f;
			sizeVeh.z = -2f;
		}
		FreeLookCam.I._LockCamInCarTurn(sizeVeh);
		isInVehicle = true;
		if (this.InVeh != null)
		{
			this.InVeh(currentVehicle);
		}
		if (this.ActivityVehicle != null)
		{
			this.ActivityVehicle(true);
		}
	}
	private void OnActivityVehicle(bool active)
	{
		if (!MiniKostilMissionController.I.IsFullMissionsComplete)
		{
			return;
		}
		float now = Time.time;
		if (active)
		{
			// At least 180 seconds must pass since the last ad; Range(0, 2) yields 0 or 1.
			// Entering at 200 s with lastAdTime 0 may roll 1, so an exit at 230 s shows the ad and
			// sets lastAdTime to 230. The next roll then needs an entry at 410 s or later.
			if (now >= lastAdTime + 180f)
			{
				adRoll = UnityEngine.Random.Range(0, 2);
				if (adRoll == 0)
				{
					lastAdTime = now;
					adRoll = -1;
					AdGenerator.ShowAnyAd(true, -1, null);
				}
			}
		}
		else if (adRoll == 1)
		{
			lastAdTime = now;
			adRoll = -1;
			AdGenerator.ShowAnyAd(true, -1, null);
		}
	}
	private void OnOutVehicle(VehicleInfo vehicle)
	{
		// Assigned only because ReleaseVehicleToAI reads currentVehicle; it is cleared right
		// after.
		currentVehicle = vehicle;
		GroundVehicle groundVehicle = vehicle.GetComponent<GroundVehicle>();
		ReleaseVehicleToAI();
		currentVehicle = null;
		// After release, the AI and navigation stay disabled and the velocity is zeroed, so the
		// vehicle is left standing.
		groundVehicle.AI.enabled = false;
		groundVehicle.Navigation.enabled = false;
		vehicle.RB.velocity = TransEx.V3Zero;
		isInVehicle = false;
		character.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoh();
		if (this.OutVeh != null)
		{
			this.OutVeh(vehicle);
		}
		if (this.ActivityVehicle != null)
		{
			this.ActivityVehicle(false);
		}
	}
	private void OnClickVehicleButton()
	{
		// The button toggles: it exits if the character is in a vehicle. Otherwise, when the
		// joystick is not in use, it tries the ig call with no vehicle and, on success, hooks up
		// driver input.
		if (character.GetCarControl.CharInVehicle)
		{
			character.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Standart, false);
		}
		else if (!MobileJoystick.I.IsJoyStick && character.GetCarControl.AAAAAAAAAAAAAAAAig(null, TypeOfPassengers.NoMatter))
		{
			SubscribeDriverInput();
		}
	}
}
