/*
 * Pulses the object's local scale between one and m_MaxScale, using m_Timer, which bounces between
 * 0 and 1, as the lerp factor.
 */
using UnityEngine;


public class ScalingAnimation : MonoBehaviour
{
	[SerializeField]
	private bool m_UnscaleTime;
	[SerializeField]
	private float m_MaxScale = 2f;
	[SerializeField]
	private float m_Speed = 1f;
	private float m_Timer;
	private float m_Sign = 1f;

	private Vector3 m_MaxSize;
	private Transform m_Tf;

	private void Awake ()
	{
		m_Tf = transform;
	}

	private void OnDisable()
	{
		// Disabling resets to unit scale and growing direction, so re-enabling restarts the pulse.
		m_Sign = 1f;
		m_Timer = 0f;
		m_Tf.localScale = TransEx.V3One;
	}

	private void Update ()
	{
		if (m_MaxSize.x != m_MaxScale)
		{
			m_MaxSize = TransEx.V3One * m_MaxScale;
		}

		m_Timer += (m_UnscaleTime ? TimeManager.UnscaledDeltaTime : TimeManager.TimeDeltaTime) * m_Speed * m_Sign;
		// Clamping and flipping m_Sign ping-pongs the timer; speed 1 takes one second each way.
		if (m_Timer > 1f)
		{
			m_Timer = 1f;
			m_Sign = -1f;
		}
		if (m_Timer < 0f)
		{
			m_Timer = 0f;
			m_Sign = 1f;
		}
		m_Tf.localScale = Vector3.Lerp (TransEx.V3One, m_MaxSize, m_Timer);
	}
}
