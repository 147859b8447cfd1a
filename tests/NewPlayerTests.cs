using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The new player's jobs as a person plays them, on stubs/Server/newplayer.json (town.json's avatar
// and town with TownId 0: the login goes to the avatar maker).
public class NewPlayerTests
{
    const string Maker = "UI Root/Camera/AvatarMaker/";

    static string NewPlayerData()
    {
        // tests/bin/<configuration>/<framework>/ -> the repository's root.
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
        return "--data \"" + Path.Combine(root, "stubs", "Server", "newplayer.json") + "\"";
    }

    // The n-th show's tree (from 1).
    static string Shown(string output, int n)
    {
        string[] shows = output.Split("> show\n");
        return shows[n].Substring(0, shows[n].IndexOf("\n> ") + 1);
    }

    [Fact]
    public async Task AMadeAvatarRegistersWithItsPicksAndArrivesInTown()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click " + Maker + "Gender/Male\n" +
            "click " + Maker + "Random\n" +
            "click " + Maker + "Table/0/View/Item/Panel/Grids/01/BG\n" +
            "click " + Maker + "Table/1\n" +
            "click " + Maker + "Table/1/View/Item/Panel/Grids/01/BG\n" +
            "click " + Maker + "Table/1/View/Color/Panel/Grids/01\n" +
            "drag Player " + Maker + "Gender/Male\n" +
            "show\n" +
            "click " + Maker + "OK\n" +
            "frames 300\n" +
            "show\n" +
            "quit\n", NewPlayerData());
        string maker = Shown(game.Output, 1);
        Assert.Contains("scene Avatar", game.Output);
        // A drag from the character sideways turns it (the scene's camera shows it).
        Assert.Matches("> drag Player .*\n> show\n", game.Output);
        Assert.Matches("Male \\[button\\]\n +Label \"Male\"\n +Checked", maker);
        Assert.Matches("\nPlayer \\[tap\\]\n  Shadow\n  Bones\n(    .*\n)*    hair_long\n", maker);
        Assert.Matches("\nPlayer \\[tap\\]\n  Shadow\n  Bones\n(    .*\n)*    face_calm\n", maker);
        Assert.Contains("registered Male hair 10003 colour", game.ServerLog);
        Assert.Contains("face 10004 skin 10201", game.ServerLog);
        Assert.Contains("random None", game.ServerLog);
        string town = Shown(game.Output, 2);
        Assert.Contains("scene Town", town);
        Assert.Contains("Main HUD Widget", town);
        // The town's character wears the registered look.
        Assert.Matches("\nPlayer \\[tap\\]\n  Shadow\n  Bones\n    hair_long\n      Model\n    face_calm\n", town);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheFirstLessonTalksPageByPageAndSavesWhenTheWalkEnds()
    {
        const string Dialog = "UI Root/Dialog Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click " + Maker + "OK\n" +
            "frames 150\n" +
            "show\n" +
            "click " + Dialog + "Frame\n" +
            "show\n" +
            "click " + Dialog + "Frame\n" +
            "frames 10\n" +
            "show\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "frames 300\n" +
            "show\n" +
            "quit\n", NewPlayerData());
        // Wiz's talk has two pages (three lines a page): a tap on the first shows the second.
        Assert.Matches("Name \"Wiz\"\n(.*\n)* +Say3 \".*Welcome to the town! I am Wiz.*It is small, but it will grow.\\\\n\\[-\\]\"\n +PageButtons\n +1_Next", Shown(game.Output, 1));
        Assert.Contains("UIState Dialog", Shown(game.Output, 1));
        Assert.Matches("Name \"Wiz\"\n(.*\n)* +Say3 \".*Let me show you around.\\\\n\\[-\\]\"\n +PageButtons\n +2_End", Shown(game.Output, 2));
        Assert.Matches("Name \"Pierre\"\n(.*\n)* +Say3 \".*And I am Pierre.", Shown(game.Output, 3));
        // The saved lesson is followed by the next: Wiz's talk of the seed lesson.
        Assert.Contains("Let us sow some wheat.", Shown(game.Output, 4));
        Assert.Contains("tutorial 10300 Closed, next 10301", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The naming lesson's data (a registered avatar) at another tutorial record, in a file of
    // its own.
    static string LessonData(int tutorialRef)
    {
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
        string data = File.ReadAllText(Path.Combine(root, "stubs", "Server", "newplayer-naming.json"));
        string path = Path.Combine(Path.GetTempPath(), "newplayer-lesson-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, data.Replace("\"TutorialRef\": 10305", "\"TutorialRef\": " + tutorialRef));
        return "--data \"" + path + "\"";
    }

    [Fact]
    public async Task TheLessonsAfterTheFirstSowFeedAndSaveOneAfterAnother()
    {
        const string Dialog = "UI Root/Dialog Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 400\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "tap World/WildGroup/Farm_01#1\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FarmSeed\n" +
            "frames 60\n" +
            "show\n" +
            "drag UI Root/Crop Seed Widget/Child/Panel/Buttons/2 World/WildGroup/Farm_01#2\n" +
            "frames 200\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "frames 600\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "frames 200\n" +
            "show\n" +
            "drag UI Root/Target Action Widget/Child/Buttons/RanchFeed World/WildGroup/Ranch_01\n" +
            "frames 300\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "frames 300\n" +
            "show\n" +
            "quit\n", LessonData(10301));
        // The seed lesson's hand shows the wheat that it names (20101), which sows both fields.
        Assert.Matches("Finger Widget\n +Child\n +Finger\n", Shown(game.Output, 1));
        Assert.Contains("FarmCropAddReq CropRef=20101 FarmNoList=[1, 2]", game.ServerLog);
        Assert.Contains("tutorial 10301 Closed, next 10302", game.ServerLog);
        // The cowshed holds its three cows already: the buying lesson saves at once; the feeding
        // lesson points at the cowshed and saves when the cows are fed.
        Assert.Contains("tutorial 10302 Closed, next 10303", game.ServerLog);
        Assert.Matches("Title \"Cowshed\"\n(.*\n)*  Finger Widget\n", Shown(game.Output, 2));
        Assert.Contains("LivestockFeedPutReq", game.ServerLog);
        Assert.Contains("tutorial 10303 Closed, next 10304", game.ServerLog);
        // The town's fields are all there: the field lesson says goodbye, saves, and the naming
        // lesson asks for the name.
        Assert.Contains("tutorial 10304 Closed, next 10305", game.ServerLog);
        Assert.Contains("One more thing: what is your name?", Shown(game.Output, 3));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // A lesson's data with the cows or fields numbered 2 and 3 taken out.
    static string LessonDataWithout(int tutorialRef, string numbered)
    {
        string data = LessonData(tutorialRef);
        string path = data.Substring(8, data.Length - 9);
        File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), ",\\s*\\{ \"" + numbered + "\": [23],[^{}]*\\{[^{}]*\\}[^{}]*\\}", ""));
        return data;
    }

    [Fact]
    public async Task TheBuyingLessonWithOneCowTakesTwoPurchasesAndSavesWhenThreeStand()
    {
        const string Buy = "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 2 World/WildGroup/Ranch_01\nframes 30\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\nframes 120\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 400\nclick UI Root/Dialog Widget/Child/PageButtons/2_End\nframes 200\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\nframes 30\nclick UI Root/PropSelect Widget/Child/Tabs/2/Off/Back\nframes 30\n" + Buy +
            // The HUD's build button is back after the first cow.
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\nframes 30\n" + Buy +
            "frames 200\nquit\n", LessonDataWithout(10302, "AnimalNo"));
        // The cows of 40 and 50 coins (the Livestock rows of OpenLevel.txt), then the save.
        Assert.Matches("DeltaCoin=-40 .*NewLivestock\\(AnimalNo=2(.*\n)+.*DeltaCoin=-50 .*NewLivestock\\(AnimalNo=3(.*\n)+.*tutorial 10302 Closed, next 10303", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheFieldLessonWithTwoFieldsLeftHasBothPlacedAndSaves()
    {
        // The level opens three fields (OpenLevel's Farm rows); the town has one. After the first,
        // the next field waits at its side for its place button.
        PlayerSession game = await PlayerSession.Play(
            "frames 400\nclick UI Root/Dialog Widget/Child/PageButtons/2_End\nframes 200\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\nframes 60\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 0 World/Waypoints/fixed_2001/0\nframes 30\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\nframes 120\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\nframes 300\n" +
            "click UI Root/Dialog Widget/Child/PageButtons/2_End\nframes 200\nquit\n", LessonDataWithout(10304, "FarmNo"));
        Assert.Matches("FarmAddReq Pos\\(X=4 Y=2\\) -> FarmAddAck Result=Success(.*\n)+.*FarmAddReq Pos\\(X=4 Y=4\\) -> FarmAddAck Result=Success(.*\n)+.*tutorial 10304 Closed, next 10305", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheFishingLessonCastsTheFloatItsRecordNamesAndClaimsTheFishBooksReward()
    {
        const string End = "click UI Root/Dialog Widget/Child/PageButtons/2_End\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            End +
            "frames 250\n" +
            "show\n" +
            "drag UI Root/Fishing Rod Widget/Child/Buttons/14001 Fishing Target\n" +
            "frames 100\n" +
            "click UI Root/Fishing Result Widget/Child/Button/FilletButton\n" +
            "frames 200\n" +
            End +
            "frames 60\n" +
            "tap World/Ground/FishGuidebook\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FishGuidebookSelect\n" +
            "frames 60\n" +
            "click UI Root/Fish Guidebook Widget/Child/Pages/3/Front/Content/Reward/Grid/1/On/Qty/Icon\n" +
            "frames 60\n" +
            "click UI Root/Fish Guidebook Widget/Child/Close\n" +
            "frames 100\n" +
            "show\n" +
            End +
            "frames 200\n" +
            "quit\n", LessonData(10308));
        // Pierre's hand shows the float of the lesson's record (14001) on the rod's screen.
        Assert.Matches("Fishing Rod Widget\n(.*\n)*  Finger Widget\n", Shown(game.Output, 1));
        Assert.Contains("FishingReq -> FishingAck Result=Success", game.ServerLog);
        Assert.Contains("FishBookItemRewardCollectReq", game.ServerLog);
        Assert.Contains("Say3 \"[5F3214]Well done. Fish well, and often!", Shown(game.Output, 2));
        Assert.Contains("tutorial 10308 Closed, next 10309", game.ServerLog);
        // The town has no shellfish on the beach: the gathering lesson saves at once.
        Assert.Contains("tutorial 10309 Closed, next 10310", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheGachaLessonPointsAtTheResidentsPostAndSavesWhenItsListOpens()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 400\n" +
            "show\n" +
            "tap World/Ground/CallDweller\n" +
            "click UI Root/Target Action Widget/Child/Buttons/CallDwellerSelect\n" +
            "frames 200\n" +
            "show\n" +
            "quit\n", LessonData(10310));
        // No draw ticket in the box and no resident ticket: the arrow over the post, then the
        // list; the lesson saves.
        Assert.Matches("CallDweller \\[tap\\]\n +Model\n +ICON_3D_ArrowBackA01", Shown(game.Output, 1));
        Assert.Contains("Dweller Widget", Shown(game.Output, 2));
        Assert.Contains("tutorial 10310 Closed, next 10311", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheGachaLessonWithElsTicketOnTheBoardHasTwoDrawsMadeAndSaves()
    {
        // The board's twelve boxes, El's ticket (2000) in the last; three draw tickets held.
        string boxes = "";
        for (int no = 2; no <= 12; no++)
        {
            boxes += ", { \"BoxNo\": " + no + ", \"BoxState\": \"NotClosed\", \"ItemType\": \"" + (no == 12 ? "Ticket\", \"ItemRef\": 2000" : "Coin\", \"ItemRef\": 0") + ", \"ItemCount\": 10, \"DisplayGrade\": 1 }";
        }
        string data = LessonData(10310);
        string path = data.Substring(8, data.Length - 9);
        File.WriteAllText(path, File.ReadAllText(path)
            .Replace("\"DisplayGrade\": 1 }", "\"DisplayGrade\": 1 }" + boxes)
            .Replace("{ \"TicketRef\": 11010, \"Count\": 1 }", "{ \"TicketRef\": 11010, \"Count\": 1 }, { \"TicketRef\": 11002, \"Count\": 3 }"));
        const string End = "click UI Root/Dialog Widget/Child/PageButtons/2_End\n";
        const string Start = "click UI Root/Gacha Widget/Panel/Left/BtnStart\nframes 400\nshow\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 400\n" + End +
            "frames 100\n" +
            "tap World/Ground/Gacha\n" +
            "click UI Root/Target Action Widget/Child/Buttons/GachaSelect\n" +
            "frames 100\n" + End + Start + End + Start + End +
            "click UI Root/Gacha Widget/Panel/Close\n" +
            "frames 200\n" +
            "tap World/Ground/CallDweller\n" +
            "click UI Root/Target Action Widget/Child/Buttons/CallDwellerSelect\n" +
            "frames 200\n" +
            "quit\n", data);
        // Wiz's lines go on over the open board; the draws, the board renewed, the lesson saved.
        Assert.Contains("Say3 \"[5F3214]One more!", Shown(game.Output, 1));
        Assert.Contains("\n  Gacha Widget\n", Shown(game.Output, 2));
        Assert.Contains("Say3 \"[5F3214]Keep your tickets", Shown(game.Output, 2));
        Assert.Equal(2, game.ServerLog.Split("GachaPickReq -> GachaPickAck Result=Success").Length - 1);
        Assert.Contains("GachaRenewReq", game.ServerLog);
        Assert.Contains("tutorial 10310 Closed, next 10311", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheRatingsOkOpensTheStoreLinkAndItsRewardGivesTheCrystals()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 400\n" +
            "click UI Root/Rating Widget/Child/Rating/OK\n" +
            "show\n" +
            "click UI Root/Rating Widget/Child/Reward/Get\n" +
            "frames 100\n" +
            "quit\n", LessonData(10311));
        // The hub stand-in's store link opens, then the reward panel; its crystals (the constant
        // MarketReviewRewardCrystal, 5) come with the reply, and the lesson saves.
        Assert.Contains("Application.OpenURL: http://", game.Log);
        Assert.Matches("Rating Widget\n +Child\n +Reward\n +Item\n +Value \"5\"\n +Get \\[button\\]", Shown(game.Output, 1));
        Assert.Contains("MarketReviewRewardCollectAck Result=Success MoneyChangeList=[AvatarMoneyChangeMoney(NewCoin=900 NewCrystal=15", game.ServerLog);
        Assert.Contains("tutorial 10311 Closed, next 10312", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task WithoutAReviewOptionTheRatingShowsNoCrystalsAndItsGetGivesNone()
    {
        string data = LessonData(10311);
        string path = data.Substring(8, data.Length - 9);
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"ReviewReward\", \"Active\": true", "\"ReviewReward\", \"Active\": false"));
        PlayerSession game = await PlayerSession.Play(
            "frames 400\nshow\nclick UI Root/Rating Widget/Child/Rating/OK\nclick UI Root/Rating Widget/Child/Reward/Get\nframes 100\nquit\n", data);
        // The avatar's ReviewReward option for Google Play is spent: no crystals shown, none given.
        Assert.Matches("Rating\n +Msg\n +Label \"Do you enjoy the town\\? Rate it in the store!\"\n +OK \\[button\\]", Shown(game.Output, 1));
        Assert.Contains("MarketReviewRewardCollectAck Result=Success (", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheSiteLessonAsksForARatingAndSavesWhenItCloses()
    {
        const string Rating = "UI Root/Rating Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 400\n" +
            "show\n" +
            "click " + Rating + "Rating/Later\n" +
            "show\n" +
            "click " + Rating + "Sorry/OK\n" +
            "click " + Rating + "Reward/Get\n" +
            "frames 100\n" +
            "show\n" +
            "frames 100\n" +
            "quit\n", LessonData(10311));
        // The town has no site 1013: the lesson goes straight to the rating; Later asks what to
        // do better, whose OK leads to the reward panel, and Get closes it.
        Assert.Contains("Label \"Do you enjoy the town? Rate it in the store!\"", Shown(game.Output, 1));
        Assert.Contains("Msg \"Tell us what we can do better.\"", Shown(game.Output, 2));
        Assert.Contains("MarketReviewRewardCollectReq", game.ServerLog);
        Assert.DoesNotContain("Rating\n", Shown(game.Output, 3));
        Assert.Contains("tutorial 10311 Closed, next 10312", game.ServerLog);
        // The town's cart stands built: the decoration lesson saves at once.
        Assert.Contains("tutorial 10312 Closed, next 10313", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheHouseLessonPlacesTheClosetAndTheOrderLessonDeliversAndCollects()
    {
        const string End = "click UI Root/Dialog Widget/Child/PageButtons/2_End\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 500\n" +
            End +
            "frames 100\n" +
            // The house stands off the view: a drag brings it in.
            "drag World/WildGroup/Farm_01#1 World/Ground/TrainStation\n" +
            "tap World/WildGroup/House_01\n" +
            "frames 10\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\n" +
            "frames 300\n" +
            End +
            "frames 30\n" +
            "click UI Root/Main HUD Widget/LB/H/HomeDeco\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Place Indoor Widget/Child/Scroll/Grid/80018\n" +
            "frames 10\n" +
            "drag Closet_01 HouseInterior_01/Spot\n" +
            "frames 10\n" +
            "click UI Root/MoveIndoor Widget/Buttons/00_Place\n" +
            "frames 100\n" +
            End +
            "frames 100\n" +
            End +
            "frames 100\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/7-ClothBag\n" +
            "frames 60\n" +
            "show\n" +
            End +
            "frames 30\n" +
            "click UI Root/Closet Cabinet Widget/Child/ClosePopUp\n" +
            "frames 150\n" +
            "tap Fishing Target\n" +
            "frames 400\n" +
            End +
            "frames 400\n" +
            "show\n" +
            End +
            "frames 100\n" +
            "tap World/Ground/OrderBoard\n" +
            "click UI Root/Target Action Widget/Child/Buttons/OrderBoardSelect\n" +
            "frames 60\n" +
            "click UI Root/Board Order Widget/Child/Grid/1/Child/On/Deliver\n" +
            "frames 200\n" +
            End +
            "frames 200\n" +
            "show\n" +
            "tap World/Ground/HotAirBalloon\n" +
            "frames 200\n" +
            "quit\n", LessonData(10313));
        // In the house the hand points at the closet of the storage (80018), which is placed.
        Assert.Matches("Finger Widget\n +Child\n +Finger\n(.*\n)*  Place Indoor Widget\n", Shown(game.Output, 1));
        Assert.Contains("DecoItemAddReq", game.ServerLog);
        Assert.Contains("NewDecoItem(ItemNo=1 ItemRef=80018", game.ServerLog);
        // The closet opens on its head accessory tab, and Wiz tells of it.
        Assert.Matches("Closet Cabinet Widget\n +Child\n +Tabs\n +0 \\[button\\]\n +Off\n +1 \\[button\\]\n +On\n", Shown(game.Output, 2));
        Assert.Contains("Say3 \"[5F3214]Here are the clothes you keep.", Shown(game.Output, 2));
        // The marker at the door leads out; the house lesson saves, the order lesson begins.
        Assert.Contains("tutorial 10313 Closed, next 10314", game.ServerLog);
        Assert.Contains("Say3 \"[5F3214]The order board has an order you can fill.", Shown(game.Output, 3));
        // The wheat order (20101 x2) is delivered; the arrow points at the balloon, whose tap
        // collects the pay, and the lesson saves.
        Assert.Contains("SiloItemChangeCount(SiloItemRef=20101 DeltaItemCount=-2)", game.ServerLog);
        Assert.Matches("HotAirBalloon \\[tap\\]\n +Model\n +ICON_3D_ArrowBackA01", Shown(game.Output, 4));
        Assert.Contains("BoardOrderItemCollectReq", game.ServerLog);
        Assert.Contains("tutorial 10314 Closed, next 10315", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheDockThemeShopSiteAndPondLessonsTradeClearTheTreesAndLandAFish()
    {
        const string End = "click UI Root/Dialog Widget/Child/PageButtons/2_End\n";
        const string Store = "UI Root/Prop Store Widget/Child/";
        string reel = "";
        for (int i = 0; i < 7; i++)
        {
            reel += "drag UI Root/Pond Fishing Reel Widget UI Root/Pond Fishing Reel Widget/Child/Tension\n";
        }
        PlayerSession game = await PlayerSession.Play(
            "frames 400\n" +
            "show\n" +
            End +
            "frames 200\n" +
            End +
            "frames 300\n" +
            End +
            "frames 300\n" +
            "show\n" +
            End +
            "frames 60\n" +
            "click UI Root/Main HUD Widget/LB/H/Grid/PropShop\n" +
            "frames 60\n" +
            "click " + Store + "PickSetList/Grid/Slot 0/SelectPick/1\n" +
            "frames 60\n" +
            "click UI Root/Prop Theme Pick Widget/Child/BG\n" +
            "frames 100\n" +
            "click UI Root/Prop Theme Pick Widget/Child/BG\n" +
            "frames 100\n" +
            "show\n" +
            End +
            "frames 30\n" +
            "click " + Store + "PickSetList/Grid/Slot 0/BG\n" +
            "frames 60\n" +
            "click " + Store + "L/ItemList/Grid/Item 0/Child/Exchange\n" +
            "frames 100\n" +
            "click " + Store + "ClosePanel/ClosePopUp\n" +
            "frames 100\n" +
            End +
            "frames 600\n" +
            "show\n" +
            End +
            "frames 300\n" +
            "show\n" +
            "frames 400\n" +
            "show\n" +
            End +
            "frames 600\n" +
            "show\n" +
            End +
            "frames 100\n" +
            "tap World/Ground/Pond\n" +
            "click UI Root/Target Action Widget/Child/Buttons/PondSelect\n" +
            "frames 10\n" +
            End +
            reel +
            "frames 200\n" +
            "show\n" +
            End +
            "frames 100\n" +
            End +
            "frames 300\n" +
            "quit\n", LessonData(10315));
        // Wiz comes to tell of the mended dock, and the lesson saves after his three talks.
        Assert.Contains("Say3 \"[5F3214]Come here, I have news!", Shown(game.Output, 1));
        Assert.Contains("tutorial 10315 Closed, next 10316", game.ServerLog);
        // The theme ticket that the lesson's record names (11010) draws the lesson's thirty flower
        // pots (58183), which are traded for the set's reward.
        Assert.Contains("Say3 \"[5F3214]The theme shop has something for you.", Shown(game.Output, 2));
        Assert.Contains("ThemeShopTutorialBuyReq -> ThemeShopTutorialBuyAck Result=Ok ArtifactChangeList=[ArtifactItemChangeCount(ArtifactRef=58183 DeltaItemCount=30)] TicketChangeList=[TicketItemChangeCount(TicketRef=11010 DeltaCount=-1)]", game.ServerLog);
        Assert.Contains("Say3 \"[5F3214]Pick a theme and trade its items.", Shown(game.Output, 3));
        Assert.Contains("ArtifactItemChangeCount(ArtifactRef=58183 DeltaItemCount=-30), ArtifactItemChangeCount(ArtifactRef=58184 DeltaItemCount=1)", game.ServerLog);
        Assert.Contains("tutorial 10316 Closed, next 10317", game.ServerLog);
        // Wiz tells of the uptown; four workers dig at its trees in the dust, and the trees go.
        Assert.Contains("Say3 \"[5F3214]The trees past the crossing go today.", Shown(game.Output, 4));
        Assert.Contains("\n    FX_UnderConstruct_Soil_8b8_Doing\n", Shown(game.Output, 5));
        Assert.Equal(4, Shown(game.Output, 5).Split("\n    lemur01\n").Length - 1);
        Assert.Contains("\n    UptownTrees\n", Shown(game.Output, 5));
        Assert.Contains("Say3 \"[5F3214]The uptown is open.", Shown(game.Output, 6));
        Assert.DoesNotContain("UptownTrees", Shown(game.Output, 6));
        Assert.Contains("tutorial 10317 Closed, next 10318", game.ServerLog);
        // At the pond (the contest runs) Pierre has the player reel in a fish, which he praises;
        // the last lesson saves.
        Assert.Contains("Say3 \"[5F3214]The pond contest is on!", Shown(game.Output, 7));
        Assert.Contains("PondFishingPlayEndReq", game.ServerLog);
        Assert.Contains("Say3 \"[5F3214]A catch! It counts for the contest.", Shown(game.Output, 8));
        Assert.Contains("tutorial 10318 Closed, next 0", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheMainQuestsMoviePlaysAtArrivalAndGoesOn()
    {
        // No lesson left (record 0); the main quest 10500 names its NPC setting movie.
        PlayerSession game = await PlayerSession.Play(
            "frames 130\n" +
            "show\n" +
            "frames 300\n" +
            "show\n" +
            "quit\n", LessonData(0));
        Assert.Matches("\n  Movies\n    Wiz_Welcome\\(Clone\\)\n", Shown(game.Output, 1));
        Assert.Contains("Text \"Welcome! Come and see me when you have a moment.\"", Shown(game.Output, 1));
        // Played, the movie is gone.
        Assert.DoesNotContain("Wiz_Welcome", Shown(game.Output, 2));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheNamingLessonAlertsOnBadNamesAndSetsAGoodOne()
    {
        const string Dialog = "UI Root/Dialog Widget/Child/";
        const string Name = Dialog + "Anchor/InputName/Name";
        PlayerSession game = await PlayerSession.Play(
            "frames 400\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "show\n" +
            "type " + Name + " Jo  Ann\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "show\n" +
            "type " + Name + " Admin1\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "show\n" +
            "type " + Name + " Mina\n" +
            "click " + Dialog + "PageButtons/2_End\n" +
            "show\n" +
            "click UI Root/Question Widget/Child/Buttons/Yes\n" +
            "frames 100\n" +
            "show\n" +
            "frames 300\n" +
            "quit\n", NewPlayerData().Replace("newplayer.json", "newplayer-naming.json"));
        Assert.Contains("Label \"Type a name of at least two letters.\"", Shown(game.Output, 1));
        Assert.Contains("Label \"A name may not hold two spaces in a row.\"", Shown(game.Output, 2));
        Assert.Contains("Label \"That name holds a word that may not be used.\"", Shown(game.Output, 3));
        Assert.Contains("Text \"Is your name Mina?\"", Shown(game.Output, 4));
        Assert.DoesNotContain("nickname Admin1", game.ServerLog);
        Assert.Contains("nickname Mina", game.ServerLog);
        Assert.Contains("tutorial 10305 Closed", game.ServerLog);
        // The ranch lesson (the cowshed is there) and the road shop lesson (the town has no road
        // shop: Kyle comes and goes) save in turn.
        Assert.Contains("tutorial 10306 Closed, next 10307", game.ServerLog);
        Assert.Contains("tutorial 10307 Closed, next 10308", game.ServerLog);
        Assert.DoesNotContain("Dialog Widget", Shown(game.Output, 5));
    }

    [Fact]
    public async Task ADownloadAsksWithItsSizeAndYesGetsTheBundlesBeforeTheTown()
    {
        // The bundles of stubs/Server/Assets's meta are fetched anew only when not in the
        // player's download cache.
        foreach (string bundle in new[] { "animal", "buildingexterior", "characterequipment", "factory", "fx", "fielddeco", "furniture", "gamedata", "interior", "prop", "world" })
        {
            string cached = Path.Combine(UnityEngine.Application.persistentDataPath, "AssetBundles", bundle);
            if (Directory.Exists(cached))
            {
                Directory.Delete(cached, true);
            }
        }
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "show\n" +
            "click UI Root/Question Widget/Child/Buttons/Yes\n" +
            "frames 1\n" +
            "show\n" +
            "frames 300\n" +
            "show\n" +
            "quit\n", "--assets \"" + Path.Combine(root, "stubs", "Server", "Assets") + "\"", "--asset-bundles WWW --step 1");
        Assert.Contains("Text \"New data to download: 4.3MB. Download now?\"", Shown(game.Output, 1));
        // A frame after Yes (one frame between commands) the download screen counts the bundles
        // fetched so far.
        Assert.Contains("scene Download", Shown(game.Output, 2));
        Assert.Matches("Total \"Checking [1-9]/11\"", Shown(game.Output, 2));
        Assert.Contains("GET /Assets/AB/fielddeco.unity3d -> 200", game.ServerLog);
        Assert.Contains("All asset bundles are ready", game.Log);
        string town = Shown(game.Output, 3);
        Assert.Contains("scene Town", town);
        // The town's objects come from the downloaded bundles.
        Assert.Contains("\n    House_01\n", town);
        Assert.Contains("\n    Farm_01 [tap]\n", town);
        Assert.Contains("\n  Main HUD Widget\n", town);
        Assert.Contains("UIState Normal", town);
        Assert.Contains("TownLoadFinishedReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ALongDownloadShowsTheFiguresTalkInWords()
    {
        // A meta of a hundred bundles (an empty file each): the download lasts past the figures' coming in.
        string assets = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
        string bundles = "";
        for (int no = 1; no <= 100; no++)
        {
            Directory.CreateDirectory(Path.Combine(assets, "AB", "prop_" + no.ToString("D3")));
            File.WriteAllText(Path.Combine(assets, "AB", "prop_" + no.ToString("D3"), "empty.txt"), "");
            bundles += (no > 1 ? ", " : "") + "\"prop_" + no.ToString("D3") + ".unity3d\": { \"hash\": \"" + no.ToString("x32") + "\", \"crc\": 0, \"size\": 1024 }";
        }
        File.WriteAllText(Path.Combine(assets, "MetaV0002.json"), "{ \"Path\": \"AB\", \"AssetBundles\": { " + bundles + " } }");
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "click UI Root/Question Widget/Child/Buttons/Yes\n" +
            "frames 55\n" +
            "show\n" +
            "quit\n", "--assets \"" + assets + "\"", "--asset-bundles WWW --step 1 --data \"" + Path.Combine(assets, "player") + "\"");
        Directory.Delete(assets, true);
        Assert.Contains("scene Download", Shown(game.Output, 1));
        // A line typed in words, not its key (Download_Talk..).
        Assert.Matches("Message \"(?!Do)[A-Z][a-z]", Shown(game.Output, 1));
    }

    [Fact]
    public async Task TheNamingLessonAlertsOnANameWithASign()
    {
        const string Dialog = "UI Root/Dialog Widget/Child/";
        const string Name = Dialog + "Anchor/InputName/Name";
        PlayerSession game = await PlayerSession.Play(
            "frames 400\n" +
            "type " + Name + " Mina!\nclick " + Dialog + "PageButtons/2_End\nshow\n" +
            "type " + Name + " Mina Lee\nclick " + Dialog + "PageButtons/2_End\nshow\n" +
            "quit\n", NewPlayerData().Replace("newplayer.json", "newplayer-naming.json"));
        Assert.Contains("Label \"A name may not hold two spaces in a row.\"", Shown(game.Output, 1));
        Assert.DoesNotContain("Question Widget", Shown(game.Output, 1));
        Assert.Contains("Text \"Is your name Mina Lee?\"", Shown(game.Output, 2));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheFieldLessonInATownWithNoFieldGuidesThePlacingOfAField()
    {
        string data = LessonData(10304);
        string path = data.Substring(8, data.Length - 9);
        File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), "\"FarmList\": \\[[^\\]]*\\]", "\"FarmList\": []"));
        PlayerSession game = await PlayerSession.Play(
            "frames 400\nclick UI Root/Dialog Widget/Child/PageButtons/2_End\nframes 200\n" +
            "click UI Root/Main HUD Widget/LB/H/FieldDeco\nframes 60\n" +
            "drag UI Root/PropSelect Widget/Child/Scroll/Grid/Slot 0 World/Waypoints/fixed_2001/0\nframes 30\n" +
            "click UI Root/MoveOutdoor Widget/Buttons/00_Place\nframes 120\nquit\n", data);
        Assert.Contains("FarmAddReq", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
