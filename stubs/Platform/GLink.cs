// Stand-in for the community SDK's GLink (the in-game community pages): there is no community
// service here, so opening its home only says so in the log.
public class GLink
{
    private static readonly GLink instance = new GLink();

    public static GLink sharedInstance()
    {
        return instance;
    }

    public void executeHome()
    {
        UnityEngine.Debug.Log("[GLink] executeHome: the community home would open here");
    }
}
