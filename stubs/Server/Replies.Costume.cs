// Stand-in for the game's servers' logic, the costume part: the town's shop upgraded (its coins
// and barn materials taken, the shop of the next grade of its type in its place) and the beauty
// shop upgraded (the next grade of its group in its place); a makeover in the beauty shop (the
// hearts and crystals of the hair, face and colours picked that are not already bought are spent,
// the new hair and face are bought, the look changes). The avatar and town kept in memory follow.
// No game rule is checked beyond what a reply needs.
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    private static object AnswerCostume(ReqBase req)
    {
        switch (req)
        {
            case ShopUpgradeReq shopUpgrade:
            {
                Shop shop = town.ShopList.Find(s => s.ShopNo == shopUpgrade.ShopNo);
                Blueprint.Shop current = tables.Shop[shop.ShopRef];
                Blueprint.Shop next = null;
                foreach (Blueprint.Shop row in tables.Shop.Records.Values)
                {
                    if (row.ShopType == current.ShopType && row.Grade == current.Grade + 1)
                    {
                        next = row;
                    }
                }
                shop.ShopRef = next.ID;
                return new ShopUpgradeAck
                {
                    Result = ShopResult.Ok,
                    MoneyChangeList = Money(-next.Price, 0, 0),
                    BarnChangeList = TakeMaterials(next.Material1, next.Material2, next.Material3),
                    ShopChangeList = new List<ShopChangeBase>
                    {
                        new ShopChangeBase { ShopChangeRemove = new ShopChangeRemove { ShopNo = shop.ShopNo } },
                        new ShopChangeBase { ShopChangeAdd = new ShopChangeAdd { NewShop = new Shop { ShopNo = shop.ShopNo, ShopRef = next.ID } } },
                    },
                };
            }
            case BeautyShopUpgradeReq _:
            {
                Blueprint.BeautyShop current = tables.BeautyShop[town.BeautyShop.BeautyShopRef];
                foreach (Blueprint.BeautyShop row in tables.BeautyShop.Records.Values)
                {
                    if (row.GroupID == current.GroupID && row.Grade == current.Grade + 1)
                    {
                        town.BeautyShop.BeautyShopRef = row.ID;
                    }
                }
                return new BeautyShopUpgradeAck
                {
                    Result = BeautyShopResult.Ok,
                    BeautyShopChangeList = new List<BeautyShopChangeBase> { new BeautyShopChangeBase { BeautyShopChangeAdd = new BeautyShopChangeAdd { NewBeautyShop = town.BeautyShop } } },
                };
            }
            case OutfitBeautyReplaceReq beauty:
            {
                int heart = 0;
                int crystal = 0;
                List<int> bought = new List<int>();
                foreach (int equipmentRef in new[] { beauty.HairRef, beauty.FaceRef })
                {
                    if (equipmentRef != avatar.Outfit.HairRef && equipmentRef != avatar.Outfit.FaceRef && !avatar.OutfitBeautyBoughtList.Contains(equipmentRef))
                    {
                        heart += tables.Equipment[equipmentRef].DisplayShopHeart;
                        crystal += tables.Equipment[equipmentRef].DisplayShopCrystal;
                        bought.Add(equipmentRef);
                    }
                }
                if (beauty.HairColorRef != avatar.Outfit.HairColorRef)
                {
                    heart += tables.HairColor[beauty.HairColorRef].PriceHeart;
                    crystal += tables.HairColor[beauty.HairColorRef].PriceCrystal;
                }
                if (beauty.SkinColorRef != avatar.Outfit.SkinColorRef)
                {
                    heart += tables.SkinColor[beauty.SkinColorRef].PriceHeart;
                    crystal += tables.SkinColor[beauty.SkinColorRef].PriceCrystal;
                }
                avatar.OutfitBeautyBoughtList.AddRange(bought);
                avatar.Outfit.HairRef = beauty.HairRef;
                avatar.Outfit.HairColorRef = beauty.HairColorRef;
                avatar.Outfit.FaceRef = beauty.FaceRef;
                avatar.Outfit.SkinColorRef = beauty.SkinColorRef;
                return new OutfitBeautyReplaceAck
                {
                    Result = OutfitBeautyReplaceResult.Success,
                    OutfitChangeList = new List<OutfitChangeBase> { new OutfitChangeBase { OutfitChangeSet = new OutfitChangeSet { Gender = avatar.Gender, NewOutfit = avatar.Outfit } } },
                    NewBoughtList = bought,
                    MoneyChangeList = Money(0, -crystal, -heart),
                };
            }
        }
        return null;
    }
}
