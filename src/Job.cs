using System.Collections;

/// <summary>
/// A job made of a coroutine, for flows written as one routine in Jobs.
/// </summary>
public class Job : IJob
{
	private IEnumerator routine;

	public Job(IEnumerator routine)
	{
		this.routine = routine;
	}

	public IEnumerator Do()
	{
		return routine;
	}
}
