/*
 * Sends task events to a list of handlers. Invoke picks the handler method that matches the state,
 * and Proxy calls it on every handler, last to first.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskEventsDelegate 
{
	public List<ITaskEventsHandler> Handlers;
	
	public TaskEventsDelegate(int capHandlers)
	{
		// A zero or negative capacity still builds a list with a capacity of 1.
		if (capHandlers <= 0) capHandlers = 1;
		
		Handlers = new List<ITaskEventsHandler>(capHandlers);
	}

	/// <summary>
	/// Each Invoke sets this before Proxy reads it, so it holds the last dispatched state.
	/// </summary>
	private delegateState handlerState;

	public void Invoke(ref TaskParams prms)
	{
		switch (prms.State)
		{
			case TaskDefStates.START: { handlerState = State_Start; break; }
			case TaskDefStates.CANCEL: { handlerState = State_Cancel; break; }
			case TaskDefStates.COMPLETE: { handlerState = State_Complete; break; }
			case TaskDefStates.FAIL: { handlerState = State_Fail; break; }
			// Any other state reaches no handler.
			default: return;
		}

		Proxy(ref prms);
	}

	private void Proxy(ref TaskParams prms)
	{
		// Iterating backwards lets null handlers be removed during dispatch without skipping the
		// next one.
		int iL = Handlers.Count - 1;
		for (; iL >= 0; iL--)
		{
			var item = Handlers[iL];
			if (item == null)
			{
				Handlers.RemoveAt(iL);
				continue;
			}
			
			handlerState(item,ref prms);
		}
	}
	
	private void State_Cancel(ITaskEventsHandler handler, ref TaskParams prms)
	{
		handler.OnTaskCancel(prms);
	}
	
	private void State_Start(ITaskEventsHandler handler,ref  TaskParams prms)
	{
		handler.OnTaskStart(prms);
	}
	
	private void State_Complete(ITaskEventsHandler handler, ref TaskParams prms)
	{
		handler.OnTaskComplete(prms);
	}

	private void State_Fail(ITaskEventsHandler handler, ref TaskParams prms)
	{
		handler.OnTaskFail(prms);
	}

	private void State_NextLevel(ITaskEventsHandler handler, ref TaskParams prms)
	{
		handler.OnTaskUpdate(prms);
	}
	
	private delegate void delegateState(ITaskEventsHandler handler,ref TaskParams prms);
}
