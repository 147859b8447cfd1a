using System.Threading.Tasks;
using Xunit;

// The start path as a person plays it: the game goes from the front end through sign-in and the
// town visit into the town with its HUD.
public class StartPathTests
{
    [Fact]
    public async Task ThePlayerReachesTheTownWithItsHUD()
    {
        PlayerSession game = await PlayerSession.Play(null);

        Assert.Contains("scene Town", game.Output);
        Assert.Contains("UIState Normal", game.Output);
        // The HUD is up under the town's UI root, with its coin button.
        Assert.Matches(@"\nUI Root\n(  .*\n)*  Main HUD Widget\n(    .*\n)*        Coin \[button\]", game.Output);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
