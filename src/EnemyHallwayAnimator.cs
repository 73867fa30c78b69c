/*
 * Drives the enemy's Animator through hashed parameters for firing, cover side, crouch, reload and
 * death. Most methods fetch the Animator again when the cached one is missing.
 */
using UnityEngine;

public class EnemyHallwayAnimator : MonoBehaviour
{
	public Animator anim;

	private void Awake()
	{
		anim = GetComponent<Animator>();
	}

	private void OnEnable()
	{
		if (!anim)
		{
			anim = GetComponent<Animator>();
		}
	}

	public bool StartFire()
	{
		if (!anim)
		{
			anim = GetComponent<Animator>();
		}
		if ((bool)anim)
		{
			anim.SetBool(AnimHashes.b_Fire, true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears firing and sets at most one cover or crouch flag. Other flags are never cleared here.
	/// Every path returns false, so callers record that firing has stopped.
	/// </summary>
	public bool TakeCover(CoverType coverType)
	{
		if (!anim)
		{
			anim = GetComponent<Animator>();
		}
		if ((bool)anim)
		{
			anim.SetBool(AnimHashes.b_Fire, false);
			switch (coverType)
			{
			case CoverType.TALL_L:
				anim.SetBool(AnimHashes.b_CoverL, true);
				break;
			case CoverType.TALL_R:
				anim.SetBool(AnimHashes.b_CoverR, true);
				break;
			case CoverType.LOW:
				anim.SetBool(AnimHashes.b_Crouch, true);
				break;
			}
		}
		return false;
	}

	public void SetReload(bool reloading)
	{
		if ((bool)anim)
		{
			anim.SetBool(AnimHashes.b_Reload, reloading);
		}
	}

	public void PlayDeath()
	{
		if (anim.isInitialized)
		{
			anim.SetTrigger(AnimHashes.t_FallGround);
			anim.SetBool(AnimHashes.b_Crouch, false);
		}
	}

	public void FireCycle()
	{
	}

	/// <summary>
	/// Returns 1 for left cover and 2 for right cover. Left wins if both flags are set, and 0 means
	/// neither is set.
	/// </summary>
	public int GetCoverSide()
	{
		if ((bool)anim && anim.GetBool(AnimHashes.b_CoverL))
		{
			return 1;
		}
		if ((bool)anim && anim.GetBool(AnimHashes.b_CoverR))
		{
			return 2;
		}
		return 0;
	}
}
