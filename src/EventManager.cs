using System.Collections.Generic;

/// <summary>
/// Queues events and hands each one to the listeners in the order they were added, until one of
/// them returns true.
/// </summary>
public class EventManager
{
	#region operations

	public void AddEventListener(EventListener listener)
	{
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
		}
	}

	public void RemoveEventListener(EventListener listener)
	{
		listeners.Remove(listener);
	}

	public void SendEvent(EventBase msg)
	{
		events.Enqueue(msg);
	}

	public void ClearEvents()
	{
		events.Clear();
	}

	/// <summary>
	/// Dispatches the events queued so far; events sent by listeners meanwhile wait for the next
	/// Update.
	/// </summary>
	public void Update()
	{
		for (int count = events.Count; count > 0 && events.Count > 0; --count)
		{
			Dispatch(events.Dequeue());
		}
	}

	/// <summary>
	/// Dispatches until the queue is empty, including the events that listeners send meanwhile.
	/// </summary>
	public void Flush()
	{
		while (events.Count > 0)
		{
			Dispatch(events.Dequeue());
		}
	}

	/// <summary>
	/// Listeners add and remove themselves while handling, so a copy is walked; one removed by an
	/// earlier listener is skipped.
	/// </summary>
	private void Dispatch(EventBase msg)
	{
		foreach (EventListener listener in listeners.ToArray())
		{
			if (listeners.Contains(listener) && listener.OnMessage(msg))
			{
				break;
			}
		}
	}

	#endregion

	#region attributes

	private List<EventListener> listeners = new List<EventListener>();
	private Queue<EventBase> events = new Queue<EventBase>();

	#endregion
}
