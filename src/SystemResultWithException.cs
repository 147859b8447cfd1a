using System;

/// <summary>
/// A result with the exception that caused it.
/// </summary>
public class SystemResultWithException : SystemResult
{
	public readonly Exception exception;

	public SystemResultWithException(SystemResultCode resultCode, Exception exception)
		: base(resultCode)
	{
		this.exception = exception;
	}

	public override string ToString()
	{
		return base.ToString() + ": " + exception.Message;
	}
}
