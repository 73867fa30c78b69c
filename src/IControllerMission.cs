/*
 * Mission controller contract: initialize, toggle activity, query activity, and raise start and
 * end events.
 */
using System;

public interface IControllerMission
{
	bool IsMissionActive();

	void Initialize();

	event Action MissionStart;

    void Active(bool state);

	event Action MissionEnd;
}
