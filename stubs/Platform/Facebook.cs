// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): no Facebook service is reached. The game's
// files only name the namespace; nothing of it is called yet.
namespace Facebook.Unity
{
    public static class FB
    {
    }
}
