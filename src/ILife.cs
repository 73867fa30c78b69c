/*
 * Combines health and armor, and adds a Lived flag and a Change event that carries LifeArgs.
 */
using System;

public interface ILife : IHealth, IArmor
{
	bool Lived { get; }
	
	event EventHandler<LifeArgs> Change;
}
