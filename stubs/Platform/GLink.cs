// Stand-in for the community SDK's GLink (the in-game community pages): there is no community service here, so
// opening its home does nothing.
public class GLink
{
    private static readonly GLink instance = new GLink();

    public static GLink sharedInstance()
    {
        return instance;
    }

    public void executeHome()
    {
    }
}
