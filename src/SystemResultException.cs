using System;

/// <summary>
/// Carries a failed SystemResult through an observable's error channel to GameObserver.
/// </summary>
public class SystemResultException : Exception
{
	public SystemResultException(SystemResult systemResult)
		: base(systemResult.ToString())
	{
		SystemResult = systemResult;
	}

	public SystemResult SystemResult { get; private set; }
}
