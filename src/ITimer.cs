/// <summary>
/// A callback scheduled with TimerManager; it is handed to the callback when it fires.
/// </summary>
public interface ITimer
{
	/// <summary>
	/// Drops the timer if it has not fired yet.
	/// </summary>
	void Cancel();
}
