/// <summary>
/// A result of a call to the platform hub, with the hub's status code and message, and the page
/// to open for the version and login notices.
/// </summary>
public class SystemResultOnCylarixHub : SystemResultWithMessage
{
	public readonly int statusCode;
	public readonly string url;

	public SystemResultOnCylarixHub(SystemResultCode resultCode, int statusCode, string message)
		: this(resultCode, statusCode, message, null)
	{
	}

	public SystemResultOnCylarixHub(SystemResultCode resultCode, int statusCode, string message, string url)
		: base(resultCode, message)
	{
		this.statusCode = statusCode;
		this.url = url;
	}

	public override string ToString()
	{
		return base.ToString() + " (status " + statusCode + ")";
	}
}
