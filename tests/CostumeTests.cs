using System.Threading.Tasks;
using Xunit;

// The costume jobs as a person plays them, on the town of stubs/Server/town.json (1000 coins) and
// town.costume.json (the furniture shop on its field slot, the beauty shop at (-6,-10), two cloth
// rolls in the barn).
public class CostumeTests
{
    [Fact]
    public async Task TheShopAndTheBeautyShopUpgradeToTheirNextGrade()
    {
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Shop_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingUpgrade\n" +
            "frames 30\n" +
            "click UI Root/BuildingUpgrade Widget/Child/Button\n" +
            "frames 10\n" +
            "show\n" +
            "click UI Root/BuildingUpgrade Widget/Requirement/Child/OK\n" +
            "frames 150\n" +
            "tap World/WildGroup/BeautyShop_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingUpgrade\n" +
            "frames 30\n" +
            "click UI Root/BuildingUpgrade Widget/Child/Button\n" +
            "frames 10\n" +
            "click UI Root/BuildingUpgrade Widget/Requirement/Child/OK\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string before = game.Output.Substring(game.Output.IndexOf("> show"));
        Assert.Contains("Grade \"Furniture shop\"\n        After\n          Icon\n          Grade \"Big furniture shop\"\n          Coin\n            Qtys \"100\"\n", before);
        Assert.Contains("Stand\n          Before\n            Label \"2\"\n          After\n            Label \"3\"\n", before);
        Assert.Contains("ShopUpgradeAck Result=Ok MoneyChangeList=[AvatarMoneyChangeMoney(NewCoin=900 ", game.ServerLog);
        Assert.Contains("BarnChangeList=[BarnItemChangeCount(BarnItemRef=17101 DeltaItemCount=-1)] ShopChangeList=[ShopChangeRemove(ShopNo=17001), ShopChangeAdd(NewShop(ShopNo=17001 ShopRef=17002))]", game.ServerLog);
        Assert.Contains("BeautyShopUpgradeAck Result=Ok BeautyShopChangeList=[BeautyShopChangeAdd(NewBeautyShop(BeautyShopRef=17002 ", game.ServerLog);
        // The buildings of the next grade stand in their place.
        string after = game.Output.Substring(game.Output.LastIndexOf("> show"));
        Assert.Contains("\n    Shop_02 [tap]\n", after);
        Assert.Contains("\n    BeautyShop_02 [tap]\n", after);
        Assert.DoesNotContain("Shop_01", after);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
