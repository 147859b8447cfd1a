/*
 * Takes a snapshot of a Resident's profile in the constructor, so reassigning fields on the
 * Resident later doesn't change it. Only Greeting and Nickname change afterwards: Greeting through
 * its setter and Nickname through ChangeNickname.
 */
using QuavaRix;

/// <summary>
/// The avatar who lives in the town on screen, from the town bag's Resident.
/// </summary>
public class ResidentData
{
    public ResidentData(Resident resident)
    {
        // A null resident throws on this first read.
        ID = resident.AvatarId;
        Nickname = resident.Nickname;
        // Level is taken from the resident's LevelPoint.
        Level = resident.LevelPoint;
        FameRef = resident.FameRef;
        ShardName = resident.ShardName;
        Gender = resident.Gender;
        Outfit = resident.Outfit;
        Greeting = resident.Greeting;
        GameFriendCount = resident.GameFriendCount;
        FollowerCount = resident.FollowerCount;
    }

    public long ID { get; private set; }
    public string Nickname { get; private set; }
    public short Level { get; private set; }
    public int FameRef { get; private set; }
    public string ShardName { get; private set; }
    public QuavaRix.Blueprint.Gender Gender { get; private set; }
    public AvatarOutfit Outfit { get; private set; }
    public string Greeting { get; set; }
    public short GameFriendCount { get; private set; }
    public short FollowerCount { get; private set; }

    public void ChangeNickname(string nickname)
    {
        Nickname = nickname;
    }
}
