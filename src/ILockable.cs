/// <summary>
/// Something that can be held while a request or a job is in flight, e.g. a building record
/// while its purchase is sent, or a job queue while a town loads.
/// </summary>
public interface ILockable
{
	void Lock(bool locked);

	bool IsLocked();
}
