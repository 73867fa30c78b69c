/*
 * Runs a repaint station. When an eligible ground vehicle enters the trigger zone, a coroutine
 * polls once per second until the vehicle is slow. It then halts the vehicle and opens a dialog
 * offering a paid repaint for 5000 money or a free one behind an ad. Either choice ends in
 * Repaint, which repairs the vehicle, resets its life state, turns it to the zone's rotation,
 * gives it a random color, plays a sound and raises the static SprayVehicle event. Leaving the
 * zone clears the tracked vehicle and stops the polling.
 */
using System;
using UnityEngine;

public class PayAndSpray : MonoBehaviour
{
	/// <summary>
	/// Starts as an empty delegate so Repaint can raise it without a null check; it is raised with
	/// this component as sender and null args.
	/// </summary>
	public static event EventHandler<EventArgs> SprayVehicle = delegate(object a, EventArgs b)
	{
	};

	private void OnDestroy()
	{
		// Destroying any station resets the static event to an empty delegate, which drops every
		// subscriber for all stations.
		PayAndSpray.SprayVehicle = delegate(object a, EventArgs b)
		{
		};
	}

	private void Awake()
	{
		this.m_TriggerZone = base.GetComponent<TriggerZone>();
		this.m_TriggerZone.EnterSender += this.OnEnterZone;
		this.m_TriggerZone.Exit += this.OnExitZone;
		Transform transform = base.transform;
		this.m_RepaintPosition = transform.position;
		this.m_RepaintRotation = transform.rotation;
		// The clip is static, so it is loaded once and shared by all stations.
		if (PayAndSpray.s_RepaintClip == null)
		{
			PayAndSpray.s_RepaintClip = (Resources.Load("Audio/Repaint") as AudioClip);
		}
	}

	private void Start()
	{
		// Built once and reused. The cancel button shows the price and pays money, and the accept
		// button plays an ad.
		this.m_DialogParams = new UserMessages.UserDialogMessageParams
		{
			UIParams = new UserMessages.UserMessageUIParams
			{
				main = (StaticData.RUL ? "Перекраска транспорта" : "Repaint Vehicle"),
				cancel = "5000",
				accept = (StaticData.RUL ? "Бесплатно" : "Free"),
				IsADS = true,
				acceptSprite = SpriteData.I.AdVideoWatch,
				cancelSprite = SpriteData.I.Money
			},
			OnCancel = new Action(this.OnPayMoney),
			OnAccept = new Action(this.OnWatchAd)
		};
	}

	private void OnWatchAd()
	{
		AdGenerator.ShowAnyAd(true, 1, delegate(bool arg)
		{
			if (arg)
			{
				UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Repaint " + this.m_GroundVehicle.VehicleType + " - OnAdPaint }");
			}
			else
			{
				UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Repaint " + this.m_GroundVehicle.VehicleType + " - NoAd }");
			}
		});
		this.Repaint();
	}

	private void OnEnterZone(GameObject other)
	{
		this.m_GroundVehicle = other.GetComponent<GroundVehicle>();
		// Objects without GroundVehicle, police vehicles and ID 19 are dropped, so nothing is
		// tracked for them.
		if (this.m_GroundVehicle == null || this.m_GroundVehicle.Details.Police || this.m_GroundVehicle.ID.ID == 19)
		{
			this.m_GroundVehicle = null;
			return;
		}
		// A second entry while a wait is running only swaps the tracked vehicle, because the
		// running coroutine re-reads the field on each pass.
		if (!this.m_IsWaiting)
		{
			base.StartCoroutine(this.WaitForVehicleStop());
		}
	}

	private void StopWaiting()
	{
		if (this.m_IsWaiting)
		{
			this.m_IsWaiting = false;
			base.StopAllCoroutines();
		}
	}

	private void OnExitZone()
	{
		this.m_IsWaiting = false;
		this.m_GroundVehicle = null;
		base.StopAllCoroutines();
	}

	private System.Collections.IEnumerator WaitForVehicleStop()
	{
		this.m_IsWaiting = true;
		// For example, a speed of 3 keeps waiting and 0.8 ends the wait; a null vehicle also ends
		// it.
		while (this.m_GroundVehicle != null && this.m_GroundVehicle.linkToController.GetOutput().speed > 1f)
		{
			yield return this.m_YieldInstructionOne;
		}
		if (this.m_GroundVehicle != null)
		{
			// The vehicle is halted and its input reset before the dialog opens.
			this.m_GroundVehicle.RB.velocity = Vector3.zero;
			this.m_GroundVehicle.linkToController.ResetInput();
			this.ShowRepaintDialog();
		}
		this.m_IsWaiting = false;
		yield break;
	}

	private System.Collections.IEnumerator WaitTwoSeconds()
	{
		yield return this.m_YieldInstructionTwo;
		yield break;
	}

	private void OnPayMoney()
	{
		// For example, 5000 pays and leaves 0. 4999 shows the message for 5 seconds and hides the
		// black screen after 0.5 seconds instead.
		if (PlayerController.I.ControlCurrency.Money >= 5000)
		{
			PlayerController.I.ControlCurrency.Money -= 5000;
			this.Repaint();
			UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Repaint " + this.m_GroundVehicle.VehicleType + " - OnMoneyPaint }");
			return;
		}
		DialogViewer.I.ShowMessages(new string[]
		{
			StaticData.RUL ? "Не хватает денег" : "No money"
		}, false, 5f);
		BlackScreen.Instance.Hide(0.5f);
		UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Repaint " + this.m_GroundVehicle.VehicleType + " - NoMoney }");
	}

	private void Idle()
	{
	}

	private void Repaint()
	{
		CarInputOutputData output = this.m_GroundVehicle.linkToController.GetOutput();
		output.repairNow = true;
		this.m_GroundVehicle.linkToController.SetInput(output);
		this.m_GroundVehicle.LifeControl.SetDefault();
		// Only the stored sound position takes the vehicle's height; the vehicle itself is rotated
		// but not moved.
		this.m_RepaintPosition.y = this.m_GroundVehicle.TF.position.y;
		this.m_GroundVehicle.TF.rotation = this.m_RepaintRotation;
		this.m_GroundVehicle.Details.ChangeRandomColor();
		if (PayAndSpray.s_RepaintClip != null)
		{
			AudioController.PlayAtPosition(PayAndSpray.s_RepaintClip, this.m_RepaintPosition, 1, 1f, -1f);
		}
		BlackScreen.Instance.Hide(3f);
		PayAndSpray.SprayVehicle(this, null);
	}

	private void ShowRepaintDialog()
	{
		// Refreshed on each open so the free option matches whether an ad can be shown now.
		this.m_DialogParams.UIParams.isAccept = AdGenerator.CanShowAnyAd(true, -1);
		ManagerUserMessages.ShowUserMessage(this.m_DialogParams);
		UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Open Repaint " + this.m_GroundVehicle.VehicleType + " }");
	}

	private bool m_IsWaiting;

	private GroundVehicle m_GroundVehicle;

	private readonly YieldInstruction m_YieldInstructionOne = new WaitForSeconds(1f);

	private readonly YieldInstruction m_YieldInstructionTwo = new WaitForSeconds(2f);

	private TriggerZone m_TriggerZone;

	private UserMessages.UserDialogMessageParams m_DialogParams;

	private Vector3 m_RepaintPosition;

	private Quaternion m_RepaintRotation;

	private static AudioClip s_RepaintClip;
}
