/// <summary>
/// A result with the text that explains it, e.g. an HTTP status and error.
/// </summary>
public class SystemResultWithMessage : SystemResult
{
	public readonly string message;

	public SystemResultWithMessage(SystemResultCode resultCode, string message)
		: base(resultCode)
	{
		this.message = message;
	}

	public override string ToString()
	{
		return string.IsNullOrEmpty(message) ? base.ToString() : base.ToString() + ": " + message;
	}
}
