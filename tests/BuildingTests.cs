/*
 * Runs whole play sessions through PlayerSession.Play and then checks the three texts each session
 * returns. A session is a newline-separated script of commands (frames, click, tap, drag, type,
 * show, quit), with an optional extra argument for the town data. Output holds the echoed
 * commands, refusals such as "not clickable" or "no active object", and each show's tree of the
 * scene and UI, indented two spaces per level. ServerLog holds the request and acknowledgement
 * lines, and Log is only checked for "[Exception]". Slices of Output start at the first or last ">
 * show" so that each check reads one dump, and the logged positions show that the waypoints
 * fixed_2001/0 and fixed_15003/0 stand for the cells (4,2) and (0,-4).
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The building jobs as a person plays them, on the town of stubs/Server/town.json (three Farm_01
// fields at (10,10), (12,10) and (14,10), the house at (20,20), 1000 coins) and town.building.json.
public class BuildingTests
{
    // A thing dragged out of the build menu or moved in the field, placed where it was let go.
    const string PlaceOutdoor = "click UI Root/MoveOutdoor Widget/Buttons/00_Place\nframes 60\n";

    // The farms that the town shows in the show that starts at that command.
    static int Farms(string output, string command)
    {
        // LastIndexOf gives -1 when the command was never echoed, and Substring(-1) then throws,
        // so the test fails instead of counting zero.
        string shown = output.Substring(output.LastIndexOf(command));
        // The group takes the run of lines after WildGroup that start with at least four spaces,
        // which covers its children and anything nested under them; with no WildGroup the match
        // fails, its group is empty and the count is 0.
        Match group = Regex.Match(shown, "\n  WildGroup\n((    .*\n)*)");
        // The leading newline is optional so that the group's first line also counts, and a
        // Farm_01 line without the [tap] mark is not counted; three field lines give 3.
        return Regex.Matches(group.Groups[1].Value, "\n?    Farm_01 \\[tap\\]\n").Count;
    }

    /// <summary>
    /// The first drop lands on an existing field, so the place button is refused. The new field,
    /// Farm_01#4, is then dragged by its TouchBox to (4,2). A single FarmAddReq proves the refused
    /// drop sent nothing, and 990 coins out of the 1000 the town starts with put the field's price
    /// at 10.
    /// </summary>
    [Fact]
    public async Task AFieldFromTheBuildMenuStandsWhereItIsLetGoAndCostsItsPrice()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\n" +
            // Let go on a field: the cell is taken, and the place button stays off.
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 0 World/WildGroup/Farm_01#1\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "drag World/WildGroup/Farm_01#4/TouchBox World/Waypoints/fixed_2001/0\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "frames 60\n" +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "show\n" +
            "quit\n");

        // This is printed for the first place click, made while the new field still sits on
        // Farm_01#1.
        Assert.Contains("not clickable: UI Root/MoveOutdoor Widget/Buttons/00_Place", game.Output);
        Assert.Single(Regex.Matches(game.ServerLog, "FarmAddReq"));
        Assert.Contains("FarmAddReq Pos(X=4 Y=2)", game.ServerLog);
        Assert.Equal(4, Farms(game.Output, "> show"));
        // The lazy repeat skips the indented lines under the HUD's T and V nodes, so only the
        // first Value line below them is compared.
        Assert.Matches("\n    T\n      V\n( +.*\n)*? +Value \"990\"", game.Output.Substring(game.Output.LastIndexOf("> show")));
        Assert.Contains("UIState Normal", game.Output.Substring(game.Output.LastIndexOf("> show")));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// In the edit mode the tapped field is dropped first on Farm_01#3, which is refused, and then
    /// on (4,2). One FarmMoveReq with FarmNo=1 shows that only the second drop reached the server,
    /// and a FieldPoint button with no Exit Place Mode Button marks the normal HUD again.
    /// </summary>
    [Fact]
    public async Task TheEditModeMovesAFieldToAFreeCellAndItsExitBringsTheHudBack()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/Edit\n" +
            "tap World/WildGroup/Farm_01#1\n" +
            // Onto the third field: taken, the place button stays off.
            "drag World/WildGroup/Farm_01#1 World/WildGroup/Farm_01#3\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "drag World/WildGroup/Farm_01#1 World/Waypoints/fixed_2001/0\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "frames 30\n" +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("not clickable: UI Root/MoveOutdoor Widget/Buttons/00_Place", game.Output);
        Assert.Single(Regex.Matches(game.ServerLog, "FarmMoveReq"));
        Assert.Contains("FarmMoveReq FarmNo=1 Pos(X=4 Y=2)", game.ServerLog);
        string shown = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("UIState Normal", shown);
        Assert.Contains("\n        FieldPoint [button]\n", shown);
        Assert.DoesNotContain("Exit Place Mode Button\n", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // town.json alone, in a folder of its own: none of its parts' trees, ranches, factories,
    // facilities or aquarium stand yet.
    static string BareTown()
    {
        // This goes four steps up from the folder of the test binaries (tests/bin/Debug plus the
        // target folder) to the folder that holds both tests and stubs.
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
        // Each call gets a fresh temp folder named by a GUID, so repeated or parallel runs never
        // share or overwrite one another's town.json.
        string dir = Path.Combine(Path.GetTempPath(), "building-bare-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.Copy(Path.Combine(root, "stubs", "Server", "town.json"), Path.Combine(dir, "town.json"));
        // The path is quoted because a temp path may hold spaces; the string goes to Play as its
        // extra argument, where other tests pass the result of TownDataWith.
        return "--data \"" + Path.Combine(dir, "town.json") + "\"";
    }

    /// <summary>
    /// Five kinds are built in the bare town, each onto a waypoint of its own: slot 1 of the first
    /// tab, slot 1 of tab 2, slot 0 of tab 3 after a show of its list, and slots 0 and 2 of tab 4.
    /// </summary>
    [Fact]
    public async Task ATreeRanchFactoryFacilityAndAquariumFromTheBuildMenuStandAndArePaid()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 1 World/Waypoints/fixed_2001/0\n" + PlaceOutdoor +
            "click UI Root/PropSelect Widget/Child/Tabs/2/Off/Back\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 1 World/Waypoints/fixed_15001/0\n" + PlaceOutdoor +
            "click UI Root/PropSelect Widget/Child/Tabs/3/Off/Back\n" +
            "show\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 0 World/Waypoints/fixed_1053/0\n" + PlaceOutdoor +
            "click UI Root/PropSelect Widget/Child/Tabs/4/Off/Back\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 0 World/Waypoints/fixed_15002/0\n" + PlaceOutdoor +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 2 World/Waypoints/fixed_15003/0\n" + PlaceOutdoor +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "show\n" +
            "quit\n", BareTown());

        // The food dryer's price is its OpenLevel row's: the first of four open at level 10.
        Assert.Contains("Name \"Food Dryer\"\n            Count \"0 / 4\"\n            BlockCost\n            Price\n              IconCoin\n              Label \"50\"", game.Output);
        // Each entry pairs a kind with its coin delta. For "Ranch -100", the RanchAddAck line must
        // hold "RanchChangeAdd(NewRanch(" and "DeltaCoin=-100 ", and the trailing space keeps
        // "-10" from matching inside "-100".
        foreach (string paid in new[] { "Tree -10", "Ranch -100", "Factory -50", "Facility -20", "Aquarium -50" })
        {
            string kind = paid.Split(' ')[0];
            // Regex.Match takes the first ack of the kind, and .* stops at the line end, so both
            // checks read that one line; with no ack the value is empty and both Contains calls
            // fail.
            string ack = Regex.Match(game.ServerLog, kind + "AddAck .*").Value;
            Assert.Contains(kind + "ChangeAdd(New" + kind + "(", ack);
            Assert.Contains("DeltaCoin=" + paid.Split(' ')[1] + " ", ack);
        }
        string shown = game.Output.Substring(game.Output.LastIndexOf("> show"));
        // Each built object must appear as its own line at WildGroup's child indent; Ranch_01 is
        // expected without a [tap] mark.
        foreach (string built in new[] { "AppleTree [tap]", "Ranch_01", "FoodDryer_01 [tap]", "Stand_01 [tap]", "Aquarium_01 [tap]" })
        {
            Assert.Contains("\n    " + built + "\n", shown);
        }
        // The HUD must show the coin count from the last NewCoin in the server log, whatever the
        // five prices add up to; with no NewCoin at all, indexing at Count - 1 throws.
        MatchCollection coins = Regex.Matches(game.ServerLog, "NewCoin=(\\d+)");
        Assert.Matches("\n    T\n      V\n        Coin \\[button\\]\n          Value \"" + coins[coins.Count - 1].Groups[1].Value + "\"", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // To Cid's town and home again (the town is sent anew), then in the edit mode a field let go on
    // (4,2) and on (0,-4): taken by what was moved there, it cannot be placed.
    const string VisitAndLetAFieldGoOnTheCells =
        "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\n" +
        "click UI Root/Friend Widget/Child/Tabs/1/Off/Bt\n" +
        "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\n" +
        "frames 300\n" +
        "click UI Root/Main HUD Widget/LB/H/MyTown\n" +
        "frames 300\n" +
        "click UI Root/Main HUD Widget/LB/H/Grid/Edit\n" +
        "tap World/WildGroup/Farm_01#1\n" +
        "drag World/WildGroup/Farm_01#1 World/Waypoints/fixed_2001/0\n" +
        "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
        "drag World/WildGroup/Farm_01#1 World/Waypoints/fixed_15003/0\n" +
        "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n";

    /// <summary>
    /// The tree is moved to (4,2) and the beauty shop to (0,-4), and then the town is left and sent
    /// anew; the two refused drops in the shared script show that both cells are still taken.
    /// </summary>
    [Fact]
    public async Task ATreeAndTheBeautyShopMovedInTheEditModeStayThereAfterTheNextVisit()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/Edit\n" +
            "tap World/WildGroup/AppleTree\n" +
            "drag World/WildGroup/AppleTree World/Waypoints/fixed_2001/0\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "frames 30\n" +
            "tap World/WildGroup/BeautyShop_01\n" +
            "drag World/WildGroup/BeautyShop_01 World/Waypoints/fixed_15003/0\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "frames 30\n" +
            "click UI Root/Exit Place Mode Button/Button\n" +
            VisitAndLetAFieldGoOnTheCells +
            "quit\n");

        Assert.Contains("TreeMoveAck Result=Success_0 TreeChangeList=[TreeChangeMove(TreeNo=1 Pos(X=4 Y=2))]", game.ServerLog);
        Assert.Contains("BeautyShopMoveAck Result=Ok BeautyShopChangeList=[BeautyShopChangeMove(Pos(X=0 Y=-4) Direction=South)]", game.ServerLog);
        // The three login-visit requests are the first login, the visit to the friend and the way
        // home.
        Assert.Equal(3, Regex.Matches(game.ServerLog, "AvatarTownLoginVisitReq").Count);
        // Exactly two refusals are expected: this script has no other failing place attempt, so
        // there is one for each cell.
        Assert.Equal(2, Regex.Matches(game.Output, "not clickable: UI Root/MoveOutdoor Widget/Buttons/00_Place").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The jam set's theme event: its first draw button costs a ticket, its second two.
    const string JamSet = "{ \"AvatarBag\": { \"ThemeShopEventList\": [ { \"ThemeShopEventRef\": 13001, \"ThemeShopRef\": 13001, " +
        "\"StartAt\": \"2026-01-01T00:00:00\", \"EndAt\": \"2030-01-01T00:00:00\", \"CostTicketQtyPick1\": 1, \"CostTicketQtyPick2\": 2 } ] } }";

    /// <summary>
    /// One draw is made with the jam set's first button, which costs one ticket per JamSet. The
    /// shop is then closed and a workshop from tab 3, slot 1 is placed at (4,2).
    /// </summary>
    [Fact]
    public async Task TwoJamWorkshopsDrawnFromAThemeSetAreListedAndOneStandsFromTheBuildMenu()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/PropShop\n" +
            "click UI Root/Prop Store Widget/Child/PickSetList/Grid/Slot 0/SelectPick/1\n" +
            "frames 300\n" +
            "click UI Root/Prop Theme Pick Widget/Child/BG\n" +
            "click UI Root/Prop Store Widget/Child/ClosePanel/ClosePopUp\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\n" +
            "click UI Root/PropSelect Widget/Child/Tabs/3/Off/Back\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 1 World/Waypoints/fixed_2001/0\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n", PlayerSession.TownDataWith(JamSet, out _));

        // Two grants of SpecialtyRef 12001 in one change list are the two workshops that the first
        // button's draw gives.
        Assert.Contains("SpecialtyChangeList=[SpecialtyItemChangeCount(SpecialtyRef=12001 DeltaItemCount=1), SpecialtyItemChangeCount(SpecialtyRef=12001 DeltaItemCount=1)]", game.ServerLog);
        Assert.Contains("SpecialtyMakerAddReq Pos(X=4 Y=2) -> SpecialtyMakerAddAck Result=Success_0", game.ServerLog);
        string shown = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Equal(3, Regex.Matches(shown, "\n    Workshop_01 \\[tap\\]\n").Count);
        Assert.Contains("Name \"Jam Workshop\"\n            BlockCost\n            Collected\n              Level\n                Label \"1\"\n              Label \"1\"", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The second draw button's price comes from CostTicketQtyPick2 = 2 in JamSet. The show before
    /// the click lists price 1 and draw count 2 for button 1, and price 2 and draw count 5 for
    /// button 2. The server then takes 2 tickets of 11010 and grants 12001 five times.
    /// </summary>
    [Fact]
    public async Task TheJamSetsSecondDrawButtonChargesItsOwnTicketsAndDrawsItsOwnCount()
    {
        PlayerSession game = await PlayerSession.Play("frames 300\nclick UI Root/Main HUD Widget/LB/H/Grid/PropShop\nshow\n" +
            "click UI Root/Prop Store Widget/Child/PickSetList/Grid/Slot 0/SelectPick/2\nframes 300\nquit\n", PlayerSession.TownDataWith(JamSet, out _));

        // Each button shows its price and its draw's count (the pick rows 13001 and 13002).
        Assert.Contains("1 [button]\n                Count \"1\"\n              BG1\n                Count \"2\"\n              2 [button]\n                Count \"2\"\n              BG2\n                Count \"5\"", game.Output);
        Assert.Contains("TicketChangeList=[TicketItemChangeCount(TicketRef=11010 DeltaCount=-2)]", game.ServerLog);
        Assert.Equal(5, Regex.Matches(game.ServerLog, "SpecialtyRef=12001 DeltaItemCount=1").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// A laboratory (150 coins) and a craft shop (120) are bought from tab 3 and moved in the edit
    /// mode to (4,2) and (0,-4). The visit script's two refused drops then confirm that the server
    /// kept both moves.
    /// </summary>
    [Fact]
    public async Task ALaboratoryAndACraftShopFromTheBuildMenuArePaidAndStayWhereTheyAreMoved()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\n" +
            "click UI Root/PropSelect Widget/Child/Tabs/3/Off/Back\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 1 World/Waypoints/fixed_15001/0\n" + PlaceOutdoor +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 2 World/Waypoints/fixed_15002/0\n" + PlaceOutdoor +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/Edit\n" +
            "tap World/WildGroup/Laboratory_01\n" +
            "drag World/WildGroup/Laboratory_01 World/Waypoints/fixed_2001/0\n" + PlaceOutdoor +
            "tap World/WildGroup/CraftShop_01\n" +
            "drag World/WildGroup/CraftShop_01 World/Waypoints/fixed_15003/0\n" + PlaceOutdoor +
            "click UI Root/Exit Place Mode Button/Button\n" +
            VisitAndLetAFieldGoOnTheCells +
            "show\n" +
            "quit\n");

        // The pattern needs the -150 coin delta before LaboratoryChangeAdd on the same ack line;
        // the space after -150 rejects a longer number such as -1500.
        Assert.Matches("LaboratoryAddAck Result=Ok MoneyChangeList=\\[.*DeltaCoin=-150 .*LaboratoryChangeAdd", game.ServerLog);
        Assert.Matches("CraftShopAddAck Result=Ok MoneyChangeList=\\[.*DeltaCoin=-120 .*CraftShopChangeAdd", game.ServerLog);
        Assert.Contains("LaboratoryMoveAck Result=Success_0 LaboratoryChangeList=[LaboratoryChangeMove(LaboratoryNo=1 Pos(X=4 Y=2) Direction=South)]", game.ServerLog);
        Assert.Contains("CraftShopMoveAck Result=Ok CraftShopChangeList=[CraftShopChangeMove(Pos(X=0 Y=-4) Direction=South)]", game.ServerLog);
        string shown = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("\n    Laboratory_01 [tap]\n", shown);
        Assert.Contains("\n    CraftShop_01 [tap]\n", shown);
        Assert.Equal(2, Regex.Matches(game.Output, "not clickable: UI Root/MoveOutdoor Widget/Buttons/00_Place").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The town data already holds a laboratory at (6,6) and a craft shop at (0,-4), so slots 1 and
    /// 2 of tab 3 are at their limit of one. Both drags onto fixed_15002 therefore bring up no
    /// MoveOutdoor widget.
    /// </summary>
    [Fact]
    public async Task WithALaboratoryAndACraftShopStandingTheBuildMenuPlacesNoSecond()
    {
        const string Both = "{ \"TownBag\": { \"Laboratory\": { \"LaboratoryNo\": 1, \"LaboratoryRef\": 13401, \"Pos\": { \"X\": 6, \"Y\": 6 } }, " +
            "\"CraftShop\": { \"CraftShopRef\": 13501, \"Pos\": { \"X\": 0, \"Y\": -4 } } } }";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\n" +
            "click UI Root/PropSelect Widget/Child/Tabs/3/Off/Back\n" +
            "show\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 1 World/Waypoints/fixed_15002/0\n" + PlaceOutdoor +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 2 World/Waypoints/fixed_15002/0\n" + PlaceOutdoor +
            "quit\n", PlayerSession.TownDataWith(Both, out _));

        // Each slot counts its one standing of one; neither is dragged out.
        Assert.Matches("Name \"Laboratory\"\n +Count \"1 / 1\"\n( +.*\n)*? +Slot 2 \\[trigger\\]\n +Icon\n +Name \"Craft shop\"\n +Count \"1 / 1\"", game.Output);
        // The alternation fails the test on either add request.
        Assert.DoesNotMatch("LaboratoryAddReq|CraftShopAddReq", game.ServerLog);
        // There is one "no active object" line per drag, because the place widget never opens.
        Assert.Equal(2, Regex.Matches(game.Output, "no active object UI Root/MoveOutdoor Widget/Buttons/00_Place").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// No town data is passed, so the default town's aquarium already stands. Tab 4's slot 2 reads
    /// 1 / 1, and the drag brings up no place widget.
    /// </summary>
    [Fact]
    public async Task WithTheAquariumStandingTheBuildMenuPlacesNoSecond()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\n" +
            "click UI Root/PropSelect Widget/Child/Tabs/4/Off/Back\n" +
            "show\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 2 World/Waypoints/fixed_15003/0\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "quit\n");

        // Fishing's aquarium stands: its slot counts it and is not dragged out; the grade above is
        // the upgrade's, not the menu's.
        Assert.Matches("Name \"Aquarium\"\n +Count \"1 / 1\"", game.Output);
        Assert.DoesNotContain("Big aquarium", game.Output);
        Assert.DoesNotContain("AquariumAddReq", game.ServerLog);
        Assert.Contains("no active object UI Root/MoveOutdoor Widget/Buttons/00_Place", game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// Clicking the FieldPoint button in the HUD's LT group is enough for its tip to appear in the
    /// next show.
    /// </summary>
    [Fact]
    public async Task TheHudsFieldPointsButtonShowsItsTip()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LT/H/FieldPoint\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("\n  Hudtip Field Point\n    Child\n      Label \"Field points:", game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// A name plate from tab 5, slot 6 is bought, placed at (4,2) and written on twice. The
    /// filtered word is refused on the client, and only the second text reaches the server.
    /// </summary>
    [Fact]
    public async Task ANamePlateBoughtAndPlacedRaisesFieldPointsAndShowsTheTextWrittenOnIt()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\n" +
            "click UI Root/PropSelect Widget/Child/Tabs/5/Off/Back\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 6 World/Waypoints/fixed_2001/0\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "frames 60\n" +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "tap World/WildGroup/NamePlate_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/NamePlateSelect\n" +
            // Nothing written yet: OK stays off.
            "click UI Root/NamePlate Widget/Child/OK\n" +
            // A filtered word: refused with an alert.
            "type UI Root/NamePlate Widget/Child/Input admin\n" +
            "click UI Root/NamePlate Widget/Child/OK\n" +
            "frames 10\n" +
            "show\n" +
            "type UI Root/NamePlate Widget/Child/Input Our farm\n" +
            "click UI Root/NamePlate Widget/Child/OK\n" +
            "frames 30\n" +
            "tap World/WildGroup/NamePlate_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/NamePlateSelect\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("ArtifactItemBuyReq -> ArtifactItemBuyAck Result=Success", game.ServerLog);
        Assert.Contains("NamePlateAddReq Pos(X=4 Y=2)", game.ServerLog);
        Assert.Contains("not clickable: UI Root/NamePlate Widget/Child/OK", game.Output);
        Assert.Contains("\n  Alert Widget\n    Label \"That name holds a word that may not be used.\"", game.Output);
        // A single text change request shows that neither the empty OK click nor the refused word
        // was sent.
        Assert.Single(Regex.Matches(game.ServerLog, "NamePlateTextChangeReq"));
        Assert.Contains("NamePlateChangeText(NamePlateNo=1 Text=Our farm)", game.ServerLog);
        string shown = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("\n    NamePlate_01 [tap]\n", shown);
        Assert.Contains("\n        FieldPoint [button]\n          Rate \"1\"\n", shown);
        // 970 of the starting 1000 coins puts the plate's price at 30.
        Assert.Matches("\n    T\n      V\n( +.*\n)*? +Value \"970\"", shown);
        // "Our farm" is eight characters with its space, so the counter reads 8 of the 12 allowed.
        Assert.Contains("\n        Label \"Our farm\"\n        Count \"8/12\"\n", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The house stands off the first view: the camera is dragged over to it, and the house tapped.
    const string ToTheHouse = "frames 300\ndrag World/WildGroup/Farm_01#1 World/Ground/TrainStation\ntap World/WildGroup/House_01\n";

    /// <summary>
    /// The default town holds two of each material the next grade needs (Count 2/2), and the
    /// upgrade takes both pairs: 13101 and 13102 each -2. House_02 then replaces House_01, which is
    /// why the later tap names House_02.
    /// </summary>
    [Fact]
    public async Task TheHouseUpgradesWithTheTwoMaterialsOfItsNextGrade()
    {
        PlayerSession game = await PlayerSession.Play(
            ToTheHouse +
            "click UI Root/Target Action Widget/Child/Buttons/HouseUpgrade\n" +
            "click UI Root/BuildingUpgrade Widget/Child/Button\n" +
            "show\n" +
            "click UI Root/BuildingUpgrade Widget/Requirement/Child/OK\n" +
            "frames 30\n" +
            "tap World/WildGroup/House_02\n" +
            "show\n" +
            "quit\n");

        // IndexOf takes the first show: the panel after its button is clicked and before OK is
        // pressed.
        string before = game.Output.Substring(game.Output.IndexOf("> show"));
        Assert.Contains("Grade \"House\"\n        After\n          Icon\n          Grade \"Big house\"\n", before);
        Assert.Matches("Items\n          1\n            Icon\n            Count \"2/2\"\n          2\n            Icon\n            Count \"2/2\"\n", before);
        Assert.Contains("HouseUpgradeReq -> HouseUpgradeAck Result=Ok BarnChangeList=[BarnItemChangeCount(BarnItemRef=13101 DeltaItemCount=-2), BarnItemChangeCount(BarnItemRef=13102 DeltaItemCount=-2)] HouseChangeList=[HouseChangeUpgrade(HouseRef=13001)]", game.ServerLog);
        // The house is at its last grade now (its next model): no upgrade button.
        string after = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("\n  Target Action Widget\n", after);
        Assert.DoesNotContain("HouseUpgrade [button]", after);
        Assert.Contains("UIState Normal", after);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The same enter-and-leave steps run twice, so an entry after a first exit is covered too.
    /// Each pass taps House_01, enters, taps the interior exit, shows the tree and warps back.
    /// </summary>
    [Fact]
    public async Task TheHousesEnterButtonLeadsIntoItsInteriorAndItsExitBackToTheTownTwice()
    {
        const string enterAndLeave =
            "tap World/WildGroup/House_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\n" +
            "frames 150\n" +
            "tap HouseInterior_01/Exit\n" +
            "show\n" +
            "click UI Root/Target Action Widget/Child/Buttons/WarpSelect\n" +
            "frames 150\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "drag World/WildGroup/Farm_01#1 World/Ground/TrainStation\n" +
            enterAndLeave + enterAndLeave +
            "tap World/WildGroup/Farm_01#1\n" +
            "show\n" +
            "quit\n");

        // Inside: the town's objects are out of sight, the room and its exit are there, the HUD is the indoor one.
        string inside = game.Output.Substring(game.Output.IndexOf("> show"));
        // The slice is cut at the next "> click" so that only the dump inside the house is
        // searched for WildGroup; the later dumps outside contain it.
        Assert.DoesNotContain("\n  WildGroup\n", inside.Substring(0, inside.IndexOf("> click")));
        Assert.Contains("\nHouseInterior_01\n", inside);
        Assert.Contains("WarpSelect [button]", inside);
        Assert.Contains("\n        HomeDeco [button]\n", inside);
        // Out again after the second visit: the house, the fields and the ranches stand, and a field can be tapped.
        string shown = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("\n  WildGroup\n    House_01 [tap]\n", shown);
        // Farms reads from the last show as well, so the town's three fields must stand again
        // after the second exit.
        Assert.Equal(3, Farms(game.Output, "> show"));
        Assert.Contains("\n    Ranch_01 [tap]\n", shown);
        Assert.DoesNotContain("HouseInterior_01", shown);
        Assert.Contains("\n        FieldDeco [button]\n", shown);
        Assert.Contains("\n  Target Action Widget\n", shown);
        Assert.Contains("UIState Normal", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The site panel is opened twice. With no field points, the HUD lacks LandExpansion and Expand
    /// is refused. After a bench from tab 5, slot 5 is placed, LandExpansion leads to the panel,
    /// Expand is allowed, and one SiteOpenReq takes one plank and one brick.
    /// </summary>
    [Fact]
    public async Task ASiteOpensFromTheHudOnceTheFieldPointsAreAboveItsLimitAndTakesItsTwoMaterials()
    {
        const string Hud = "UI Root/Main HUD Widget/LB/H/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            // No field points yet: the site's Expand stays off.
            "tap World/WildGroup/+Site\n" +
            "click UI Root/Target Action Widget/Child/Buttons/SiteSelect\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Site Widget/Child/Expand\n" +
            "click UI Root/Site Widget/Child/Close\n" +
            // A bench gives a field point.
            "click " + Hud + "FieldDeco\n" +
            "click UI Root/PropSelect Widget/Child/Tabs/5/Off/Back\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 5 World/Waypoints/fixed_2001/0\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "frames 60\n" +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "frames 30\n" +
            "click " + Hud + "Grid/LandExpansion\n" +
            "frames 30\n" +
            "click UI Root/Target Action Widget/Child/Buttons/SiteSelect\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Site Widget/Child/Expand\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string closed = game.Output.Substring(game.Output.IndexOf("> show"));
        // The slice is cut at the Site Widget, so only the tree above it in the first dump is
        // checked for LandExpansion.
        Assert.DoesNotContain("LandExpansion [button]", closed.Substring(0, closed.IndexOf("\n  Site Widget")));
        Assert.Contains("Title \"Field points\"\n        Label \"0\"\n      Materials", closed);
        Assert.Contains("not clickable: UI Root/Site Widget/Child/Expand", game.Output);
        // Slicing from the last SiteSelect click reads the panel that was opened through
        // LandExpansion, not the first one.
        string open = game.Output.Substring(game.Output.LastIndexOf("click UI Root/Target Action Widget/Child/Buttons/SiteSelect"));
        Assert.Contains("Title \"Field points\"\n        Label \"0\"\n        Check\n", open);
        // Each material reads 2/1, two held and one needed, and the ack below takes 1 of each.
        Assert.Contains("Count \"2/1\"\n        1\n          Icon\n          Count \"2/1\"\n      Expand [button]\n", open);
        // A single request shows that the first, refused Expand click sent nothing.
        Assert.Single(Regex.Matches(game.ServerLog, "SiteOpenReq"));
        Assert.Contains("SiteOpenAck Result=Ok BarnChangeList=[BarnItemChangeCount(BarnItemRef=13101 DeltaItemCount=-1), BarnItemChangeCount(BarnItemRef=13102 DeltaItemCount=-1)] SiteChangeList=[SiteChangeOpen(SlotNo=13001)]", game.ServerLog);
        string after = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.DoesNotContain("+Site", after);
        Assert.Contains("UIState Normal", after);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The panel shows FurnitureRef 13201 with count 2. The first rug is laid at Spot, (3,3,0); the
    /// second is dropped there too and refused, then laid at Spot2, (5,3,0). That makes two
    /// DecoItemAddReq in all.
    /// </summary>
    [Fact]
    public async Task TwoRugsAreLaidInTheHouseOnFreeCellsAndTheirSlotGoes()
    {
        const string Slot = "click UI Root/Place Indoor Widget/Child/Scroll/Grid/13201\n";
        const string Place = "click UI Root/MoveIndoor Widget/Buttons/00_Place\n";
        PlayerSession game = await PlayerSession.Play(
            ToTheHouse + "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\nframes 150\n" +
            "click UI Root/Main HUD Widget/LB/H/HomeDeco\n" +
            "frames 30\n" +
            "show\n" +
            Slot + "drag Rug_01 HouseInterior_01/Spot\n" + Place + "frames 150\n" +
            // The second rug onto the first one's cell: refused.
            Slot + "drag Rug_01#2 HouseInterior_01/Spot\n" + Place +
            "drag Rug_01#2 HouseInterior_01/Spot2\n" + Place + "frames 150\n" +
            "show\n" +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("\n  Place Indoor Widget\n    Child\n      Title \"Furniture\"\n      Scroll\n        Grid\n          13201 [button]\n            Icon\n            Count \"2\"\n          13202 [button]\n", game.Output);
        Assert.Contains("not clickable: UI Root/MoveIndoor Widget/Buttons/00_Place", game.Output);
        Assert.Contains("DecoItemAddReq Pos(X=3 Y=3 Z=0) -> DecoItemAddAck Result=Ok FurnitureChangeList=[FurnitureItemChangeCount(FurnitureRef=13201 DeltaItemCount=-1)]", game.ServerLog);
        Assert.Contains("DecoItemAddReq Pos(X=5 Y=3 Z=0)", game.ServerLog);
        Assert.Equal(2, Regex.Matches(game.ServerLog, "DecoItemAddReq").Count);
        int last = game.Output.LastIndexOf("> show");
        // LastIndexOf, searching back from just before the last show, finds the show before it,
        // the dump taken after both rugs are laid.
        int laid = game.Output.LastIndexOf("> show", last - 1);
        // The rugs' slot goes; the chair's stays.
        Assert.Contains("Grid\n          13202 [button]\n            Icon\n            Count \"1\"\n      Close", game.Output.Substring(laid, last - laid));
        string after = game.Output.Substring(last);
        Assert.Equal(2, Regex.Matches(after, "\nRug_01 \\[tap\\]\n").Count);
        Assert.Contains("\n        HomeDeco [button]\n", after);
        Assert.Contains("UIState Normal", after);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// Chair 13202 is laid at Spot, (3,3,0), the placing is left, and the camera is dragged over
    /// the room twice. In the edit mode the chair is then moved to Spot3, which the move ack
    /// reports as (1,1,0) for DecoItemNo 1.
    /// </summary>
    [Fact]
    public async Task AChairLaidInTheHouseIsMovedInTheEditMode()
    {
        PlayerSession game = await PlayerSession.Play(
            ToTheHouse + "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\nframes 150\n" +
            "click UI Root/Main HUD Widget/LB/H/HomeDeco\n" +
            "frames 30\n" +
            "click UI Root/Place Indoor Widget/Child/Scroll/Grid/13202\n" +
            "drag Chair_01 HouseInterior_01/Spot\n" +
            "click UI Root/MoveIndoor Widget/Buttons/00_Place\n" +
            "frames 150\n" +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "frames 30\n" +
            // The camera still looks where it was outdoors: it is dragged over the room, whose
            // edit mode looks closer.
            "drag HouseInterior_01/Exit HouseInterior_01/Spot2\n" +
            "drag HouseInterior_01/Exit HouseInterior_01/Spot2\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/Edit\n" +
            "frames 30\n" +
            "tap Chair_01\n" +
            "drag Chair_01 HouseInterior_01/Spot3\n" +
            "click UI Root/MoveIndoor Widget/Buttons/00_Place\n" +
            "frames 150\n" +
            "click UI Root/Exit Place Mode Button/Button\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("DecoItemAddReq Pos(X=3 Y=3 Z=0)", game.ServerLog);
        Assert.Contains("DecoItemMoveReq Pos(X=1 Y=1 Z=0) -> DecoItemMoveAck Result=Ok DecoItemChangeList=[DecoItemChangeMove(DecoItemNo=1 Pos(X=1 Y=1 Z=0) Direction=South)]", game.ServerLog);
        string shown = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("\nChair_01 [tap]\n", shown);
        Assert.Contains("UIState Normal", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The JSON keeps a chair at (1,1), a rug at (5,3) and a wallpaper in the house. Spot2 is the
    /// cell (5,3) in the rug test, so the new rug dropped there meets the kept one and is refused.
    /// </summary>
    [Fact]
    public async Task TheHousesKeptRoomIsThereAtLoginAndALoginIntoTheHouseSeatsThePlayerOnTheChair()
    {
        // A player seldom seen logs in into the house: its chair at (1,1), a rug at (5,3), a wallpaper.
        const string Room = "{ \"AvatarBag\": { \"LoginFreq\": \"Rarely\" }, \"TownBag\": { \"House\": { \"DecoList\": [ " +
            "{ \"ItemNo\": 1, \"ItemRef\": 13202, \"Pos\": { \"X\": 1, \"Y\": 1 }, \"Direction\": \"South\" }, " +
            "{ \"ItemNo\": 2, \"ItemRef\": 13201, \"Pos\": { \"X\": 5, \"Y\": 3 }, \"Direction\": \"South\" } ], " +
            "\"WallPaperList\": [ { \"SlotNo\": 1, \"FurnitureRef\": 13203 } ] } } }";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nshow\n" +
            // The second rug onto the first one's cell: refused.
            "click UI Root/Main HUD Widget/LB/H/HomeDeco\nframes 30\nclick UI Root/Place Indoor Widget/Child/Scroll/Grid/13201\n" +
            "drag Rug_01#2 HouseInterior_01/Spot2\nclick UI Root/MoveIndoor Widget/Buttons/00_Place\n" +
            "quit\n", PlayerSession.TownDataWith(Room, out string folder));
        // The folder with its town copies is removed only after the session has finished; the
        // recursive flag deletes the files in it too.
        Directory.Delete(folder, true);

        string shown = game.Output.Substring(game.Output.IndexOf("> show"));
        // Wall_1 must sit one level under HouseInterior_01, after any number of its other
        // children, with Wallpaper_01 as its child.
        Assert.Matches("\nHouseInterior_01\n(  .*\n)*  Wall_1\n    Wallpaper_01\n", shown);
        // The chair shows its Model and Seat children, and the rug follows directly after them.
        Assert.Contains("\nChair_01 [tap]\n  Model\n  Seat\nRug_01 [tap]\n", shown);
        Assert.Contains("not clickable: UI Root/MoveIndoor Widget/Buttons/00_Place", game.Output);
        // The player's spawn in the house: on the chair's cell.
        Assert.Contains("InteriorType=29 HouseId=1 CurPos(X=1 Y=1)", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// A rug and then a chair are laid on the same cell, (3,3,0). In the edit mode, the furniture
    /// mode button makes the tap on Chair_01 pick the rug, which moves to Spot3, (1,1,0). After
    /// leaving and entering again, a new rug is refused on Spot3 and laid on Spot, so three adds
    /// land at (3,3,0): the rug, the chair and the last rug.
    /// </summary>
    [Fact]
    public async Task TheModeButtonMovesARugFromUnderTheChairAndItStaysAndTheOnOffButtonHidesAndShowsTheFurniture()
    {
        const string HomeDeco = "click UI Root/Main HUD Widget/LB/H/HomeDeco\nframes 30\nclick UI Root/Place Indoor Widget/Child/Scroll/Grid/";
        PlayerSession game = await PlayerSession.Play(
            ToTheHouse + "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\nframes 150\n" +
            HomeDeco + "13201\ndrag Rug_01 HouseInterior_01/Spot\nclick UI Root/MoveIndoor Widget/Buttons/00_Place\nframes 150\n" +
            "click UI Root/Place Indoor Widget/Child/Scroll/Grid/13202\ndrag Chair_01 HouseInterior_01/Spot\n" +
            "click UI Root/MoveIndoor Widget/Buttons/00_Place\nframes 150\nclick UI Root/Exit Place Mode Button/Button\nframes 30\n" +
            "drag HouseInterior_01/Exit HouseInterior_01/Spot2\ndrag HouseInterior_01/Exit HouseInterior_01/Spot2\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/Edit\nframes 30\n" +
            // The floor pieces' mode picks the rug under the chair.
            "click UI Root/Furniture Mode Button/Button\nframes 30\ntap Chair_01\ndrag Chair_01 HouseInterior_01/Spot3\n" +
            "click UI Root/MoveIndoor Widget/Buttons/00_Place\nframes 150\n" +
            "click UI Root/Furniture OnOff Button/Button\nshow\nclick UI Root/Furniture OnOff Button/Button\nshow\n" +
            "click UI Root/Exit Place Mode Button/Button\nframes 30\n" +
            // Out of the house and in again: the rug's new cell is taken, its old one free.
            "drag HouseInterior_01/Spot2 HouseInterior_01/Spot3\ntap HouseInterior_01/Exit\n" +
            "click UI Root/Target Action Widget/Child/Buttons/WarpSelect\nframes 150\n" +
            "tap World/WildGroup/House_01\nclick UI Root/Target Action Widget/Child/Buttons/BuildingEnter\nframes 150\n" +
            HomeDeco + "13201\ndrag Rug_01#2 HouseInterior_01/Spot3\nclick UI Root/MoveIndoor Widget/Buttons/00_Place\n" +
            "drag Rug_01#2 HouseInterior_01/Spot\nclick UI Root/MoveIndoor Widget/Buttons/00_Place\nframes 150\n" +
            "quit\n");

        // The move ack names DecoItemNo=1, the item laid first, which is the rug even though the
        // tap was on the chair.
        Assert.Contains("DecoItemMoveReq Pos(X=1 Y=1 Z=0) -> DecoItemMoveAck Result=Ok DecoItemChangeList=[DecoItemChangeMove(DecoItemNo=1 ", game.ServerLog);
        Assert.Contains("not clickable: UI Root/MoveIndoor Widget/Buttons/00_Place", game.Output);
        Assert.Equal(3, Regex.Matches(game.ServerLog, "DecoItemAddReq Pos\\(X=3 Y=3 Z=0\\)").Count);
        // Splitting on "> show" puts the text before the first show at index 0, then each show's
        // dump: index 1 follows the first press of the on/off button and index 2 the second.
        string[] shows = game.Output.Split("> show");
        Assert.DoesNotContain("\nRug_01 [tap]\n", shows[1]);
        Assert.DoesNotContain("\nChair_01 [tap]\n", shows[1]);
        Assert.Contains("UIState PlaceIndoorSelectEtc", shows[2]);
        Assert.Contains("\nRug_01 [tap]\n", shows[2]);
        Assert.Contains("\nChair_01 [tap]\n", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The aquarium's upgrade costs 100 coins and one each of 13101 and 13102, and two of each are
    /// held, so one of each is left for the house, which needs two. The crystal panel's Count is
    /// then clicked twice before House_02 is entered and left.
    /// </summary>
    [Fact]
    public async Task TheAquariumUpgradesAndTheHouseThenBuysBothMaterialsItLacksAndIsEnteredAndLeft()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Aquarium_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingUpgrade\n" +
            "frames 30\n" +
            "click UI Root/BuildingUpgrade Widget/Child/Button\n" +
            "frames 10\n" +
            "show\n" +
            "click UI Root/BuildingUpgrade Widget/Requirement/Child/OK\n" +
            "frames 150\n" +
            "tap World/WildGroup/Aquarium_01\n" +
            "show\n" +
            // One plank and one brick are left: the house's upgrade (two of each) asks for crystals.
            "drag World/WildGroup/Farm_01#1 World/Ground/TrainStation\n" +
            "tap World/WildGroup/House_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/HouseUpgrade\n" +
            "click UI Root/BuildingUpgrade Widget/Child/Button\n" +
            "frames 10\n" +
            "click UI Root/BuildingUpgrade Widget/Requirement/Child/OK\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\nclick UI Root/CrystalPayment Widget/Child/Count\nframes 150\n" +
            "tap World/WildGroup/House_02\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\nframes 150\n" +
            "show\n" +
            "tap HouseInterior_02/Exit\n" +
            "click UI Root/Target Action Widget/Child/Buttons/WarpSelect\nframes 150\n" +
            "show\n" +
            "quit\n");

        string before = game.Output.Substring(game.Output.IndexOf("> show"));
        Assert.Contains("Grade \"Aquarium\"\n        After\n          Icon\n          Grade \"Big aquarium\"\n          Coin\n            Qtys \"100\"\n", before);
        Assert.Contains("RiverFish\n          Before\n            Label \"2\"\n          After\n            Label \"3\"\n", before);
        Assert.Contains("Count \"2/1\"\n          2\n            Icon\n            Count \"2/1\"\n", before);
        // NewCoin=900 is the starting 1000 less the 100 shown as the upgrade's price.
        Assert.Contains("AquariumUpgradeAck Result=Success MoneyChangeList=[AvatarMoneyChangeMoney(NewCoin=900 ", game.ServerLog);
        Assert.Contains("BarnChangeList=[BarnItemChangeCount(BarnItemRef=13101 DeltaItemCount=-1), BarnItemChangeCount(BarnItemRef=13102 DeltaItemCount=-1)] AquariumChangeList=[AquariumChangeState(AquariumRef=13301", game.ServerLog);
        // At its last grade now: no upgrade button.
        string after = game.Output.Substring(game.Output.IndexOf("> show", game.Output.IndexOf("> show") + 1));
        after = after.Substring(0, after.IndexOf("> drag"));
        Assert.Contains("\n  Target Action Widget\n", after);
        Assert.DoesNotContain("BuildingUpgrade [button]", after);
        // The house asks crystals for both materials, a plank and a brick, buys them and upgrades.
        Assert.Contains("Items\n        CrystalPayment Slot(Clone)\n          Icon\n          Value \"[FC321D]1[-]/2\"\n        CrystalPayment Slot(Clone)\n          Icon\n          Value \"[FC321D]1[-]/2\"\n      Count [button]\n        Label \"2\"\n", game.Output);
        Assert.Contains("HouseUpgradeAck Result=Ok", game.ServerLog);
        // The bigger house stands outside, its room inside; out again, it stands in the town.
        Assert.Contains("\nHouseInterior_02\n", game.Output);
        Assert.Contains("\n    House_02 [tap]\n", game.Output.Substring(game.Output.LastIndexOf("> show")));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The house is tapped while it is off the screen, and one chair 13202 is collected from the
    /// mail's slot 5. The locator shows in the next dump, and clicking it brings the house into
    /// view so that its action panel opens on the tap.
    /// </summary>
    [Fact]
    public async Task AChairFromTheMailFliesHomeAndTheHouseLocatorsTapTurnsTheCameraToTheHouse()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/House_01\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/4-MailBox\n" +
            "frames 60\n" +
            "click UI Root/MailBox Widget/Child/Panel/Scroll/Grid/Slot 5/Child/Collect\n" +
            "frames 150\n" +
            "click UI Root/MailBox Widget/Child/Close\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/House Locator Widget\n" +
            "frames 60\n" +
            "tap World/WildGroup/House_01\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("House_01 is off the screen", game.Output);
        Assert.Contains("MailReadAck Result=Success FurnitureChangeList=[FurnitureItemChangeCount(FurnitureRef=13202 DeltaItemCount=1)]", game.ServerLog);
        string first = game.Output.Substring(game.Output.IndexOf("> show"));
        Assert.Contains("\n  House Locator Widget\n    Child\n      BG\n      Icon\n", first);
        // Tapped: the locator goes, and the house stands in view to be tapped.
        string shown = game.Output.Substring(game.Output.LastIndexOf("> show"));
        // The tap removes the locator's Child; only that nesting is checked.
        Assert.DoesNotContain("House Locator Widget\n    Child", shown);
        Assert.Contains("BuildingEnter [button]", shown);
        // The count is taken over all Output, so the message appears only for the first tap, when
        // the house is off the screen.
        Assert.Equal(1, Regex.Matches(game.Output, "House_01 is off the screen").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The town data is copied, then the coins are lowered from 1000 to 60 and plank 13101 from 2
    /// to 0. The aquarium's upgrade (100 coins and one plank, as the earlier upgrade test logs) now
    /// lacks both, and the two Count clicks buy them.
    /// </summary>
    [Fact]
    public async Task TheAquariumLackingAPlankAndCoinsIsUpgradedOnceAfterBothAreBought()
    {
        string data = PlayerSession.TownDataWith("{}", out string folder);
        string town = System.IO.Path.Combine(folder, "town.json");
        // If the exact text "Coin": 1000 is absent, Replace changes nothing and the session runs
        // on the unchanged copy.
        System.IO.File.WriteAllText(town, System.IO.File.ReadAllText(town).Replace("\"Coin\": 1000", "\"Coin\": 60"));
        string building = System.IO.Path.Combine(folder, "town.building.json");
        System.IO.File.WriteAllText(building, System.IO.File.ReadAllText(building)
            .Replace("{ \"BarnItemRef\": 13101, \"BarnItemCount\": 2 }", "{ \"BarnItemRef\": 13101, \"BarnItemCount\": 0 }"));
        PlayerSession game = await PlayerSession.Play(
            "frames 300\ntap World/WildGroup/Aquarium_01\nclick UI Root/Target Action Widget/Child/Buttons/BuildingUpgrade\nframes 30\n" +
            "click UI Root/BuildingUpgrade Widget/Child/Button\nframes 10\nclick UI Root/BuildingUpgrade Widget/Requirement/Child/OK\nframes 30\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\nclick UI Root/CrystalPayment Widget/Child/Count\nframes 150\nquit\n", data);

        // The upgrade goes out once, after the plank and the coins are both bought.
        Assert.Matches("BarnItemBuyNowReq(.*\n)+.*CoinBuyNowReq(.*\n)+.*AquariumUpgradeReq", game.ServerLog);
        Assert.Single(Regex.Matches(game.ServerLog, "AquariumUpgradeReq"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    /// <summary>
    /// The jam set's detail is opened and left, then the garden set's detail at slot 1 and its
    /// first item. The Buy click must find its button active and send ArtifactItemBuyReq.
    /// </summary>
    [Fact]
    public async Task AThemeSetWithoutExchangesLeavesTheNextSetsBuyButton()
    {
        const string Store = "UI Root/Prop Store Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick UI Root/Main HUD Widget/LB/H/Grid/PropShop\n" +
            "click " + Store + "PickSetList/Grid/Slot 0/Detail\nclick " + Store + "L/Back\n" +
            "click " + Store + "PickSetList/Grid/Slot 1/Detail\nclick " + Store + "L/ItemList/Grid/Item 0\n" +
            "click " + Store + "R/Buttons/Buy\nframes 60\nquit\n", PlayerSession.TownDataWith(JamSet, out _));

        // The jam set has nothing to exchange; the garden set after it sells its bench.
        Assert.DoesNotContain("no active object " + Store + "R/Buttons/Buy", game.Output);
        Assert.Contains("ArtifactItemBuyReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
