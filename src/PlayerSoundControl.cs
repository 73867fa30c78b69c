using UnityEngine;

public class PlayerSoundControl : CharacterSoundControl
{
	ILifeEvents lifeEvents;
	IDamageReceiver2 dmgReceiver;


	/// <summary>
	/// Unsubscribes the same handlers EnableEvents adds, so re-enabling does not double pain
	/// sounds.
	/// </summary>
	protected override void DisableEvents()
	{
		base.DisableEvents();
		var character = GetComponent<CharacterInfo>();
		if(character.LifeControl != null)
		{
			character.LifeControl.TakenDamage -= DamageEvent;
			character.LifeControl.OnDeath     -= DeathEvent;
		}
	}

	protected override void EnableEvents()
	{
		base.EnableEvents();
		var character = GetComponent<CharacterInfo>();
		if(character.LifeControl != null)
		{
			character.LifeControl.TakenDamage += DamageEvent;
			character.LifeControl.OnDeath     += DeathEvent;
		}
	}

	void DamageEvent(object obj, DamageArgs dmgInfo)
	{		
		playPainSound();
	}

	void DeathEvent(object a, DeathArgs args)
	{
		StopPainContinues();
	}

	/// <summary>
	/// Both death overloads only stop the continuing pain sound.
	/// </summary>
	void DeathEvent(object a)
	{
		StopPainContinues();
	}
}
