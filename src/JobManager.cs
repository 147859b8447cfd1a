/// <summary>
/// The game's main job queue (JobHelper.Push): network replies, data changes and scene flow run
/// here in the order they were pushed. JobHelper.Lock holds it until the town visit reply unlocks
/// it, and JobHelper.Pause holds it until a loaded scene resumes it.
/// </summary>
public class JobManager : JobManagerBase<JobManager>
{
}
