/// <summary>
/// The success value that results are compared with, as in resultCode != ResultCode.SUCCESS.
/// </summary>
public static class ResultCode
{
	public const SystemResultCode SUCCESS = SystemResultCode.Success;
}
