/*
 * Plays scripted sessions of the social features and checks the printed widget trees and the
 * server log. The features covered are mail, friends, profile, chat, letters, roses, packages,
 * emotes and rankings. Most assertions read a single show through After, which finds a command's
 * echo in the output and returns the tree printed by the next show. MailTitles and FriendRows turn
 * those trees into comma-joined lists that one Assert.Equal can compare. The Open and Visit
 * constants are script prefixes that bring the game to the mailbox, the friend list or the first
 * friend's town, so several tests start from the same state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The social jobs as a person plays them, on the data of stubs/Server/town.social.json: six
// mails (100 coins; wheat 3 and corn 2; a message with 5 crystals; 3 hearts; 50 wheat, more than
// the silo holds; a chair, for the building part's house locator), the friend lists (the count at
// the cap), and Ann's (1600) and Cid's (1602) towns.
public class SocialTests
{
    /// <summary>
    /// Mails is the path of the mailbox grid, whose rows are named Slot 0, Slot 1 and so on.
    /// </summary>
    const string Mails = "UI Root/MailBox Widget/Child/Panel/Scroll/Grid";
    const string OpenMailBox = "frames 300\nclick UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/4-MailBox\nframes 60\n";

    // The output of the show after the command.
    internal static string After(string output, string command)
    {
        // The output echoes each command after "> ", so this finds the first echo of command. If
        // the command is not in the output, IndexOf returns -1 and Substring throws. When a
        // command repeats, callers append the following echoed lines to the key to reach a later
        // occurrence.
        string rest = output.Substring(output.IndexOf("> " + command));
        // The first "\n> show" after the echo marks the show that follows it, even when other
        // commands come in between.
        int next = rest.IndexOf("\n> show", 1);
        rest = rest.Substring(next + 1);
        // The block runs up to the next echoed command; for the last show it runs to the end of
        // the output.
        int end = rest.IndexOf("\n> ", 1);
        return end < 0 ? rest : rest.Substring(0, end);
    }

    // The mail titles listed, in order.
    static string MailTitles(string shown)
    {
        // For each Slot row, the lazy repeat skips indented lines up to the first Text line under
        // that row. Its quoted value, group 2, is taken as the title, and the titles are joined in
        // list order.
        return string.Join(",", Regex.Matches(shown, "\n +Slot \\d+\n +Child\n( +.*\n)*? +Text \"(.*)\"").Select(m => m.Groups[2].Value));
    }

    [Fact]
    public async Task MailGiftsAreTakenOneByOneAndAllAtOnceAndAFullSiloRefuses()
    {
        PlayerSession game = await PlayerSession.Play(
            OpenMailBox +
            "show\n" +
            "click " + Mails + "/Slot 1/Child/View\n" +
            "show\n" +
            "click UI Root/MailBox Multi Widget/Child/Collect\n" +
            "frames 60\n" +
            "click UI Root/MailBox Widget/Child/Button\n" +
            "frames 60\n" +
            "show\n" +
            "click " + Mails + "/Slot 1/Child/Collect\n" +
            "frames 10\n" +
            "show\n" +
            "quit\n");

        // The first "> frames 60" ends OpenMailBox, so this reads the first show, with all six
        // mails listed.
        Assert.Equal("Welcome gift,Seeds from Ann,Hello,Hearts,Big harvest,A chair", MailTitles(After(game.Output, "frames 60")));
        // The two seeds of a mail show in its own popup.
        string multi = After(game.Output, "click " + Mails + "/Slot 1/Child/View");
        // The popup lists each seed's count in order, 3 then 2, with other lines allowed between
        // them.
        Assert.Matches("MailBox Multi Widget\n( +.*\n)*? +Count \"3\"\n( +.*\n)*? +Count \"2\"", multi);
        // Taken: the seeds, then all the single gifts (coins and hearts); the message and the
        // wheat that does not fit stay.
        string afterAll = After(game.Output, "click UI Root/MailBox Widget/Child/Button");
        Assert.Equal("Hello,Big harvest", MailTitles(afterAll));
        // The HUD totals are read from the same show, after the take-all: 1,100 coins and 13
        // hearts.
        Assert.Matches("Coin \\[button\\]\n +Value \"1,100\"", afterAll);
        Assert.Matches("Heart \\[button\\]\n +Value \"13\"", afterAll);
        // Once the take-all is done, the wheat mail has moved up to Slot 1, so collecting it is
        // refused with the storage message.
        Assert.Contains("Label \"The storage is full.\"", After(game.Output, "click " + Mails + "/Slot 1/Child/Collect"));
        Assert.Contains("MailReadAllReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    const string OpenFriends = "frames 300\nclick UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\nframes 60\n";
    /// <summary>
    /// VisitAnn extends OpenFriends: it clicks the button of the first friend row and then lets 400
    /// frames pass before the next command.
    /// </summary>
    const string VisitAnn = OpenFriends + "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\nframes 400\n";
    const string Hud = "UI Root/Main HUD Widget/";

    // The names on the rows of the friend widget, a Zzz after a dormant one.
    static string FriendRows(string shown)
    {
        // Only text after the Friend Widget header is searched, so rows of other widgets are left
        // out. If the widget is not shown, IndexOf returns -1 and Substring throws.
        string widget = shown.Substring(shown.IndexOf("\n  Friend Widget"));
        // Each row yields its name and level. Group 3 matches an optional Zzz line directly after
        // the level, turning a row into, for example, "Name 8 Zzz".
        return string.Join(",", Regex.Matches(widget, "UserName \"(.*)\"\n +Level \"(\\d+)\"\n( +Zzz\n)?").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value + (m.Groups[3].Success ? " Zzz" : "")));
    }

    [Fact]
    public async Task TheFriendListShowsFriendsAndFollowersByTab()
    {
        PlayerSession game = await PlayerSession.Play(OpenFriends + "show\nclick UI Root/Friend Widget/Child/Tabs/1/Off/Bt\nframes 60\nshow\nquit\n");

        // The friends tab shows two rows, the second dormant; clicking the Tabs/1 button switches
        // to the followers tab, which has a single row.
        Assert.Equal("Ann 12,Bob 8 Zzz", FriendRows(After(game.Output, "frames 60")));
        Assert.Equal("Cid 5", FriendRows(After(game.Output, "click UI Root/Friend Widget/Child/Tabs/1/Off/Bt")));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AVisitedFriendIsRemovedAndAddedAgainAndMyTownBringsThePlayerHome()
    {
        PlayerSession game = await PlayerSession.Play(
            VisitAnn + "show\n" +
            "click " + Hud + "LT/H/DelFriend\nframes 30\nclick UI Root/Question Widget/Child/Buttons/Yes\nframes 60\nshow\n" +
            "click " + Hud + "LT/H/AddFriend\nframes 30\nclick UI Root/Question Widget/Child/Buttons/Yes\nframes 60\nshow\n" +
            "click " + Hud + "LB/H/MyTown\nframes 400\nshow\nquit\n");

        // "frames 400" first appears at the end of VisitAnn, so this is the show taken in the
        // friend's town.
        string visit = After(game.Output, "frames 400");
        Assert.Contains("TownName \"Ann\"", visit);
        Assert.Contains("MyTown [button]", visit);
        Assert.Contains("DelFriend [button]", visit);
        Assert.DoesNotContain("AddFriend", visit);
        // The first Yes in the script confirms the removal, so its show has AddFriend in place of
        // DelFriend.
        string removed = After(game.Output, "click UI Root/Question Widget/Child/Buttons/Yes");
        Assert.Contains("AddFriend [button]", removed);
        Assert.DoesNotContain("DelFriend", removed);
        // Both requests carry the same AvatarId, so the friend who was removed is the one added
        // back.
        Assert.Contains("FriendRemoveReq AvatarId=1600", game.ServerLog);
        Assert.Contains("FriendAddReq AvatarId=1600", game.ServerLog);
        // Back home, the visit-only buttons and the friend's town name are all gone.
        string home = After(game.Output, "click " + Hud + "LB/H/MyTown");
        Assert.DoesNotContain("MyTown", home);
        Assert.DoesNotContain("TownName \"Ann\"", home);
        Assert.DoesNotContain("AddFriend", home);
        Assert.DoesNotContain("DelFriend", home);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task MyProfileTakesANewGreetingAndNameButNoEmptyNameAndAFriendsProfileLoads()
    {
        const string Info = "UI Root/SocialInfo Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "LT/H/Profile\nframes 60\n" +
            "type " + Info + "BaseInfo/GreetingInput Nice to meet you\n" +
            "click " + Info + "BaseInfo/Edit\nclick " + Info + "EditNameTooltip/Button\nframes 10\nshow\n" +
            "type " + Info + "EditNameTooltip/NameInput Hero\nclick " + Info + "EditNameTooltip/Button\nframes 30\n" +
            "click UI Root/Question Widget/Child/Buttons/Yes\nframes 30\n" +
            "click " + Info + "Close\nframes 60\nclick " + Hud + "LT/H/Profile\nframes 60\nshow\n" +
            "click " + Info + "Close\nframes 60\n" +
            "click " + Hud + "RBSafe/H/SubPanel/SubMenu/A-Friend\nframes 60\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/Frame\nframes 60\nshow\nquit\n");

        // The first EditNameTooltip/Button click comes before any name is typed, so its show holds
        // the two-letter message.
        Assert.Contains("Label \"Type a name of at least two letters.\"", After(game.Output, "click " + Info + "EditNameTooltip/Button"));
        // The key with "frames 60" and "show" appended matches only the second Profile click, the
        // reopen after closing; the first Profile click is followed by a type command instead.
        string mine = After(game.Output, "click " + Hud + "LT/H/Profile\n> frames 60\n> show");
        Assert.Contains("Name \"Hero\"", mine);
        Assert.Contains("GreetingInput [input \"Nice to meet you\"]", mine);
        // No click in the script is aimed at the greeting itself, yet the typed greeting must
        // reach the server.
        Assert.Contains("AvatarGreetingChangeReq", game.ServerLog);
        // Clicking a friend row's Frame, rather than its FriendView button, opens that friend's
        // profile instead of starting a visit.
        string anns = After(game.Output, "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/Frame");
        Assert.Contains("Name \"Ann\"", anns);
        Assert.Contains("Level \"12\"", anns);
        Assert.Contains("GreetingInput [input \"Welcome to my town\"]", anns);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AChatLineIsSentAndLocksSendingAndTheChannelSwitches()
    {
        const string Chat = "UI Root/Chat Widget/Child/Chat/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RSafe/H/Chatting\nframes 60\nshow\n" +
            "type " + Chat + "Input Hello town\nclick " + Chat + "Send\nframes 30\nshow\n" +
            "click " + Chat + "Channel\nframes 10\nclick " + Chat + "ChannelTooltip/Grid/2/BG\nframes 30\nshow\nquit\n");

        string before = After(game.Output, "click " + Hud + "RSafe/H/Chatting");
        Assert.Contains("Label \"Channel 1\"", before);
        Assert.Contains("Send [button]\n", before);
        // After a send, the line appears under the player's name and the Send button turns
        // disabled.
        string sent = After(game.Output, "click " + Chat + "Send");
        Assert.Matches("Name \"Player\"\n( +.*\n)*? +Text \"Hello town\"", sent);
        Assert.Contains("Send [button, disabled]", sent);
        // Entry 2 of the channel tooltip's grid switches the label to Channel 2.
        Assert.Contains("Label \"Channel 2\"", After(game.Output, "click " + Chat + "ChannelTooltip/Grid/2/BG"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task APaperIsBoughtAndALetterWrittenInAFriendsTownButNotEmpty()
    {
        const string Write = "UI Root/Letter Widget/Child/Write/";
        PlayerSession game = await PlayerSession.Play(
            VisitAnn + "click " + Hud + "L/H/Grid/Letter\nframes 30\nshow\nclick UI Root/Hudtip Letter/Child/Frame/Inner1/Crystal\nframes 90\nshow\n" +
            "click UI Root/Hudtip Letter/Child/Frame/WriteButton\nframes 30\n" +
            "click " + Write + "WriteButton\nframes 10\nshow\n" +
            "type " + Write + "Input Hi Ann\nclick " + Write + "WriteButton\nframes 60\nshow\nquit\n");

        // No paper: the write is off and a paper costs three crystals (an hour's wait), which buy one.
        string none = After(game.Output, "click " + Hud + "L/H/Grid/Letter");
        Assert.Matches("Crystal \\[button\\]\n +Value \"3\"\n +WriteButton \\[button, disabled\\]", none);
        // After the crystal purchase, the crystal count reads 7 and the write button is enabled.
        string bought = After(game.Output, "click UI Root/Hudtip Letter/Child/Frame/Inner1/Crystal");
        Assert.Matches("Crystal \\[button\\]\n +Value \"7\"", bought);
        Assert.Contains("WriteButton [button]\n", bought);
        // Clicking Write with the input still empty shows a message and lays no letter in the
        // town.
        string empty = After(game.Output, "click " + Write + "WriteButton");
        Assert.Contains("Label \"Write something first.\"", empty);
        Assert.DoesNotContain("Letter [tap]", empty);
        // The show after typing and a second Write click has the letter placed in the town as a
        // tappable object.
        Assert.Contains("Letter [tap]", After(game.Output, "type " + Write + "Input Hi Ann"));
        Assert.Contains("LetterAddReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ALetterInMyTownIsReadAndThrownAway()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\ntap World/WildGroup/Letter\nclick UI Root/Target Action Widget/Child/Buttons/LetterSelect\nframes 150\nshow\n" +
            "click UI Root/Letter Widget/Child/Read/Remove\nframes 150\nshow\nquit\n");

        // The letter's widget shows its sender and text while the letter stays tappable in the
        // town; Remove then takes it away.
        string read = After(game.Output, "click UI Root/Target Action Widget/Child/Buttons/LetterSelect");
        Assert.Matches("Letter Widget\n( +.*\n)*? +Sender \"Ann\"\n +Text \"Lovely town!\"", read);
        Assert.Contains("Letter [tap]", read);
        Assert.DoesNotContain("Letter [tap]", After(game.Output, "click UI Root/Letter Widget/Child/Read/Remove"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task RosesGivenInAFriendsTownLieThereAndAreAnnounced()
    {
        const string Write = "UI Root/Rose Gift Widget/Child/Write/";
        PlayerSession game = await PlayerSession.Play(
            VisitAnn + "click " + Hud + "L/H/Grid/Rose\nframes 30\nclick UI Root/Hudtip Rose/Child/Frame/Button\nframes 30\n" +
            "click " + Write + "Plus\nclick " + Write + "Plus\nframes 5\nshow\n" +
            "click " + Write + "SendButton\nframes 60\nshow\nquit\n");

        // The key with "frames 5" appended picks the second Plus click; two clicks reach 3, so the
        // count starts at one.
        Assert.Contains("Count \"3/5\"", After(game.Output, "click " + Write + "Plus\n> frames 5"));
        string sent = After(game.Output, "click " + Write + "SendButton");
        Assert.Contains("Posy [tap]", sent);
        Assert.Contains("Label \"Player gave Ann 3 roses.\"", sent);
        Assert.Contains("PosyAddReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task PlugOpensTheCommunityHomeThroughGLink()
    {
        PlayerSession game = await PlayerSession.Play("frames 300\nclick " + Hud + "RBSafe/H/H/Socials/Plug\nframes 10\nquit\n");

        // Plug's hand-off through GLink shows up only as a log line, so the client log is read
        // instead of a widget tree.
        Assert.Contains("[GLink] executeHome", game.Log);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnEmoteDroppedOnTheAvatarPlaysAndGoesToTheTown()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RSafe/H/Emotion\nframes 30\ndrag UI Root/Emotion Widget/Child/Grid/2 Player\nframes 150\nquit\n");

        // Dropping slot 2 on the Player sends an EmotionRoute with EmotionRef=2; the drag test
        // further down sees EmotionRef=1 for slot 1.
        Assert.Contains("EmotionRoute(ActorId=1001 EmotionRef=2", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task APackageOfWheatIsSentInAFriendsTown()
    {
        const string Pick = "UI Root/Storage Widget/Child/PackageSelect/Item/";
        PlayerSession game = await PlayerSession.Play(
            VisitAnn + "click " + Hud + "L/H/Grid/Package\nframes 30\nclick UI Root/Hudtip Package/Child/Frame/WriteButton\nframes 30\n" +
            "click UI Root/Package Widget/Child/Write/Item\nframes 30\nclick UI Root/Storage Widget/Child/Panel/Grid/Slot 0\nframes 5\n" +
            "click " + Pick + "ItemBG/Button-Minus\nclick " + Pick + "ItemBG/Button-Minus\nclick " + Pick + "Button-Select\nframes 30\n" +
            "type UI Root/Package Widget/Child/Write/Input Some wheat\nshow\n" +
            "click UI Root/Package Widget/Child/Write/SendButton\nframes 150\nshow\nquit\n");

        // Wheat is the Storage Widget's Slot 0. Two Minus clicks take the default pick of 5 down
        // to 3, which the Count label and the server's DeltaItemCount=-3 both show.
        string written = After(game.Output, "type UI Root/Package Widget/Child/Write/Input Some wheat");
        Assert.Matches("Item \\[button\\]\n +Icon\n +Count \"3\"\n +SendButton \\[button\\]", written);
        // The package is laid in the friend's town only after SendButton is clicked.
        Assert.DoesNotContain("Package [tap]", written);
        Assert.Contains("Package [tap]", After(game.Output, "click UI Root/Package Widget/Child/Write/SendButton"));
        Assert.Contains("SiloItemChangeCount(SiloItemRef=101 DeltaItemCount=-3)", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task APackageInMyTownIsOpenedItsCornTakenAndThrownAway()
    {
        // Open is used twice: once to read and collect, and once to reopen the package and remove
        // it.
        const string Open = "tap World/WildGroup/Package\nclick UI Root/Target Action Widget/Child/Buttons/Select\nframes 150\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + Open + "show\nclick UI Root/Package Widget/Child/Read/Collect\nframes 150\n" +
            Open + "click UI Root/Package Widget/Child/Read/Remove\nframes 150\nshow\nquit\n");

        // The first Select click is followed directly by a show, so read holds the opened package.
        string read = After(game.Output, "click UI Root/Target Action Widget/Child/Buttons/Select");
        Assert.Matches("Package Widget\n( +.*\n)*? +Sender \"Ann\"\n +Text \"Corn for you\"\n +Item\n +Icon\n +Count \"4\"", read);
        // Collect adds the 4 corn to the silo, the same count the widget shows.
        Assert.Contains("SiloItemChangeCount(SiloItemRef=102 DeltaItemCount=4)", game.ServerLog);
        Assert.DoesNotContain("Package [tap]", After(game.Output, "click UI Root/Package Widget/Child/Read/Remove"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ABouquetInMyTownIsPickedUpAndItsRosesComeIn()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\ntap World/WildGroup/Posy\nclick UI Root/Target Action Widget/Child/Buttons/Select\nframes 150\nshow\n" +
            "click UI Root/Rose Gift Widget/Child/Read/Collect\nframes 150\nshow\nquit\n");

        string read = After(game.Output, "click UI Root/Target Action Widget/Child/Buttons/Select");
        Assert.Matches("Rose Gift Widget\n +Child\n +Read\n +Sender \"Ann\"\n +Count \"2\"", read);
        Assert.Contains("Posy [tap]", read);
        Assert.DoesNotContain("Posy [tap]", After(game.Output, "click UI Root/Rose Gift Widget/Child/Read/Collect"));
        // The bouquet's 2 roses come in as a ticket change of +2, and the bouquet no longer lies
        // in the town.
        Assert.Contains("TicketItemChangeCount(TicketRef=16001 DeltaCount=2)", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFollowerIsNotAddedWhenTheFriendListIsFull()
    {
        // Tabs/1 lists the followers, so the town visited belongs to a follower who is not yet a
        // friend.
        PlayerSession game = await PlayerSession.Play(
            OpenFriends + "click UI Root/Friend Widget/Child/Tabs/1/Off/Bt\nframes 60\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\nframes 400\n" +
            "click " + Hud + "LT/H/AddFriend\nframes 30\nshow\nquit\n");

        string full = After(game.Output, "click " + Hud + "LT/H/AddFriend");
        Assert.Contains("TownName \"Cid\"", full);
        Assert.Contains("Label \"Your friend list is full.\"", full);
        Assert.DoesNotContain("Question Widget", full);
        // The full list is refused on the client: no question is asked and no FriendAddReq reaches
        // the server.
        Assert.DoesNotContain("FriendAddReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheRankingsOpenOnFameAndSwitchToACategoryAndItsPeriod()
    {
        const string Ranking = "UI Root/Ranking Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "LT/V/TGrid/Ranking\nframes 150\nshow\n" +
            "click " + Ranking + "Tabs/1/Off/Bt\nframes 150\nclick " + Ranking + "Ranking/Period/All/Bt\nframes 150\nshow\n" +
            "click " + Ranking + "Close\nframes 60\nshow\nquit\n");

        // The ranking widget opens on the Fame hall without any tab being clicked.
        string fame = After(game.Output, "click " + Hud + "LT/V/TGrid/Ranking");
        Assert.Matches("Ranking Widget\n( +.*\n)*? +Fame\n +Hall\n +Close", fame);
        // After Tabs/1 and the All period, All carries an On child and Daily does not.
        Assert.Matches("Ranking\n +Period\n +Daily\n +Bt \\[button\\]\n +All\n +On\n +Bt \\[button\\]\n +Close", After(game.Output, "click " + Ranking + "Ranking/Period/All/Bt"));
        // Close returns the UI to Normal state.
        Assert.Contains("UIState Normal", After(game.Output, "click " + Ranking + "Close"));
        Assert.Contains("FameRankingRecordReq", game.ServerLog);
        Assert.Contains("RankingRecordReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheChatsVisitorsTabListsThoseInTown()
    {
        // Tabs/1 of the chat widget holds the visitors list, and its Slot 0 is the player's own
        // row.
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RSafe/H/Chatting\nframes 60\nclick UI Root/Chat Widget/Child/Tabs/1\nframes 30\nshow\nquit\n");

        // The player's own row says Me, with its level (the visitor follows: VisitorTests).
        Assert.Matches("Visitors\n +Visitors\n +Visitor\n +ScrollView\n +Grid\n +Slot 0\n +FriendView\n( +.*\n)*? +Level \"10\"\n +Me\n", After(game.Output, "click UI Root/Chat Widget/Child/Tabs/1"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task RoseTicketsAreBoughtAndSoldForCrystalsAndTooFewOpenTheCrystalShop()
    {
        const string Slots = "UI Root/Rose Info Widget/Child/Slots/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RBSafe/H/SubPanel/SubMenu/3-Rose\nframes 60\nshow\n" +
            "click " + Slots + "1/Button\nclick " + Slots + "1/Button\nframes 150\nshow\n" +
            "click " + Slots + "3/Button\nframes 150\nshow\n" +
            "click " + Slots + "2/Button\nclick " + Slots + "2/Button\nframes 60\nshow\nquit\n");

        // The rose widget opens with a stock of 5, and slot 1 offers 1 rose for 2 crystals.
        Assert.Matches("Stock \"5\"\n +Slots\n +1\n +Count \"1\"\n +Price \"2\"\n( +.*\n)*? +Label \"Buy\"\n( +.*\n)*? +Label \"Sell\"", After(game.Output, "click " + Hud + "RBSafe/H/SubPanel/SubMenu/3-Rose"));
        // A rose bought for two crystals (a double click), one sold for a crystal.
        string bought = After(game.Output, "click " + Slots + "1/Button");
        // Buying through slot 1 raises the stock to 6 and takes the crystals from 10 to 8.
        Assert.Contains("Stock \"6\"", bought);
        Assert.Matches("Crystal \\[button\\]\n +Value \"8\"", bought);
        // Selling one through slot 3 brings the stock back to 5 and the crystals up to 9.
        string sold = After(game.Output, "click " + Slots + "3/Button");
        Assert.Contains("Stock \"5\"", sold);
        Assert.Matches("Crystal \\[button\\]\n +Value \"9\"", sold);
        // Ten for twelve crystals: too few, the crystal shop opens and nothing is sent.
        Assert.Contains("Diamond Shop Widget", After(game.Output, "click " + Slots + "2/Button"));
        // Only the slot 1 purchase appears as a RoseTicketBuyReq, so the two slot 2 clicks sent
        // none.
        Assert.Equal(1, Regex.Matches(game.ServerLog, "RoseTicketBuyReq").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ARowReusedForAFriendWithFameShowsTheStars()
    {
        // Ann (the friends' Slot 0) without fame; the followers' tab puts Cid (FameRef 1) in that row.
        string data = PlayerSession.TownDataWith("{}", out string folder);
        // The town.social.json under the folder returned by TownDataWith is rewritten before Play
        // is given data.
        string social = System.IO.Path.Combine(folder, "town.social.json");
        // Replace needs the entry's text to match exactly; if the spacing differs, nothing is
        // replaced and the friend keeps FameRef 1.
        System.IO.File.WriteAllText(social, System.IO.File.ReadAllText(social).Replace(
            "\"State\": \"BoatHelp, RaftHelp\", \"LoginAt\": \"now\", \"FameRef\": 1",
            "\"State\": \"BoatHelp, RaftHelp\", \"LoginAt\": \"now\", \"FameRef\": 0"));
        PlayerSession game = await PlayerSession.Play(
            OpenFriends + "show\nclick UI Root/Friend Widget/Child/Tabs/1/Off/Bt\nframes 60\nshow\nquit\n", data);

        // In the friends tab, Slot 0 has no Fame node; once the followers tab reuses Slot 0, a
        // Fame node with child 0 appears before FriendView.
        Assert.Matches("Slot 0\n +Frame \\[trigger\\]\n +FriendView\n +Icon\n +UserName \"Ann\"", After(game.Output, "frames 60"));
        Assert.Matches("Slot 0\n +Frame \\[trigger\\]\n +Fame\n +0\n +FriendView\n +Icon\n +UserName \"Cid\"",
            After(game.Output, "click UI Root/Friend Widget/Child/Tabs/1/Off/Bt"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnEmoteDraggedOutIsBackInItsPanelWhenLetGo()
    {
        // Panel is the Emotion Widget's tree with both slots, each holding its Icon, at their
        // exact indentation.
        const string Panel = "  Emotion Widget\n    Child\n      Grid\n        1\n          Icon\n        2\n          Icon\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "RSafe/H/Emotion\nframes 30\n" +
            "drag UI Root/Emotion Widget/Child/Grid/2 World/WildGroup/Farm_01#1\nframes 30\nshow\n" +
            "drag UI Root/Emotion Widget/Child/Grid/1 Player\nframes 150\nshow\nquit\n");

        // Let go off the avatar, and on it (the emote played), both slots stay in the panel.
        string[] shows = game.Output.Split("> show");
        // shows[1] follows a drop away from the avatar and shows[2] a drop on it; both must still
        // contain Panel.
        Assert.Contains(Panel, shows[1]);
        Assert.Contains("EmotionRoute(ActorId=1001 EmotionRef=1", game.ServerLog);
        Assert.Contains(Panel, shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task MyProfileRefusesANameWithASign()
    {
        const string Info = "UI Root/SocialInfo Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick " + Hud + "LT/H/Profile\nframes 60\nclick " + Info + "BaseInfo/Edit\n" +
            "type " + Info + "EditNameTooltip/NameInput Hero!\nclick " + Info + "EditNameTooltip/Button\nframes 10\nshow\n" +
            "type " + Info + "EditNameTooltip/NameInput Hero Two\nclick " + Info + "EditNameTooltip/Button\nframes 10\nshow\nquit\n");

        string[] shows = game.Output.Split("> show");
        // The first show holds only the refusal message and no confirmation; the second, after
        // "Hero Two", has the Question Widget.
        Assert.Contains("Label \"A name may not hold two spaces in a row.\"", shows[1]);
        Assert.DoesNotContain("Question Widget", shows[1]);
        Assert.Contains("Question Widget", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnItemPickedAgainAfterItsCountWentToZeroCanBeSelected()
    {
        const string Pick = "UI Root/Storage Widget/Child/PackageSelect/Item/";
        // Minus is a single click on the pick's minus button, repeated by concatenation.
        const string Minus = "click " + Pick + "ItemBG/Button-Minus\n";
        // Five Minus clicks take the pick from 5 to 0; picking Slot 0 again resets it to 5, and
        // one more Minus leaves 4.
        PlayerSession game = await PlayerSession.Play(
            VisitAnn + "click " + Hud + "L/H/Grid/Package\nframes 30\nclick UI Root/Hudtip Package/Child/Frame/WriteButton\nframes 30\n" +
            "click UI Root/Package Widget/Child/Write/Item\nframes 30\nclick UI Root/Storage Widget/Child/Panel/Grid/Slot 0\nframes 5\n" +
            Minus + Minus + Minus + Minus + Minus +
            "click UI Root/Storage Widget/Child/Panel/Grid/Slot 0\nframes 5\n" + Minus + "click " + Pick + "Button-Select\nframes 30\n" +
            "type UI Root/Package Widget/Child/Write/Input Some wheat\nshow\nquit\n");

        // Picked again, the count is back to its default and the select button takes it.
        Assert.Matches("Item \\[button\\]\n +Icon\n +Count \"4\"\n +SendButton \\[button\\]",
            After(game.Output, "type UI Root/Package Widget/Child/Write/Input Some wheat"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
