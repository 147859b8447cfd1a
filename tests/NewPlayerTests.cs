using System;
using System.IO;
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
            "show\n" +
            "click " + Maker + "OK\n" +
            "frames 300\n" +
            "show\n" +
            "quit\n", NewPlayerData());
        string maker = Shown(game.Output, 1);
        Assert.Contains("scene Avatar", game.Output);
        Assert.Matches("Male \\[button\\]\n +Label \"Male\"\n +Checked", maker);
        Assert.Matches("\nPlayer\n  Shadow\n  Bones\n(    .*\n)*    hair_long\n", maker);
        Assert.Matches("\nPlayer\n  Shadow\n  Bones\n(    .*\n)*    face_calm\n", maker);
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
        Assert.DoesNotContain("Dialog Widget", Shown(game.Output, 4));
        Assert.Contains("tutorial 10300 Closed, next 10301", game.ServerLog);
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
            "quit\n", NewPlayerData().Replace("newplayer.json", "newplayer-naming.json"));
        Assert.Contains("Label \"Type a name of at least two letters.\"", Shown(game.Output, 1));
        Assert.Contains("Label \"A name may not hold two spaces in a row.\"", Shown(game.Output, 2));
        Assert.Contains("Label \"That name holds a word that may not be used.\"", Shown(game.Output, 3));
        Assert.Contains("Text \"Is your name Mina?\"", Shown(game.Output, 4));
        Assert.DoesNotContain("nickname Admin1", game.ServerLog);
        Assert.Contains("nickname Mina", game.ServerLog);
        Assert.Contains("tutorial 10305 Closed", game.ServerLog);
        Assert.DoesNotContain("Dialog Widget", Shown(game.Output, 5));
    }

    [Fact]
    public async Task ADownloadAsksWithItsSizeAndYesGetsTheBundlesBeforeTheTown()
    {
        // The bundles of stubs/Server/Assets's meta are fetched anew only when not in the
        // player's download cache.
        foreach (string bundle in new[] { "buildingexterior", "characterequipment", "fx", "fielddeco", "prop" })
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
            "frames 300\n" +
            "show\n" +
            "quit\n", "--assets \"" + Path.Combine(root, "stubs", "Server", "Assets") + "\"", "--asset-bundles WWW");
        Assert.Contains("Text \"New data to download: 3.2MB. Download now?\"", Shown(game.Output, 1));
        Assert.Contains("GET /Assets/AB/fielddeco.unity3d -> 200", game.ServerLog);
        Assert.Contains("All asset bundles are ready", game.Log);
        string town = Shown(game.Output, 2);
        Assert.Contains("scene Town", town);
        // The town's objects come from the downloaded bundles.
        Assert.Contains("\n    House_01\n", town);
        Assert.Contains("\n    Farm_01 [tap]\n", town);
    }
}
