using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The town's production as a person plays it, on stubs/Server/town.production.json: a chicken
// coop (Ranch_01) with three hungry chickens and one with its egg ready, and two chicken feeds in
// the barn; two apple trees, the first ripe with three harvests left; a ripe beanstalk whose
// sixty beans the barn cannot take; the silo and the barn at their first grade; a food dryer
// (FoodDryer_01) of two slots, a cracker done in the first, a second one being built for 45
// minutes, a third whose build time is over (as a third coop's); two clams on beach slots
// (+Beach); a new fruit stand (Stand_01) of two feeds, an egg and a shell; a wild rabbit (+Animal,
// above level 5); two jam workshops (Workshop_01), the first with its jam done, the second with
// Ann's hand waiting; in Ann's town a growing wheat and two jam workshops.
public class ProductionTests
{
    // A visit to Ann's town through the friend list (README "Jobs: Social").
    const string VisitAnn = "frames 300\n" +
        "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\nframes 150\n" +
        "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\nframes 400\n";

    // The target action menus of the shows, in order: the button names (of that kind) and the
    // info's time.
    static string[] Menus(string output, string kind)
    {
        return Regex.Matches(output, "\n  Target Action Widget\n((    .*\n)*)").Select(m =>
            string.Join(",", Regex.Matches(m.Groups[1].Value, "\n        (" + kind + "\\w+) \\[button\\]").Select(b => b.Groups[1].Value))
            + " " + Regex.Match(m.Groups[1].Value, "Time \"([^\"]*)\"").Groups[1].Value).ToArray();
    }

    [Fact]
    public async Task FeedingThreeChickensWithTwoFeedsCollectingAnEggAndFinishingNow()
    {
        const string feed = "tap World/WildGroup/Ranch_01\n" +
            "drag UI Root/Target Action Widget/Child/Buttons/RanchFeed World/WildGroup/Ranch_01\nframes 60\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + feed +
            "tap World/WildGroup/Ranch_01\n" +
            "show\n" + feed + "show\n" +
            "click UI Root/CrystalPayment Widget/Child/Cancel\nframes 30\n" +
            "tap World/WildGroup/Ranch_01\n" +
            "drag UI Root/Target Action Widget/Child/Buttons/RanchGather World/WildGroup/Ranch_01\n" +
            "frames 60\n" +
            "tap World/WildGroup/Ranch_01\n" +
            "show\n" +
            "click UI Root/Target Action Widget/Info/Crystal/Button\n" +
            "frames 60\n" +
            "tap World/WildGroup/Ranch_01\n" +
            "show\n" +
            "quit\n");

        string[] menus = Menus(game.Output, "Ranch");
        // Two feeds fed two: the third chicken is hungry, the fed ones lay in ten minutes; the egg
        // is ready. With no feed left, the third asks crystals for one.
        Assert.Matches("^RanchFeed,RanchGather \\d+m \\d+s$", menus[0]);
        Assert.Contains("Value \"[FC321D]0[-]/1\"", game.Output);
        // Collected: the egg's chicken is hungry again.
        Assert.Matches("^RanchFeed \\d+m \\d+s$", menus[2]);
        // One crystal finished a chicken: its egg is ready.
        Assert.Matches("^RanchFeed,RanchGather \\d+m \\d+s$", menus[3]);
        Assert.Contains("Crystal [button]\n          Value \"9\"", game.Output);
        Assert.Contains("BarnItemRef=20119 DeltaItemCount=-1), BarnItemChangeCount(BarnItemRef=20119 DeltaItemCount=-1)]", game.ServerLog);
        Assert.Single(Regex.Matches(game.ServerLog, "LivestockFeedPutReq"));
        Assert.Contains("BarnItemRef=12002 DeltaItemCount=1", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AChickenBoughtFromTheBuildMenuStandsInItsCoopForItsRowsPrice()
    {
        // 100 coins; the fifth chicken costs 60 (its OpenLevel row), the sixth 80.
        const string buy = "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 3 World/WildGroup/Ranch_01\nframes 30\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\nframes 30\n" +
            "click UI Root/PropSelect Widget/Child/Tabs/2/Off/Back\nframes 30\nshow\n" +
            buy + "show\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\nframes 90\n" +
            "show\n" +
            // The camera followed the chicken: dragged back, the coop is on the screen again.
            "drag World/WildGroup/Farm_01#1 World/WildGroup/BeautyShop_01\n" + buy +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\nframes 30\nshow\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\nclick UI Root/CrystalPayment Widget/Child/Count\nframes 90\n" +
            "quit\n", PlayerSession.TownDataWith("{ \"AvatarBag\": { \"Money\": { \"Coin\": 100 } } }", out _));

        string[] shows = game.Output.Split("\n> show\n");
        // The coop that takes it is marked while the chicken is placed; bought, it is the coop's fifth.
        Assert.Contains("Name \"Chicken\"\n            BlockCost\n            Price\n              IconCoin\n              Label \"60\"", shows[1]);
        Assert.Contains("\nFX_RanchRegionGrid\n", shows[2]);
        Assert.Contains("DeltaCoin=-60 DeltaCrystal=0 DeltaHeart=0)] LivestockChangeList=[LivestockChangeAdd(RanchNo=1 NewLivestock(AnimalNo=5 LivestockRef=12001", game.ServerLog);
        Assert.Equal(5, Regex.Matches(shows[3], "\n    Chicken\n").Count);
        // The sixth's 80 coins, 40 held: the missing 40 are bought with crystals, then the chicken.
        Assert.Contains("Label \"80\"", shows[3]);
        Assert.Contains("Value \"[FC321D]40[-]/80\"", shows[4]);
        Assert.Contains("CoinBuyNowReq", game.ServerLog);
        Assert.Contains("DeltaCoin=-80 DeltaCrystal=0 DeltaHeart=0)] LivestockChangeList=[LivestockChangeAdd(RanchNo=1 NewLivestock(AnimalNo=6", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ACowBoughtFromTheBuildMenuIntoACowshedCostsItsRowsPrice()
    {
        // A cowshed (Ranch_01#4) with one cow: the second costs 40 (its OpenLevel row).
        string cowshed = PlayerSession.TownDataWith("{ \"TownBag\": { \"RanchList\": [ { \"RanchNo\": 4, \"RanchRef\": 1008, \"Pos\": { \"X\": 16, \"Y\": 14 }, " +
            "\"LivestockList\": [ { \"AnimalNo\": 1, \"LivestockRef\": 5955, \"Pos\": { \"X\": 16, \"Y\": 14 } } ] } ] } }", out _);
        PlayerSession game = await PlayerSession.Play("frames 300\nclick UI Root/Main HUD Widget/LB/H/FieldDeco\n" +
            "click UI Root/PropSelect Widget/Child/Tabs/2/Off/Back\nframes 30\nshow\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 2 World/WildGroup/Ranch_01#4\nframes 30\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\nframes 90\nquit\n", cowshed);

        Assert.Contains("Name \"Cow\"\n            BlockCost\n            Price\n              IconCoin\n              Label \"40\"", game.Output);
        Assert.Contains("DeltaCoin=-40 DeltaCrystal=0 DeltaHeart=0)] LivestockChangeList=[LivestockChangeAdd(RanchNo=4 NewLivestock(AnimalNo=2 LivestockRef=5955", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task PickingAnAppleFruitingNowTillTheTreeIsSpentAndCuttingATree()
    {
        const string pick = "tap World/WildGroup/AppleTree\nclick UI Root/Target Action Widget/Child/Buttons/TreeHarvest\nframes 60\n";
        const string fruitNow = "tap World/WildGroup/AppleTree\nclick UI Root/Target Action Widget/Info/Crystal/Button\nframes 60\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/AppleTree\n" +
            "show\n" +
            "click UI Root/Target Action Widget/Child/Buttons/TreeHarvest\n" +
            "frames 60\n" +
            "tap World/WildGroup/AppleTree\n" +
            "show\n" +
            "click UI Root/Target Action Widget/Info/Crystal/Button\n" +
            "frames 60\n" +
            "tap World/WildGroup/AppleTree\n" +
            "show\n" +
            pick + fruitNow + pick +
            "tap World/WildGroup/AppleTree\n" +
            "show\n" +
            "tap World/WildGroup/AppleTree#2\n" +
            "click UI Root/Target Action Widget/Child/Buttons/TreeCut\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] menus = Menus(game.Output, "Tree");
        Assert.Equal("TreeHarvest,TreeCut 3/3", menus[0]);
        // Picked: the apple went to the barn, the next fruit comes in five minutes.
        Assert.Matches("^TreeCut \\d+m \\d+s$", menus[1]);
        Assert.Contains("BarnItemRef=12003 DeltaItemCount=1", game.ServerLog);
        // One crystal: ripe again, two harvests left.
        Assert.Equal("TreeHarvest,TreeCut 2/3", menus[2]);
        // Picked twice more, the tree is spent: no fruit time, nothing to buy.
        Assert.Equal("TreeCut 0/3", menus[3]);
        Assert.Contains("Crystal [button]\n          Value \"9\"", game.Output);
        // The second tree is cut: one tree stands.
        string last = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Single(Regex.Matches(last, "\n    AppleTree"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheStorageShowsItsTabsAndTheSiloUpgradeTakesTwoFeeds()
    {
        const string storage = "UI Root/Storage Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/6-Storage\n" +
            "frames 30\n" +
            "click " + storage + "Panel/Grid/Slot 0\n" +
            "show\n" +
            "click " + storage + "Tabs/1\n" +
            "show\n" +
            "click " + storage + "Tabs/0\n" +
            "click " + storage + "Expand\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Storage Widget/Expand View/Child/UpgradeView/UpgradeBtn\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        // The silo's tab: five wheat, its tooltip; used/capacity of both.
        Assert.Contains("Name \"Wheat\"\n            Count \"5\"", shows[1]);
        Assert.Contains("Tooltip Storage Item\n    Child\n      Name \"Wheat\"", shows[1]);
        // The barn holds what the other parts of the town data put there too.
        int barn = int.Parse(Regex.Match(shows[1], "Seed \"5 / 50\"\n        Stuff \"(\\d+) / 50\"").Groups[1].Value);
        // The barn's tab: the two feeds.
        Assert.Contains("Name \"Chicken Feed\"\n            Count \"2\"", shows[2]);
        // The silo's upgrade asks the two feeds, which the barn holds.
        Assert.Contains("From \"50\"\n            To \"75\"", shows[3]);
        Assert.Contains("Qtys \"2/2\"", shows[3]);
        // Upgraded: the silo holds 75, the feeds are gone.
        Assert.Contains("Seed \"5 / 75\"\n        Stuff \"" + (barn - 2) + " / 50\"", shows[4]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task BeansIntoAFullBarnShowTheFullScreenAndItsUpgrade()
    {
        const string upgrade = "UI Root/StorageUpgrade Widget/Child/UpgradeView/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Beanstalk\n" +
            "click UI Root/Target Action Widget/Child/Buttons/TreeHarvest\n" +
            "frames 60\n" +
            "show\n" +
            "click UI Root/Storage Full Widget/Child/Upgrade\n" +
            "frames 60\n" +
            "show\n" +
            "click " + upgrade + "Req/0/Crystal/Crystal\n" +
            "click " + upgrade + "Req/0/Crystal/Crystal\n" +
            "frames 60\n" +
            "click " + upgrade + "UpgradeBtn\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        Assert.Contains("Storage Full Widget\n    BG\n    Child\n      Message \"The barn is full.\"", shows[1]);
        // The barn's upgrade lacks five eggs, five crystals.
        Assert.Contains("Qtys \"[FC321D]0[-]/5\"\n            Crystal\n              Crystal [button]\n                Qtys \"5\"", shows[2]);
        // Bought and upgraded.
        Assert.Contains("Crystal [button]\n          Value \"5\"", shows[3]);
        Assert.Contains("BarnCapacityIncreaseAck Result=Success", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // FarmHarvest of the third field dragged over to lastField, on the town data with that part.
    static Task<PlayerSession> HarvestDrag(string townPart, string lastField)
    {
        return PlayerSession.Play("frames 300\ntap World/WildGroup/Farm_01#3\n" +
            "drag UI Root/Target Action Widget/Child/Buttons/FarmHarvest World/WildGroup/" + lastField + "\nframes 60\nshow\nquit\n",
            PlayerSession.TownDataWith(townPart, out _));
    }

    [Fact]
    public async Task WheatIntoAFullSiloShowsTheSilosFullScreen()
    {
        // Forty-five corn more fill the silo (fifty).
        PlayerSession game = await HarvestDrag("{ \"AvatarBag\": { \"SiloInfo\": { \"SiloItemList\": [ { \"SiloItemRef\": 102, \"SiloItemCount\": 45 } ] } } }", "Farm_01#3");

        Assert.Contains("Storage Full Widget\n    BG\n    Child\n      Message \"The silo is full.\"", game.Output);
        Assert.DoesNotContain("FarmCropCollectReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AHarvestDragThatFillsTheSiloHarvestsTheFirstAndShowsTheSilosFullScreen()
    {
        // Forty-two corn more leave room for one field's two wheat; a fourth field is ripe too.
        PlayerSession game = await HarvestDrag("{ \"AvatarBag\": { \"SiloInfo\": { \"SiloItemList\": [ { \"SiloItemRef\": 102, \"SiloItemCount\": 42 } ] } }, " +
            "\"TownBag\": { \"FarmList\": [ { \"FarmNo\": 4, \"FarmRef\": 1009, \"Pos\": { \"X\": 16, \"Y\": 10 }, \"CropRef\": 101, \"GrowAt\": \"2026-01-01T00:00:00\" } ] } }", "Farm_01#4");

        Assert.Contains("FarmCropCollectReq FarmNoList=[3] -> FarmCropCollectAck Result=Success", game.ServerLog);
        Assert.Contains("Storage Full Widget\n    BG\n    Child\n      Message \"The silo is full.\"\n      Upgrade [button]", game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheFactoryGivesItsCrackerMakesOneOfTwoWheatBuysASlotAndIsShortOfAThird()
    {
        const string factory = "UI Root/Factory Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/FoodDryer_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FactorySelect\n" +
            "frames 30\n" +
            "show\n" +
            "click " + factory + "Recipes/Grid/0\n" +
            "show all\n" +
            "click " + factory + "Products/0\n" +
            "frames 30\n" +
            "drag " + factory + "Recipes/Grid/0 " + factory + "Products/1\n" +
            "frames 30\n" +
            "show\n" +
            "click " + factory + "Products/2/Expand\n" +
            "frames 30\n" +
            "show\n" +
            "drag " + factory + "Recipes/Grid/0 " + factory + "Products/1\nframes 30\n" +
            "drag " + factory + "Recipes/Grid/0 " + factory + "Products/2\nframes 10\nshow\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        // The done cracker in the first slot, the second empty, the third buys a slot.
        Assert.Contains("Products\n        0 [button]\n          Icon\n          Complete\n        1 [button]\n        2 [button]\n          Expand [button]", shows[1]);
        // The recipe pressed filled its tooltip (hidden again on release): name, time, wheat held/needed.
        Assert.Contains("RecipeTooltip\n        Child (inactive)\n          Frame\n          Name \"Cracker\"\n          Time \"1m\"", game.Output);
        Assert.Contains("Name \"Wheat\"\n              Count \"5/2\"", game.Output);
        // Collected into the barn; the recipe dragged down took two wheat and counts down.
        Assert.Contains("Mine \"1\"", shows[2]);
        Assert.Matches("Products\n        0 \\[button\\]\n          Icon\n          Time \"00:0\\d:\\d\\d\"\n          Crystal \"\\d+\"\n        1 \\[button\\]\n        2 \\[button\\]\n          Expand", shows[2]);
        Assert.Contains("SiloItemRef=101 DeltaItemCount=-2", game.ServerLog);
        // A third slot for two crystals.
        Assert.Contains("2 [button]\n        3 [button]\n          Expand [button]", shows[3]);
        Assert.Contains("Crystal [button]\n          Value \"8\"", shows[3]);
        // A second cracker leaves one wheat: a third is short of it, and the alert says so.
        Assert.Contains("Alert Widget\n    Label \"Not enough materials.\"", shows[4]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ACrackerBeingMadeIsFinishedNowForACrystal()
    {
        const string factory = "UI Root/Factory Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/FoodDryer_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FactorySelect\nframes 60\n" +
            "drag " + factory + "Recipes/Grid/0 " + factory + "Products/1\nframes 90\n" +
            "show\n" +
            "click " + factory + "Products/1\nframes 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        Assert.Matches("1 \\[button\\]\n +Icon\n +Time \"00:00:\\d\\d\"\n +Crystal \"1\"", shows[1]);
        // Paid: the slot is done and the crystals are down by one.
        Assert.Contains("1 [button]\n          Icon\n          Complete", shows[2]);
        Assert.Contains("Crystal [button]\n          Value \"9\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFactoryAndARanchWhoseBuildTimeIsOverAreCompletedByTheirButton()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/FoodDryer_01#3\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FactorySelect\nframes 150\n" +
            "tap World/WildGroup/FoodDryer_01#3\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FactorySelect\nframes 60\n" +
            "show\n" +
            "click UI Root/Factory Widget/Child/Close\nframes 30\n" +
            "tap World/WildGroup/Ranch_01#3\n" +
            "click UI Root/Target Action Widget/Child/Buttons/RanchSelect\nframes 150\n" +
            "tap World/WildGroup/Ranch_01#3\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        // Completed, the factory opens its production, and the empty coop offers nothing more.
        Assert.Contains("FactoryChangeState(FactoryNo=3 State=Normal", game.ServerLog);
        Assert.Contains("  Factory Widget\n", shows[1]);
        Assert.Contains("RanchChangeState(RanchNo=3 State=Normal", game.ServerLog);
        Assert.Contains("  Target Action Widget\n    Info\n      Title \"Chicken Coop\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFactoryBeingBuiltShowsItsTimeAndIsFinishedForTwoCrystals()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/FoodDryer_01#2\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FactorySelect\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/UnderConstruction Widget/Child/Crystal/Button\n" +
            "frames 60\n" +
            "tap World/WildGroup/FoodDryer_01#2\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FactorySelect\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        Assert.Matches("UnderConstruction Widget\n    Child\n      Name \"Food Dryer\"\n      Time \"\\d+m \\d+s\"\n      Crystal\n        Button \\[button\\]\n          Count \"2\"", shows[1]);
        // Built: the crystals are paid and the factory opens its production.
        Assert.Contains("Crystal [button]\n          Value \"8\"", shows[2]);
        Assert.Contains("  Factory Widget\n", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AGatheredClamLeavesItsShellInTheBarn()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/+Beach\n" +
            "show\n" +
            "click UI Root/Target Action Widget/Child/Buttons/WildShellfishGather\n" +
            "frames 60\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/6-Storage\n" +
            "frames 30\n" +
            "click UI Root/Storage Widget/Child/Tabs/1\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        Assert.Contains("WildShellfishGather [button]", shows[1]);
        Assert.Contains("Title \"Clam\"", shows[1]);
        // The shell is in the barn.
        Assert.Contains("Name \"Shell\"\n            Count \"1\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFruitStandIsCompletedWithTwoMaterialsBoughtAndRaisesTheFieldPoints()
    {
        const string facility = "UI Root/Facility Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Stand_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FacilitySelect\n" +
            "frames 30\n" +
            "show\n" +
            "click " + facility + "Needs/1/Crystal/Crystal\n" +
            "frames 30\n" +
            "click " + facility + "Needs/2/Crystal/Crystal\n" +
            "frames 30\n" +
            "show\n" +
            "click " + facility + "Button\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        // Owned/needed: the feeds are there, the egg and the shell are a crystal each; no completing yet.
        Assert.Contains("Qtys \"2/2\"", shows[1]);
        Assert.Contains("2\n          Icon\n          Qtys \"[FC321D]0[-]/1\"\n          Crystal\n            Crystal [button]\n              Qtys \"1\"", shows[1]);
        Assert.Contains("Button [button, disabled]", shows[1]);
        // Bought: all three at hand.
        Assert.Contains("2\n          Icon\n          Qtys \"1/1\"", shows[2]);
        Assert.Contains("      Button [button]\n", shows[2]);
        // Completed: the materials are gone and the field points are up.
        Assert.Contains("FieldPoint [button]\n          Rate \"10\"", shows[3]);
        Assert.Contains("FacilityChangeState(FacilityNo=1 State=Normal", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ARanchBeingBuiltIsFinishedForACrystal()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Ranch_01#2\n" +
            "click UI Root/Target Action Widget/Child/Buttons/RanchSelect\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/UnderConstruction Widget/Child/Crystal/Button\n" +
            "frames 60\n" +
            "tap World/WildGroup/Ranch_01#2\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        Assert.Matches("UnderConstruction Widget\n    Child\n      Name \"Chicken Coop\"\n      Time \"\\d+m \\d+s\"\n      Crystal\n        Button \\[button\\]\n          Count \"1\"", shows[1]);
        // Built: a crystal paid, and the coop offers no more finishing.
        Assert.Contains("Crystal [button]\n          Value \"9\"", shows[2]);
        Assert.DoesNotContain("RanchSelect [button]", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AKickedRabbitRunsOffAndDropsCoins()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/AnimalGroup/+Animal\n" +
            "show\n" +
            "click UI Root/Target Action Widget/Child/Buttons/WildAnimalSelect\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        Assert.Contains("AnimalGroup\n    +Animal [tap]", shows[1]);
        Assert.Contains("WildAnimalSelect [button]", shows[1]);
        // Gone from the field, ten coins in.
        Assert.Contains("AnimalGroup\n  FieldSlot", shows[2]);
        Assert.Contains("Coin [button]\n          Value \"1,010\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task WateringAFriendsGrowingWheatSpendsABucket()
    {
        PlayerSession game = await PlayerSession.Play(
            VisitAnn +
            "tap World/WildGroup/Farm_01\n" +
            "show\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FarmWater\nframes 200\n" +
            "click UI Root/Main HUD Widget/L/H/Grid/Watering\nframes 30\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        // Ann's wheat asks for help; watered, it shows the helped mark, and the tip the next refill.
        Assert.Contains("FarmWater [button]", shows[1]);
        Assert.Contains("ICON_3D_NeedHelp", shows[1]);
        Assert.Contains("Crop_101\n        Model\n      ICON_3D_Helped", shows[2]);
        Assert.Matches("Hudtip Watering\n( +.*\n)*? +Label \"\\d+m\"", shows[2]);
        Assert.Contains("FarmWaterBucketCount=4", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AHandLentInAFriendsWorkshopAndTheNextHandBoughtWithCrystals()
    {
        PlayerSession game = await PlayerSession.Play(
            VisitAnn +
            "tap World/WildGroup/Workshop_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/SpecialtyMakerSelect\nframes 60\n" +
            "click UI Root/Specialty Widget/Child/Inner/Tip/Hand\nframes 150\n" +
            "show\n" +
            "click UI Root/Specialty Widget/Child/Close\nframes 30\n" +
            "tap World/WildGroup/Workshop_01#2\n" +
            "click UI Root/Target Action Widget/Child/Buttons/SpecialtyMakerSelect\nframes 60\n" +
            "click UI Root/Specialty Widget/Child/Inner/Tip/Hand\nframes 30\n" +
            "show\n" +
            "click UI Root/Hudtip Specialty/Child/Frame/Inner1/Crystal\nframes 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        // Ann's jam workshop: the hand lent waits for her yes; with no hand left her second
        // workshop's Hand opens the tip, which offers the next one for crystals; bought (three of
        // ten crystals), the tip shows only the refill time.
        Assert.Contains("Title \"Jam Workshop\"", shows[1]);
        Assert.Contains("Label \"Your hand waits for the owner.\"", shows[1]);
        Assert.Matches("Label \"\\d+m\"\n +Crystal \\[button\\]\n +Value \"\\d+\"", shows[2]);
        Assert.Matches("Label \"\\d+m\"\n[A-Z]", shows[3]);
        Assert.Contains("Crystal [button]\n          Value \"7\"", shows[3]);
        Assert.Contains("SpecialtyMakerChangeHander(SpecialtyMakerNo=12001 HanderId=1001 HanderAccept=False", game.ServerLog);
        Assert.Contains("AvatarSpecialtyMakerHandCoolTimeSkipAck Result=Success_0", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheWorkshopsJamIsCollectedAndItsGradeRaisedWithAShellBought()
    {
        const string upgrade = "UI Root/Specialty Upgrade Widget/Child/UpgradeView/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Workshop_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/SpecialtyMakerSelect\nframes 150\n" +
            "tap World/WildGroup/Workshop_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/SpecialtyMakerSelect\nframes 60\n" +
            "show\n" +
            "click UI Root/Specialty Widget/Child/Upgrade\nframes 60\n" +
            "show\n" +
            "click " + upgrade + "Req/1/Crystal/Crystal\nclick " + upgrade + "Req/1/Crystal/Crystal\nframes 150\n" +
            "click " + upgrade + "UpgradeBtn\nframes 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        // Collected: the jam is in the barn and the next one takes an hour.
        Assert.Contains("BarnItemRef=12007 DeltaItemCount=1", game.ServerLog);
        Assert.Matches("Time\n +Label \"59m \\d+s\"", shows[1]);
        Assert.Contains("Upgrade [button]", shows[1]);
        // Grade 1 to 2: the feed is there, the shell is missing and bought for a crystal.
        Assert.Contains("Star1\n            Label \"1\"\n          Star2\n            Label \"2\"", shows[2]);
        Assert.Contains("Qtys \"2/1\"", shows[2]);
        Assert.Contains("Qtys \"[FC321D]0[-]/1\"", shows[2]);
        Assert.Contains("SpecialtyMakerUpgradeAck Result=Success_0", game.ServerLog);
        Assert.Contains("SpecialtyRef=12002", game.ServerLog);
        Assert.Contains("FieldPoint [button]\n          Rate \"3\"", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheWorkshopsFriendsOnlyBoxStaysOnWhenItIsOpenedAgain()
    {
        const string open = "tap World/WildGroup/Workshop_01\nclick UI Root/Target Action Widget/Child/Buttons/SpecialtyMakerSelect\nframes 90\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + open + open +
            "click UI Root/Specialty Widget/Child/Inner/Setting/Friend\n" +
            "click UI Root/Specialty Widget/Child/Close\nframes 60\n" +
            open + "show\nquit\n");

        Assert.Contains("Setting\n          Friend [button]\n            Box\n              Check\n", game.Output);
        Assert.Contains("HanderTargetType=Friend", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnnsHandWaitingAtTheSecondWorkshopIsAccepted()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Workshop_01#2\n" +
            "click UI Root/Target Action Widget/Child/Buttons/SpecialtyMakerSelect\nframes 60\n" +
            "show\n" +
            "click UI Root/Specialty Widget/Child/Inner/Waiting/Accept\nframes 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("\n> show\n");
        Assert.Contains("Waiting\n          Icon [button]\n          Free\n          Accept [button]\n          Deny [button]", shows[1]);
        Assert.Contains("Progress\n          Icon [button]\n          Label \"A helper is at work.\"", shows[2]);
        Assert.Contains("HanderId=1600 HanderAccept=True", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
