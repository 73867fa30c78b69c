/*
 * Disables its game object after its particle system is set non-looping and has finished. Setting
 * Loop false arms the watch, Update counts down the stored time and then waits for IsAlive to
 * fail, and disabling resets the system to looping.
 */
using UnityEngine;
public class AutoDeactiveLoopParticleSystem : MonoBehaviour
{
	private GameObject _thisGameObject;

	private ParticleSystem _particleSystem;

	private float _timeToDeactive;

	private bool _isDeactived = true;

	private void Awake()
	{
		_thisGameObject = base.gameObject;
		_particleSystem = GetComponent<ParticleSystem>();
		if (_particleSystem == null)
		{
			Object.Destroy(base.gameObject);
		}
	}

	public bool Loop
	{
		set
		{
			if (_isDeactived != value)
			{
				_isDeactived = value;
				_particleSystem.loop = value;
			}
			if (value)
			{
				// Stores the current playback time, which Update later counts down before it
				// checks for live particles.
				_timeToDeactive = _particleSystem.time;
			}
		}
	}

	private void OnDisable()
	{
		_isDeactived = true;
		_particleSystem.loop = true;
		_timeToDeactive = _particleSystem.time;
	}

	private void Update()
	{
		if (_isDeactived)
		{
			return;
		}
		if (_timeToDeactive <= 0f)
		{
			if (!_particleSystem.IsAlive(true))
			{
				_thisGameObject.SetActive(false);
			}
		}
		else
		{
			_timeToDeactive -= Time.deltaTime;
		}
	}
}
