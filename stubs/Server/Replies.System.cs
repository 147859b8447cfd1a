// Stand-in for the game's servers' logic, the system part: the options' saved choices (the town's
// day/night state, the avatar's preferences) and a level's reward taken (the avatar's
// RewardLevel), kept in the avatar and town in memory; the coupons: GIFT2026 puts a gift (coins,
// two wheat and a shirt) in the mailbox once, OLD2025 has expired, any other code is bad; the look
// remade (free the first time, then for the constant's crystals); a letter paper's wait skipped
// for the crystals the request names; the store review's reward (the constant's crystals, once,
// while the avatar holds an active ReviewReward option for the request's market).
using System;
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    private static object AnswerSystem(ReqBase req)
    {
        switch (req)
        {
            case TownDayNightStateChangeReq dayNight:
                town.DayNightState = dayNight.State;
                return new TownDayNightStateChangeAck
                {
                    Result = TownResult.Success_0,
                    TownChangeList = new List<TownChangeBase> { new TownChangeBase { TownChangeDayNight = new TownChangeDayNight { NewState = dayNight.State } } },
                };
            case AvatarPreferenceUpdateReq preference:
                if (avatar.AvatarPreferenceList == null)
                {
                    avatar.AvatarPreferenceList = new List<AvatarPreference>();
                }
                foreach (AvatarPreference pref in preference.AvatarPreferenceList)
                {
                    avatar.AvatarPreferenceList.RemoveAll(p => p.Type == pref.Type);
                    avatar.AvatarPreferenceList.Add(pref);
                }
                return new AvatarPreferenceUpdateAck { Result = AvatarPreferenceResult.Success };
            case LevelRewardCollectReq levelReward:
                // The level's reward is taken: the next request asks for the level after it.
                avatar.RewardLevel = levelReward.Level;
                return new LevelRewardCollectAck { Result = LevelRewardCollectResult.Ok };
            case CouponRewardCollectReq coupon:
            {
                if (coupon.Code == "OLD2025")
                {
                    return new CouponRewardCollectAck { Result = CouponResult.ExpiredCode };
                }
                if (coupon.Code != "GIFT2026")
                {
                    return new CouponRewardCollectAck { Result = CouponResult.BadCode };
                }
                if (usedCoupons.Contains(coupon.Code))
                {
                    return new CouponRewardCollectAck { Result = CouponResult.AlreadyRewardedPack };
                }
                usedCoupons.Add(coupon.Code);
                if (avatar.AvatarMail == null)
                {
                    avatar.AvatarMail = new AvatarMail();
                }
                if (avatar.AvatarMail.MailList == null)
                {
                    avatar.AvatarMail.MailList = new List<Mail>();
                }
                Mail gift = new Mail
                {
                    MailNo = avatar.AvatarMail.MailList.Count + 1,
                    Title = "Coupon",
                    Message = coupon.Code,
                    ExpireAt = DateTime.Now.AddDays(30),
                    Coin = 100,
                    Stuff = new List<RewardItem> { new RewardItem { ItemRef = 101, Count = 2 } },
                    Equipment = new List<RewardItem> { new RewardItem { ItemRef = 11001, Count = 1 } },
                };
                avatar.AvatarMail.MailList.Add(gift);
                return new CouponRewardCollectAck
                {
                    Result = CouponResult.Success,
                    MailChangeList = new List<MailChangeBase> { new MailChangeBase { MailChangeAdd = new MailChangeAdd { NewMail = gift } } },
                };
            }
            case OutfitOriginReplaceReq origin:
                return new OutfitOriginReplaceAck
                {
                    Result = AvatarResult.Ok,
                    OutfitChangeList = OriginOutfit(origin.Gender, origin.FaceRef, origin.SkinColorRef, origin.HairRef, origin.HairColorRef),
                    OutfitOriginReplaced = true,
                };
            case OutfitOriginReplaceReq2 paid:
                return new OutfitOriginReplaceAck2
                {
                    Result = OutfitOriginReplaceResult.Success,
                    OutfitChangeList = OriginOutfit(paid.Gender, paid.FaceRef, paid.SkinColorRef, paid.HairRef, paid.HairColorRef),
                    MoneyChangeList = Money(0, -Constant(Blueprint.ConstantType.OutfitOriginReplaceCostCrystal), 0),
                };
            case LetterPaperAddNowReq paperNow:
            {
                LetterPaperInfo paper = avatar.LetterPaperInfo;
                paper.LetterPaperCount++;
                paper.LetterPaperLastUpdateAt = DateTime.Now;
                return new LetterPaperAddNowAck { Result = LetterResult.Ok, LetterPaperInfo = paper, MoneyChangeList = Money(0, -paperNow.CostCrystal, 0) };
            }
            case MarketReviewRewardCollectReq review:
            {
                // Without the option (or once it is collected) nothing is given.
                MarketOption option = avatar.MarketOptionList?.Find(o => o.MarketType == review.Type && o.OptionType == MarketOptionType.ReviewReward && o.Active);
                if (option == null)
                {
                    return new MarketReviewRewardCollectAck { Result = MarketReviewRewardCollectResult.Success };
                }
                option.Active = false;
                return new MarketReviewRewardCollectAck
                {
                    Result = MarketReviewRewardCollectResult.Success,
                    MoneyChangeList = Money(0, Constant(Blueprint.ConstantType.MarketReviewRewardCrystal), 0),
                };
            }
        }
        return null;
    }

    /// <summary>
    /// The avatar's (and its resident's) new origin look, marked as replaced; the change gives the
    /// whole outfit after it.
    /// </summary>
    private static List<OutfitChangeBase> OriginOutfit(Blueprint.Gender gender, int faceRef, int skinColorRef, int hairRef, int hairColorRef)
    {
        avatar.OutfitOriginReplaced = true;
        avatar.Gender = gender;
        avatar.Outfit.FaceRef = faceRef;
        avatar.Outfit.SkinColorRef = skinColorRef;
        avatar.Outfit.HairRef = hairRef;
        avatar.Outfit.HairColorRef = hairColorRef;
        if (town.Resident != null)
        {
            town.Resident.Gender = gender;
            town.Resident.Outfit = avatar.Outfit;
        }
        return new List<OutfitChangeBase> { new OutfitChangeBase { OutfitChangeSet = new OutfitChangeSet { Gender = gender, NewOutfit = avatar.Outfit } } };
    }

    private static readonly HashSet<string> usedCoupons = new HashSet<string>();
}
