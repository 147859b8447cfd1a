using System.Runtime.CompilerServices;

/// <summary>
/// The continuation of a request: NetworkManager.Send returns it, the caller attaches the reply
/// handler with Ack (called as the reply arrives) or AckAsJob (queued as a NetJob), and
/// NetworkManager hands the reply to it.
/// </summary>
public class NetJobContext
{
	public NetJobHandler ackHandler;
	public bool ackAsJob;

	/// <summary>
	/// Preferred over Ack&lt;object&gt; for a handler that takes the reply as an object.
	/// </summary>
	[OverloadResolutionPriority(1)]
	public NetJobContext Ack(NetJobHandler handler)
	{
		ackHandler = handler;
		ackAsJob = false;
		return this;
	}

	/// <summary>
	/// The reply is cast to the type the handler takes.
	/// </summary>
	public NetJobContext Ack<T>(Core.Action<T, NetJobContext> handler)
	{
		return Ack(delegate(object payload, NetJobContext context)
		{
			handler((T)payload, context);
		});
	}

	public NetJobContext AckAsJob(NetJobHandler handler)
	{
		ackHandler = handler;
		ackAsJob = true;
		return this;
	}
}

public delegate void NetJobHandler(object payload, NetJobContext context);
