/*
 * Keeps one scene-wide instance that moves the main free-look camera between a player-handled
 * state and a car-following state. Setting Mode turns off the current camera, applies the state
 * for the new mode, turns the camera back on, stores the mode and raises ChangeMode. Start opens
 * in third person and listens to the vehicle activity event.
 */
using UnityEngine;

public class CameraSwitcher : MonoBehaviour
{
	public static CameraSwitcher Instance;

	private CameraMode _camMode;

	public System.Action<CameraMode> ChangeMode;

	public FreeLookCam MainCamera;

	private ICameraManageable currentCamera;

	public CameraMode Mode
	{
		get { return _camMode; }
		set
		{
			// Setting the mode it already holds does nothing, so the camera is not turned off and
			// on again and no ChangeMode event is raised.
			if (_camMode == value) return;

			if (currentCamera != null) {
				currentCamera.TurnOff ();
			}

			bool needSet = true;

			switch (value) {
				case CameraMode.THIRD_PERSON:
					SetThirdPerson ();
				break;
				case CameraMode.CAR_MODE:
					SetCarMode ();
				break;
				case CameraMode.NONE: break;
				// An unlisted mode leaves the camera turned off and keeps the stored mode.
				default: needSet = false;
				 break;
			}

			if (needSet) {
				currentCamera.TurnOn ();
				_camMode = value;

				if (ChangeMode != null) {
					ChangeMode (_camMode);
				}
			}
		}
	}

	private void Awake()
	{
		// Instance is assigned in Awake so other components can reach it from their own Start.
		Instance = this;
	}

	
	
	private void Start()
	{
		MainCamera.cam.opaqueSortMode = UnityEngine.Rendering.OpaqueSortMode.NoDistanceSort;
		Mode = CameraMode.THIRD_PERSON;

		PlayerController.I.VehicleControl.ActivityVehicle += ActivityHandle;
		
	}

	private void ActivityHandle(bool state)
	{
		// A true state means a vehicle became active, which selects car mode; false returns to
		// third person.
		Mode = ((state) ? CameraMode.CAR_MODE : CameraMode.THIRD_PERSON);
	}
	
	void SetThirdPerson()
	{
		MainCamera._SetState (CameraState.HANDLE);
		currentCamera = MainCamera;
	}

	void SetCarMode()
	{
		MainCamera._SetState (CameraState.AUTO_CAR);
		currentCamera = MainCamera;
	}
}
