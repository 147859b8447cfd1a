using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The system screens as a person plays them: options, alerts and questions, notices, level up,
// the HUD's tips, from the town of stubs/Server/town.json (with town.system.json merged in).
public class SystemTests
{
    const string Hud = "UI Root/Main HUD Widget/";
    const string Setting = "UI Root/Setting Widget/View/";

    // What the show after the last command of that text printed, up to the next command.
    static string ShownAfter(string output, string command)
    {
        string rest = output.Substring(output.LastIndexOf("> " + command));
        int show = rest.IndexOf("> show\n");
        rest = rest.Substring(show + 7);
        int next = rest.IndexOf("\n> ");
        return next < 0 ? rest : rest.Substring(0, next);
    }

    // The on/off of the toggle boxes under a settings group ("Sound", "Other"), in order.
    static string Boxes(string shown, string group)
    {
        Match m = Regex.Match(shown, "\n( +)" + group + "\n +Grid\n((\\1    .*\n)*)");
        return string.Join(",", Regex.Matches(m.Groups[2].Value, "Box \\[(on|off)\\]").Select(x => x.Groups[1].Value));
    }

    // The lines under a screen of the UI root, up to the next object at its depth.
    static string Section(string shown, string screen)
    {
        return Regex.Match(shown, "\n  " + screen + "\n((    .*\n)*)").Groups[1].Value;
    }

    [Fact]
    public async Task OptionsSwitchTheMusicAndKeepTheChatAndDaylightChoices()
    {
        // The music box is clicked twice (the player's stored sound setting is left as it was),
        // the chat-proposal and day-always boxes (both on in town.json) once.
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Hud + "RBSafe/H/H/Setting\n" +
            "show\n" +
            "click " + Setting + "Views/1/Sound/Grid/1/Box\n" +
            "click " + Setting + "Views/1/Sound/Grid/1/Box\n" +
            "click " + Setting + "Views/1/Other/Grid/2/Box\n" +
            "click " + Setting + "Views/1/Other/Grid/4/Box\n" +
            "click " + Setting + "Close\n" +
            "frames 60\n" +
            "click " + Hud + "RBSafe/H/H/Setting\n" +
            "show\n" +
            "quit\n");

        // The music stopped at once on one of the clicks; the chat proposal and the day-always
        // box were sent on close and show so at the next opening.
        Assert.Contains("[Sound] BGM off", game.Log);
        Assert.Contains("AvatarPreferenceUpdateReq", game.ServerLog);
        Assert.Contains("TownDayNightStateChangeReq", game.ServerLog);
        string[] shows = game.Output.Split("> show\n");
        Assert.Equal(Boxes(shows[1], "Sound"), Boxes(shows[2], "Sound"));
        Assert.Matches("^(on|off),on,(on|off),on$", Boxes(shows[1], "Other"));
        Assert.Matches("^(on|off),off,(on|off),off$", Boxes(shows[2], "Other"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AFailedStartShowsItsMessageAndItsYesTriesAgain()
    {
        // With downloads from the server, which has no asset meta, the start fails.
        PlayerSession game = await PlayerSession.Play(
            "frames 200\n" +
            "show\n" +
            "click UI Root/System Message Widget/Child/B1/Yes\n" +
            "frames 200\n" +
            "quit\n", "", "--asset-bundles WWW");

        Assert.Contains("Message \"404 HttpError=404\"", game.Output);
        Assert.Equal(2, Regex.Matches(game.ServerLog, "GET /Assets/MetaV0002.json").Count);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheServerLostInTownShowsTheNetworkAlertAndItsMessage()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "frames 301\n" +
            "frames 300\n" +
            "show\n" +
            "quit\n", "", "", "frames 301");

        string shown = ShownAfter(game.Output, "frames 300");
        Assert.Contains("\n  Network Alert Widget\n", shown);
        Assert.Contains("Message \"The connection to the server was lost. Connect again?\"", Section(shown, "System Message Widget"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheBackKeyInTownAsksToQuitAndYesQuits()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "back\n" +
            "click UI Root/Question Widget/Child/Buttons/No\n" +
            "back\n" +
            "show\n" +
            "click UI Root/Question Widget/Child/Buttons/Yes\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("Text \"Quit the game?\"", ShownAfter(game.Output, "back"));
        // Yes ended the program: the show after it never ran.
        Assert.Single(Regex.Matches(game.Output, "> show"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheTownsLiveNoticeShowsAtEntry()
    {
        PlayerSession game = await PlayerSession.Play("frames 300\nshow\nquit\n");

        Assert.Matches("Notice Widget\n +Child\n +Title \"Maintenance\"\n +Info \"The servers rest", game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AnAvatarsEventsAtEntryShowTheEventLineWhichClosesByItself()
    {
        // A banner event going on; the line shows for five seconds once the town is entered.
        string serverArgs = PlayerSession.TownDataWith("{ \"AvatarBag\": { \"BannerEventList\": [ { \"BannerEventRef\": 9001, \"Title\": \"Spring fair\", " +
            "\"LinkUrl\": \"http://127.0.0.1/Fair\", \"StartAt\": \"2026-01-01\", \"EndAt\": \"2030-01-01\" } ] } }", out string data);
        // Looked at every forty frames while the town comes (the line stays some 150 frames).
        PlayerSession game = await PlayerSession.Play(
            "frames 60\n" + string.Concat(Enumerable.Repeat("frames 40\nshow\n", 8)) + "frames 400\nshow\nquit\n", serverArgs);
        System.IO.Directory.Delete(data, true);

        string[] shows = game.Output.Split("> show\n");
        Assert.Contains(shows.Skip(1).Take(8), shown => Section(shown, "Notice2 Widget").Contains("Info \"New events are on. See the event board.\""));
        Assert.Equal("", Section(shows[9], "Notice2 Widget"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheHudsFieldPointAndHeartTipsShowAndABackscreenTapClosesOne()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Hud + "LT/H/FieldPoint\n" +
            "show\n" +
            "click UI Root/Backscreen\n" +
            "click " + Hud + "T/V/Heart\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("Desc \"Field points grow", ShownAfter(game.Output, "click " + Hud + "LT/H/FieldPoint"));
        string shown = ShownAfter(game.Output, "click " + Hud + "T/V/Heart");
        Assert.Contains("Desc \"Hearts come from", shown);
        Assert.DoesNotContain("Field points grow", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheHudsSurveyButtonOpensTheSurveyWithItsLinks()
    {
        // town.system.json holds a running feedback and a running survey.
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Hud + "RBSafe/H/H/Survey\n" +
            "show\n" +
            "click UI Root/Survey Widget/Child/Close\n" +
            "show\n" +
            "quit\n");

        Assert.Matches("Survey Widget\n +Child\n +Join \\[button\\]\n +OK \\[button\\]", ShownAfter(game.Output, "click " + Hud + "RBSafe/H/H/Survey"));
        Assert.EndsWith("UIState Normal", ShownAfter(game.Output, "click UI Root/Survey Widget/Child/Close").TrimEnd());
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // Opens the coupon screen from the options' support tab and sends the code.
    // Ann's town, from the friend list (the HUD's timed tips fill outside the player's own town).
    const string VisitAnn = "frames 300\nclick " + Hud + "RBSafe/H/SubPanel/SubMenu/A-Friend\nframes 60\n" +
        "click UI Root/Friend Widget/Child/Panel/Scroll/Grid/Slot 0/FriendView/Button\nframes 400\n";

    // The town entered, the options opened at a tab.
    static string SettingsTab(int tab)
    {
        return "frames 300\nclick " + Hud + "RBSafe/H/H/Setting\nclick " + Setting + "Tabs/" + tab + "\n";
    }

    static string Coupon(string code)
    {
        return "click " + Setting + "Views/4/Support/Coupon\n" +
            "type UI Root/Coupon Widget/Child/Input " + code + "\n" +
            "click UI Root/Coupon Widget/Child/BtnOK\n" +
            "frames 10\n" +
            "show\n";
    }

    [Fact]
    public async Task AFeedbackThatEndedAlertsAtTheHudsSurveyButtonWhichHides()
    {
        // The feedback of town.system.json ends fifteen seconds after the server's start; the
        // frames here take at least ten milliseconds each, so it has ended by the click.
        string serverArgs = PlayerSession.TownDataWith("{}", out string data);
        string system = System.IO.Path.Combine(data, "town.system.json");
        System.IO.File.WriteAllText(system, System.IO.File.ReadAllText(system).Replace("/Feedback\", \"StartAt\": \"2026-01-01\", \"EndAt\": \"2030-01-01\"", "/Feedback\", \"StartAt\": \"2026-01-01\", \"EndAt\": \"now+00:00:15\""));
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "show\n" +
            "frames 1500\n" +
            "click " + Hud + "RBSafe/H/H/Survey\n" +
            "show\n" +
            "quit\n", serverArgs, "--sleep 10");
        System.IO.Directory.Delete(data, true);

        Assert.Contains("Survey [button]", ShownAfter(game.Output, "frames 300"));
        string ended = ShownAfter(game.Output, "click " + Hud + "RBSafe/H/H/Survey");
        Assert.Contains("Label \"The survey has ended.\"", Section(ended, "Alert Widget"));
        Assert.DoesNotContain("Survey [button]", ended);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ACouponsGiftGoesToTheMailboxOnceAndABadCodeAlerts()
    {
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(4) +
            Coupon("NOPE") + "frames 60\n" +
            Coupon("GIFT2026") + "frames 100\n" +
            Coupon("GIFT2026") +
            "quit\n");

        string[] shows = game.Output.Split("> show\n");
        Assert.Contains("Alert Widget\n    Label \"This code is not valid.\"", shows[1]);
        // The support tab behind it: the build's version, the player's ID and shard.
        Assert.Matches("UserInfo\n +Version \"P\\d.+\"\n +ID \"ID : \\w+\"\n +ShardName \"Local\"", shows[1]);
        Assert.Contains("Magnet MailBox", shows[2]);
        Assert.Contains("Alert Widget\n    Label \"This coupon was already used.\"", shows[3]);
        Assert.Contains("CouponRewardCollectAck Result=Success MailChangeList=[MailChangeAdd(NewMail(MailNo=", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheHudsLevelGaugeShowsTheLoginsExpAndPreviewsTheNextLevel()
    {
        // The avatar has 12 of level 11's 30 level points at login.
        string serverArgs = PlayerSession.TownDataWith("{ \"AvatarBag\": { \"Exp\": 12 } }", out string data);
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "show\n" +
            "click " + Hud + "LT/H/Profile/Gauge\n" +
            "show\n" +
            "click UI Root/Level Up Widget/Child/Close\n" +
            "show\n" +
            "quit\n", serverArgs);
        System.IO.Directory.Delete(data, true);

        Assert.Matches("Lv\n +Value \"10\"\n +Rate \"12/30\"", ShownAfter(game.Output, "frames 300"));
        Assert.Matches("Level Up Widget\n +Child\n +Title \"Next level\"\n +Level \"Lv.11\"", ShownAfter(game.Output, "click " + Hud + "LT/H/Profile/Gauge"));
        Assert.EndsWith("UIState Normal", ShownAfter(game.Output, "click UI Root/Level Up Widget/Child/Close").TrimEnd());
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TwoMainQuestsLevelPointsRaiseTheLevelAndItsRewardIsCollected()
    {
        // The first quest's 20 level points stay under level 11's 30; the next quest's 10 reach it.
        const string slot = "click UI Root/Quest Widget/Child/ScrollView/Slots/1Main/Icon\n";
        const string talk = "click UI Root/Target Action Widget/Child/Buttons/Talk\nframes 60\nclick UI Root/Dialog Widget/Child/Buttons/0_Quest\nframes 60\n";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" + slot +
            "click UI Root/Quest Reward Widget/Child/Close\n" +
            "frames 100\n" +
            "tap Baker\n" + talk +
            "tap Mayor\n" + talk + slot +
            "click UI Root/Quest Reward Widget/Child/Close\n" +
            "frames 200\n" +
            "show\n" +
            "click UI Root/Level Up Widget/Child/Close\n" +
            "show\n" +
            "quit\n");

        string popup = ShownAfter(game.Output, "click UI Root/Quest Reward Widget/Child/Close");
        Assert.Matches("Level Up Widget\n +Child\n +Title \"Level up!\"\n +Level \"Lv.11\"", popup);
        Assert.Matches("Lv\n +Value \"11\"\n +Rate \"0/50\"", popup);
        Assert.Contains("LevelRewardCollectReq -> LevelRewardCollectAck Result=Ok", game.ServerLog);
        Assert.EndsWith("UIState Normal", ShownAfter(game.Output, "click UI Root/Level Up Widget/Child/Close").TrimEnd());
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheHudsFameIconOpensTheFameInfo()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Hud + "LT/V/TGrid/Ranking/Icon\n" +
            "show\n" +
            "quit\n");

        Assert.Matches("Fame Info Widget\n +Child\n +Desc \"Fame grows", ShownAfter(game.Output, "click " + Hud + "LT/V/TGrid/Ranking/Icon"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AReplysFamePastARankShowsTheFameEffectAndTheHudsNewRankMarkAndItCloses()
    {
        // The dragon boat's crate that Ann filled is taken in for six fame (see Jobs: Fishing):
        // the stand-in server's second rank.
        PlayerSession game = await PlayerSession.Play(
            "frames 100\n" +
            "tap World/Ground/DeliveryPot\n" +
            "click UI Root/Target Action Widget/Child/Buttons/AirShipStuff\n" +
            "frames 30\n" +
            "click UI Root/DragonBoat Widget/Child/Boats/1/Exist/Boat-Send/ItemGrid/2\n" +
            "frames 150\n" +
            "show\n" +
            "click UI Root/Fame Effect Widget/Child/Button\n" +
            "frames 30\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("FameChangeList=[FameChangeFame(OldFameRef=1 NewFameRef=2 NewFamePoint=6)]", game.ServerLog);
        string shown = ShownAfter(game.Output, "frames 150");
        // Its animation played to the end: the rise's particle and the close button.
        Assert.Matches("Title\n +Up \"Rank up!\"\n +Name \"Local Star\"\n +Icons\n +1\n +2\n +FX\n +Up\n +Button \\[button\\]", Section(shown, "Fame Effect Widget"));
        Assert.Matches("Ranking \\[button\\]\n +Icon \\[button\\]\n +New\n", shown);
        string closed = ShownAfter(game.Output, "click UI Root/Fame Effect Widget/Child/Button");
        Assert.Contains("Label \"The rank's rewards come to your mailbox.\"", Section(closed, "Alert Widget"));
        Assert.EndsWith("UIState Normal", closed.TrimEnd());
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task APushRowsSwitchIsKeptAndTheAllowBoxSwitchesEveryRow()
    {
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(2) +
            "show\n" +
            "click " + Setting + "Views/2/ScrollPanel/Grid/9001/Box\n" +
            "click " + Setting + "Close\n" +
            "frames 60\n" +
            "click " + Hud + "RBSafe/H/H/Setting\n" +
            "click " + Setting + "Tabs/2\n" +
            "show\n" +
            "click " + Setting + "Views/2/PushAllow/Box\n" +
            "show\n" +
            "click " + Setting + "Views/2/PushAllow/Box\n" +
            "show\n" +
            "quit\n");

        // One row for the LocalPush record, one for the system; the row's switch, clicked, is
        // kept at the next opening. Allowing all again turns every row on.
        string[] shows = game.Output.Split("> show\n");
        string row = "Grid\n +9001\n +Label \"Factory products ready\"\n +Box \\[(on|off)\\]\n +Check\n +99\n +Label \"Notices\"\n +Box \\[on\\]\n";
        string before = Regex.Match(shows[1], row).Groups[1].Value;
        Assert.Equal(before == "on" ? "off" : "on", Regex.Match(shows[2], row).Groups[1].Value);
        Assert.Matches("9001\n +Label \"Factory products ready\"\n +Disable\n", shows[3]);
        Assert.Equal("on", Regex.Match(shows[4], row).Groups[1].Value);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheFaqShowsItsTabsAndATabsAnswers()
    {
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(4) +
            "click " + Setting + "Views/4/Support/FAQ\n" +
            "show\n" +
            "click UI Root/FAQ Widget/DRT/Tabs/Grid/Tab 1/Off\n" +
            "show\n" +
            "quit\n");

        // The groups go by number, highest first: Account (2), then Farming (1) with two answers.
        string[] shows = game.Output.Split("> show\n");
        Assert.Matches("Tab 0\n +On\n +Label \"Account\"\n", shows[1]);
        Assert.Contains("Label \"Where is my ID?\"", shows[1]);
        Assert.Matches("Tab 1\n +On\n +Label \"Farming\"\n", shows[2]);
        Assert.Matches("Label \"How do I sow\\?\"\n( +.*\n)+ +Label \"How do I harvest\\?\"", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheAccountTabShowsTheLinksAndTheTransferIdInputWantsAValue()
    {
        const string account = "UI Root/Account Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(3) +
            "show\n" +
            "click " + Setting + "Views/3/InputID\n" +
            "click " + account + "Buttons/Submit\n" +
            "click " + account + "Buttons/Submit\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show\n");
        Assert.Matches("Google \\[button\\]\n +Label \"Not connected\"", shows[1]);
        Assert.Matches("AvatarReset \\[button\\]\n +Crystal\n +Label \"Free\"", shows[1]);
        // The second Submit, with the field empty, leaves the input step open.
        Assert.Matches("Account Widget\n( +.*\n)+? +InputDesc \"Transfer ID and password:\"\n +Input \\[input \"\"\\]", shows[2]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheFreeLookRemakeOpensTheAvatarChangeScreenAndItsCloseGoesBack()
    {
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(3) +
            "click " + Setting + "Views/3/AvatarReset\n" +
            "click UI Root/Account Widget/Child/Buttons/Submit\n" +
            "show\n" +
            "click UI Root/Avatar Change Widget/Child/Close\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show\n");
        Assert.Matches("Avatar Change Widget\n +Child\n +Parts\n +Face\n", shows[1]);
        Assert.EndsWith("UIState ChangeAvatar", shows[1].TrimEnd().Split("\n> ")[0]);
        Assert.EndsWith("UIState Normal", shows[2].TrimEnd().Split("\n> ")[0]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ANewLanguageLogsInAgainAndTheScreensSpeakIt()
    {
        // The saved language stays in a folder of this test's own.
        string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SystemTests-" + System.Guid.NewGuid());
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Hud + "RBSafe/H/H/Setting\n" +
            "click " + Setting + "Views/1/Locale/Grid/ja\n" +
            "click " + Setting + "Views/1/Locale/Button\n" +
            "frames 400\n" +
            "click " + Hud + "LT/H/FieldPoint\n" +
            "show\n" +
            "quit\n", "", "--data \"" + data + "\"");
        System.IO.Directory.Delete(data, true);

        // A second login; the town's notice and the tip come in Japanese.
        Assert.Equal(2, Regex.Matches(game.ServerLog, "AvatarTownLoginVisitReq").Count);
        string shown = ShownAfter(game.Output, "click " + Hud + "LT/H/FieldPoint");
        Assert.Contains("Title \"メンテナンス\"", shown);
        Assert.Contains("Desc \"畑ポイントは", shown);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task TheOptionsOfferLanguagesWithStringsAndOpenTheFacebookPageAndTheTitleHoldsConsole()
    {
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(1) +
            "show\n" +
            "click " + Setting + "Tabs/4\n" +
            "click " + Setting + "Views/4/Support/Facebook\n" +
            "press " + Setting + "Title\n" +
            "frames 620\n" +
            "release\n" +
            "show\n" +
            "quit\n");

        // Each language offered (but English, the default strings) has its own strings.
        string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.AppContext.BaseDirectory, "..", "..", "..", ".."));
        MatchCollection offered = Regex.Matches(ShownAfter(game.Output, "click " + Setting + "Tabs/1"), "\n +(\\w+) \\[button\\]\n +Box");
        Assert.NotEmpty(offered);
        foreach (Match lang in offered)
        {
            Assert.True(lang.Groups[1].Value == "en" || System.IO.File.Exists(System.IO.Path.Combine(root, "src", "Resources", "Blueprint", "UIString_" + lang.Groups[1].Value + ".txt")), lang.Groups[1].Value);
        }
        Assert.Contains("Application.OpenURL: https://www.facebook.com/", game.Log);
        // Held 20 seconds, the title brings up the info console.
        Assert.Contains("\nGameInfoConsole(Clone)", ShownAfter(game.Output, "release"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // The look remade from the account tab: the hair stepped on, then OK and the confirmation.
    static string Remake()
    {
        const string change = "UI Root/Avatar Change Widget/Child/";
        return "click " + Setting + "Views/3/AvatarReset\n" +
            "click UI Root/Account Widget/Child/Buttons/Submit\n" +
            "click " + change + "Parts/Hair/Next\n" +
            "click " + change + "OK\n" +
            "click UI Root/Account Widget/Child/Buttons/Submit\n" +
            "frames 150\n" +
            "show\n" +
            "click " + Hud + "RBSafe/H/H/Setting\n" +
            "click " + Setting + "Tabs/3\n" +
            // A paid remake asks for a second tap.
            "click " + Setting + "Views/3/AvatarReset\n";
    }

    [Fact]
    public async Task TheFirstLookRemakeIsFreeTheNextCostsCrystalsAndTooFewOpenTheCrystalShop()
    {
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(3) +
            Remake() + Remake() +
            "click " + Setting + "Views/3/AvatarReset\n" +
            "show\n" +
            "quit\n");

        // The character wears the long hair, then the short one again; the second remake took
        // the 10 crystals, so the third opens the crystal shop.
        string[] shows = game.Output.Split("> show\n");
        Assert.Matches("Player \\[tap\\]\n +Shadow\n +Bones\n +hair_long\n", shows[1]);
        Assert.Contains("Crystal [button]\n          Value \"10\"", shows[1]);
        Assert.Matches("Player \\[tap\\]\n +Shadow\n +Bones\n +hair_short\n", shows[2]);
        Assert.Contains("Crystal [button]\n          Value \"0\"", shows[2]);
        Assert.Contains("OutfitOriginReplaceReq -> OutfitOriginReplaceAck Result=Ok", game.ServerLog);
        Assert.Contains("OutfitOriginReplaceReq2 -> OutfitOriginReplaceAck2 Result=Success", game.ServerLog);
        Assert.Contains("\n  Diamond Shop Widget\n", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task InAFriendsTownTheWateringTipSaysTheBucketsAreFull()
    {
        // Ann's town, from the friend list; no bucket spent yet.
        PlayerSession game = await PlayerSession.Play(
            VisitAnn +
            "click " + Hud + "L/H/Grid/Watering\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show\n");
        Assert.Contains("Label \"The buckets are full.\"", Section(shows[1], "Hudtip Watering"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AtZeroLetterPapersTheLetterTipsCrystalSkipAddsOne()
    {
        // The avatar holds no paper.
        string serverArgs = PlayerSession.TownDataWith("{ \"AvatarBag\": { \"LetterPaperInfo\": { \"LetterPaperCount\": 0, \"LetterPaperLastUpdateAt\": \"now\" } } }", out string data);
        PlayerSession game = await PlayerSession.Play(
            VisitAnn +
            "click " + Hud + "L/H/Grid/Letter\n" +
            "frames 30\n" +
            "show\n" +
            "click UI Root/Hudtip Letter/Child/Frame/Inner1/Crystal\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n", serverArgs);
        System.IO.Directory.Delete(data, true);

        // No paper: the skip's price and no writing; skipped: a paper, the writing open.
        string none = Section(ShownAfter(game.Output, "click " + Hud + "L/H/Grid/Letter"), "Hudtip Letter");
        Assert.Matches("Crystal \\[button\\]\n +Value \"\\d+\"\n +WriteButton \\[button, disabled\\]", none);
        Assert.Contains("LetterPaperAddNowReq -> LetterPaperAddNowAck Result=Ok", game.ServerLog);
        string one = Section(ShownAfter(game.Output, "click UI Root/Hudtip Letter/Child/Frame/Inner1/Crystal"), "Hudtip Letter");
        Assert.DoesNotContain("Crystal", one);
        Assert.Contains("WriteButton [button]\n", one);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AMailsItemShowsItsTooltipWithTheCountKept()
    {
        // The second mail of town.social.json holds corn and wheat; the silo keeps five wheat.
        const string items = "UI Root/MailBox Multi Widget/Child/Items/Grid/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click " + Hud + "RBSafe/H/SubPanel/SubMenu/4-MailBox\n" +
            "frames 60\n" +
            "click UI Root/MailBox Widget/Child/Panel/Scroll/Grid/Slot 1/Child/View\n" +
            "frames 30\n" +
            "click " + items + "01\n" +
            "show\n" +
            "click " + items + "00\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show\n");
        Assert.Matches("Name \"Corn\"\n( +.*\n)+? +Have \"x0\"", Section(shows[1], "Tooltip Storage Item"));
        Assert.Matches("Name \"Wheat\"\n( +.*\n)+? +Have \"x5\"", Section(shows[2], "Tooltip Storage Item"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ACouponMailsClothesShowTheirTooltipWhileHeld()
    {
        // The coupon's gift mail comes last; its third item is the shirt.
        const string items = "UI Root/MailBox Message Widget/Child/Items/Grid/";
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(4) +
            Coupon("GIFT2026") + "frames 100\n" +
            "click " + Setting + "Close\n" +
            "click " + Hud + "RBSafe/H/SubPanel/SubMenu/4-MailBox\n" +
            "frames 60\n" +
            "click UI Root/MailBox Widget/Child/Panel/Scroll/Grid/Slot 6/Child/View\n" +
            "press " + items + "02\n" +
            "show\n" +
            "release\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("Child\n      Name \"Shirt\"\n", Section(ShownAfter(game.Output, "press " + items + "02"), "Tooltip Equipment"));
        Assert.Equal("", Section(ShownAfter(game.Output, "release"), "Tooltip Equipment"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task IndoorsTheHudsInteriorPointTipShows()
    {
        // The house is brought into view and entered, as in tests/BuildingTests.cs.
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "drag World/WildGroup/Farm_01#1 World/Ground/TrainStation\n" +
            "tap World/WildGroup/House_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\n" +
            "frames 120\n" +
            "click " + Hud + "LT/H/InteriorPoint\n" +
            "show\n" +
            "quit\n");

        Assert.Contains("Desc \"Interior points grow", Section(game.Output, "Hudtip Interior Point"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    // A data folder of the test's own whose device has a Google account (the hub stand-in's
    // file), with the hub's record of the game account linked to it, if any.
    static string DeviceWithGoogleAccount(string record)
    {
        string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SystemTests-" + System.Guid.NewGuid());
        System.IO.Directory.CreateDirectory(data);
        System.IO.File.WriteAllText(System.IO.Path.Combine(data, "cylarix_hub_google_account"), record);
        return data;
    }

    [Fact]
    public async Task TheDevicesGoogleAccountIsLinkedAtStartAndItsRowSignsOutAndInAgain()
    {
        string data = DeviceWithGoogleAccount("g-100");
        PlayerSession game = await PlayerSession.Play(
            SettingsTab(3) +
            "show\n" +
            "click " + Setting + "Views/3/Connect/Grid/Google\n" +
            "show\n" +
            "click " + Setting + "Views/3/Connect/Grid/Google\n" +
            "show\n" +
            "quit\n", "", "--data \"" + data + "\"");
        string record = System.IO.File.ReadAllText(System.IO.Path.Combine(data, "cylarix_hub_google_account"));
        System.IO.Directory.Delete(data, true);

        // Linked to this device's account at start; signed out; signed in again, still linked.
        string[] shows = game.Output.Split("> show\n");
        Assert.Matches("Google \\[button\\]\n +Label \"Connected\"", shows[1]);
        Assert.Matches("Google \\[button\\]\n +Label \"Not connected\"", shows[2]);
        Assert.Matches("Google \\[button\\]\n +Label \"Connected\"", shows[3]);
        Assert.Matches("^g-100 \\d{19}$", record);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AGoogleAccountLinkedToAnotherGameAccountOffersItAndTheChosenOneLogsIn()
    {
        string data = DeviceWithGoogleAccount("g-100 1000000000012340000");
        const string select = "UI Root/Account Select Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 200\n" +
            "show\n" +
            "click " + select + "Select/Grid/External\n" +
            "type " + select + "Confirm/Input NOPE\n" +
            "click " + select + "Buttons/OK\n" +
            "show\n" +
            "type " + select + "Confirm/Input CHANGE\n" +
            "click " + select + "Buttons/OK\n" +
            "frames 400\n" +
            "quit\n", "", "--data \"" + data + "\"");
        System.IO.Directory.Delete(data, true);

        // At the front end, the device's account and the linked one; a wrong word alerts; the
        // right one logs in again with the linked account, into the town.
        string[] shows = game.Output.Split("> show\n");
        Assert.Matches("External \\[button\\]\n +Info\n +Nickname \"Linked\"\n +Star\n +Label \"12\"", shows[1]);
        Assert.Contains("Label \"That is not the word asked for.\"", Section(shows[2], "Alert Widget"));
        Assert.Contains("AvatarTownLoginVisitReq AvatarId=1000000000012340000 ", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task ADragOnlyActionButtonClickedSaysToDragItAndTheTipCloses()
    {
        // town.json's third farm is ripe; its harvest is dragged onto the fields.
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Farm_01#3\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FarmHarvest\n" +
            "show\n" +
            "frames 90\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show\n");
        Assert.Contains("Label \"Drag the button onto the field.\"", Section(shows[1], "Tooltip Message"));
        Assert.Equal("", Section(shows[2], "Tooltip Message"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
