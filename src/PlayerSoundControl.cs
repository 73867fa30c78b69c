/*
 * Plays the hurt sound when the character's LifeControl reports damage and calls Clear on death.
 * It subscribes in onEnable and unsubscribes in onDisable.
 */
using UnityEngine;

public class PlayerSoundControl : CharacterSoundControl
{
	ILifeEvents lifeEvents;
	IDamageReceiver2 dmgReceiver;


	/// <summary>
	/// Unsubscribes the same handlers onEnable adds, so re-enabling does not double pain
	/// sounds.
	/// </summary>
	protected override void onDisable()
	{
		base.onDisable();
		var character = GetComponent<CharacterInfo>();
		// With no LifeControl both subscribe and unsubscribe are skipped, so the pair stays
		// balanced.
		if(character.LifeControl != null)
		{
			character.LifeControl.TakenDamage -= DamageEvent;
			character.LifeControl.OnDeath     -= DeathEvent;
		}
	}

	protected override void onEnable()
	{
		base.onEnable();
		var character = GetComponent<CharacterInfo>();
		if(character.LifeControl != null)
		{
			character.LifeControl.TakenDamage += DamageEvent;
			character.LifeControl.OnDeath     += DeathEvent;
		}
	}

	void DamageEvent(object obj, DamageArgs dmgInfo)
	{		
		PlayHurtSound();
	}

	void DeathEvent(object a, DeathArgs args)
	{
		Clear();
	}

	void DeathEvent(object a)
	{
		Clear();
	}
}
