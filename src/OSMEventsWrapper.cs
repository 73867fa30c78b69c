using UnityEngine;
using System.Collections.Generic;

public class OSMEventsWrapper : MonoBehaviour
{
    /// <summary>
    /// Включать в поиск неактивные компоненты?
    /// </summary>
	public bool IncludeInactive;
	TaskEventsDelegate EventsTarget;
	public bool BindOnStart = true;

	/// <summary>
	/// Скорее оптимизирующий параметр
	/// </summary>
	[Header("Скорее оптимизирующий параметр")]
	public int HandlersCapacity = 5;
    /// <summary>
    /// Обработчик будет искать интерфейсы компонентов в своих дочерних объектах при старте?
    /// </summary>
	public bool TakeHandlersFromChilds = true;

	void Awake()
	{
		// Built in Awake so SetHandler and SetSubscriptions called from other Start methods find
		// it.
		EventsTarget = new TaskEventsDelegate(HandlersCapacity);
	}

	void Start()
	{
		SetSubscriptions(BindOnStart);

		if (TakeHandlersFromChilds)
		{
			TakeHandlers();
		}
	}

	void TakeHandlers()
	{
		// AddRange does not check for duplicates, so a handler already given to SetHandler can end
		// up in the list twice.
		EventsTarget.Handlers.AddRange(GetComponentsInChildren<ITaskEventsHandler>(IncludeInactive));
	}

	public void SetHandler(ITaskEventsHandler handler, bool subscribe = true)
	{
		if (handler == null)
		{
			return;
		}

		if (subscribe)
		{
			EventsTarget.Handlers.Add(handler);
		}
		else
		{
			// List.Remove drops only the first occurrence of the handler.
			EventsTarget.Handlers.Remove(handler);
		}
	}

	public void SetSubscriptions( bool enable )
	{
		// Removing before adding keeps repeated calls from subscribing twice.
		OSMChangeDelegate.ChangeState -= EventsTarget.Invoke;
		if (enable)
		{
			OSMChangeDelegate.ChangeState += EventsTarget.Invoke;
		}
	}
}
