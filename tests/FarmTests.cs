using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The farm's jobs as a person plays them, on the farms of stubs/Server/town.json: three Farm_01
// fields, the third with a ripe wheat crop (101), and five wheat seeds in the silo.
public class FarmTests
{
    // The seed widget's count of a seed button ("0" is corn, "1" is wheat), in the last show.
    static string SeedCount(string output, string button)
    {
        string last = output.Substring(output.LastIndexOf("Crop Seed Widget"));
        return Regex.Match(last, "\n +" + button + " \\[trigger\\]\n( +.*\n)*? +Qtys \"(\\d+)\"").Groups[2].Value;
    }

    // The crops that the farms show, in order, in the show that starts at that command.
    static string Crops(string output, string command)
    {
        string shown = output.Substring(output.IndexOf(command));
        Match farms = Regex.Match(shown, "\n  WildGroup\n((    .*\n)*)");
        return string.Join(",", Regex.Matches(farms.Groups[1].Value, "Farm_01 \\[tap\\]\n      Model\n(      (Crop_\\d+))?").Select(m => m.Groups[2].Value));
    }

    [Fact]
    public async Task HarvestingARipeFieldAndSowingTwoMoveTheSilosWheat()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Farm_01#3\n" +
            "drag UI Root/Target Action Widget/Child/Buttons/FarmHarvest World/WildGroup/Farm_01#3\n" +
            "frames 60\n" +
            "tap World/WildGroup/Farm_01#1\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FarmSeed\n" +
            "show\n" +
            "drag UI Root/Crop Seed Widget/Child/Panel/Buttons/1 World/WildGroup/Farm_01#2\n" +
            "frames 30\n" +
            "tap World/WildGroup/Farm_01#3\n" +
            "click UI Root/Target Action Widget/Child/Buttons/FarmSeed\n" +
            "show\n" +
            "quit\n");

        // The harvest gave the crop's two wheat: 7 in the silo, and the third field is empty.
        string afterHarvest = game.Output.Substring(0, game.Output.IndexOf("> drag UI Root/Crop Seed"));
        Assert.Equal(",,", Crops(game.Output, "> click UI Root/Target Action Widget/Child/Buttons/FarmSeed"));
        Assert.Equal("7", SeedCount(afterHarvest, "1"));
        // The seed dragged from the first field over the second sowed both, with two seeds.
        Assert.Equal("Crop_101,Crop_101,", Crops(game.Output, "> tap World/WildGroup/Farm_01#3\n> click"));
        Assert.Equal("5", SeedCount(game.Output, "1"));
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
