/// <summary>
/// The queue of system jobs (JobHelper.Push(job, true)), e.g. the P2P group syncs; it runs apart
/// from the main queue, so a locked or paused main queue does not hold them.
/// </summary>
public class SysJobManager : JobManagerBase<SysJobManager>
{
}
