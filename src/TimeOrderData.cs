using QuavaRix;

/// <summary>
/// The avatar's time order, with the flags the quest screens keep on it: isAction while the items
/// it asks for are there, isLock while a request on it is under way.
/// </summary>
public class TimeOrderData
{
	public bool isAction;
	public bool isLock;

	public TimeOrderData(TimeOrder timeOrder)
	{
		TimeOrder = timeOrder;
	}

	public TimeOrder TimeOrder { get; private set; }
}
