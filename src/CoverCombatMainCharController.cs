/*
 * Drives the player's cover-combat animator by setting bool parameters for firing, left or right
 * cover and reloading, and by toggling the crouch flag on ThirdPersonCharacter. An animation event
 * calls FireCycle, which chooses the gun's fire mode from whichever cover side is active. Each hit
 * raises the alpha of a UI blood overlay, and self-rescheduling Invoke calls then fade it out.
 * Start caches the components, so the other methods rely on it having run first.
 */
using UnityEngine;
using UnityEngine.UI;



public class CoverCombatMainCharController : CheatKostilForAnimatorLoop 
{
    private Animator animator;
    private ThirdPersonCharacter character;

    public Transform targetPos;
    public Gunfire gun;
    public Image screenBlood;
    public AudioClip Reload;


    private void Start()
    {
        animator = GetComponent<Animator>();
        character = GetComponent<ThirdPersonCharacter>();
        // On death the fall-to-ground trigger fires; the handler ignores its GameObject argument.
        GetComponent<Healther>().OnDeath += DeathReaction;
    }

    public void DeathReaction(GameObject blehbleh)
    {
        animator.SetTrigger(AnimHashes.t_FallGround);
    }

    /// <summary>
    /// Leaving cover resets firing, both cover bools and the crouch flag in one call.
    /// </summary>
    public void Unsheltered()
    {
        NoFire();
        NoCrouch();
    }

    public void Fire()
    {
        animator.SetBool("fire", true);
    }
    public void NoFire()
    {
        animator.SetBool("fire", false);
    }

    public void CrouchR()
    {
        animator.SetBool("CoverR", true);
    }
    public void CrouchL()
    {
        animator.SetBool("CoverL", true);
    }
    public void NoCrouch()
    {
        animator.SetBool("CoverR", false);
        animator.SetBool("CoverL", false);
        character.IsCrouch = false;
    }

    public void FireCycle() //Animation Event
    {
        // CoverL is tested first, so if both cover bools were true the gun gets mode 1; with no
        // cover active it gets mode 0.
        if (animator.GetBool("CoverL"))
        {
            gun.Fire(1, true);
        }
        else if (animator.GetBool("CoverR"))
        {
            gun.Fire(2, true);
        }
        else
        {
            gun.Fire(0, true);
        }
    }

    public void StartReload()
    {
        // Firing is switched off before the reload bool is raised, so the two are never left on
        // together by this call.
        NoFire();
        animator.SetBool("reload", true);
        if (Reload != null)
        {
            AudioController.PlayAtPosition(Reload, animator.transform.position, 1, 1f, -1f);
        }
    }

    public void ReloadComplete()
    {
        // Sets ammo straight to a full clip, whatever was left before.
        gun.currentAmmo = gun.clipSize;
        animator.SetBool("reload", false);
    }

    public bool IsReloading()
    {
        
        // Reload state lives only in the animator bool, so this is true from StartReload until
        // ReloadComplete.
        return animator.GetBool("reload");
    }

    public void Crouch()
    {
        character.IsCrouch = true;
    }

    public void DeCrouch()
    {
        character.IsCrouch = false;
    }

    /// <summary>
    /// The int argument is unused. The first hit sets alpha to 0.7, and each later hit adds 0.1, so
    /// 0.7 becomes 0.8.
    /// </summary>
    public void ScreenBlood(int anyNumber)
    {
        Color screenBloodColor = screenBlood.color;
        if (screenBlood.color.a <= 0.0f)
        {
            screenBloodColor = new Color(screenBloodColor.r, screenBloodColor.g, screenBloodColor.b, 0.7f);
            screenBlood.color = screenBloodColor;
        }
        else
        {
            screenBloodColor = new Color(screenBloodColor.r, screenBloodColor.g, screenBloodColor.b, screenBloodColor.a + 0.1f);
            screenBlood.color = screenBloodColor;
        }
        // Every hit starts its own fade chain, so several hits run several chains at once and the
        // overlay fades faster.
        Invoke("ScreenBloodFade", 0.1f);
    }

    [Obfuscator.Attribute.DoNotRename]
    private void ScreenBloodFade()
    {
        Color screenBloodColor = screenBlood.color;
        // Alpha drops by 0.01 every 0.1 s, so 0.7 takes about 7 s to clear; the last step snaps it
        // to exactly 0, which makes the next hit restart at 0.7.
        if (screenBlood.color.a - 0.01f > 0.0f)
        {
            screenBloodColor = new Color(screenBloodColor.r, screenBloodColor.g, screenBloodColor.b, screenBloodColor.a - 0.01f);
            screenBlood.color = screenBloodColor;
            Invoke("ScreenBloodFade", 0.1f);
        }
        else
        {
            screenBloodColor = new Color(screenBloodColor.r, screenBloodColor.g, screenBloodColor.b, 0.0f);
            screenBlood.color = screenBloodColor;
        }



    }
}
