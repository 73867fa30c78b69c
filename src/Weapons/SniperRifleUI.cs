/*
 * Provides the scope overlay for SniperRifleControl. Init, called by the control, keeps the first
 * child as the sight panel's home parent, subscribes to state changes and wires the zoom slider.
 * State changes show the overlay only in On and move the sight panel to the external parent there.
 * Active swaps the game HUD between its normal and scope layouts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Weapons
{
	public class SniperRifleUI : MonoBehaviour
	{
		private void OnStateChanged(SniperControlState newState)
		{
			base.gameObject.SetActive(newState == SniperControlState.On);
			// Passing false to SetParent keeps the panel's local layout under either parent.
			this.m_SniperPanelSight.SetParent((newState == SniperControlState.On) ? this.m_SniperExternalParent : this.m_SniperInternalParent, false);
			if (newState == SniperControlState.Off)
			{
				// When the slider listener is attached, this reset also drives the control back to
				// 1x.
				this.ZoomRifleSlider.value = 0f;
			}
		}

		public void Active(bool state)
		{
			UIGamePanel i = UIGamePanel.I;
			// Nothing changes when no game panel exists.
			if (i == null)
			{
				return;
			}
			if (state)
			{
				i.MoveJoystick.Hide();
				i.AttackButton.SetButtonActive(1, true);
				i.ButtonsCharControl.SetSprites(0, this.m_AimOn, this.m_AimOff);
				i.ButtonsCharControl.SetSprites(3, this.m_ReloadOn, this.m_ReloadOff);
				i.AttackButton.SetSprites(0, i.AttackButton.ShootOn, i.AttackButton.ShootOff);
				i.AttackButton.SetSprites(1, i.AttackButton.ShootOn, i.AttackButton.ShootOff);
				return;
			}
			i.MoveJoystick.Show();
			i.AttackButton.SetButtonActive(1, false);
			// Leaving passes the same sprite pairs in reverse order, hides the second attack
			// button and shows the joystick again.
			i.ButtonsCharControl.SetSprites(0, this.m_AimOff, this.m_AimOn);
			i.ButtonsCharControl.SetSprites(3, this.m_ReloadOff, this.m_ReloadOn);
			i.AttackButton.SetSprites(0, i.AttackButton.ShootOff, i.AttackButton.ShootOn);
			i.AttackButton.SetSprites(1, i.AttackButton.ShootOff, i.AttackButton.ShootOn);
		}

		public void Init(SniperRifleControl control)
		{
			this.m_SniperInternalParent = base.transform.GetChild(0);
			this.Control = control;
			this.Control.OnChangeState += this.OnStateChanged;
			// The slider listener is attached only when ZoomText is assigned.
			if (this.ZoomText != null)
			{
				this.ZoomRifleSlider.onValueChanged.AddListener(new UnityAction<float>(this.OnSliderValueChanged));
				this.ZoomText.text = "1.0";
			}
		}

		public void SetZoomText(float multiplier)
		{
			this.ZoomText.text = multiplier.ToString("0.0");
		}

		public void SetSliderValue(float value)
		{
			this.ZoomRifleSlider.value = value;
		}

		private void OnSliderValueChanged(float value)
		{
			this.Control.SetZoomFromSlider(value);
		}

		[SerializeField]
		private Sprite m_AimOn;

		[SerializeField]
		private Sprite m_AimOff;

		[SerializeField]
		private Sprite m_ReloadOn;

		[SerializeField]
		private Sprite m_ReloadOff;

		private SniperRifleControl Control;

		[Header("UI:")]
		public Slider ZoomRifleSlider;

		public Text ZoomText;

		private float prevValue;

		[SerializeField]
		private Transform m_SniperPanelSight;

		[SerializeField]
		private Transform m_SniperExternalParent;

		private Transform m_SniperInternalParent;
	}
}
