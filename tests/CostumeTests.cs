/*
 * Drives scripted play sessions through PlayerSession.Play and checks three things: the printed
 * widget trees, the server log and the client log. Each script is a newline-separated list of
 * commands, and every "show" prints the current UI tree. Splitting Output on "> show" therefore
 * puts the text printed by the n-th show in element n, with element 0 holding everything before
 * the first show. The first test upgrades both buildings, the second changes hair and face in the
 * beauty shop, and the third holds a closet item and a bag item to raise their tooltips.
 */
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
        // The script has three shows: one with the upgrade widget open, one after OK when the
        // coins fall short, and one once both upgrades have finished.
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/Shop_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingUpgrade\n" +
            "frames 30\n" +
            "click UI Root/BuildingUpgrade Widget/Child/Button\n" +
            "frames 10\n" +
            "show\n" +
            // 1,100 coins of the 1,000 held: the missing 100 are paid with 10 crystals.
            "click UI Root/BuildingUpgrade Widget/Requirement/Child/OK\n" +
            "show\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\n" +
            "click UI Root/CrystalPayment Widget/Child/Count\n" +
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

        string[] shows = game.Output.Split("> show");
        // shows[1] is the upgrade widget before OK; Contains matches the text literally, so the
        // indentation of each line is part of what is checked.
        Assert.Contains("Grade \"Furniture shop\"\n        After\n          Icon\n          Grade \"Big furniture shop\"\n          Coin\n            Qtys \"1100\"\n", shows[1]);
        Assert.Contains("Stand\n          Before\n            Label \"2\"\n          After\n            Label \"3\"\n", shows[1]);
        // The held 1,000 is wrapped in a colour markup tag in the Value text, and the Count button
        // reads 10, the crystals offered for the missing 100 coins.
        Assert.Contains("Value \"[FC321D]1,000[-]/1,100\"\n      Count [button]\n        Label \"10\"\n", shows[2]);
        // The two log lines trace the coins: the 1,000 held plus the 100 bought make NewCoin=1100
        // with NewCrystal=0, and the upgrade's DeltaCoin=-1100 then leaves NewCoin=0.
        Assert.Contains("CoinBuyNowAck Result=Success MoneyChangeList=[AvatarMoneyChangeMoney(NewCoin=1100 NewCrystal=0 ", game.ServerLog);
        // The upgraded shop keeps ShopNo 17001 but arrives as a remove followed by an add, the add
        // carrying the next ShopRef.
        Assert.Contains("ShopUpgradeAck Result=Ok MoneyChangeList=[AvatarMoneyChangeMoney(NewCoin=0 NewCrystal=0 NewHeart=10 DeltaCoin=-1100 DeltaCrystal=0 DeltaHeart=0)] ShopChangeList=[ShopChangeRemove(ShopNo=17001), ShopChangeAdd(NewShop(ShopNo=17001 ShopRef=17002))]", game.ServerLog);
        Assert.Contains("BeautyShopUpgradeAck Result=Ok BeautyShopChangeList=[BeautyShopChangeAdd(NewBeautyShop(BeautyShopRef=17002 ", game.ServerLog);
        // The beauty shop asks no coins (nothing of the shop's upgrade is kept); the buildings of
        // the next grade stand in their place.
        Assert.Contains("\n    Shop_02 [tap]\n", shows[3]);
        Assert.Contains("\n    BeautyShop_02 [tap]\n", shows[3]);
        // Shop_01 is a substring of BeautyShop_01, so this one check rules out both buildings of
        // the old grade.
        Assert.DoesNotContain("Shop_01", shows[3]);
        // Each test ends on this check, so an exception written to the client log fails the test
        // even when the widget trees look right.
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AMakeoverInTheBeautyShopShowsOnThePlayerAndSpendsHearts()
    {
        // B is the shared path prefix of the beauty shop widget; Table/0 and Table/1 are clicked
        // as separate tables, each with its own Item and Color grids.
        const string B = "click UI Root/Beauty Shop Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "tap World/WildGroup/BeautyShop_01\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BuildingEnter\n" +
            "frames 150\n" +
            "tap BeautyShop_01_Interior/Chair\n" +
            "click UI Root/Target Action Widget/Child/Buttons/BeautyShopSelect\n" +
            "frames 30\n" +
            // The long hair (6 hearts) is already bought: free.
            B + "Table/0/View/Item/Panel/Grids/01/BG\n" +
            B + "Table/0/View/Color/Panel/Grids/01\n" +
            "show\n" +
            // The big smile costs 20 hearts, more than the 10 held: the submit is off.
            B + "Table/1\n" +
            B + "Table/1/View/Item/Panel/Grids/02/BG\n" +
            "show\n" +
            B + "Table/1/View/Item/Panel/Grids/01/BG\n" +
            B + "Table/1/View/Color/Panel/Grids/01\n" +
            "show\n" +
            B + "Submit\n" +
            "frames 150\n" +
            "show\n" +
            "quit\n");

        string[] shows = game.Output.Split("> show");
        // The Heart label shows the price of the current pick: 0 for the owned hair here, 20 for
        // the big smile in shows[2], and 3 for the first face in shows[3].
        Assert.Contains("Heart\n          Label \"0\"\n", shows[1]);
        Assert.Contains("Bones\n    face_smile\n      Model\n    m_shirt\n      Model\n    hair_long\n", shows[1]);
        Assert.Contains("Heart\n          Label \"20\"\n      Submit [button, disabled]\n", shows[2]);
        Assert.Contains("Heart\n          Label \"3\"\n      Submit [button]\n", shows[3]);
        // Hearts fall from 10 to 7 by the 3 of the chosen face, while coins and crystals stay at
        // 1000 and 10.
        Assert.Contains("OutfitBeautyReplaceAck Result=Success OutfitChangeList=[OutfitChangeSet(Gender=Male NewOutfit(HairRef=17002 FaceRef=17012 BodyRef=10001 HeadAccRef=0 BodyAccRef=0 HairColorRef=10101 SkinColorRef=10201))] MoneyChangeList=[AvatarMoneyChangeMoney(NewCoin=1000 NewCrystal=10 NewHeart=7 ", game.ServerLog);
        // shows[4] comes after Submit and 150 frames: the HUD heart count reads 7, the avatar's
        // bones carry the new hair and face, and the UI is back in Normal state.
        Assert.Contains("Heart [button]\n          Value \"7\"\n", shows[4]);
        Assert.Contains("Bones\n    hair_long\n      Model\n    face_calm\n", shows[4]);
        Assert.Contains("UIState Normal", shows[4]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }

    [Fact]
    public async Task AHeldClosetOrBagItemShowsItsTooltip()
    {
        // press holds the pointer on an item until the next release, so a show between the two
        // sees the tooltip of the held item.
        const string Closet = "press UI Root/Closet Cabinet Widget/Child/";
        PlayerSession game = await PlayerSession.Play(
            "frames 300\n" +
            "click UI Root/Main HUD Widget/RBSafe/H/SubPanel/SubMenu/7-ClothBag\n" +
            Closet + "Cabinet/Grid/Item 0\n" +
            "show\n" +
            "release\n" +
            Closet + "Bag/Grid/Item 1\n" +
            "show\n" +
            "release\n" +
            "show\n" +
            "quit\n");

        // town.shops.json: the dress in the closet, a shirt and two coats in the bag.
        string[] shows = game.Output.Split("> show");
        Assert.Contains("Tooltip Equipment\n    Child\n      Name \"Dress\"\n", shows[1]);
        Assert.Contains("Tooltip Equipment\n    Child\n      Name \"Coat\"\n", shows[2]);
        // shows[3] follows the last release, when nothing is held, so no Equipment tooltip child
        // may be listed.
        Assert.DoesNotContain("Tooltip Equipment\n    Child", shows[3]);
        Assert.DoesNotContain("[Exception]", game.Log);
    }
}
