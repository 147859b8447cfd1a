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

    [Fact]
    public async Task MarkersOverTheVisitorsFollowThemAndATapBringsTheCameraBack()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nshow\n" +
            "drag World/Ground/DeliveryPot World/Ground/Dock\nframes 30\nshow\n" +
            "click UI Root/Friend Locator Widget\nframes 100\nshow\nquit\n");

        string[] shows = game.Output.Split("> show");
        // Ann, a friend, on screen: her name with the fame icon.
        Assert.Contains("  Friend Locator Widget\n    Child\n      Friend\n        FameIcon\n        Name \"Ann\"\n", shows[1]);
        // The camera dragged away: her initial pinned to the edge, and Cid's arrow.
        Assert.Contains("  Friend Locator Widget\n    Child\n      Friend\n        BG\n        Abbr \"A.\"\n", shows[2]);
        Assert.Contains("  Avatar Locator Widget\n    Child\n      BG\n      Icon\n      Abbr \"C.\"\n", shows[2]);
        // Her marker touched: the camera is on her again.
        Assert.Contains("  Friend Locator Widget\n    Child\n      Friend\n        FameIcon\n        Name \"Ann\"\n", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnEmoteGoesToTheNearestFriend()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RBSafe/H/SubPanel/SubMenu/A-Friend\nframes 60\nclick UI Root/Friend Widget/Child/Close\nframes 30\n" +
            "click " + Hud + "RSafe/H/Emotion\nframes 30\ndrag UI Root/Emotion Widget/Child/Grid/2 Player\nframes 150\nquit\n");

        // Ann, on the friend list once it is read, stands within three cells: the emote is hers.
        Assert.Contains("EmotionRoute(ActorId=1001 EmotionRef=2 Angle=0 ActeeID=1600 ActeePos(X=1.5 Y=1))", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AOneToOneChatIsProposedToTheVisitorWhoAcceptsThenTalkedAndClosed()
    {
        const string Frame = "UI Root/Chat Widget/Child/Visitors/Visitors/Visitor/ScrollView/Grid/Slot 1/FriendView/Icon/BG/Frame";
        const string Input = "UI Root/OneToOneChat Widget/Child/Inner/Input";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RBSafe/H/SubPanel/SubMenu/A-Friend\nframes 60\nclick UI Root/Friend Widget/Child/Close\nframes 30\n" +
            "click " + Hud + "RSafe/H/Chatting\nframes 30\nclick UI Root/Chat Widget/Child/Tabs/1\nframes 30\n" +
            "click " + Frame + "\nframes 30\nshow\n" +
            "click UI Root/Target Action Widget/Child/Buttons/AvatarChat\nframes 30\nshow\n" +
            "frames 900\nshow\n" +
            "type " + Input + "\ntype " + Input + " Hi Ann\ntype " + Input + " See you\nframes 60\nshow\n" +
            "click UI Root/OneToOneChat Widget/Child/Close\nframes 60\nshow\nquit\n");

        string[] shows = game.Output.Split("> show");
        // Ann, a friend in town, touched in the visitors list: her action.
        Assert.Contains("Buttons\n        AvatarChat [button]\n", shows[1]);
        // Proposed: the wait with its minute; then she accepts.
        Assert.Matches("OneToOneWait Widget\n +Child\n +Info \"Waiting for an answer...\"\n +Timer\n +Text \"[0-9]+s\"\n", shows[2]);
        Assert.Contains("OneToOneChat Widget\n    Child\n      Inner\n        Desc \"A one-to-one chat has begun.\"\n", shows[3]);
        // An empty line is not sent; two lines are.
        Assert.Matches("Table\n +000\n +Me\n( +.*\n)*? +Text \"Hi Ann\"\n +001\n +Me\n( +.*\n)*? +Text \"See you\"\n", shows[4]);
        Assert.Equal(2, game.ServerLog.Split("OneToOneChatSendReq").Length - 1);
        Assert.Contains("OneToOneChatCloseReq", game.ServerLog);
        Assert.Contains("UIState Normal", shows[5]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ATradeOfferedToTheVisitorTakesARoadShopSlot()
    {
        const string Trade = "UI Root/Trade Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RSafe/H/Chatting\nframes 30\nclick UI Root/Chat Widget/Child/Tabs/1\nframes 30\n" +
            "click UI Root/Chat Widget/Child/Visitors/Visitors/Visitor/ScrollView/Grid/Slot 1/FriendView/Icon/BG/Frame\nframes 10\n" +
            "click UI Root/Chat Widget/Child/Visitors/Tooltip/Trade\nframes 60\nshow\n" +
            "click " + Trade + "Scroll/Grid/0\nclick " + Trade + "Plus\nclick " + Trade + "Want\nclick " + Trade + "Scroll/Grid/1\nclick " + Trade + "Plus\nclick " + Trade + "Plus\nshow\n" +
            "click " + Trade + "Offer\nframes 60\n" +
            "tap World/Ground/RoadShop\nclick UI Root/Target Action Widget/Child/Buttons/RoadShopSelect\nframes 60\nshow\nquit\n");

        string[] shows = game.Output.Split("> show");
        // Ann, not known as a friend yet, gets the trade tooltip; nothing picked, no offer.
        Assert.Contains("Trade Widget\n    Child\n      Visitor \"Ann\"\n", shows[1]);
        Assert.Contains("Offer [button, disabled]", shows[1]);
        // Two of the first good given, three of the second asked.
        Assert.Matches("Give \\[button\\]\n +Icon\n +Count \"2\"\n +Want \\[button\\]\n +On\n +Icon\n +Count \"3\"\n", shows[2]);
        Assert.Contains("RoadShopItemTradeSellAck Result=Ok", game.ServerLog);
        // The offer stands in the road shop's first free slot, with her name.
        Assert.Matches("Grid\n +1\n +Child\n +Frame \\[button\\]\n +SALE\n +Icon\n +Count \"2\"\n +Trade\n +Label \"Ann\"\n", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFriendsTownShowsNoneOfTheHomeTownsVisitorsAndHomeShowsThemAgain()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RBSafe/H/SubPanel/SubMenu/A-Friend\nframes 60\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 1/FriendView/Button\nframes 400\nshow\n" +
            "click " + Hud + "LB/H/MyTown\nframes 400\nshow\nquit\n");

        string[] shows = game.Output.Split("> show");
        // In Bob's town: neither Ann nor Cid, nor Ann's marker.
        Assert.DoesNotContain("\nAvatar 16", shows[1]);
        Assert.DoesNotContain("Friend Locator Widget", shows[1]);
        // Home again, they are there.
        Assert.Contains("\nAvatar 1600 [tap]\n", shows[2]);
        Assert.Contains("\nAvatar 1602 [tap]\n", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
