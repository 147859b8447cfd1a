/// <summary>
/// A message for the EventManager queue: the number of its subclass's enum and the parameters sent
/// with it.
/// </summary>
public class EventBase
{
	#region operations

	public EventBase(int msgType, params object[] param)
	{
		this.MsgType = msgType;
		this.param = param ?? new object[0];
	}

	/// <summary>
	/// A parameter that was not sent reads as null, so listeners can test it with `as`.
	/// </summary>
	public object GetParam(int index)
	{
		return index < param.Length ? param[index] : null;
	}

	#endregion

	#region attributes

	public int MsgType { get; private set; }

	private object[] param;

	#endregion
}
