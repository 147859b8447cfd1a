using System.Threading.Tasks;
using Xunit;

// Fishing's jobs as a person plays them, on stubs/Server/town.fishing.json: two floats (14001) in
// the barn, none of the gold ones (14002); the sea and the river beside the pond.
public class FishingTests
{
    const string Cast =
        "frames 100\n" +
        "tap World/Ground/Sea\n" +
        "click UI Root/Target Action Widget/Child/Buttons/FloatThrow\n" +
        "frames 600\n" +
        "show\n" +
        "drag UI Root/Fishing Rod Widget/Child/Buttons/14001 World/Ground/Sea\n" +
        "frames 60\n" +
        "show\n";

    // The show that follows the command (up to the next command).
    static string After(string output, string command)
    {
        string shown = output.Substring(output.IndexOf(command) + command.Length);
        int next = shown.IndexOf("\n> ");
        return next < 0 ? shown : shown.Substring(0, next);
    }

    [Fact]
    public async Task AFloatCastOnTheSeaCatchesASeaFish()
    {
        PlayerSession game = await PlayerSession.Play(Cast + "quit\n");

        // The rod widget counted the two floats (the gold one greyed at 0); the cast caught the
        // sea fish, shown with its name and size as the newest fish of the net (the carp of the
        // data is older).
        string rod = After(game.Output, "> frames 600\n> show");
        Assert.Matches("14001 \\[trigger\\]\n( +.*\n)*? +Count \"2\"", rod);
        Assert.Matches("14002 \\[trigger\\]\n( +.*\n)*? +Count \"0\"", rod);
        string result = After(game.Output, "> frames 60\n> show");
        Assert.Contains("Name \"Mackerel\"", result);
        Assert.Contains("Size \"3.0kg\"", result);
        Assert.Contains("UIState FishingResult", result);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheKeepNetShowsItsFishAndAFilletTakesItOut()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/MenuBar\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/1-FishKeepnet\n" +
            "show\n" +
            "click UI Root/Fishing Result Widget/Child/Button/FilletButton\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        string keepnet = After(game.Output, "/SubMenu/1-FishKeepnet\n> show");
        Assert.Contains("Name \"Carp\"", keepnet);
        Assert.Contains("Size \"2.5kg\"", keepnet);
        // The fillet took the only fish out of the net, its HUD button is gone, and the fillet
        // went into the barn.
        string filleted = After(game.Output, "> frames 30\n> show");
        Assert.DoesNotContain("1-FishKeepnet", filleted);
        Assert.Contains("UIState Normal", filleted);
        Assert.Contains("FishFilletAck Result=Success BarnChangeList=[BarnItemChangeCount(BarnItemRef=14201 DeltaItemCount=1)]", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AKeptFishMovesFromTheKeepNetIntoItsTank()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/MenuBar\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/1-FishKeepnet\n" +
            "click UI Root/Fishing Result Widget/Child/Button/KeepButton\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // The carp went into the river tank and out of the net, whose HUD button is gone.
        Assert.Contains("AquariumFishAddAck Result=Success AquariumChangeList=[AquariumChangeFishAdd(NewFish(FishNo=2 FishRef=14101 Grade=1 FishSize=2500 Habitat=River))] FishKeepnetChangeList=[FishKeepnetChangeRemove(Index=0)]", game.ServerLog);
        Assert.DoesNotContain("1-FishKeepnet", After(game.Output, "> frames 30\n> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFullSeaTankOpensTheAquariumWhereAReleaseMakesRoom()
    {
        PlayerSession game = await PlayerSession.Play(Cast +
            "click UI Root/Fishing Result Widget/Child/Button/KeepButton\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Fishing Message Widget/Yes\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Aquarium Widget/Child/R/Sea/1/Button\n" +
            "click UI Root/Aquarium Widget/ReleaseWidget/Child/ReleaseView/Release\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // The sea tank holds one fish, so the mackerel is not kept: the message says the tank
        // is full, and its button opens the aquarium on the sea tank.
        Assert.Contains("MSG_AquariumFull", After(game.Output, "KeepButton\n> frames 30\n> show"));
        string aquarium = After(game.Output, "/Yes\n> frames 30\n> show");
        Assert.Matches("Sea \\[button\\]\n +Active\n +Qty \"1/1\"", aquarium);
        Assert.Matches("River \\[button\\]\n +Inactive\n +Qty \"0/2\"", aquarium);
        Assert.Contains("Name \"Mackerel\"", aquarium);
        Assert.Contains("Fee \"120 / hour\"", aquarium);
        // Released, the tank is empty.
        string released = After(game.Output, "/Release\n> frames 30\n> show");
        Assert.Matches("Sea \\[button\\]\n +Active\n +Qty \"0/1\"", released);
        Assert.Contains("NoFish", released);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheGuidebookShowsTheCarpsRecordAndPaysItsGradeReward()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "tap World/Ground/FishGuidebook\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FishGuidebookSelect\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Fish Guidebook Widget/Child/Pages/2/Front/Content/Reward/Grid/1/On/Qty/Icon\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // The carp's pages: name, habitat, its record and star, the first grade's reward of one
        // crystal to claim; the mackerel's page is not caught yet.
        string book = After(game.Output, "> frames 30\n> show");
        Assert.Contains("Name \"Carp\"", book);
        Assert.Contains("Value \"River\"", book);
        Assert.Matches("Record\n +Value \"2.5kg\"\n +Star\n +1\n", book);
        Assert.Matches("Grid\n +1\n +On\n +Qty\n +Value \"1\"", book);
        Assert.Contains("Not caught yet.", book);
        // Claimed: a check instead of the amount, and the crystal in the HUD (10 + 1).
        string claimed = After(game.Output, "/Grid/1/On/Qty/Icon\n> frames 30\n> show");
        Assert.Matches("Grid\n +1\n +On\n +Qty\n +Check\n +2\n", claimed);
        Assert.Contains("Crystal [button]\n          Value \"11\"", claimed);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ThePondContestListsItsPlayersTakesThePlayerInAndShowsThePaper()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click UI Root/Main HUD Widget/RUnsafe/H/PondFishing\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Pond Fishing Widget/Child/Contest/Join\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Pond Fishing Widget/Child/Tabs/1/Off/Button\n" +
            "frames 200\n" +
            "show\n" +
            "quit\n");

        // Anna and Ben by rank with their total weight, the time left, a Join button.
        string contest = After(game.Output, "/PondFishing\n> frames 30\n> show");
        Assert.Matches("Rank \"1\"\n +Name \"Anna\"\n +Weight \"5.0kg\"\n( +.*\n)+ +Rank \"2\"\n +Name \"Ben\"\n +Weight \"2.5kg\"", contest);
        Assert.Matches("Time \"\\d+d ", contest);
        Assert.Contains("Join [button]", contest);
        // Joined: the player is third, with no fish, and Join is gone.
        string joined = After(game.Output, "/Join\n> frames 30\n> show");
        Assert.Matches("Rank \"3\"\n +Name \"Player\"\n +Weight \"0.0kg\"", joined);
        Assert.DoesNotContain("Join [button]", joined);
        // The paper tab: two papers, an hour to go.
        string paper = After(game.Output, "/Off/Button\n> frames 200\n> show");
        Assert.Matches("Paper\n +Count \"2\"\n +Time \"59m", paper);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheRaftComesForCrystalsTakesItsBoxesAndLeavesWithItsCoins()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "tap World/Ground/Dock\n" +
            "click UI Root/Target Action Widget/Child/Buttons/ShipStuff\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Raft Wait Widget/Child/Button\n" +
            "click UI Root/Raft Wait Widget/Child/Button\n" +
            "frames 90\n" +
            "show\n" +
            "click UI Root/Raft Widget/Child/Boxes/11\n" +
            "click UI Root/Raft Widget/Child/BoxMenu/Supply\n" +
            "click UI Root/Raft Widget/Child/Close\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/MenuBar\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/1-FishKeepnet\n" +
            "click UI Root/Fishing Result Widget/Child/Button/FilletButton\n" +
            "frames 30\n" +
            "tap World/Ground/Dock\n" +
            "click UI Root/Target Action Widget/Child/Buttons/ShipStuff\n" +
            "click UI Root/Raft Widget/Child/Boxes/12\n" +
            "click UI Root/Raft Widget/Child/BoxMenu/Supply\n" +
            "frames 30\n" +
            "click UI Root/Raft Widget/Child/Boxes/13\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Raft Widget/Child/Send\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // Twenty minutes to wait, two crystals to skip.
        string wait = After(game.Output, "/ShipStuff\n> frames 30\n> show");
        Assert.Matches("Value \"19m \\d+s\"", wait);
        Assert.Contains("Button [button]\n        Value \"2\"", wait);
        // Skipped: the boxes ask two floats (held) and a fillet (none yet, in red); Send waits.
        string raft = After(game.Output, "> frames 90\n> show");
        Assert.Matches("11 \\[button\\]\n +Active\n +Icon\n +Count \"2/2\"", raft);
        Assert.Matches("12 \\[button\\]\n +Active\n +Icon\n +Count \"\\[FC321D\\]0\\[-\\]/1\"", raft);
        Assert.Contains("Send [button, disabled]", raft);
        Assert.Contains("Value \"8\"", raft);
        // Box 13, which Ann filled, waits to be taken in (its helper's mark). With the carp
        // filleted and Ann's box taken in, all are filled and the raft leaves with 20 coins.
        Assert.Matches("13 \\[button\\]\n +Closed\n +Helper\n +Help\n", raft);
        string filled = After(game.Output, "/Boxes/13\n> frames 30\n> show");
        Assert.Matches("12 \\[button\\]\n +Closed\n +Checked", filled);
        Assert.Matches("13 \\[button\\]\n +Closed\n +Helper\n +Check\n", filled);
        Assert.Contains("Send [button]", filled);
        Assert.Contains("Value \"1,020\"", After(game.Output, "/Send\n> frames 30\n> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheDragonBoatsCrateTakesAFloatAndASecondBoatIsBuiltForItsCoins()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "tap World/Ground/DeliveryPot\n" +
            "click UI Root/Target Action Widget/Child/Buttons/AirShipStuff\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/DragonBoat Widget/Child/Boats/1/Exist/Boat-Send/ItemGrid/0\n" +
            "click UI Root/DragonBoat Widget/Child/ActionMenu/Supply\n" +
            "frames 30\n" +
            "click UI Root/DragonBoat Widget/Child/Boats/2/Empty/Button-Build\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // The first boat's crates ask a float (two held) and a gold float (none, in red); the
        // second boat may be built for 200 coins.
        string boats = After(game.Output, "/AirShipStuff\n> frames 30\n> show");
        Assert.Contains("Count \"2/1\"", boats);
        Assert.Contains("Count \"[FC321D]0[-]/1\"", boats);
        Assert.Matches("Button-Build \\[button\\]\n +Gold\n +Qty \"200\"", boats);
        // The float went in (its crate capped), the second boat came with its crates, for 200 coins.
        string after = After(game.Output, "/Button-Build\n> frames 30\n> show");
        Assert.Matches("ItemGrid\n +0 \\[button\\]\n +Item\n +Cap\n +Close\n", after);
        Assert.Matches("2\n +Exist\n +Boat-Send\n", after);
        Assert.Contains("Value \"800\"", after);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // Joins the contest, lands the pond's carp (each drag holds the reel for a moment, the line
    // slackens between them; seven land it) and opens the contest.
    static readonly string JoinAndLandACarp =
        "click UI Root/Main HUD Widget/RUnsafe/H/PondFishing\n" +
        "click UI Root/Pond Fishing Widget/Child/Contest/Join\n" +
        "click UI Root/Pond Fishing Widget/Child/Close\n" +
        "frames 30\n" +
        "tap World/Ground/Pond\n" +
        "click UI Root/Target Action Widget/Child/Buttons/PondSelect\n" +
        "frames 10\n" +
        "show\n" +
        string.Concat(System.Linq.Enumerable.Repeat("drag UI Root/Pond Fishing Reel Widget UI Root/Pond Fishing Reel Widget/Child/Tension\n", 7)) +
        "frames 30\n" +
        "click UI Root/Main HUD Widget/RUnsafe/H/PondFishing\n" +
        "frames 30\n" +
        "show\n";

    [Fact]
    public async Task AFishReeledInFromThePondJoinsThePlayersContestRecord()
    {
        PlayerSession game = await PlayerSession.Play("frames 100\n" + JoinAndLandACarp + "quit\n");

        // The carp bit: the reel's gauges show.
        string reeling = After(game.Output, "/PondSelect\n> frames 10\n> show");
        Assert.Matches("Pond Fishing Reel Widget\n +Child\n +Distance \\[bar [\\d.]+\\]\n +Tension \\[bar [\\d.]+\\]\n", reeling);
        Assert.Contains("UIState PondFishing", reeling);
        // Landed, its 1.5 kg are the player's in the contest.
        string contest = After(game.Output, "/RUnsafe/H/PondFishing\n> frames 30\n> show");
        Assert.Matches("Rank \"3\"\n +Name \"Player\"\n +Weight \"1.5kg\"", contest);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFeedInAFriendsAquariumPaysTheFeederAndTheLastOneLeavesTheCoolTime()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\n" +
            "frames 100\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\n" +
            "frames 300\n" +
            "tap World/WildGroup/Aquarium_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\n" +
            "frames 200\n" +
            "tap Aquarium_01_Interior/SeaTank\n" +
            "click UI Root/Target Action Widget/Child/Buttons/AquariumTankFeed\n" +
            "frames 150\n" +
            "tap Aquarium_01_Interior/RiverTank\n" +
            "click UI Root/Main HUD Widget/L/H/Grid/FishFeed\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // In Ann's aquarium the one feed left went to the sea tank for ten coins; none is left
        // for the river tank, and the HUD's tip tells the time to the next.
        string shown = After(game.Output, "/FishFeed\n> frames 30\n> show");
        Assert.Contains("Coin [button]\n          Value \"1,010\"", shown);
        Assert.DoesNotContain("AquariumTankFeed", shown);
        Assert.Matches("Desc \"Feed a friend's fish.\"\n +Inner1\n +Button\n +Label \"\\d+m", shown);
        Assert.Contains("AquariumFishFeedAck Result=Success AquariumChangeList=[AquariumChangeFishTankState(Habitat=Sea HelperId=1001)]", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheAquariumsCoinsAreCollectedOnce()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/MenuBar\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/1-FishKeepnet\n" +
            "click UI Root/Fishing Result Widget/Child/Button/KeepButton\n" +
            "frames 150\n" +
            "tap World/WildGroup/Aquarium_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/AquariumReward\n" +
            "frames 150\n" +
            "tap World/Ground/Pond\n" +
            "tap World/WildGroup/Aquarium_01\n" +
            "show\n" +
            "quit\n");

        // Kept, the carp joined the mackerel, whose coins reach the aquarium's limit of 100; once
        // collected, the button is gone.
        string shown = After(game.Output, "/Aquarium_01\n> show");
        Assert.Contains("Coin [button]\n          Value \"1,100\"", shown);
        Assert.DoesNotContain("AquariumReward", shown);
        Assert.Contains("BuildingEnter [button]", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AClosedContestsRewardOpensItselfAndPaysLevelPointsAndFame()
    {
        // Bob's contest, which the player leads, closes twenty seconds after the server's start;
        // the frames here take at least ten milliseconds each, so it has closed by the click.
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\n" +
            "frames 100\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 1/FriendView/Button\n" +
            "frames 300\n" +
            "frames 2000\n" +
            "show\n" +
            "click UI Root/Pond Fishing Widget/Child/Contest/Reward\n" +
            "frames 20\n" +
            "click UI Root/Pond Fishing Widget/Child/Close\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n", "", "--sleep 10");

        // Closed, the contest's widget opened by itself with its reward to take and the HUD's
        // button marked.
        string closed = After(game.Output, "> frames 2000\n> show");
        Assert.Matches("PondFishing \\[button\\]\n +Reward\n", closed);
        Assert.Matches("Rank \"1\"\n +Name \"Player\"\n +Weight \"4.5kg\"", closed);
        Assert.Contains("Reward [button]\n      Close [button]", closed);
        // Taken: two fish's twenty level points and thirty fame; the contest's button is gone.
        Assert.Contains("PondFishingContestRewardCollectAck Result=Ok LevelChangeList=[AvatarLevelChangeExp(NewLevel=10 NewExp=20 NewMaxExp=30 DeltaExp=20)] FameChangeList=[FameChangeFame(OldFameRef=1 NewFameRef=2 NewFamePoint=30)]", game.ServerLog);
        string taken = After(game.Output, "/Close\n> frames 30\n> show");
        Assert.DoesNotContain("PondFishing [button]", taken);
        Assert.Contains("UIState Normal", taken);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFilledDragonBoatSailsComesBackForACrystalAndBringsItsReward()
    {
        const string Boat = "UI Root/DragonBoat Widget/Child/Boats/2";
        // At level 1 the order is BoatOrder's first row's: held goods.
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "tap World/Ground/DeliveryPot\n" +
            "click UI Root/Target Action Widget/Child/Buttons/AirShipStuff\n" +
            "frames 30\n" +
            "click " + Boat + "/Empty/Button-Build\n" +
            "frames 60\n" +
            "click " + Boat + "/Exist/Boat-Send/ItemGrid/0\n" +
            "click UI Root/DragonBoat Widget/Child/ActionMenu/Supply\n" +
            "frames 60\n" +
            "click " + Boat + "/Exist/Boat-Send/ItemGrid/1\n" +
            "click UI Root/DragonBoat Widget/Child/ActionMenu/Supply\n" +
            "frames 60\n" +
            "click " + Boat + "/Exist/Boat-Send/ItemGrid/2\n" +
            "click UI Root/DragonBoat Widget/Child/ActionMenu/Supply\n" +
            "frames 100\n" +
            "show\n" +
            "click " + Boat + "/RemainTime/Button-Skip\n" +
            "frames 600\n" +
            "show\n" +
            "click " + Boat + "/Button-Reward\n" +
            "frames 600\n" +
            "show\n" +
            "quit\n", LevelOne(out _));

        // The new boat's three crates (its BoatOrder row's) took the held goods they asked: it sails
        // for its order's eight to ten minutes, a crystal to skip.
        string sailing = After(game.Output, "/Supply\n> frames 100\n> show");
        Assert.Matches("RemainTime\n +Button-Skip \\[button\\]\n +Qty \"1\"\n +Label \"Back in \\d+m", sailing);
        // Its reward slots hold no crate's label (Free, Help, Close, Helper).
        Assert.Matches("Boat-Receive\n +Dragon\n +ItemGrid\n +0 \\[button\\]\n +Item\n +Cap\n +IconBG\n +Icon\n +Count\n +1 \\[button\\]", sailing);
        // Skipped: back with its reward to take.
        string back = After(game.Output, "/Button-Skip\n> frames 600\n> show");
        Assert.Contains("Crystal [button]\n          Value \"9\"", back);
        Assert.Matches("Boat-Receive\n +Dragon\n +ItemGrid\n +0 \\[button\\]\n +Item\n +Cap\n +IconBG\n +Icon\n +Count \"3\"\n +Button-Reward \\[button\\]", back);
        // The order's reward (three fillets) taken into the barn; the boat asks for its goods again.
        Assert.Contains("BoatRewardCollectAck Result=OK BarnChangeList=[BarnItemChangeCount(BarnItemRef=14201 DeltaItemCount=3)]", game.ServerLog);
        string taken = After(game.Output, "/Button-Reward\n> frames 600\n> show");
        Assert.Matches("2\n +Exist\n +Boat-Send\n", taken);
        Assert.DoesNotContain("Button-Reward", taken);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheDeliveryPotFollowsItsBoatBuiltSentOffAndCalledBack()
    {
        const string Boat = "UI Root/DragonBoat Widget/Child/Boats/2/";
        // At level 1 the order is BoatOrder's first row's: held goods.
        string fill = "";
        for (int crate = 0; crate < 3; crate++)
        {
            // The first crate filled, a click on it shows its tooltip.
            fill += "click " + Boat + "Exist/Boat-Send/ItemGrid/" + crate + "\nclick UI Root/DragonBoat Widget/Child/ActionMenu/Supply\nframes 60\n" +
                (crate == 0 ? "click " + Boat + "Exist/Boat-Send/ItemGrid/0\nshow\n" : "");
        }
        PlayerSession game = await PlayerSession.Play("frames 100\ntap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\n" +
            "click " + Boat + "Empty/Button-Build\nframes 60\nshow\n" + fill + "frames 1200\nshow\nclick " + Boat + "RemainTime/Button-Skip\nframes 300\nshow\nquit\n",
            LevelOne(out _));

        // Built: its note and its dragon are on the pot at once.
        Assert.Contains("        Paper2\n        Dragon1\n", After(game.Output, "/Button-Build\n> frames 60\n> show"));
        Assert.Contains("        Dragon2\n          Model\n", After(game.Output, "/Button-Build\n> frames 60\n> show"));
        // A filled crate tells the trip's minutes, the longest of its order's row.
        Assert.Contains("Label \"The trip takes up to 10 minutes.\"", After(game.Output, "/ItemGrid/0\n> show"));
        // Its last crate sends it off: its dragon leaves; the wait skipped, it comes back.
        Assert.Contains("        Dragon2\n    FishGuidebook", After(game.Output, "> frames 1200\n> show"));
        Assert.Matches("Depart\n(.*\n)*\\[Log\\] CoolTime Skipped & Arrive\n", game.Log);
        Assert.Contains("        Dragon2\n          Model\n", After(game.Output, "/Button-Skip\n> frames 300\n> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ABoatsRewardTakenBringsANewOrderOfWhatTheTownsFactoriesMake()
    {
        // Boat 1's other two crates filled: its float's crate sends it off.
        const string Boat = "UI Root/DragonBoat Widget/Child/Boats/1";
        PlayerSession game = await PlayerSession.Play(
            "frames 100\ntap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\n" +
            "click " + Boat + "/Exist/Boat-Send/ItemGrid/0\nclick UI Root/DragonBoat Widget/Child/ActionMenu/Supply\nframes 300\n" +
            "click " + Boat + "/RemainTime/Button-Skip\nframes 600\n" +
            "click " + Boat + "/Button-Reward\nframes 600\nshow\nquit\n",
            BoatOneWithCratesClosed(2, 3));

        // Its next order is drawn from the row of the avatar's level (10: row 2, FactoryCheckPml
        // 1000): the cracker that the town's food dryer makes, none held.
        Assert.Contains("BoatRewardCollectAck Result=OK BarnChangeList=[BarnItemChangeCount(BarnItemRef=14201 DeltaItemCount=3)] BoatChangeList=[BoatChangeSet(NewBoat(BoatRef=1 BoatState=1 BoxList=[BoxNo=1 BoxState=Open HelpState=1 HelperId=0 ItemRef=12005 ItemCount=1]", game.ServerLog);
        Assert.Matches("ItemGrid\n +0 \\[button\\]\n +Item\n +IconBG\n +Icon\n +Count \"\\[FC321D\\]0\\[-\\]/1\"\n +2\n", After(game.Output, "/Button-Reward\n> frames 600\n> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheLastCrateFilledSlidesTheBoatOutAndThenShowsItsTrip()
    {
        // Boat 1's float crate is its last open one.
        PlayerSession game = await PlayerSession.Play(
            "frames 100\ntap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\n" +
            "click UI Root/DragonBoat Widget/Child/Boats/1/Exist/Boat-Send/ItemGrid/0\nclick UI Root/DragonBoat Widget/Child/ActionMenu/Supply\nshow\nframes 150\nshow\nquit\n",
            BoatOneWithCratesClosed(2, 3));

        // The loading boat stays in view while it slides out (four seconds); then the slot shows it sailing.
        string sliding = After(game.Output, "/Supply\n> show");
        Assert.Matches("1\n +Exist\n +Boat-Send\n", sliding);
        Assert.DoesNotContain("Back in", sliding);
        Assert.Matches("1\n +Exist\n +Boat-Receive\n( +.*\n)*? +RemainTime\n( +.*\n)*? +Label \"Back in", After(game.Output, "> frames 150\n> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheHelpedCrateTakenInLastSendsTheBoat()
    {
        // Boat 1's own two crates filled: the crate that Ann filled is taken in last.
        PlayerSession game = await PlayerSession.Play(
            "frames 100\ntap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\n" +
            "click UI Root/DragonBoat Widget/Child/Boats/1/Exist/Boat-Send/ItemGrid/2\nframes 60\nshow\nquit\n",
            BoatOneWithCratesClosed(1, 2));

        Assert.Contains("BoatBoxHelpCloseAck Result=OK", game.ServerLog);
        Assert.Matches("1\n +Exist\n +Boat-Receive\n( +.*\n)*? +RemainTime\n( +.*\n)*? +Label \"Back in", After(game.Output, "/ItemGrid/2\n> frames 60\n> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The server's data with two of boat 1's crates filled (closed): the third is the last open one
    // (2 and 3 closed: its float's crate; 1 and 2 closed: the crate that Ann filled).
    static string BoatOneWithCratesClosed(int first, int second)
    {
        PlayerSession.TownDataWith("{}", out string folder);
        string fishing = System.IO.Path.Combine(folder, "town.fishing.json");
        System.IO.File.WriteAllText(fishing, System.IO.File.ReadAllText(fishing)
            .Replace("{ \"BoxNo\": " + first + ", \"BoxState\": \"Open\"", "{ \"BoxNo\": " + first + ", \"BoxState\": \"Closed\"")
            .Replace("{ \"BoxNo\": " + second + ", \"BoxState\": \"Open\"", "{ \"BoxNo\": " + second + ", \"BoxState\": \"Closed\""));
        return "--data \"" + System.IO.Path.Combine(folder, "town.json") + "\"";
    }

    // The server's data with the avatar at level 1; its folder given out.
    static string LevelOne(out string folder)
    {
        return PlayerSession.TownDataAtLevel(1, out folder);
    }

    // The boats shown in the town of that data with no boat (town.fishing.json left out), where the
    // first boat is added at login.
    static async Task<PlayerSession> OpenBoatsWithNoBoat(string data, string folder)
    {
        System.IO.File.Delete(System.IO.Path.Combine(folder, "town.fishing.json"));
        PlayerSession game = await PlayerSession.Play(
            "frames 100\ntap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\nshow\nquit\n", data);
        Assert.DoesNotContain("[Exception]", game.Log);
        return game;
    }

    [Fact]
    public async Task ALevelOnePlayerWithNoBoatGetsBoat1AndMayBuildBoat2()
    {
        string data = LevelOne(out string folder);
        PlayerSession game = await OpenBoatsWithNoBoat(data, folder);

        // The first boat added at login is boat 1, with a crate; boat 2 may be built next.
        Assert.Contains("BoatChangeList=[BoatChangeSet(NewBoat(BoatRef=1 BoatState=1 BoxList=[BoxNo=1 ", game.ServerLog);
        Assert.Matches("Boats\n +1\n +Exist\n( +.*\n)*? +2\n +Empty\n +Button-Build \\[button\\]", After(game.Output, "/AirShipStuff\n> frames 30\n> show"));
    }

    [Fact]
    public async Task ANewBoatsOrderHasCratesWhenTheTownsOnlyFactoryIsStillBuilding()
    {
        // The food dryer not built yet: nothing that the town makes passes the order's row (level
        // 10: FactoryCheckPml 1000).
        string data = PlayerSession.TownDataWith("{ \"TownBag\": { \"FactoryList\": [ { \"FactoryNo\": 1, \"FactoryRef\": 12001, \"Pos\": { \"X\": 26, \"Y\": 8 }, " +
            "\"Direction\": \"South\", \"State\": \"WaitForBuild\", \"BuildAt\": \"now+00:10:00\", \"Capacity\": 2 } ] } }", out string folder);
        System.IO.File.Delete(System.IO.Path.Combine(folder, "town.production.json"));
        PlayerSession game = await OpenBoatsWithNoBoat(data, folder);

        // The check is not made: boat 1 asks the row's three crates of other goods.
        Assert.Matches("NewBoat\\(BoatRef=1 BoatState=1 BoxList=\\[BoxNo=1 .*BoxNo=3 ", game.ServerLog);
        Assert.Matches("ItemGrid\n +0 \\[button\\]\n( +.*\n){4} +1 \\[button\\]\n( +.*\n){4} +2 \\[button\\]", After(game.Output, "/AirShipStuff\n> frames 30\n> show"));
    }

    [Fact]
    public async Task ABoatAwayAtLoginShowsItsTimeAndItsDragonLandsWhenItIsBack()
    {
        // Boat 2 away for eight minutes; boat 1 back twenty seconds after the server starts.
        string data = PlayerSession.TownDataWith("{ \"TownBag\": { \"BoatList\": [ { \"BoatRef\": 2, \"BoatState\": 0, \"RewardAt\": \"now+00:08:00\", \"BoxList\": [] } ] } }", out string folder);
        string fishing = System.IO.Path.Combine(folder, "town.fishing.json");
        System.IO.File.WriteAllText(fishing, System.IO.File.ReadAllText(fishing).Replace("\"BoatState\": 1,", "\"BoatState\": 0, \"RewardAt\": \"now+00:00:20\", \"RewardList\": [ { \"ItemRef\": 14201, \"Count\": 3 } ],"));
        PlayerSession game = await PlayerSession.Play(
            "frames 100\ntap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\nshow\nframes 3000\nshow\nquit\n", data);

        Assert.Matches("2\n +Exist\n( +.*\n)*? +RemainTime\n +Button-Skip \\[button\\]\n +Qty \"1\"\n +Label \"Back in [78]m", After(game.Output, "/AirShipStuff\n> frames 30\n> show"));
        // Its bar shows the share of its trip still left (of its order's longest, ten minutes).
        Assert.Matches("Back in [78]m\"\n +Progress \\[bar 0\\.[78]\\d\\]", After(game.Output, "/AirShipStuff\n> frames 30\n> show"));
        // Boat 1's dragon landed with its rider; its reward is there to take.
        Assert.Matches("1\n +Exist\n( +.*\n)*? +Button-Reward \\[button\\]\n +2\n", After(game.Output, "> frames 3000\n> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ABoatBackBeforeTheWidgetOpensShowsItsRewardToTake()
    {
        const string Boat = "UI Root/DragonBoat Widget/Child/Boats/2";
        PlayerSession game = await PlayerSession.Play(
            "frames 100\ntap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\n" +
            "click " + Boat + "/Button-Reward\nframes 300\nshow\nquit\n",
            PlayerSession.TownDataWith("{ \"TownBag\": { \"BoatList\": [ { \"BoatRef\": 2, \"BoatState\": 0, \"RewardAt\": \"2026-01-01T00:00:00\", \"BoxList\": [], " +
                "\"RewardList\": [ { \"ItemRef\": 14201, \"Count\": 3 } ] } ] } }", out _));

        // Taken into the barn; the boat asks its new order.
        Assert.Contains("BoatRewardCollectAck Result=OK BarnChangeList=[BarnItemChangeCount(BarnItemRef=14201 DeltaItemCount=3)]", game.ServerLog);
        Assert.Matches("2\n +Exist\n +Boat-Send\n", After(game.Output, "/Button-Reward\n> frames 300\n> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ADragonBoatsHelpedCrateIsTakenInAnotherAsksForHelpAndAFriendsIsFilled()
    {
        const string Boats = "UI Root/DragonBoat Widget/Child/Boats/1/Exist/Boat-Send/ItemGrid/";
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "tap World/Ground/DeliveryPot\n" +
            "click UI Root/Target Action Widget/Child/Buttons/AirShipStuff\n" +
            "frames 30\n" +
            "click " + Boats + "2\n" +
            "frames 60\n" +
            "click " + Boats + "1\n" +
            "click UI Root/DragonBoat Widget/Child/ActionMenu/NeedHelp\n" +
            "frames 60\n" +
            "show\n" +
            "click UI Root/DragonBoat Widget/Child/Close\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\n" +
            "frames 100\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\n" +
            "frames 400\n" +
            "tap World/Ground/DeliveryPot\n" +
            "click UI Root/Target Action Widget/Child/Buttons/AirShipStuff\n" +
            "frames 30\n" +
            "click " + Boats + "0\n" +
            "click UI Root/DragonBoat Widget/Child/HelpMenu/Help\n" +
            "frames 100\n" +
            "show\n" +
            "quit\n");

        // The crate that Ann filled is taken in (its order's OwnerFame, six): closed with her photo,
        // no more asking. The gold float's crate, which the player cannot fill, asks for help.
        string asked = After(game.Output, "/NeedHelp\n> frames 60\n> show");
        Assert.Matches("2 \\[button\\]\n +Item\n +Cap\n +Helper\n +Icon\n", asked);
        Assert.Contains("BoatBoxHelpCloseAck Result=OK FameChangeList=[FameChangeFame(OldFameRef=1 NewFameRef=2 NewFamePoint=6)]", game.ServerLog);
        Assert.Matches("1 \\[button\\]\n +Item\n +IconBG\n +Icon\n +Count \"\\[FC321D\\]0\\[-\\]/1\"\n +Help\n", asked);
        // In Ann's town her asking crate took a float: capped with the helper's photo; the order's
        // helper rewards: three fame, two hearts and a farmer's ticket.
        string helped = After(game.Output, "/Help\n> frames 100\n> show");
        Assert.Matches("0 \\[button\\]\n +Item\n +Cap\n +Helper\n", helped);
        Assert.Contains("Heart [button]\n          Value \"12\"", helped);
        Assert.Contains("TicketChangeList=[TicketItemChangeCount(TicketRef=15001 DeltaCount=1)] FameChangeList=[FameChangePoint(NewFamePoint=9)]", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFriendsRaftBoxThatAsksForHelpIsFilledForCoins()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\n" +
            "frames 100\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\n" +
            "frames 400\n" +
            "tap World/Ground/Dock\n" +
            "click UI Root/Target Action Widget/Child/Buttons/ShipStuff\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Raft Widget/Child/Boxes/11\n" +
            "click UI Root/Raft Widget/Child/BoxMenu/Supply\n" +
            "frames 100\n" +
            "show\n" +
            "quit\n");

        // Ann's raft is in: her box 11 asks for a float, which the player has; no Send for a visitor.
        string raft = After(game.Output, "/ShipStuff\n> frames 30\n> show");
        Assert.Matches("11 \\[button\\]\n +Active\n +Icon\n +Help\n +Count \"2/1\"", raft);
        Assert.DoesNotContain("Send [button", raft);
        // Filled: closed with the helper's check, ten coins for the player.
        string helped = After(game.Output, "/Supply\n> frames 100\n> show");
        Assert.Matches("11 \\[button\\]\n +Closed\n +Helper\n +Check\n", helped);
        Assert.Contains("Coin [button]\n          Value \"1,010\"", helped);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task OffTheScreenTheDockAndTheDeliveryPotShowLocatorsThatBringTheCameraBack()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "drag World/Ground/DeliveryPot World/Ground/Dock\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Raft Locator Widget\n" +
            "frames 100\n" +
            "show\n" +
            "click UI Root/DragonBoat Locator Widget\n" +
            "frames 100\n" +
            "show\n" +
            "quit\n");

        // Dragged away, the dock (its box 11 can take two floats) and the pot (boat 1 asks a float)
        // show their markers; a touch on one brings the camera back to its object.
        string[] shows = game.Output.Split("> show");
        Assert.Contains("  DragonBoat Locator Widget\n    Child\n      BG\n", shows[1]);
        Assert.Contains("  Raft Locator Widget\n    Child\n      BG\n", shows[1]);
        Assert.DoesNotContain("  Raft Locator Widget\n    Child\n", shows[2]);
        Assert.DoesNotContain("  DragonBoat Locator Widget\n    Child\n", shows[3]);
        Assert.Contains("  Raft Locator Widget\n    Child\n      BG\n", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // Boat 2 with a crate of two wheat (the silo holds five), and Cole in the contest with 1.0 kg.
    const string WheatCrateAndCole = "{ \"TownBag\": { " +
        "\"BoatList\": [ { \"BoatRef\": 2, \"BoatState\": 1, \"BoxList\": [ { \"BoxNo\": 1, \"BoxState\": \"Open\", \"HelpState\": 1, \"HelperId\": 0, \"ItemRef\": 101, \"ItemCount\": 2 } ] } ], " +
        "\"PondFishingContest\": { \"PlayerList\": [ { \"PlayerId\": 1103, \"Nickname\": \"Cole\", \"Rank\": 3, \"FishSizeList\": [ 1000 ], \"RewardFame\": 0, \"Rewarded\": false } ] } } }";

    [Fact]
    public async Task AWheatCrateTakesFromTheSiloAndAFriendsGoldFloatCrateIsNotHelpedWithoutOne()
    {
        const string Boats = "UI Root/DragonBoat Widget/Child/Boats/";
        PlayerSession game = await PlayerSession.Play(
            "frames 100\ntap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\n" +
            "click " + Boats + "2/Exist/Boat-Send/ItemGrid/0\nclick UI Root/DragonBoat Widget/Child/ActionMenu/Supply\nframes 30\n" +
            "click UI Root/DragonBoat Widget/Child/Close\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\nframes 100\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\nframes 400\n" +
            "tap World/Ground/DeliveryPot\nclick UI Root/Target Action Widget/Child/Buttons/AirShipStuff\nframes 30\n" +
            "click " + Boats + "1/Exist/Boat-Send/ItemGrid/1\nclick UI Root/DragonBoat Widget/Child/HelpMenu/Help\nframes 60\nquit\n",
            PlayerSession.TownDataWith(WheatCrateAndCole, out _));

        // The wheat left the silo; Ann's gold float crate asks for help, but the player holds none.
        Assert.Contains("BoatBoxSupplyAck Result=OK SiloChangeList=[SiloItemChangeCount(SiloItemRef=101 DeltaItemCount=-2)]", game.ServerLog);
        Assert.DoesNotContain("BoatBoxSupplyHelpReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AGoldFloatNotHeldIsNotCastAndALandedCarpRanksThePlayerAboveALighterCatch()
    {
        PlayerSession game = await PlayerSession.Play(
            Cast.Replace("14001", "14002") + "click UI Root/Fishing Rod Widget/Child/Close\nframes 30\n" + JoinAndLandACarp + "quit\n",
            PlayerSession.TownDataWith(WheatCrateAndCole, out _));

        Assert.DoesNotContain("FishingReq", game.ServerLog);
        // Joined fourth, the 1.5 kg carp puts the player third, over Cole's 1.0 kg.
        string contest = After(game.Output, "/RUnsafe/H/PondFishing\n> frames 30\n> show");
        Assert.Matches("Rank \"3\"\n +Name \"Player\"\n +Weight \"1.5kg\"", contest);
        Assert.Matches("Rank \"4\"\n +Name \"Cole\"\n +Weight \"1.0kg\"", contest);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheGuidebookOpenedAgainShowsEachSheetOnceAtTheCarp()
    {
        const string Open = "tap World/Ground/FishGuidebook\nclick UI Root/Target Action Widget/Child/Buttons/FishGuidebookSelect\nframes 30\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" + Open + "click UI Root/Fish Guidebook Widget/Child/Close\nframes 60\n" + Open + "show\nquit\n");

        // The old sheets are gone at once: the book opens at the carp's sheet, not at the cover.
        string reopened = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Matches("Pages\n +1\n +Back\n +Page \"1\"", reopened);
        Assert.DoesNotContain("Page \"0\"", reopened);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
