/*
 * Drives a scoped sniper view. The State setter swaps between the main camera and a scope camera,
 * points the weapon in slot 5 at the scope, saves and restores the free-look turn speed, and
 * toggles the scope UI. It then broadcasts the new state through OnChangeState. Zoom is kept as a
 * multiplier from 1 to MaxZoom/MinZoom, which maps to a field of view from MaxZoom down to
 * MinZoom. Rotate does nothing outside On; in On it pitches the scope camera within angle limits
 * and raycasts along its forward direction.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Weapons
{
	public sealed class SniperRifleControl : MonoBehaviour
	{
		public SniperControlState State
		{
			get
			{
				return this.state;
			}
			set
			{
				// Equal values return early, so side effects and OnChangeState happen only on a
				// real change.
				if (this.state == value)
				{
					return;
				}
				this.state = value;
				switch (this.state)
				{
				case SniperControlState.Off:
				{
					base.enabled = false;
					this.SwitchCameras(true);
					GameObject slot;
					if (PlayerController.I.PlayerTarget.Inventory.Slots.GetSlot(5, out slot))
					{
						PropertiesWeapon weapon = slot.GetComponent<PropertiesWeapon>();
						if (weapon != null)
						{
							weapon.ViewControl.TargetAim = null;
						}
					}
					FreeLookCam.I.Smoothly = true;
					FreeLookCam.I.TurnSpeed = this.savedTurnSpeed;
					this.SniperRifleUI.Active(false);
					break;
				}
				case SniperControlState.On:
				{
					base.enabled = true;
					this.SwitchCameras(false);
					PlayerController.I.PlayerTarget.CombatControl.Target = PlayerCrosshair.Instance.AIMPOINT;
					GameObject slot;
					if (PlayerController.I.PlayerTarget.Inventory.Slots.GetSlot(5, out slot))
					{
						PropertiesWeapon weapon = slot.GetComponent<PropertiesWeapon>();
						if (weapon != null)
						{
							weapon.ViewControl.TargetAim = this.FirstCameraTransform;
						}
					}
					this.FirstCamera.fieldOfView = this.MaxZoom;
					this.multiplierZoom = 1f;
					FreeLookCam.I.Smoothly = false;
					// The current free-look speed is saved here and restored in the Off branch;
					// Rotate scales it down while zoomed.
					this.savedTurnSpeed = FreeLookCam.I.TurnSpeed;
					this.SniperRifleUI.Active(true);
					break;
				}
				// Aim only switches to the scope camera and leaves weapon aim, turn speed and UI
				// as they are.
				case SniperControlState.Aim:
					base.enabled = true;
					this.SwitchCameras(false);
					break;
				}
				if (this.OnChangeState != null)
				{
					this.OnChangeState(this.state);
				}
			}
		}

		private void OnValidate()
		{
			// The limits are kept positive and below 90; for example, -100 becomes 100 and then
			// 89.99.
			if (this.MaxAngleX < 0f)
			{
				this.MaxAngleX = -this.MaxAngleX;
			}
			if (this.MinAngleX < 0f)
			{
				this.MinAngleX = -this.MinAngleX;
			}
			if (this.MaxAngleX > 89.99f)
			{
				this.MaxAngleX = 89.99f;
			}
			if (this.MinAngleX > 89.99f)
			{
				this.MinAngleX = 89.99f;
			}
		}

		private void Awake()
		{
			SniperRifleControl.I = this;
			this.FirstCameraTransform = this.FirstCamera.transform;
			this.minMultiZoom = 1f;
		}

		private void ToggleAim()
		{
			this.State = ((this.state == SniperControlState.On) ? SniperControlState.Off : SniperControlState.On);
		}

		private void Start()
		{
			this.isEditor = false;
			// Init runs before State is set, so the UI's OnChangeState handler is registered
			// before any broadcast.
			this.SniperRifleUI.Init(this);
			UserInterfaceCallback.ClickAim += this.ToggleAim;
			this.State = SniperControlState.Off;
		}

		public void Rotate(float deltaX, float deltaY)
		{
			if (this.State != SniperControlState.On)
			{
				return;
			}
			PlayerController.I.PlayerTarget.CombatControl.InputData.Aim = 1;
			// For example, a saved speed of 2 at multiplier 3 gives 0.53.
			FreeLookCam.I.TurnSpeed = 0.8f * this.savedTurnSpeed / this.multiplierZoom;
			// deltaX drives the pitch (the x Euler angle) and is scaled down by zoom: TurnSpeedX
			// 50, deltaX 0.1 and multiplier 2 give 2.5 degrees.
			float pitchDelta = this.TurnSpeedX * deltaX / this.multiplierZoom;
			this.oldEulersCamera = this.FirstCameraTransform.localEulerAngles;
			float pitch = this.oldEulersCamera.x + pitchDelta;
			// Wraps the pitch into the range from 0 up to 360; for example, -10 becomes 350.
			pitch -= (float)Math.Floor(pitch / 360f) * 360f;
			// Values below 180 are a downward tilt capped at MinAngleX, so with 45 a pitch of 50
			// becomes 45. Values above are upward, so with MaxAngleX 45 a pitch of 300 is raised
			// to 315.
			if (pitch < 180f)
			{
				if (pitch >= this.MinAngleX)
				{
					pitch = this.MinAngleX;
				}
			}
			else if (pitch < 360f - this.MaxAngleX)
			{
				pitch = 360f - this.MaxAngleX;
			}
			this.oldEulersCamera.x = pitch;
			this.FirstCameraTransform.localEulerAngles = this.oldEulersCamera;
			RaycastHit[] hits = null;
			Debug.DrawRay(this.FirstCameraTransform.position, this.FirstCameraTransform.forward, Color.blue, 5000f);
			// OnTarget receives the hits up to 1000 units along the scope's forward direction, and
			// is called only when something is hit.
			hits = Physics.RaycastAll(this.FirstCameraTransform.position, this.FirstCameraTransform.forward, 1000f);
			if (hits.Length > 0)
			{
				this.OnTarget(hits);
			}
		}

		public void SetZoomFromSlider(float sliderValue)
		{
			// With the defaults, the slider's 0..1 maps to 0..3 before clamping, so 0.5 gives 1.5x
			// (field of view 40) and 0.2 is raised to 1x.
			this.SetMultiplierZoom(this.MaxZoom / this.MinZoom * sliderValue);
		}

		public void SetZoom(float fieldOfView)
		{
			this.ApplyFieldOfView(fieldOfView);
			// The multiplier is derived from the clamped field of view; for example, 40 gives 1 +
			// 20/20 = 2.
			this.multiplierZoom = this.minMultiZoom + (this.MaxZoom - this.zoom) / this.MinZoom;
			this.UpdateZoomUI();
		}

		public void SetMultiplierZoom(float multiplier)
		{
			this.multiplierZoom = Mathf.Clamp(multiplier, this.minMultiZoom, this.MaxZoom / this.MinZoom);
			this.ApplyFieldOfView(this.MaxZoom / this.multiplierZoom);
			this.UpdateZoomUI();
		}

		private void ApplyFieldOfView(float fieldOfView)
		{
			this.zoom = Mathf.Clamp(fieldOfView, this.MinZoom, this.MaxZoom);
			this.FirstCamera.fieldOfView = this.zoom;
		}

		private void UpdateZoomUI()
		{
			this.SniperRifleUI.SetZoomText(this.multiplierZoom);
			// For example, 1.5x gives 0.5; the two ends are pinned to exactly 0 and 1.
			float sliderValue = this.multiplierZoom * this.MinZoom / this.MaxZoom;
			if (this.multiplierZoom == 1f)
			{
				sliderValue = 0f;
			}
			if (this.multiplierZoom == this.MaxZoom / this.MinZoom)
			{
				sliderValue = 1f;
			}
			this.SniperRifleUI.SetSliderValue(sliderValue);
		}

		private void EnterSniperMode()
		{
			this.FirstCamera.fieldOfView = this.MaxZoom;
			this.multiplierZoom = 1f;
			this.State = SniperControlState.On;
		}

		private void ExitSniperMode()
		{
			this.FirstCameraTransform.localRotation = TransEx.RotZero;
			this.FirstCamera.fieldOfView = this.MaxZoom;
			this.multiplierZoom = 1f;
			this.State = SniperControlState.Off;
		}

		private void SwitchCameras(bool useMainCamera)
		{
			this.MainCamera.enabled = useMainCamera;
			this.FirstCamera.enabled = !useMainCamera;
			if (CheckPointArrow.Instance != null)
			{
				CheckPointArrow.Instance.SetCamera(useMainCamera ? this.MainCamera : this.FirstCamera);
			}
			this.Crosshair.enabled = useMainCamera;
			this.TargetCrosshair.enabled = useMainCamera;
		}

		public Sprite AimOn;

		public Sprite AimOff;

		public Camera MainCamera;

		public Camera FirstCamera;

		private Transform FirstCameraTransform;

		public PlayerCrosshair Crosshair;

		public TargetCrosshair TargetCrosshair;

		[SerializeField]
		private SniperRifleUI SniperRifleUI;

		public UnityAction<SniperControlState> OnChangeState;

		public static SniperRifleControl I;

		private SniperControlState state;

		private float minMultiZoom;

		private float maxMultiZoom;

		private float zoom;

		private Vector3 oldEulersCamera;

		private bool isEditor;

		private float savedTurnSpeed;

		public Action<RaycastHit[]> OnTarget = delegate(RaycastHit[] rh)
		{
		};

		/// <summary>
		/// The widest field of view, used at 1x. MinZoom is the narrowest, and their ratio is the
		/// top multiplier.
		/// </summary>
		[SerializeField]
		private float MaxZoom = 60f;

		[SerializeField]
		private float MinZoom = 20f;

		private float multiplierZoom = 1f;

		[SerializeField]
		private float MaxAngleX = 45f;

		[SerializeField]
		private float MinAngleX = 45f;

		[SerializeField]
		private float MinAngleXForSensive = 1f;

		[SerializeField]
		private float TurnSpeedX = 50f;

		public class SniperAimArgs : EventArgs
		{
			public SniperControlState State;

			public bool ChangeState;
		}
	}
}
