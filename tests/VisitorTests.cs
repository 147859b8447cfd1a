using System.Threading.Tasks;
using Xunit;

// The visitor jobs as a person plays them, on the data of stubs/Server/town.visitor.json: Ann
// (1600, of town.social.json) is in the player's town's group and spawns there when the player
// arrives home.
public class VisitorTests
{
    const string Hud = "UI Root/Main HUD Widget/";

    [Fact]
    public async Task AVisitorSpawnsInTownAndTheChatListsHer()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RSafe/H/Chatting\nframes 60\nclick UI Root/Chat Widget/Child/Tabs/1\nframes 30\nshow\nquit\n");

        string shown = SocialTests.After(game.Output, "click UI Root/Chat Widget/Child/Tabs/1");
        // Her character, dressed from her profile, and her row (new) after the player's own.
        Assert.Matches("\nAvatar 1600 \\[tap\\]\n +Shadow\n +Bones\n +hair_short", shown);
        Assert.Matches("Slot 1\n +FriendView\n( +.*\n)*? +Name \"Ann\"\n +Level \"12\"\n +Star\n +New\n", shown);
        Assert.Contains("RMI from host 14501 PositionSpawnRoute(ActorId=1600", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
