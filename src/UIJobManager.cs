/// <summary>
/// The queue of UI jobs (JobHelper.PushUI): popups and screen changes that come from replies run
/// here one after another, apart from the data jobs of the main queue.
/// </summary>
public class UIJobManager : JobManagerBase<UIJobManager>
{
}
