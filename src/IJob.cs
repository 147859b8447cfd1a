using System.Collections;

/// <summary>
/// A unit of the game's flow that runs in the job queue, e.g. ConfigureTownJob. Do is the job's
/// coroutine; the queue steps it frame by frame and starts the next job when it ends.
/// </summary>
public interface IJob
{
	IEnumerator Do();
}
