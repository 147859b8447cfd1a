/// <summary>
/// A manager that GameManager updates once a frame, from the scene main's Update.
/// </summary>
public interface IUpdatable
{
	void Update();
}
