namespace Core
{
	/// <summary>
	/// The game's own callback types, used where System.Action and System.Func would otherwise be.
	/// </summary>
	public delegate void Action();

	public delegate void Action<T>(T arg);

	public delegate void Action<T1, T2>(T1 arg1, T2 arg2);

	public delegate TResult Func<TResult>();
}
