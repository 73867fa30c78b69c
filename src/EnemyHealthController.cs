/*
 * Shows a world-space health slider above an enemy, turned against the motion camera's forward
 * direction. Awake stores this as the static Instance and looks up "MotionCamera" by name if none
 * is assigned. ShowHealth sets the value and colour and starts a once-per-second CheckFightMode
 * poll. When given a target, ShowHealth also starts tracking; LateUpdate then keeps the bar 2.25
 * units above that target. Hide stops the poll, hides the slider and ends tracking, and runs when
 * the target is gone or too far away.
 */
using Obfuscator.Attribute;
using UnityEngine;
using UnityEngine.UI;
public class EnemyHealthController : MonoBehaviour
{
	public Slider HealthSlider;
	private Transform cachedTransform;
	public GameObject MotionCamera;
	public Transform MotionCameraTransform;
	private Transform target;
	private bool isTracking;
	private Color lowColor = Color.red;
	private Color midColor = Color.yellow;
	private Color highColor = Color.green;
	public Image SliderFill;
	public static EnemyHealthController Instance
	{
		get;
		private set;
	}
	private void Awake()
	{
		Instance = this;
		if (MotionCamera == null)
		{
			MotionCamera = GameObject.Find("MotionCamera");
		}
		if (MotionCameraTransform == null && MotionCamera != null)
		{
			MotionCameraTransform = MotionCamera.transform;
		}
		if (MotionCamera != null)
		{
			GetComponent<Canvas>().worldCamera = MotionCamera.GetComponent<Camera>();
		}
		cachedTransform = base.transform;
	}
	private void Start()
	{
	}
	private void LateUpdate()
	{
		if (isTracking)
		{
			// Reads MotionCameraTransform without a check, so tracking needs the camera found in
			// Awake.
			cachedTransform.forward = -MotionCameraTransform.forward;
			if (target != null)
			{
				// 10000 is a squared distance, so the bar follows only within 100 units of the
				// player; farther, or with no target, it hides.
				if ((Player.Info.TF.position - target.position).sqrMagnitude <= 10000f)
				{
					cachedTransform.position = target.position + Vector3.up * 2.25f;
					return;
				}
			}
			Hide();
		}
	}
	public void ShowHealth(float health, Transform targetTransform = null)
	{
		if (targetTransform != null)
		{
			target = targetTransform;
			cachedTransform.position = target.position + Vector3.up * 2.25f;
			cachedTransform.forward = -MotionCameraTransform.forward;
			isTracking = true;
		}
		HealthSlider.gameObject.SetActive(true);
		HealthSlider.value = health;
		// Health is on a 0–1 scale: 0.25 gives red, 0.5 yellow, 0.8 green; exactly 0.7 is already
		// green.
		SliderFill.color = ((health < 0.3f) ? lowColor : ((!(health >= 0.7f)) ? midColor : highColor));
		InvokeRepeating("CheckFightMode", 0f, 1f);
	}
	[DoNotRename]
	private void CheckFightMode()
	{
		if (Player.Info.DamagerControl != null)
		{
			// A value below 0.01 counts as dead and hides the bar; without a damager control on
			// the player it hides as well.
			if (HealthSlider.value >= 0.01f)
			{
				HealthSlider.gameObject.SetActive(true);
			}
			else
			{
				Hide();
			}
		}
		else
		{
			Hide();
		}
	}
	private void Hide()
	{
		CancelInvoke("CheckFightMode");
		HealthSlider.gameObject.SetActive(false);
		isTracking = false;
	}
	public void OnTargetLost(GameObject enemy)
	{
		Hide();
	}
}
