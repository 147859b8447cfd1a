using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The town's production as a person plays it, on stubs/Server/town.production.json: a chicken
// coop (Ranch_01) with two hungry chickens, one with its egg ready and one laying till 2099, and
// two chicken feeds in the barn; two apple trees, the first ripe with three harvests left.
public class ProductionTests
{
    // The target action menus of the shows, in order: the button names (of that kind) and the
    // info's time.
    static string[] Menus(string output, string kind)
    {
        return Regex.Matches(output, "\n  Target Action Widget\n((    .*\n)*)").Select(m =>
            string.Join(",", Regex.Matches(m.Groups[1].Value, "\n        (" + kind + "\\w+) \\[button\\]").Select(b => b.Groups[1].Value))
            + " " + Regex.Match(m.Groups[1].Value, "Time \"([^\"]*)\"").Groups[1].Value).ToArray();
    }

    [Fact]
    public async Task FeedingTwoChickensCollectingAnEggAndFinishingNow()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Ranch_01\n" +
            "drag UI Root/Target Action Widget/Child/Buttons/RanchFeed World/WildGroup/Ranch_01\n" +
            "frames 60\n" +
            "tap World/WildGroup/Ranch_01\n" +
            "show\n" +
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
        // Fed: no hungry chicken is left, the fed ones lay in ten minutes; the egg is ready.
        Assert.Matches("^RanchGather 9m \\d+s$", menus[0]);
        // Collected: the egg's chicken is hungry again.
        Assert.Matches("^RanchFeed 9m \\d+s$", menus[1]);
        // One crystal finished a chicken: its egg is ready.
        Assert.Matches("^RanchFeed,RanchGather 9m \\d+s$", menus[2]);
        Assert.Contains("Crystal [button]\n          Value \"9\"", game.Output);
        Assert.Contains("BarnItemRef=12001 DeltaItemCount=-1), BarnItemChangeCount(BarnItemRef=12001 DeltaItemCount=-1)", game.ServerLog);
        Assert.Contains("BarnItemRef=12002 DeltaItemCount=1", game.ServerLog);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task PickingAnAppleFruitingNowAndCuttingATree()
    {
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
            "tap World/WildGroup/AppleTree#2\n" +
            "click UI Root/Target Action Widget/Child/Buttons/TreeCut\n" +
            "frames 60\n" +
            "show\n" +
            "quit\n");

        string[] menus = Menus(game.Output, "Tree");
        Assert.Equal("TreeHarvest,TreeCut 3/3", menus[0]);
        // Picked: the apple went to the silo, the next fruit comes in five minutes.
        Assert.Matches("^TreeCut 4m \\d+s$", menus[1]);
        Assert.Contains("SiloItemRef=12003 DeltaItemCount=1", game.ServerLog);
        // One crystal: ripe again, two harvests left.
        Assert.Equal("TreeHarvest,TreeCut 2/3", menus[2]);
        Assert.Contains("Crystal [button]\n          Value \"9\"", game.Output);
        // The second tree is cut: one tree stands.
        string last = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Single(Regex.Matches(last, "\n    AppleTree"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
