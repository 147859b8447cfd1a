/*
 * Puts a manager-style facade over one EventManager instance, which is created with the field.
 * Events are queued through SendEvent, processed on each Update, flushed on scene changes and
 * cleared when the game unloads.
 */
using UnityEngine;

public class WorldEventManager : ManagerBase<WorldEventManager>, IUpdatable
{
	#region operations

	public WorldEventManager()
	{
	}

	public override void Awake()
	{
	}

	public override void Start()
	{
	}

	public override void UnloadGame()
	{
		// Drops any queued events when the game unloads.
		eventManager.ClearEvents();
	}

	public void Update()
	{
		// Forwards each update tick so that queued events are processed.
		eventManager.Update();
	}

	/// <summary>
	/// Call this function when scene has been change.
	/// </summary>
	public void FlushEvents()
	{
		eventManager.Flush();
	}

	public void AddEventListener(EventListener listener)
	{
		eventManager.AddEventListener(listener);
	}

	public void RemoveEventListener(EventListener listener)
	{
		eventManager.RemoveEventListener(listener);
	}

	public void SendEvent(E_WORLD_EVENT type, params object[] parameters)
	{
		// Each overload wraps its enum in the matching event class before queuing it.
		eventManager.SendEvent(new WorldEvent(type, parameters));
	}

	public void SendEvent(E_WIDGET_EVENT type, params object[] parameters)
	{
		eventManager.SendEvent(new WidgetEvent(type, parameters));
	}

	#endregion

	#region attributes

	private EventManager eventManager = new EventManager();

	#endregion
}
