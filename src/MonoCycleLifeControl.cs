/*
 * Single scene component that forwards its own enable, disable and destroy events to registered
 * IMonoCycleLife listeners. Listeners registered before any instance has woken wait in a static
 * queue, which the first instance to wake drains into its own list; later instances remove
 * themselves. Listener exceptions are swallowed, so one failing listener does not stop the rest.
 */
using System.Collections.Generic;

using UnityEngine;


public class MonoCycleLifeControl : MonoBehaviour
{
	private static MonoCycleLifeControl Me;

	private readonly List<IMonoCycleLife> events = new List<IMonoCycleLife>(100);

	public static bool Can
	{
		// Unity's overloaded null check makes this false once the instance is destroyed, so later
		// registrations go back to the queue.
		get { return Me != null && Me.gameObject != null; }
	}

	private static readonly List<IMonoCycleLife> listAddEvents = new List<IMonoCycleLife>(100);

	public static void Add(IMonoCycleLife source)
	{
		if (Can)
		{
			Me.AddEvent(source);
		}
		else
		{
			AddInList(listAddEvents, source);
		}
	}

	private static void AddInList(List<IMonoCycleLife> list, IMonoCycleLife source)
	{
		if (list == null || source == null) return;

		IMonoCycleLife item;
		for (int i = list.Count - 1; i >= 0; i--)
		{
			item = list[i];

			if (item == null)
			{
				list.RemoveAt(i);
			}
			else if (item == source)
			{
				return;
			}
		}

		list.Add(source);
	}

	private void AddEvent(IMonoCycleLife source)
	{
		AddInList(events, source);
	}

	private void Awake()
	{
		if (Me != null)
		{
			// Destroys only this component and leaves its GameObject in place.
			Destroy(this);
			return;
		}

		Me = this;

		Init();
	}

	private void Init()
	{
		for (int i = listAddEvents.Count - 1; i >= 0; i--)
		{
			AddEvent(listAddEvents[i]);
		}
		listAddEvents.Clear();
	}

	private void OnEnable()
	{
		IMonoCycleLife item;
		for (int i = events.Count - 1; i >= 0; i--)
		{
			item = events[i];

			if (item == null) continue;

			try
			{
				item.Enable();
			}
			catch
			{
			}
		}
	}

	private void OnDisable()
	{
		IMonoCycleLife item;
		for (int i = events.Count - 1; i >= 0; i--)
		{
			item = events[i];

			if (item == null) continue;

			try
			{
				item.Disable();
			}
			catch
			{
			}
		}
	}

	private void OnDestroy()
	{
		IMonoCycleLife item;
		for (int i = events.Count - 1; i >= 0; i--)
		{
			item = events[i];

			if (item == null) continue;

			try
			{
				// On destruction, listeners receive Disable and are then forgotten.
				item.Disable();
			}
			catch
			{
			}
		}

		events.Clear();
	}
}
