/*
 * Wraps world and widget event enums as EventBase events, casting each enum to int and passing the
 * parameters through unchanged.
 */
using UnityEngine;

public class WorldEvent : EventBase
{
	#region operations

	public WorldEvent(E_WORLD_EVENT type, params object[] param)
		: base((int)type, param)
	{
	}

	#endregion
}

public class WidgetEvent : EventBase
{
	#region operations

	public WidgetEvent(E_WIDGET_EVENT type, params object[] param)
		: base((int)type, param)
	{
	}

	#endregion
}
