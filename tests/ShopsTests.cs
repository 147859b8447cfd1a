using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The shops' jobs as a person plays them, on stubs/Server/town.json and town.shops.json: 1,000
// coins and 10 crystals, two coin packs and two crystal packs (real money: billing answers
// unpaid), and the prop store's garden set (a bench for 100 coins, a lamp for 50 crystals, a
// fountain for 1,050 coins, a statue for 5,000 coins).
public class ShopsTests
{
    const string Store = "UI Root/Prop Store Widget/Child";

    // The HUD's count of a money ("Coin", "Crystal") in the show that follows the command.
    static string Money(string output, string command, string money)
    {
        string shown = output.Substring(output.IndexOf(command));
        return Regex.Match(shown, "\n +" + money + " \\[button\\]\n +Value \"([^\"]*)\"").Groups[1].Value;
    }

    static string OpenGardenSet()
    {
        return "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/PropShop\n" +
            "click " + Store + "/PickSetList/Grid/Slot 0/Detail\n";
    }

    [Fact]
    public async Task CoinAndCrystalPacksGoToBillingAndStayUnpaid()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/T/V/Coin\n" +
            "click UI Root/Coin Shop Widget/Child/Panel/Slots/1\n" +
            "frames 60\n" +
            "show\n" +
            "click UI Root/Coin Shop Widget/Child/Close\n" +
            "click UI Root/Main HUD Widget/T/V/Crystal\n" +
            "click UI Root/Diamond Shop Widget/Child/Panel/Slots/1\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("Name \"Coin 3,000\"", game.Output);
        Assert.Contains("Name \"Crystal 120\"", game.Output);
        Assert.Contains("purchaseProductEx coin_02: billing is not available", game.Log);
        Assert.Contains("purchaseProductEx crystal_02: billing is not available", game.Log);
        Assert.Equal("1,000", Money(game.Output, "> show", "Coin"));
        Assert.Equal("10", Money(game.Output, "Slots/1\n> frames 60\n> show", "Crystal"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task PropStoreSellsADecorationForCoins()
    {
        PlayerSession game = await PlayerSession.Play(OpenGardenSet() +
            "click " + Store + "/R/Buttons/Buy\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("Label \"Bench\"", game.Output);
        Assert.Equal("900", Money(game.Output, "> show", "Coin"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task BuyNowPlacesTheBenchAndPaysForIt()
    {
        PlayerSession game = await PlayerSession.Play(OpenGardenSet() +
            "click " + Store + "/R/Buttons/BuyNow\n" +
            "frames 60\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\n" +
            "frames 150\n" +
            "click " + Store + "/ClosePanel/ClosePopUp\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        // The bench (100 coins) is bought (ArtifactItemBuyReq), then placed (FieldDecoAddReq).
        Assert.Contains("\n    Deco_01 [tap]\n", game.Output);
        Assert.Equal("900", Money(game.Output, "> show", "Coin"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheStoresTicketShopSellsAThemeTicketForCrystals()
    {
        const string Shop = "UI Root/Ticket Shop Widget/Child";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/PropShop\n" +
            "click " + Store + "/C/Ticket/Shop\n" +
            "frames 60\n" +
            "click " + Shop + "/Slots/1/Child/Button\n" +
            "click " + Shop + "/Slots/1/Child/Button\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        // The theme shop's tickets: one for 3 crystals (a crystal price asks a second click).
        Assert.Contains("Title \"Theme tickets\"", game.Output);
        Assert.Equal("7", Money(game.Output, "> show", "Crystal"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task MissingCoinsArePaidWithCrystalsElseTheCrystalShopOpensOverTheStore()
    {
        PlayerSession game = await PlayerSession.Play(OpenGardenSet() +
            "click " + Store + "/L/ItemList/Grid/Item 2\n" +
            "click " + Store + "/R/Buttons/Buy\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\n" +
            "frames 30\n" +
            "show\n" +
            "click " + Store + "/L/ItemList/Grid/Item 3\n" +
            "click " + Store + "/R/Buttons/Buy\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\n" +
            "show\n" +
            "quit\n");

        // The fountain lacked 50 coins: 5 crystals bought them, then the fountain took 1,050.
        Assert.Equal("0", Money(game.Output, "> show", "Coin"));
        Assert.Equal("5", Money(game.Output, "> show", "Crystal"));
        // The statue lacks 5,000 coins, 500 crystals: the crystal shop opens over the store.
        string last = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("  Prop Store Widget\n", last);
        Assert.Contains("  Diamond Shop Widget\n", last);
        Assert.Contains("UIState GUIView", last);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TwoGachaPicksSpendTicketsAndBringTheWonBoxes()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/Ground/Gacha\n" +
            "click UI Root/Target Action Widget/Child/Buttons/GachaSelect\n" +
            "click UI Root/Gacha Widget/Panel/Left/BtnStart\n" +
            "frames 400\n" +
            "show\n" +
            "click UI Root/Gacha Widget/Panel/Left/BtnStart\n" +
            "frames 400\n" +
            "show\n" +
            "click UI Root/Gacha Widget/Panel/Left/BtnStart\n" +
            "click UI Root/Ticket Shop Widget/Child/Slots/1/Child/Button\n" +
            "click UI Root/Ticket Shop Widget/Child/Slots/1/Child/Button\n" +
            "click UI Root/Ticket Shop Widget/Child/Slots/2/Child/Button\n" +
            "frames 300\n" +
            "show\n" +
            "click UI Root/Ticket Shop Widget/Child/Close\n" +
            "tap World/Ground/Gacha\n" +
            "click UI Root/Target Action Widget/Child/Buttons/GachaSelect\n" +
            "show\n" +
            "quit\n");

        // The first pick (1 ticket of 3) won box 1, 200 coins; the second (2 tickets) box 2, a
        // gacha ticket: one left, and the third pick would cost 3.
        string[] shows = game.Output.Split("> show");
        string last = shows[2];
        Assert.Equal("1,200", Money(shows[1], "", "Coin"));
        Assert.Matches("\n +1\n +Back \"Coin\"\n +Mark\n", last);
        Assert.Matches("\n +2\n +Back \"Gacha ticket\"\n +Mark\n", last);
        Assert.Matches("\n +Ticket\n +Number \"1\"\n", last);
        Assert.Matches("BtnStart \\[button\\]\n +Ticket\n +Qty \"3\"", last);
        // Too few for the third: the ticket shop, where a ticket costs 5 crystals and two cost a
        // theme ticket; back at the gacha, four tickets.
        Assert.Contains("Title \"Gacha tickets\"", shows[3]);
        Assert.Equal("5", Money(shows[3], "", "Crystal"));
        Assert.Matches("\n +Ticket\n +Number \"4\"\n", shows[4]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ClothesMoveBetweenTheBagAndTheClosetButNotIntoAFullBag()
    {
        const string Closet = "UI Root/Closet Cabinet Widget/Child";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/7-ClothBag\n" +
            "drag " + Closet + "/Cabinet/Grid/Item 0 " + Closet + "/Bag/Grid/Item 2\n" +
            "show\n" +
            "drag " + Closet + "/Bag/Grid/Item 1 " + Closet + "/Cabinet/Grid/Item 1\n" +
            "frames 30\n" +
            "drag " + Closet + "/Cabinet/Grid/Item 0 " + Closet + "/Bag/Grid/Item 2\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // The bag held three of capacity three (a shirt, two coats): the dress stays in the closet.
        string full = game.Output.Substring(0, game.Output.LastIndexOf("> show"));
        Assert.Contains("Label \"The cloth bag is full.\"", full);
        // A coat went to the closet, then the dress came into the bag.
        string last = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("UIState MyCostume", last);
        Assert.Equal(3, Regex.Matches(Regex.Match(last, "\n +Bag\n( {8,}.*\n)*").Value, "Item \\d+ \\[trigger\\]\n +Frame\n +Deco").Count);
        Assert.Equal(1, Regex.Matches(Regex.Match(last, "\n +Cabinet\n( {8,}.*\n)*").Value, "Item \\d+ \\[trigger\\]\n +Frame\n +Deco").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task RoadShopPutsGoodsOnSaleAndAddsASlotForCrystals()
    {
        const string Shop = "UI Root/RoadShop Widget/Child/Slots/Grid";
        const string Sell = "UI Root/RoadShopSell Widget/Child";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/Ground/RoadShop\n" +
            "click UI Root/Target Action Widget/Child/Buttons/RoadShopSelect\n" +
            "click " + Shop + "/1/Child/Frame\n" +
            "click " + Sell + "/Items/Grid/5\n" +
            "click " + Sell + "/Right/Count/Plus\n" +
            "click " + Sell + "/Right/Sell\n" +
            "frames 30\n" +
            "click " + Shop + "/2/Child/Frame\n" +
            "show\n" +
            "click " + Sell + "/Close\n" +
            "click " + Shop + "/5/Child/Frame\n" +
            "click " + Shop + "/5/Child/Frame\n" +
            "frames 30\n" +
            "click " + Shop + "/6/Child/Frame\n" +
            "click " + Shop + "/6/Child/Frame\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        // Two of the silo's five wheat went on sale in slot 1: three are left to sell.
        string sold = game.Output.Substring(0, game.Output.LastIndexOf("> show"));
        sold = sold.Substring(sold.LastIndexOf("> show"));
        Assert.Matches("\n +1\n +Child\n +Frame \\[button\\]\n +SALE\n +Icon\n +Count \"2\"\n", sold);
        Assert.Matches("\n +5\n +Icon\n +Count \"3\"\n", sold);
        // The fifth slot took 5 crystals; the sixth costs 15 of the 5 left: the crystal shop opens.
        string last = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Equal("5", Money(last, "> show", "Crystal"));
        Assert.Matches("\n +6\n +Child\n +Frame \\[button\\]\n +ADDSLOT\n +PriceButton\n +Label \"15\"\n", last);
        Assert.Contains("  Diamond Shop Widget\n", last);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ATicketDrawsASetItemAndTwoBenchesExchangeForAGoldOne()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/PropShop\n" +
            "click " + Store + "/PickSetList/Grid/Slot 0/SelectPick/2\n" +
            "show\n" +
            "click " + Store + "/PickSetList/Grid/Slot 0/SelectPick/1\n" +
            "frames 300\n" +
            "show\n" +
            "click UI Root/Prop Theme Pick Widget/Child/BG\n" +
            "frames 30\n" +
            "click " + Store + "/PickSetList/Grid/Slot 0/Detail\n" +
            "click " + Store + "/R/Buttons/Buy\n" +
            "frames 30\n" +
            "click " + Store + "/L/Back\n" +
            "show\n" +
            "click " + Store + "/PickSetList/Grid/Slot 0/Detail\n" +
            "click " + Store + "/L/ItemList/Grid/Item 0/Child/Exchange\n" +
            "frames 30\n" +
            "click " + Store + "/L/Back\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Three tickets for the second pick, two held: its tooltip, nothing drawn.
        Assert.Contains("      Tooltip\n", shows[1]);
        // The first pick (one ticket) drew a bench: one ticket left.
        Assert.Matches("\n +00\n +Artifact\n +Icon\n +Label \"1\"\n", shows[2]);
        // A bench bought makes two, enough for the exchange: the set shows complete, and no more
        // once they are exchanged for the gold bench.
        Assert.Contains("            Complete\n", shows[3]);
        Assert.Matches("\n +Ticket\n +Number \"1\"\n", shows[3]);
        Assert.DoesNotContain("            Complete\n", shows[4].Substring(shows[4].IndexOf("Prop Store Widget")));
        Assert.Contains("ThemeShopExchangeReq -> ThemeShopExchangeAck Result=Ok", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ARandomBoxTicketStartsItsWaitCrystalsSkipItAndItsRewardComesIn()
    {
        const string Box = "UI Root/RandomBox Widget/Child";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/2-RandomBox\n" +
            "drag " + Box + "/Boxes/Scroll/Grid/0 " + Box + "/Working\n" +
            "click " + Box + "/Working/Open\n" +
            "frames 30\n" +
            "show\n" +
            "click " + Box + "/Working/Skip\n" +
            "frames 60\n" +
            "show\n" +
            "click " + Box + "/Working/Reward\n" +
            "frames 60\n" +
            "show\n" +
            "click UI Root/RandomBox Reward Widget/Child/Close\n" +
            "frames 300\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // One of the two tickets opened a box of an hour's wait; three crystals skip it.
        Assert.Contains("Qtys \"1\"", shows[1]);
        Assert.Matches("\n +Skip \\[button\\]\n +Qty \"3\"\n", shows[1]);
        Assert.Contains("Label \"Small box\"", shows[1]);
        Assert.Equal("7", Money(shows[2], "", "Crystal"));
        Assert.Contains("        Reward [button]\n", shows[2]);
        // The reward: 150 coins and a gacha ticket, in when the reward screen closes.
        Assert.Contains("Title \"Small box\"", shows[3]);
        Assert.Matches("\n +0\n +Icon\n +Qtys \"150\"\n +1\n +Icon\n +Qtys \"1\"\n", shows[3]);
        Assert.Equal("1,150", Money(shows[4], "", "Coin"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheBillingBoxHandsOutItsTwoPacksAndItsButtonGoes()
    {
        const string Slot = "UI Root/Billing Box Widget/Child/Panel/Scroll/Grid/Slot 0/Child/Collect";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LT/V/BillingBox\n" +
            "show\n" +
            "click " + Slot + "\n" +
            "frames 200\n" +
            "click " + Slot + "\n" +
            "frames 200\n" +
            "show\n" +
            "click UI Root/Billing Box Widget/Child/Close\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // A coin pack (3,000 coins at level 10) and a crystal pack (120) wait in the box.
        Assert.Contains("Title \"Coin 3000\"", shows[1]);
        Assert.Contains("Title \"Crystal 120\"", shows[1]);
        Assert.Contains("BillingBox [button]", shows[1]);
        // Both collected: the money is in, the box is empty and the HUD's button has gone.
        Assert.Equal("4,000", Money(shows[2], "", "Coin"));
        Assert.Equal("130", Money(shows[2], "", "Crystal"));
        Assert.Contains("Empty \"Nothing to collect\"", shows[2]);
        Assert.DoesNotContain("BillingBox [button]", shows[3]);
        Assert.Contains("UIState Normal", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFacilityClosedUnfinishedOpensAChanceOfferBoughtForCoins()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Stand_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FacilitySelect\n" +
            "frames 30\n" +
            "click UI Root/Facility Widget/Child/Close\n" +
            "frames 150\n" +
            "show\n" +
            "click UI Root/ChanceShop Widget/Child/Button\n" +
            "frames 200\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The offer: 5 crystals and a gacha ticket for 300 coins, for an hour.
        Assert.Contains("Label \"Chance offer\"", shows[1]);
        Assert.Matches("Time \"00:59:5\\d\"\n +Button \\[button\\]\n +Label \"300\"", shows[1]);
        // Bought: the coins are spent, the crystals in, and the offer's popup has closed.
        Assert.Equal("700", Money(shows[2], "", "Coin"));
        Assert.Equal("15", Money(shows[2], "", "Crystal"));
        Assert.DoesNotContain("Label \"Chance offer\"", shows[2]);
        Assert.Contains("UIState Normal", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task RoadShopSlotsPayTheirIncomeAdvertiseAfterASkippedWaitAndGiveGoodsBack()
    {
        const string Shop = "UI Root/RoadShop Widget/Child/Slots/Grid";
        const string Item = "UI Root/RoadShopItem Widget/Child/Sell";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/Ground/RoadShop\n" +
            "click UI Root/Target Action Widget/Child/Buttons/RoadShopSelect\n" +
            "click " + Shop + "/4/Child/Frame\n" +
            "frames 150\n" +
            "click " + Shop + "/3/Child/Frame\n" +
            "frames 30\n" +
            "show\n" +
            "click " + Item + "/ADTime\n" +
            "frames 150\n" +
            "click " + Shop + "/3/Child/Frame\n" +
            "frames 30\n" +
            "show\n" +
            "click " + Item + "/Trash\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Ann's 25 coins for the sold slot 4 came in; slot 3's two wheat wait half an hour to be
        // advertised, or 5 crystals.
        Assert.Equal("1,025", Money(shows[1], "", "Coin"));
        Assert.Matches("\n +4\n +Child\n +Frame \\[button\\]\n +ADDITEM\n", shows[1]);
        Assert.Matches("Count \"2\"\n +Price\n +Label \"40\"\n", shows[1]);
        Assert.Matches("ADTime \\[button\\]\n +Time \"29m \\d+s\"\n +Label \"5\"\n", shows[1]);
        // Skipped and advertised: the slot shows its advert's check.
        Assert.Equal("5", Money(shows[2], "", "Crystal"));
        Assert.Matches("AD \\[button\\]\n +Check\n", shows[2]);
        // Taken back for 2 crystals: slot 3 is empty.
        Assert.Equal("3", Money(shows[3], "", "Crystal"));
        Assert.Matches("\n +3\n +Child\n +Frame \\[button\\]\n +ADDITEM\n", shows[3]);
        Assert.Contains("RoadShopItemRemoveReq -> RoadShopItemRemoveAck Result=Ok", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task InAnnsTownHerWheatIsBoughtAndTooFewCoinsAskForCrystals()
    {
        const string Shop = "UI Root/RoadShop Widget/Child/Slots/Grid";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\n" +
            "frames 60\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\n" +
            "frames 400\n" +
            "tap World/Ground/RoadShop\n" +
            "click UI Root/Target Action Widget/Child/Buttons/RoadShopSelect\n" +
            "click " + Shop + "/1/Child/SALE/Buy\n" +
            "frames 150\n" +
            "show\n" +
            "click " + Shop + "/2/Child/SALE/Buy\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Ann's three wheat for 30 coins: the coins went, and the slot is sold out to the player.
        Assert.Equal("970", Money(shows[1], "", "Coin"));
        Assert.Matches("Label \"30\"\n +Icon\n +SoldOut\n +Texture\n +BG\n +ActorName \"Player\"\n", shows[1]);
        Assert.Contains("RoadShopItemBuyReq -> RoadShopItemBuyAck Result=Ok", game.ServerLog);
        Assert.Contains("SiloChangeList=[SiloItemChangeCount(SiloItemRef=101", game.ServerLog);
        // Her corn costs 1,500: the missing coins are asked for in crystals.
        Assert.Contains("Value \"[FC321D]970[-]/1,500\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheGachaLocatorIsHeldWhileAPickIsAffordable()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "show\n" +
            "tap World/Ground/Gacha\n" +
            "click UI Root/Target Action Widget/Child/Buttons/GachaSelect\n" +
            "click UI Root/Gacha Widget/Panel/Left/BtnStart\n" +
            "frames 400\n" +
            "click UI Root/Gacha Widget/Panel/Left/BtnStart\n" +
            "frames 400\n" +
            "click UI Root/Gacha Widget/Panel/Close\n" +
            "frames 100\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Three gacha tickets cover the first pick: the locator waits to point at the machine.
        Assert.Contains("\n  Gacha Locator Widget\n", shows[1]);
        // Two picks later one ticket is left for a pick of three: the locator is gone.
        Assert.DoesNotContain("Gacha Locator Widget", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The gacha board opened from the machine and shown, and its period tickets' button.
    const string GachaBoardShown = "frames 300\n" +
        "tap World/Ground/Gacha\n" +
        "click UI Root/Target Action Widget/Child/Buttons/GachaSelect\n" +
        "frames 150\n" +
        "show\n";
    const string Free = "UI Root/Gacha Widget/Panel/Right/FreeTicket/BtnFree";

    [Fact]
    public async Task PeriodTicketsOfTheRunningDayAreTakenOnce()
    {
        PlayerSession game = await PlayerSession.Play(GachaBoardShown +
            "click " + Free + "\n" +
            "frames 200\n" +
            "click " + Free + "\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Bought a day and a half ago with the first day taken: the second day's two tickets wait.
        Assert.Contains("Label \"5 days of tickets left\"", shows[1]);
        Assert.Matches("\n +Ticket\n +Number \"3\"\n", shows[1]);
        Assert.Matches("BtnFree \\[button\\]\n +Label \"11h 5\\dm\"", shows[1]);
        // Taken: five tickets, and the button waits for the next day (a second click is refused).
        Assert.Matches("\n +Ticket\n +Number \"5\"\n", shows[2]);
        Assert.Matches("BtnFree \\[button, disabled\\]\n +Timer \"11h 5\\dm\"", shows[2]);
        Assert.Contains("not clickable: " + Free, game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ThePeriodTicketsOfANewDayAreTakenOnceItBeginsWithTheBoardOpen()
    {
        // The second day, taken, ends twenty seconds after the server's start.
        const string SecondDayTaken = "{ \"AvatarBag\": { \"AvatarGachaPeriodTicketShop\": " +
            "{ \"SaleItemRef\": 11001, \"StartAt\": \"now+-1.23:59:40\", \"LastRewardTurn\": 2 } } }";
        PlayerSession game = await PlayerSession.Play(GachaBoardShown +
            "frames 2000\n" +
            "click " + Free + "\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n", PlayerSession.TownDataWith(SecondDayTaken, out _));

        string[] shows = game.Output.Split("> show");
        Assert.Matches("BtnFree \\[button, disabled\\]\n +Timer \"\\d+s\"", shows[1]);
        // The third day began on the open board: its two tickets taken, four days left.
        Assert.Contains("GachaPeriodTicketShopCollectReq", game.ServerLog);
        Assert.Matches("\n +Ticket\n +Number \"5\"\n", shows[2]);
        Assert.Contains("Label \"4 days of tickets left\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ARenewedGachaBoardComesAtTheNextTownEntry()
    {
        const string Left = "UI Root/Gacha Widget/Panel/Left";
        const string Open = "tap World/Ground/Gacha\n" +
            "click UI Root/Target Action Widget/Child/Buttons/GachaSelect\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + Open +
            "click " + Left + "/BtnStart\n" +
            "frames 400\n" +
            "click " + Left + "/BtnRestart\n" +
            "frames 100\n" +
            "show\n" +
            "click UI Root/Gacha Widget/Panel/Close\n" +
            "frames 60\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/A-Friend\n" +
            "frames 60\n" +
            "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\n" +
            "frames 400\n" +
            "click UI Root/Main HUD Widget/LB/H/MyTown\n" +
            "frames 400\n" + Open +
            "frames 100\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // Renewing after a pick (box 1 won) hides the board's buttons until new data comes.
        Assert.Matches("Slots\n +1\n +Back \"Coin\"\n +Mark\n", shows[1]);
        Assert.DoesNotContain("BtnStart", shows[1]);
        // Home again from Ann's town: the new board, box 1 open again and a first pick of one.
        Assert.Matches("Slots\n +1\n +Back \"Coin\"\n +Qty \"x200\"\n", shows[2]);
        Assert.Matches("BtnStart \\[button\\]\n +Ticket\n +Qty \"1\"", shows[2]);
        Assert.DoesNotContain("BtnRestart", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AThreeItemDrawIsPickedWhileAPieceNotHeldAndASkipForTooFewCrystalsAreRefused()
    {
        const string Shop = "UI Root/Ticket Shop Widget/Child/Slots/1/Child/Button\n";
        const string Box = "UI Root/RandomBox Widget/Child";
        string buy = "click " + Shop + "click " + Shop + "frames 100\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/PropShop\n" +
            "click " + Store + "/C/Ticket/Shop\nframes 60\n" + buy + buy + buy +
            "click UI Root/Ticket Shop Widget/Child/Close\nframes 30\nclick UI Root/Main HUD Widget/LB/H/Grid/PropShop\n" +
            "click " + Store + "/PickSetList/Grid/Slot 0/SelectPick/2\nframes 300\n" +
            "click UI Root/Prop Theme Pick Widget/Child/BG\nframes 30\n" +
            "click " + Store + "/PickSetList/Grid/Slot 0/Detail\n" +
            "click " + Store + "/L/ItemList/Grid/Item 1/Child/Exchange\nframes 30\n" +
            "click " + Store + "/ClosePanel/ClosePopUp\nframes 30\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/2-RandomBox\n" +
            "drag " + Box + "/Boxes/Scroll/Grid/0 " + Box + "/Working\n" +
            "click " + Box + "/Working/Open\nframes 30\n" +
            "click " + Box + "/Working/Skip\nframes 60\n" +
            "show\nquit\n");

        // Three theme tickets bought (one crystal left): the second pick draws three items.
        Assert.Matches("ThemeShopEventBuyAck Result=Ok ArtifactChangeList=\\[(ArtifactItemChangeCount\\(ArtifactRef=[0-9]+ DeltaItemCount=1\\)(, )?){3}\\]", game.ServerLog);
        // No lamp is held: its exchange is refused; one crystal is too few for the skip.
        Assert.Contains("ThemeShopExchangeAck Result=UnderflowArtifact", game.ServerLog);
        Assert.Contains("RandomBoxCoolTimeSkipAck Result=UnderflowCrystal", game.ServerLog);
        Assert.Equal("1", Money(game.Output, "> show", "Crystal"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AtLevelTwelveTheCoinPacksBillingBoxAndCrystalPriceFollowTheLevelsRow()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick UI Root/Main HUD Widget/T/V/Coin\nshow\nclick UI Root/Coin Shop Widget/Child/Close\n" +
            "click UI Root/Main HUD Widget/LT/V/BillingBox\nshow\n" +
            "click UI Root/Billing Box Widget/Child/Panel/Scroll/Grid/Slot 0/Child/Collect\nframes 200\n" +
            "click UI Root/Billing Box Widget/Child/Close\n" + OpenGardenSet() +
            "click " + Store + "/L/ItemList/Grid/Item 3\nclick " + Store + "/R/Buttons/Buy\nshow\nquit\n", PlayerSession.TownDataAtLevel(12, out _));

        string[] shows = game.Output.Split("> show");
        // Level 12's row: packs of 1,200 and 3,600 coins; the box's pack gives 3,600.
        Assert.Contains("Name \"Coin 1,200\"", shows[1]);
        Assert.Contains("Name \"Coin 3,600\"", shows[1]);
        Assert.Contains("Title \"Coin 3600\"", shows[2]);
        Assert.Contains("BillingCollectAck Result=Success MoneyChangeList=[AvatarMoneyChangeMoney(NewCoin=4600", game.ServerLog);
        // The statue (5,000) lacks 400 of the 4,600 coins: 40 crystals at 10 coins a crystal.
        Assert.Matches("CrystalPayment Widget\n(.*\n)*? +Count \\[button\\]\n +Label \"40\"", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task MoreCoinPacksThanSlotsFillTheSlotsThatTheShopHas()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\nclick UI Root/Main HUD Widget/T/V/Coin\nframes 30\nshow\nquit\n",
            PlayerSession.TownDataWith("{ \"AvatarBag\": { \"PaymentEventList\": [ { \"ID\": 1, \"Category\": \"Coin\", \"Payment\": 1 }, " +
                "{ \"ID\": 11001, \"Category\": \"Coin\", \"Payment\": 11001 } ] } }", out _));

        // Four packs, two slots: both slots are drawn and the packs past them are left out.
        Assert.Equal(2, Regex.Matches(game.Output, "Name \"Coin [\\d,]+\"").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
