/// <summary>
/// A singleton manager that can be locked, e.g. a job queue that holds its jobs while a town
/// loads. LockableManagerBase&lt;X&gt;.Instance is the same object as ManagerBase&lt;X&gt;.Instance.
/// </summary>
public abstract class LockableManagerBase<T> : ManagerBase<T>, ILockable where T : LockableManagerBase<T>, new()
{
	private bool locked;

	public virtual void Lock(bool locked)
	{
		this.locked = locked;
	}

	public bool IsLocked()
	{
		return locked;
	}
}
