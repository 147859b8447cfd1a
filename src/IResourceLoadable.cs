/// <summary>
/// An object whose resources ResourceManager loads when its turn comes (by visibility and
/// distance); the userData is what was given to AddToScheduler.
/// </summary>
public interface IResourceLoadable
{
    void OnLoadScheduledResource(object userData);
}
