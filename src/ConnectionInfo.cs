/*
 * Carries dispatch and town server addresses and ports, profile image download and upload URLs,
 * and shard, session key and P2P group values as settable properties with no logic.
 */
using QuavaRix;

public class ConnectionInfo
{
    public ConnectionInfo()
    {
    }

    public string DispatchUrl  { get; set; }
    public int    DispatchPort { get; set; }

    public string TownUrl  { get; set; }
    public int    TownPort { get; set; }

    public string ProfileImageDownloadUrl { get; set; }
    public string ProfileImageUploadUrl   { get; set; }

    public string   ShardName       { get; set; }
    public int      GlobalSessionKey { get; set; }
    public int      P2pGroupID       { get; set; }
}
