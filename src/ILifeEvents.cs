/*
 * Death and resurrection events that carry DeathArgs and ResurrectionArgs.
 */
using System;

public interface ILifeEvents
{
	event EventHandler<DeathArgs> Death;
	event EventHandler<ResurrectionArgs> Resurrection;
}
