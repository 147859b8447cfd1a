using System.Collections;

/// <summary>
/// A reply handed to its handler as a job of the main queue, for requests sent with AckAsJob.
/// </summary>
public class NetJob : IJob
{
	private NetJobHandler handler;
	private object payload;
	private NetJobContext context;

	public NetJob(NetJobHandler handler, object payload, NetJobContext context)
	{
		this.handler = handler;
		this.payload = payload;
		this.context = context;
	}

	public IEnumerator Do()
	{
		handler(payload, context);
		yield break;
	}
}
