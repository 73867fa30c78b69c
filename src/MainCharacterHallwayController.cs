/*
 * Drives the player's Animator and crouch flag for hallway cover, covering the cover-side flags,
 * firing and the weapon blend value. Start takes the animator, weapon and movement references from
 * Player.Info, so the other methods rely on Start having run first. Attack buttons 0 and 1 make
 * the character stand while pressed and crouch again on release. TakeCover stops firing and clears
 * every cover flag before applying the new side.
 */
using System;
using UnityEngine;

public class MainCharacterHallwayController : CheatKostilForAnimatorLoop
{
	private IChooseWeapon weapon;

	private Animator animator;

	private ThirdPersonCharacter character;

	private bool isShooting;

	private bool isCrouching;

	private bool isReloading;

	private CoverType coverType;

	public event Action OnStartShootingAnimation;

	public event Action OnEndShootingAnimation;

	private new void Start()
	{
		animator = Player.Info.Anim;
		weapon = Player.Info.WeaponControl;
		character = Player.Info.MoveControl;
	}

	private void OnClickAttack(int button, bool pressed)
	{
		if (button == 0 || button == 1)
		{
			if (pressed)
			{
				character.IsCrouch = false;
			}
			else
			{
				// Releasing the button crouches whatever the cover type is.
				character.IsCrouch = true;
			}
		}
	}

	private new void OnEnable()
	{
		UserInterfaceCallback.ClickAttack += OnClickAttack;
	}

	private new void OnDisable()
	{
		UserInterfaceCallback.ClickAttack -= OnClickAttack;
	}

	public void ResetToCenter()
	{
		StopShooting();
		ClearCover();
	}

	public void SetShooting(bool shoot)
	{
		if (shoot)
		{
			StartShooting();
		}
		else
		{
			StopShooting();
		}
	}

	public void StartShooting()
	{
		SetFireAnimation(true);
		if (this.OnStartShootingAnimation != null)
		{
			this.OnStartShootingAnimation();
		}
	}

	public void StopShooting()
	{
		SetFireAnimation(false);
		if (this.OnEndShootingAnimation != null)
		{
			this.OnEndShootingAnimation();
		}
	}

	public void TakeCover(CoverType newCoverType)
	{
		coverType = newCoverType;
		// ResetToCenter also raises OnEndShootingAnimation before any cover side is applied.
		ResetToCenter();
		switch (newCoverType)
		{
		case CoverType.TALL_L:
			CoverLeft();
			break;
		case CoverType.TALL_R:
			CoverRight();
			break;
		case CoverType.TALL_B:
			ResetToCenter();
			break;
		case CoverType.LOW:
			// Low cover keeps the center flag set and crouches.
			animator.SetBool(AnimHashes.b_Center, true);
			character.IsCrouch = true;
			break;
		}
	}

	public void CoverRight()
	{
		animator.SetBool(AnimHashes.b_CoverR, true);
		animator.SetBool(AnimHashes.b_CoverL, false);
		animator.SetBool(AnimHashes.b_Center, false);
		character.IsCrouch = false;
	}

	public void CoverLeft()
	{
		animator.SetBool(AnimHashes.b_Center, false);
		animator.SetBool(AnimHashes.b_CoverR, false);
		animator.SetBool(AnimHashes.b_CoverL, true);
		character.IsCrouch = false;
	}

	public void ClearCover()
	{
		animator.SetBool(AnimHashes.b_CoverR, false);
		animator.SetBool(AnimHashes.b_CoverL, false);
		animator.SetBool(AnimHashes.b_Center, false);
		character.IsCrouch = false;
	}

	public void StartReload()
	{
	}

	public new void ReloadComplete()
	{
	}

	private void UpdateWeaponChoice()
	{
		// Subtracts 2 from the weapon enum's integer value. For example, a value of 3 gives a
		// blend of 1.0.
		animator.SetFloat(AnimHashes.f_WeaponChoose, (float)((int)weapon.CurrentTypeWeapon - 2));
	}

	private void SetFireAnimation(bool firing)
	{
		if (firing)
		{
			character.IsCrouch = false;
		}
		else
		{
			// When firing stops, the character crouches only for LOW cover. coverType holds its
			// default until TakeCover is first called.
			isCrouching = coverType == CoverType.LOW;
			character.IsCrouch = isCrouching;
		}
		animator.SetFloat(AnimHashes.f_WeaponChoose, (float)((int)weapon.CurrentTypeWeapon - 2));
		animator.SetBool(AnimHashes.b_Fire, firing);
	}

	private void SetReload(bool reloading)
	{
		// Recomputes crouch from the cover type alone.
		isCrouching = coverType == CoverType.LOW;
		character.IsCrouch = isCrouching;
	}
}
