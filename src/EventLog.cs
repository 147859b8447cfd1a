/// <summary>
/// Extra data that goes with one line of the event log, e.g. which crop was finished at once; it
/// is written as "Key=value".
/// </summary>
public class EventLog
{
	private EventKeys key;
	private object value;

	public static EventLog WithData(EventKeys key, object value)
	{
		return new EventLog { key = key, value = value };
	}

	public override string ToString()
	{
		return key + "=" + value;
	}
}
