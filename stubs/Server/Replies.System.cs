// Stand-in for the game's servers' logic, the system part: the options' saved choices (the town's
// day/night state, the avatar's preferences) and a level's reward taken (the avatar's
// RewardLevel), kept in the avatar and town in memory; the coupons: GIFT2026 puts a gift (coins
// and two wheat) in the mailbox once, OLD2025 has expired, any other code is bad.
using System;
using System.Collections.Generic;
using QuavaRix;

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
                };
                avatar.AvatarMail.MailList.Add(gift);
                return new CouponRewardCollectAck
                {
                    Result = CouponResult.Success,
                    MailChangeList = new List<MailChangeBase> { new MailChangeBase { MailChangeAdd = new MailChangeAdd { NewMail = gift } } },
                };
            }
        }
        return null;
    }

    private static readonly HashSet<string> usedCoupons = new HashSet<string>();
}
