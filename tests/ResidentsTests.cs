using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The residents' and quests' jobs as a person plays them, on stubs/Server/town.residents.json: a
// main quest (15001) done and waiting to be closed, a side quest under way, and the time order that
// the server adds on the town's entry.
public class ResidentsTests
{
    const string Slots = "UI Root/Quest Widget/Child/ScrollView/Slots/";

    // The badges lit on a quest slot, in the show that starts at that command.
    static string Badges(string output, string command, string slot)
    {
        string shown = output.Substring(output.IndexOf(command));
        Match m = Regex.Match(shown, "\n {10}" + slot + "\n((?: {12}.*\n)*)");
        Assert.True(m.Success, "no slot " + slot);
        return string.Join(",", Regex.Matches(m.Groups[1].Value, " {12}(\\w+)").Select(b => b.Groups[1].Value));
    }

    [Fact]
    public async Task TheQuestListShowsTheHeldQuestsAndTheAddedTimeOrder()
    {
        PlayerSession game = await PlayerSession.Play("frames 300\nshow\nquit\n");

        Assert.Equal("BG,Icon,Complete", Badges(game.Output, "> show", "1Main"));
        Assert.Equal("BG,Icon", Badges(game.Output, "> show", "2Side"));
        Assert.Equal("BG,Icon,New", Badges(game.Output, "> show", "3Time"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ClosingADoneMainQuestGivesItsRewardsAndTheNextQuest()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Slots + "1Main/Icon\n" +
            "show\n" +
            "click UI Root/Quest Reward Widget/Child/Close\n" +
            "frames 100\n" +
            "show\n" +
            "quit\n");

        string reward = game.Output.Substring(game.Output.IndexOf("> show"));
        Assert.Contains("Text1 \"Rewards : Meet the baker\"", reward);
        Assert.Matches("Coin\n +Icon\n +Value \"100\"", reward);
        // The next main quest, with no step done, has no badge; the coins came in.
        string after = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Equal("BG,Icon", Badges(after, "> show", "1Main"));
        Assert.Contains("Value \"1,100\"", after);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheNextQuestsTalkAndHandInStepsAreDoneWithItsGivers()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Slots + "1Main/Icon\n" +
            "click UI Root/Quest Reward Widget/Child/Close\n" +
            "frames 100\n" +
            "tap Baker\n" +
            "click UI Root/Target Action Widget/Child/Buttons/Talk\n" +
            "frames 60\n" +
            "show\n" +
            "click UI Root/Dialog Widget/Child/Buttons/0_Quest\n" +
            "frames 60\n" +
            "tap Mayor\n" +
            "click UI Root/Target Action Widget/Child/Buttons/Talk\n" +
            "frames 60\n" +
            "show\n" +
            "click UI Root/Dialog Widget/Child/Buttons/0_Quest\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The baker asks for the wheat; the mayor takes two of the silo's five and says so.
        Assert.Contains("Name \"Baker\"", shows[1]);
        Assert.Contains("Bring him 2 wheat", shows[1]);
        Assert.Contains("Name \"Mayor\"", shows[2]);
        Assert.Matches("0_Quest \\[button\\]\n +Text \"Hand in\"", shows[2]);
        Assert.Contains("Say3 \"[5F3214]Well done.", shows[3]);
        Assert.Equal("BG,Icon,Complete", Badges(shows[3], "Slots", "1Main"));
        Assert.Contains("SiloItemRef=101 DeltaItemCount=-2", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ATimeOrderIsAcceptedSuppliedBoxByBoxAndClosedForItsExpAndFame()
    {
        const string supply = "UI Root/TimeOrder Supply Widget/Child/";
        string box(int no) =>
            "click " + Slots + "3Time/Icon\n" +
            "frames 30\n" +
            "click " + supply + "Actions/Grid/" + no + "/Icon/Box\n" +
            "click " + supply + "Tooltip/Supply\n" +
            "frames 200\n" +
            "click UI Root/Dialog Widget/Child/Buttons/0_Quest\n" +
            "frames 30\n" +
            "click UI Root/Quest Reward Widget/Child/Close\n" +
            "frames 60\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Slots + "3Time/Icon\n" +
            "click UI Root/Target Action Widget/Child/Buttons/TimeTalk\n" +
            "frames 60\n" +
            "click UI Root/Dialog Widget/Child/PageButtons/1_Next\n" +
            "show\n" +
            "click UI Root/Dialog Widget/Child/Views/TimeOrder/Accept\n" +
            "frames 60\n" +
            "click " + Slots + "3Time/Icon\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/TimeOrder Supply Widget/Child/Close\n" +
            box(1) + box(2) +
            "show\n" +
            "click " + Slots + "3Time/Icon\n" +
            "click UI Root/Quest Reward Widget/Child/Close\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The baker's offer, then the two boxes: the silo's five wheat and the barn's three flour.
        Assert.Contains("Accept [button]", shows[1]);
        Assert.Contains("Count \"5/2\"", shows[2]);
        Assert.Contains("Count \"3/2\"", shows[2]);
        // Both boxes handed in: the flour's 10 coins and 5 exp each came in, the order waits to be
        // closed; closed, its 5 fame raise the rank.
        Assert.Equal("BG,Icon,Complete", Badges(shows[3], "Slots", "3Time"));
        Assert.Contains("Value \"1,020\"", shows[3]);
        Assert.Contains("Rate \"10/", shows[3]);
        Assert.Contains("TimeOrderCloseReq -> TimeOrderCloseAck Result=Success FameChangeList=[FameChangeFame(OldFameRef=1 NewFameRef=2 NewFamePoint=5)]", game.ServerLog);
        Assert.Contains("Up \"Rank up!\"", shows[4]);
        Assert.DoesNotContain("3Time", shows[4]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The town's data in files of their own (town.json and its parts copied), a text of the copy
    // of town.residents.json replaced; the server's arguments that read it.
    static string DataWith(string text, string replacement)
    {
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
        string dir = Path.Combine(Path.GetTempPath(), "residents-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (string file in Directory.GetFiles(Path.Combine(root, "stubs", "Server"), "town*.json"))
        {
            File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        }
        string residents = Path.Combine(dir, "town.residents.json");
        Assert.Contains(text, File.ReadAllText(residents));
        File.WriteAllText(residents, File.ReadAllText(residents).Replace(text, replacement));
        return "--data \"" + Path.Combine(dir, "town.json") + "\"";
    }

    // The time order held at login already past its expiry.
    static string ExpiredTimeOrderData()
    {
        return DataWith("\"AvatarBag\": {",
            "\"AvatarBag\": { \"TimeOrder\": { \"TimeOrderRef\": 15001, \"TimeOrderState\": \"Added\", \"ExpireAt\": \"2026-01-01T00:00:00\", " +
            "\"BoxList\": [ { \"BoxNo\": 1, \"ItemRef\": 101, \"ItemCount\": 2, \"BoxState\": \"Opened\" } ] },");
    }

    [Fact]
    public async Task AnExpiredTimeOrderIsRenewedFromItsSlot()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "show\n" +
            "click " + Slots + "3Time/Icon\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Message Widget/DRT/B1/Yes\n" +
            "frames 200\n" +
            "click " + Slots + "3Time/Icon\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n", ExpiredTimeOrderData());

        string[] shows = game.Output.Split("> show");
        // The held order is past its expiry: its slot says so, and a tap tells of it.
        Assert.Equal("BG,Icon,Expired", Badges(shows[1], "Slots", "3Time"));
        Assert.Contains("Text \"The order has expired.\"", shows[2]);
        // Yes asks for a new one: it comes in fresh, and a tap selects its baker.
        Assert.Contains("TimeOrderAddReq -> TimeOrderAddAck Result=Success", game.ServerLog);
        Assert.Equal("BG,Icon,New", Badges(shows[3], "Slots", "3Time"));
        Assert.Contains("TimeTalk [button]", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnOrderNearItsEndAndTheHeldGachaTicketsTellTheTimeLeftInWords()
    {
        PlayerSession game = await PlayerSession.Play(
            OpenTheEventBoard +
            "click " + EventBoard + "Categories/2/Off\n" +
            "click " + EventBoard + "Tabs/Grid/01/Off\n" +
            "frames 10\n" +
            "show\n" +
            "quit\n", DataWith("\"AvatarBag\": {",
            "\"AvatarBag\": { \"TimeOrder\": { \"TimeOrderRef\": 15001, \"TimeOrderState\": \"Accepted\", \"ExpireAt\": \"now+62\", " +
            "\"BoxList\": [ { \"BoxNo\": 1, \"ItemRef\": 101, \"ItemCount\": 2, \"BoxState\": \"Opened\" } ] },"));

        // The accepted order ends in an hour; the gacha tickets bought a day and a half ago run five more days.
        Assert.Matches("3Time\n(.*\n)*? +Time\n +Label \"1 hour left\"", game.Output);
        Assert.Contains("Label \"Tickets for 5 more days\"", game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AResidentIsInvitedAtTheCallDwellerPostForATicket()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/Ground/CallDweller\n" +
            "click UI Root/Target Action Widget/Child/Buttons/CallDwellerSelect\n" +
            "frames 30\n" +
            "click UI Root/Dweller Widget/Child/List/Grid/15003\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Dweller Detail Widget/Child/Invite\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The farmer is locked, with the five tickets of town.residents.json; invited, four are left.
        Assert.Matches("15003 \\[trigger\\]\n +Face\n +Name \"Farmer\"\n +Locked", shows[1]);
        Assert.Matches("Count \"5\"\n +Invite \\[button\\]", shows[1]);
        Assert.Matches("15003 \\[trigger\\]\n +Face\n +Name \"Farmer\"\n +15005 \\[trigger\\]", shows[2]);
        Assert.Matches("Count \"4\"\n +Upgrade \\[button\\]\n +Change \\[button\\]", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AReachedAchievementsRewardIsCollectedFromTheHudsAchievementList()
    {
        const string hud = "UI Root/Main HUD Widget/RBSafe/H/";
        const string row = "UI Root/Achieve Widget/Child/ScrollView/Grid/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + hud + "MenuBar\n" +
            "frames 30\n" +
            "click " + hud + "SubPanel/SubMenu/5-Achieve\n" +
            "frames 60\n" +
            "show\n" +
            "click " + row + "15002/Child/RewardView/Collect/BG\n" +
            "click " + row + "15001/Child/RewardView/Collect/BG\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The reached row (5 / 5) can be collected, the one under way (3 / 10) not.
        Assert.Matches("Text \"5 / 5\"(\n.*)*?\n +Collect\n +BG \\[button\\]\n", shows[1]);
        Assert.Matches("Text \"3 / 10\"(\n.*)*?\n +Collect\n +BG \\[button, disabled\\]\n", shows[1]);
        // Collected: its 50 coins and 10 exp came in, once, the row is complete and counts.
        Assert.Contains("Value \"1,050\"", shows[2]);
        Assert.Contains("Rate \"10/", shows[2]);
        Assert.Matches("Text \"5 / 5\"\n +Stars\n( +\\d\n)+ +Complete\n", shows[2]);
        Assert.Matches("Result\n +Text \"1 / 2\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task BoardOrdersAreRefusedDeliveredAndTheirRewardCollected()
    {
        const string grid = "UI Root/Board Order Widget/Child/Grid/";
        const string open =
            "tap World/Ground/OrderBoard\n" +
            "click UI Root/Target Action Widget/Child/Buttons/OrderBoardSelect\n" +
            "frames 30\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + open +
            "show\n" +
            "click " + grid + "2/Child/On/Deliver\n" +
            "click " + grid + "2/Child/On/Refuse\n" +
            "frames 30\n" +
            "show\n" +
            "click " + grid + "1/Child/On/Deliver\n" +
            "frames 60\n" + open +
            "show\n" +
            "click " + grid + "1/Child/Off/Collect\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Two wheat and a flour can be delivered; nine corn, with none in the silo, cannot.
        Assert.Matches("Count \"5/2\"\n.*\n.*\n +Count \"3/1\"\n +Deliver \\[button\\]", shows[1]);
        Assert.Matches("Count \"0/9\"\n +Deliver \\[button, disabled\\]", shows[1]);
        Assert.DoesNotContain("SlotNo=2 ", game.ServerLog.Substring(0, game.ServerLog.IndexOf("BoardOrderItemRefuseReq")));
        // Refused, the second order asks for one wheat instead.
        Assert.Matches("2\n +Child\n +On\n +Items\n +0\n +Icon\n +Count \"5/1\"", shows[2]);
        // Delivered, the first waits for its reward; collected, its 30 coins came in.
        Assert.Matches("1\n +Child\n +Off\n +Collect \\[button\\]", shows[3]);
        Assert.Contains("SiloItemRef=101 DeltaItemCount=-2", game.ServerLog);
        Assert.Contains("BarnItemRef=15001 DeltaItemCount=-1", game.ServerLog);
        Assert.Contains("Value \"1,030\"", shows[4]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The farmer invited at the call-dweller post, back in the town.
    const string InviteTheFarmer =
        "tap World/Ground/CallDweller\n" +
        "click UI Root/Target Action Widget/Child/Buttons/CallDwellerSelect\n" +
        "frames 30\n" +
        "click UI Root/Dweller Widget/Child/List/Grid/15003\n" +
        "frames 30\n" +
        "click UI Root/Dweller Detail Widget/Child/Invite\n" +
        "frames 60\n" +
        "click UI Root/Dweller Detail Widget/Child/Close\n" +
        "click UI Root/Dweller Widget/Child/Close\n" +
        "frames 30\n";

    [Fact]
    public async Task TheQuestListsSpecialtySlotListsTheInvitedResidentReadyToOrder()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + InviteTheFarmer +
            "click " + Slots + "0/Icon\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string shown = game.Output.Substring(game.Output.IndexOf("  Dweller Order Widget"));
        Assert.Matches("15003\n +Face\n +Name \"Farmer\"\n +Owned\n +B\n +Info \\[button\\]\n +Order \\[button\\]", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnEventQuestsStepsShowTheirCountsItsShortcutFindsTheFieldAndItIsDropped()
    {
        const string info = "UI Root/Quest Info Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Slots + "15201/Icon\n" +
            "frames 30\n" +
            "show\n" +
            "click " + info + "Actions/Grid/1/ShortCut\n" +
            "frames 30\n" +
            "show\n" +
            "click " + Slots + "15201/Icon\n" +
            "frames 30\n" +
            "click " + info + "Reward/Drop\n" +
            "click UI Root/Question Widget/Child/Buttons/Yes\n" +
            "frames 200\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The mayor offers the other event quest (its cue "!"); the baker's wants 9 wheat, 5 held.
        Assert.Matches("\nMayor \\[tap\\]\n  Shadow\n  Bones\n  _Exclam\n", shows[1]);
        Assert.Matches("Text \"Bring 9 Wheat.\"\n +Count \"5/9\"\n +ShortCut \\[button\\]", shows[1]);
        Assert.Matches("Fame\n +Icon\n +Value \"3\"\n +Drop \\[button\\]", shows[1]);
        // The shortcut closes the steps and selects a wheat field, the camera on it.
        Assert.Matches("  Quest Info Widget\n  Target Action Widget\n(.*\n)+?.*FarmHarvest \\[button\\]", shows[2]);
        Assert.Contains("\nMayor\n", shows[2]);
        // Dropped: the slot is gone and the baker has run off.
        Assert.Contains("EventQuestRemoveReq -> EventQuestRemoveAck Result=Ok", game.ServerLog);
        Assert.DoesNotContain("15201", shows[3]);
        Assert.DoesNotContain("\nBaker", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AResidentsOrderTakesTwoFlourItsWaitIsSkippedAndItsRewardsCollected()
    {
        const string row = "UI Root/Dweller Order Widget/Child/ScrollView/Grid/15003/";
        const string supply = "UI Root/Dweller Order Supply Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + InviteTheFarmer +
            "click " + Slots + "0/Icon\n" +
            "frames 60\n" +
            "click " + row + "Order\n" +
            "frames 30\n" +
            "show\n" +
            "drag " + supply + "T/Scroll/Grid/00 " + supply + "B/Grid/1\n" +
            "drag " + supply + "T/Scroll/Grid/00 " + supply + "B/Grid/2\n" +
            "frames 10\n" +
            "show\n" +
            "click " + supply + "Button\n" +
            "frames 150\n" +
            "show\n" +
            "click " + row + "Skip\n" +
            "frames 150\n" +
            "click " + row + "Reward\n" +
            "frames 30\n" +
            "show\n" +
            "click " + supply + "Button\n" +
            "frames 150\n" +
            "click UI Root/Dweller Order Widget/Child/Reward\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Nothing ordered yet: the order button is off; the barn's three flour, no honey.
        Assert.Matches("Storage \"3\"\n(.*\n)+? +Storage \"0\"\n", shows[1]);
        Assert.Contains("Button [button, disabled]", shows[1]);
        // Two flour dragged down into the farmer's two order cells; the third is locked.
        Assert.Matches("Storage \"1\"\n(.*\n)+? +1 \\[trigger\\]\n +On\n +Item\n +Icon\n +Count \"1\"\n +2 \\[trigger\\]\n +On\n +Item\n", shows[2]);
        Assert.Contains("Label \"Grade A\"\n      Button [button]\n", shows[2]);
        // Ordered: the flour left the barn, the row waits with its crystal skip.
        Assert.Contains("BarnItemRef=15001 DeltaItemCount=-1), BarnItemChangeCount(BarnItemRef=15001 DeltaItemCount=-1)", game.ServerLog);
        Assert.Matches("Skip \\[button\\]\n +Qty \"\\d+\"\n +Timer\n +Label \"\\d+m\"", shows[3]);
        // Skipped for crystals: the rewards (3 wheat, a ticket) wait to be collected, and come in.
        Assert.Contains("DeltaCrystal=-", game.ServerLog);
        Assert.Matches("1 \\[trigger\\]\n +On\n +Item\n +Icon\n +Count \"3\"\n(.*\n)+? +LabelR \"Collect\"", shows[4]);
        Assert.Contains("SiloItemRef=101 DeltaItemCount=3", game.ServerLog);
        Assert.Contains("TicketRef=15001 DeltaCount=1", game.ServerLog);
        // The reward list: the grade B rewards and the grade A one.
        Assert.Matches("Order rewards\"\n(.*\n)+? +B\n +Scroll\n +Grid\n +Cell 0 \\[trigger\\]\n(.*\n){3} +Cell 1(.*\n)+? +A\n", shows[5]);
        Assert.Matches("Info \\[button\\]\n +Order \\[button\\]", shows[5]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnInvitedResidentIsSetToWorkInASlotAnotherSlotIsAddedAndTheWorkStopped()
    {
        const string action = "UI Root/Dweller Widget/Child/Action/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/Ground/CallDweller\n" +
            "click UI Root/Target Action Widget/Child/Buttons/CallDwellerSelect\n" +
            "frames 30\n" +
            "click UI Root/Dweller Widget/Child/List/Grid/15003\n" +
            "frames 30\n" +
            "click UI Root/Dweller Detail Widget/Child/Invite\n" +
            "frames 60\n" +
            "click UI Root/Dweller Detail Widget/Child/Close\n" +
            "click UI Root/Dweller Widget/Child/Tabs/3/Off/Back\n" +
            "frames 10\n" +
            "show\n" +
            "drag " + action + "Wait/00 " + action + "Slots/00\n" +
            "frames 150\n" +
            "click " + action + "Add\n" +
            "frames 150\n" +
            "show\n" +
            "click " + action + "Slots/00\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The town's one free slot, the farmer waiting.
        Assert.Matches("Slots\n +00 \\[trigger\\]\n +Wait\n +00\n +BG\n +Face\n +Name \"Farmer\"", shows[1]);
        // Dragged down onto it, the farmer works there, walking in the town; "+" added a second,
        // free slot.
        Assert.Matches("Slots\n +00 \\[trigger\\]\n +Owned\n +Face\n +01 \\[trigger\\]\n +Wait\n +Add", shows[2]);
        Assert.DoesNotContain("\nFarmer", shows[1]);
        Assert.Matches("\nFarmer( \\[tap\\])?\n  Shadow\n", shows[2]);
        Assert.Contains("DwellerActionCapacity=2", game.ServerLog);
        // A touch on the working farmer's slot stops the work: the farmer waits again, at home.
        Assert.Matches("Slots\n +00 \\[trigger\\]\n +01 \\[trigger\\]\n +Wait\n +00\n", shows[3]);
        Assert.DoesNotContain("\nFarmer", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The call-dweller post's list, the farmer's detail and its invite.
    const string InviteTheFarmerFromItsDetail =
        "tap World/Ground/CallDweller\n" +
        "click UI Root/Target Action Widget/Child/Buttons/CallDwellerSelect\n" +
        "frames 30\n" +
        "click UI Root/Dweller Widget/Child/List/Grid/15003\n" +
        "frames 30\n" +
        "click UI Root/Dweller Detail Widget/Child/Invite\n" +
        "frames 60\n";

    [Fact]
    public async Task AnInvitedResidentMovesUpAGradeForATicket()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + InviteTheFarmerFromItsDetail +
            "click UI Root/Dweller Detail Widget/Child/Upgrade\n" +
            "frames 150\n" +
            "click UI Root/Dweller Widget/Child/List/Grid/15004\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // The farmer of grade A now, the top grade (no Upgrade); three of the five tickets left.
        string shown = game.Output.Substring(game.Output.IndexOf("> show"));
        Assert.Matches("Name \"Farmer\"\n +Grade \"A\"\n +Ticket\n +Icon\n +Count \"3\"\n +Change \\[button\\]\n", shown);
        Assert.Contains("DwellerChangeRef(DwellerGroupRef=15003 DwellerRef=15004)", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheFarmersTicketsAreExchangedTwoForOneForTheBeekeepers()
    {
        const string change = "UI Root/Dweller Ticket Change Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + InviteTheFarmerFromItsDetail +
            "click UI Root/Dweller Detail Widget/Child/Change\n" +
            "frames 30\n" +
            "click " + change + "List/Scroll/Grid/15005\n" +
            "click " + change + "Plus\n" +
            "click " + change + "Plus\n" +
            "click " + change + "Plus\n" +
            "show\n" +
            "click " + change + "Button-Change\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Four tickets: two beekeeper's tickets, two for each; a third would need two more.
        Assert.Contains("not clickable: " + change + "Plus", game.Output);
        Assert.Matches("Left\n +Name \"Farmer\"\n +Count \"0/2\"\n +Right\n +Name \"Beekeeper\"\n +Count \"2\"", shows[1]);
        // Exchanged: the four farmer's tickets gone, two beekeeper's come.
        Assert.Contains("TicketRef=15001 DeltaCount=-4), TicketItemChangeCount(TicketRef=15002 DeltaCount=2)", game.ServerLog);
        Assert.Matches("Left\n +Name \"Farmer\"\n +Count \"0/2\"\n +Right\n +Name \"Beekeeper\"\n +Count\n", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task OffTheScreenThePostAndTheTalkingTreeShowLocatorsThatBringTheCameraBack()
    {
        PlayerSession post = await PlayerSession.Play(
            "frames 300\n" +
            "drag World/Ground/CallDweller World/Ground/FameStatue\n" +
            "frames 30\n" +
            "tap World/Ground/CallDweller\n" +
            "show\n" +
            "click UI Root/CallDweller Locator Widget\n" +
            "frames 100\n" +
            "tap World/Ground/CallDweller\n" +
            "show\n" +
            "quit\n");
        PlayerSession tree = await PlayerSession.Play(
            "frames 300\n" +
            "drag World/Ground/FameStatue World/Ground/CallDweller\n" +
            "frames 10\n" +
            "drag World/Ground/FameStatue World/Ground/CallDweller\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/TalkTree Locator Widget\n" +
            "frames 100\n" +
            "show\n" +
            "quit\n");

        // The camera dragged away from the post: its marker shows; a touch on it brings the post
        // back on the screen, where a tap selects it.
        string[] shows = post.Output.Split("> show");
        Assert.Contains("CallDweller is off the screen", shows[0]);
        Assert.Contains("  CallDweller Locator Widget\n    Child\n      BG\n", shows[1]);
        Assert.Contains("CallDwellerSelect [button]", shows[2]);
        Assert.DoesNotContain("  CallDweller Locator Widget\n    Child\n", shows[2]);
        // The same for the talking tree.
        shows = tree.Output.Split("> show");
        Assert.Contains("  TalkTree Locator Widget\n    Child\n      BG\n", shows[1]);
        Assert.Contains("  TalkTree Locator Widget\n  CallDweller Locator Widget\n", shows[2]);
        Assert.DoesNotContain("[Exception]", post.Log + tree.Log);
    }

    [Fact]
    public async Task AResidentsMissionBoxIsFilledWithTwoWheatAndItsHatClaimed()
    {
        const string mission = "UI Root/Dweller Mission Widget/Child/Missions/Grid/Dweller Mission Slot(Clone)/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + InviteTheFarmerFromItsDetail +
            "click UI Root/Dweller Detail Widget/Child/Mission\n" +
            "frames 30\n" +
            "click " + mission + "Slots/Grid/1\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Dweller Supply Widget/Child/Buttons/2/Button/BG\n" +
            "frames 150\n" +
            "show\n" +
            "click UI Root/Dweller Supply Widget/Child/Close\n" +
            "frames 30\n" +
            "click " + mission + "On/Reward/Button\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The flour box is in, the wheat box wants two (five held); the reward not yet claimable.
        Assert.Matches("1 \\[button\\]\n +Frame\n +Open\n +Icon\n +Count \"\\[FC321D\\]0\\[-\\]/2\"\n +2 \\[button\\]\n +Frame\n +Close\n", shows[1]);
        Assert.Matches("Item\n +Icon\n +Count \"5\"\n +Gage \\[bar 0.00\\]\n +Value \"0/2\"", shows[1]);
        Assert.DoesNotContain("Button [button]", shows[1].Substring(0, shows[1].IndexOf("Slots")));
        // Two wheat handed in: the gauge is full, the box closed, the reward's button lit.
        Assert.Contains("SiloItemRef=101 DeltaItemCount=-2", game.ServerLog);
        Assert.Matches("Gage \\[bar 1.00\\]\n +Value \"2/2\"\n +Complete\n", shows[2]);
        Assert.Matches("On\n +Reward \\[button\\]\n +Grade\n +Button \\[button\\]", shows[2]);
        // Claimed: the straw hat comes into the bag, the mission is done.
        Assert.Contains("ClothBagChangeItemCount(EquipmentRef=15001 DeltaItemCount=1)", game.ServerLog);
        Assert.Matches("Dweller Mission Slot\\(Clone\\)\n +Off\n", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ATapOnAMissionsRewardShowsItsTooltip()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + InviteTheFarmerFromItsDetail +
            "click UI Root/Dweller Detail Widget/Child/Mission\n" +
            "frames 30\n" +
            "click UI Root/Dweller Mission Widget/Child/Missions/Grid/Dweller Mission Slot(Clone)/On/Reward\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("Tooltip Message\n    Child\n      Label \"Fill every box of the mission to get this reward.\"\n", game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    const string Attendance = "UI Root/Login Event Widget/Child/Events/Attendance/";
    const string OpenTheEventBoard = "frames 300\nclick UI Root/Main HUD Widget/LT/V/TGrid/LoginEvent\nframes 30\n";

    [Fact]
    public async Task TheHudsEventButtonOpensTheDailyStampsAndTodaysStampGivesItsCoins()
    {
        PlayerSession game = await PlayerSession.Play(
            OpenTheEventBoard +
            "show\n" +
            "click " + Attendance + "Panel/Slots/00\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The board opens on the daily stamps, with its event tabs; day 1 is today's.
        Assert.Matches("00\n +On\n +Label \"Daily stamp\"", shows[1]);
        Assert.Contains("Label \"Event stamp\"", shows[1]);
        Assert.Contains("Count \"0/3\"", shows[1]);
        Assert.Matches("00 \\[trigger\\]\n +Day \"Day 1\"\n +Item\n +Icon\n +Count \"x100\"\n +Today\n", shows[1]);
        // Stamped: the day is checked and its hundred coins came in.
        Assert.Contains("Count \"1/3\"", shows[2]);
        Assert.Matches("00 \\[trigger\\]\n +Day \"Day 1\"\n +Item\n +Icon\n +Count \"x100\"\n +Check\n", shows[2]);
        Assert.Matches("Coin \\[button\\]\n +Value \"1,100\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AMissedDayIsStampedForCrystalsUntilTooFewAreLeft()
    {
        // On a month's first day no earlier day can be missed, and the board offers no extra stamp.
        if (System.DateTime.Now.Day == 1 || System.DateTime.UtcNow.Day == 1) return;
        PlayerSession game = await PlayerSession.Play(
            OpenTheEventBoard +
            "click " + Attendance + "Panel/Slots/00\n" +
            "frames 150\n" +
            "show\n" +
            "click " + Attendance + "FillAttend/Button\n" +
            "frames 150\n" +
            "show\n" +
            "click " + Attendance + "FillAttend/Button\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Three extra stamps left, the first for ten crystals (ten held).
        Assert.Matches("FillAttend\n +Count \"3\"\n(.*\n)*? +Button \\[button\\]\n +Count \"10\"", shows[1]);
        // Day 2 stamped for the ten crystals, its two wheat in; the next costs twenty, too many.
        Assert.Contains("DeltaCrystal=-10", game.ServerLog);
        Assert.Contains("MoneyAchieveEventRef=15001 ActionValue=160", game.ServerLog);
        Assert.Contains("SiloItemRef=101 DeltaItemCount=2", game.ServerLog);
        Assert.Contains("Count \"2/3\"", shows[2]);
        Assert.Matches("Crystal \\[button\\]\n +Value \"0\"", shows[2]);
        Assert.Matches("Button \\[button, disabled\\]\n +Count \"20\"", shows[2]);
        Assert.Contains("not clickable: " + Attendance + "FillAttend/Button", game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    const string EventBoard = "UI Root/Login Event Widget/Child/";

    [Fact]
    public async Task TheEventAndComebackTabsStampTheirDaysAndAFullComebackGivesItsCrystals()
    {
        PlayerSession game = await PlayerSession.Play(
            OpenTheEventBoard +
            "click " + EventBoard + "Tabs/Grid/01/Off\n" +
            "frames 10\n" +
            "click " + EventBoard + "Events/AttendanceEvent/Slots/00\n" +
            "frames 150\n" +
            "show\n" +
            "click " + EventBoard + "Tabs/Grid/02/Off\n" +
            "frames 10\n" +
            "click " + EventBoard + "Events/AttendanceEvent/Slots/01\n" +
            "frames 150\n" +
            "show\n" +
            "click " + EventBoard + "Events/AttendanceEvent/SpecialItem/SpecialItem\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The event's day 1 is stamped for its fifty coins.
        Assert.Matches("00 \\[trigger\\]\n +Day \"Day 1\"\n +Item\n +Icon\n +Count \"x50\"\n +Check\n", shows[1]);
        Assert.Matches("Coin \\[button\\]\n +Value \"1,050\"", shows[1]);
        // The comeback's last day stamped (two wheat): its all-days reward is lit, then taken.
        Assert.Contains("SiloItemRef=101 DeltaItemCount=2", game.ServerLog);
        Assert.Matches("SpecialItem \\[trigger\\]\n +Day \"All 2 days\"\n +Item\n +Icon\n +Count \"x5\"\n +Today\n", shows[2]);
        Assert.Matches("Crystal \\[button\\]\n +Value \"15\"", shows[3]);
        // The comeback is over: its tab is gone and the board is back on the daily stamps.
        Assert.DoesNotContain("Welcome back", shows[3]);
        Assert.Matches("00\n +On\n +Label \"Daily stamp\"", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AReachedMoneyStepAndGoalStepGiveTheirRewards()
    {
        const string step = "Events/MoneyAchieveEvent/ScrollView/Slots/";
        PlayerSession game = await PlayerSession.Play(
            OpenTheEventBoard +
            "click " + EventBoard + "Tabs/Grid/03/Off\n" +
            "frames 10\n" +
            "show\n" +
            "click " + EventBoard + step + "01/RewardButton\n" +
            "frames 150\n" +
            "click " + EventBoard + "Tabs/Grid/04/Off\n" +
            "frames 10\n" +
            "click " + EventBoard + step + "01/RewardButton\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Step 1 reached (150 of 100), step 2 not yet (of 500).
        Assert.Matches("Goal \"100/100\"\n +Gauge \\[bar 1.00\\]\n +RewardButton \\[button\\]\n", shows[1]);
        Assert.Matches("Goal \"150/500\"\n +Gauge \\[bar 0.30\\]\n +RewardButton \\[button, disabled\\]\n", shows[1]);
        // Both first steps taken, a hundred coins each; the goal event's step shows it.
        Assert.Contains("MoneyAchieveEventRef=15001 ActionValue=150 RewardStep=1", game.ServerLog);
        Assert.Matches("Goal \"10/10\"\n +Gauge \\[bar 1.00\\]\n +Rewarded\n", shows[2]);
        Assert.Matches("Coin \\[button\\]\n +Value \"1,200\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheRealMoneyPackAndFirstPurchaseOffersStayUnpaid()
    {
        PlayerSession game = await PlayerSession.Play(
            OpenTheEventBoard +
            "click " + EventBoard + "Categories/2/Off\n" +
            "frames 10\n" +
            "click " + EventBoard + "Events/MoneyAchieveEvent/ScrollView/Desc/Button\n" +
            "frames 150\n" +
            "show\n" +
            "click " + EventBoard + "Categories/4/Off\n" +
            "frames 10\n" +
            "show\n" +
            "click " + EventBoard + "Events/PaymentFirstEvent/Button\n" +
            "frames 30\n" +
            "click UI Root/Diamond Shop Widget/Child/Panel/Slots/1\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        string shown = shows[1];
        // The pack's tab, its goal not reached; the store buys nothing and the pack stays for sale.
        Assert.Matches("00\n +On\n +Label \"Farmer's pack\"", shown);
        Assert.Contains("billing is not available, nothing is bought", game.Log);
        Assert.DoesNotContain("SaleItemPaymentCollectReq", game.ServerLog);
        Assert.Matches("Desc\n(.*\n)*? +Button \\[button\\]\n +Label\n", shown);
        Assert.Matches("Goal \"0/1\"\n +Gauge \\[bar 0.00\\]\n +RewardButton \\[button, disabled\\]\n", shown);
        // The payment tab's first-purchase offer leads to the crystal shop, whose pack is not bought.
        Assert.Matches("PaymentFirstEvent\n(.*\n)*? +Button \\[button\\]\n +Label \"Buy crystals\"", shows[2]);
        Assert.Contains("  Diamond Shop Widget\n", shows[3]);
        Assert.Matches("Crystal \\[button\\]\n +Value \"10\"", shows[3]);
        Assert.DoesNotContain("SaleItemPaymentCollectReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ALimitedOfferIsBoughtForCrystalsAndTheRealMoneyChestStaysUnpaid()
    {
        const string slots = "Events/SpecialItemEvent/ScrollView/Slots/";
        PlayerSession game = await PlayerSession.Play(
            OpenTheEventBoard +
            "click " + EventBoard + "Categories/3/Off\n" +
            "frames 10\n" +
            "click " + EventBoard + slots + "00/Button\n" +
            "frames 150\n" +
            "click " + EventBoard + "Tabs/Grid/01/Off\n" +
            "frames 10\n" +
            "click " + EventBoard + "Events/LuxuryItemEvent/Button\n" +
            "frames 150\n" +
            "show\n" +
            "click " + EventBoard + "Tabs/Grid/00/Off\n" +
            "frames 10\n" +
            "click " + EventBoard + slots + "01/Button\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The luxury chest's real-money price goes to billing: nothing is bought.
        Assert.Matches("01\n +On\n +Label \"Crystal chest\"", shows[1]);
        Assert.Contains("billing is not available, nothing is bought", game.Log);
        Assert.DoesNotContain("SaleItemPaymentCollectReq", game.ServerLog);
        Assert.Single(game.ServerLog.Split("SpecialItemEventBuyReq").Skip(1));
        // The 5-crystal slot is bought (two wheat in) and sold out; the 20-crystal one, more than
        // the crystals left, opens the crystal shop.
        Assert.Matches("00\n +Count \"Bought 1/1\"\n +Button \\[button, disabled\\]\n +Label \"Paid\"", shows[2]);
        Assert.Matches("01\n +Count \"Bought 0/1\"\n +Button \\[button\\]\n +Label \"20\"", shows[2]);
        Assert.Matches("Crystal \\[button\\]\n +Value \"5\"", shows[2]);
        Assert.Contains("SiloItemRef=101 DeltaItemCount=2", game.ServerLog);
        Assert.Contains("  Diamond Shop Widget\n", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheBakerGreetsThePlayerComingNearInABubble()
    {
        const string supply = "UI Root/TimeOrder Supply Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "show\n" +
            "click " + Slots + "3Time/Icon\n" +
            "click UI Root/Target Action Widget/Child/Buttons/TimeTalk\n" +
            "frames 60\n" +
            "click UI Root/Dialog Widget/Child/PageButtons/1_Next\n" +
            "click UI Root/Dialog Widget/Child/Views/TimeOrder/Accept\n" +
            "frames 60\n" +
            "click " + Slots + "3Time/Icon\n" +
            "frames 30\n" +
            "click " + supply + "Actions/Grid/1/Icon/Box\n" +
            "click " + supply + "Tooltip/Supply\n" +
            "frames 100\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Far from the player no one speaks; walking up to the baker, it greets in a bubble.
        Assert.DoesNotContain("BubbleTalk Widget", shows[1]);
        Assert.Contains("  BubbleTalk Widget\n    BG\n    Text \"Fresh bread today!\"\n", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task EventQuestsAreAcceptedHandedInAndClosedForTheirRewardsAndASideQuestForItsCoins()
    {
        const string talk = "frames 30\nclick UI Root/Target Action Widget/Child/Buttons/Talk\nframes 60\n";
        const string quest = "click UI Root/Dialog Widget/Child/Buttons/0_Quest\nframes 100\n";
        const string reward = "click UI Root/Quest Reward Widget/Child/Close\nframes 100\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap Mayor\n" + talk + "show\n" + quest +
            "click " + Slots + "2Side/Icon\nframes 30\nshow\n" + reward +
            "tap Baker\n" + talk + "show\n" + quest +
            "click " + Slots + "1Main/Icon\n" + reward +
            "tap Mayor\n" + talk + "click UI Root/Dialog Widget/Child/PageButtons/1_Next\nshow\n" + quest +
            "tap Mayor\n" + talk + quest +
            "click " + Slots + "15202/Icon\nframes 30\nshow\n" + reward +
            "show\nquit\n",
            DataWith("\"Cond1\": false, \"Value1\": 0", "\"Cond1\": true, \"Value1\": 6"));

        string[] shows = game.Output.Split("> show");
        // The mayor's done main quest, in words; the side quest's coins.
        Assert.Contains("Say3 \"[5F3214]You have met the baker. Thank you!", shows[1]);
        Assert.Matches("0_Quest \\[button\\]\n +Text \"OK\"", shows[1]);
        Assert.Matches("Coin\n +Icon\n +Value \"30\"", shows[2]);
        Assert.Contains("SideQuestCloseReq -> SideQuestCloseAck Result=Ok", game.ServerLog);
        // The baker's event quest wants 9 wheat, 5 held: nothing is handed in.
        Assert.Contains("Say3 \"[5F3214]Have you got the wheat?", shows[3]);
        Assert.Matches("Buttons\n +0_Quest \\[button\\]\n +Text \"OK\"", shows[3]);
        Assert.Single(Regex.Matches(game.ServerLog, "EventQuestNpcOrderSupplyReq"));
        // The mayor's is accepted, its two flour handed in, and closed for the flour's coins and
        // exp (8 and 3 a flour) and its fame.
        Assert.Matches("Label \"Flour X2\"(\n.*)+\n +0_Quest \\[button\\]\n +Text \"Accept\"", shows[4]);
        Assert.Contains("EventQuestAcceptAck Result=Ok EventQuestChangeList=[EventQuestChangeSet(NewEventQuest(EventQuestRef=15202 State=Opened", game.ServerLog);
        Assert.Contains("BarnItemRef=15001 DeltaItemCount=-2", game.ServerLog);
        Assert.Matches("Exp\n +Icon\n +Value \"6\"\n +Coin\n +Icon\n +Value \"16\"\n +Fame\n +Icon\n +Value \"2\"", shows[5]);
        Assert.Contains("Value \"1,146\"", shows[6]);
        Assert.Contains("EventQuestCloseAck Result=Ok LevelChangeList=[AvatarLevelChangeExp(NewLevel=10 NewExp=26", game.ServerLog);
        Assert.DoesNotContain("15202", shows[6]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TwoResidentsAtWorkWalkInTheTown()
    {
        PlayerSession game = await PlayerSession.Play("frames 300\nshow\nquit\n",
            DataWith("\"DwellerActionCapacity\": 1 }", "\"DwellerActionCapacity\": 2, \"DwellerList\": [ " +
                "{ \"DwellerGroupRef\": 15003, \"DwellerRef\": 15003, \"ActionState\": \"Running\" }, " +
                "{ \"DwellerGroupRef\": 15005, \"DwellerRef\": 15005, \"ActionState\": \"Running\" } ] }"));

        Assert.Matches("\nFarmer( \\[tap\\])?\n  Shadow\n", game.Output);
        Assert.Matches("\nBeekeeper( \\[tap\\])?\n  Shadow\n", game.Output);
        Assert.DoesNotContain("Path not found", game.Log);
    }

    [Fact]
    public async Task ATalkStepsShortcutLeadsToItsNpc()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Slots + "1Main/Icon\n" +
            "frames 30\n" +
            "click UI Root/Quest Info Widget/Child/Actions/Grid/1/ShortCut\n" +
            "frames 60\n" +
            "show\n" +
            "click UI Root/Target Action Widget/Child/Buttons/Talk\n" +
            "frames 200\n" +
            "show\n" +
            "quit\n",
            DataWith("\"MainQuestRef\": 15001, \"State\": \"Opened\", \"Cond1\": true, \"Cond2\": true, \"Cond3\": true, \"Value1\": 1", "\"MainQuestRef\": 10500, \"State\": \"Opened\""));

        string[] shows = game.Output.Split("> show");
        // "Talk to Wiz.": the shortcut selects Wiz, whose Talk leads to the quest's words.
        Assert.Matches("Target Action Widget\n(.*\n)+? +Talk \\[button\\]", shows[1]);
        Assert.Contains("\nWiz [tap]\n", shows[1]);
        Assert.Contains("Name \"Wiz\"", shows[2]);
        Assert.Contains("Say3 \"[5F3214]Welcome! Have a look around the town.", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
