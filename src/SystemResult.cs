/// <summary>
/// The outcome of a step of the start-up and connection flow, which UIManager.ProcessSystemResult
/// shows to the player. The subclasses carry what else is known of a failure.
/// </summary>
public class SystemResult
{
	public static readonly SystemResult Success = new SystemResult(SystemResultCode.Success);

	public readonly SystemResultCode resultCode;

	public SystemResult(SystemResultCode resultCode)
	{
		this.resultCode = resultCode;
	}

	public override string ToString()
	{
		return resultCode.ToString();
	}
}
