// Stand-in replies of the new player's part: the registered look becomes the avatar's (and its
// resident's), so that the town visit after the registration shows it; a closed tutorial moves the
// avatar to the next record of the Tutorial table (none after the last); a new nickname is the
// avatar's, its change counted; the theme shop lesson's pick gives its items for a ticket.
using System.Collections.Generic;
using System.Linq;
using QuavaRix;

public static partial class Replies
{
    private static object AnswerNewPlayer(ReqBase req)
    {
        switch (req)
        {
            case TutorialSaveReq save:
                if (save.State == TutorialState.Closed)
                {
                    List<int> ids = tables.Tutorial.Records.Keys.Where(id => id > save.TutorialRef).OrderBy(id => id).ToList();
                    avatar.Tutorial = ids.Count > 0 ? new Tutorial { TutorialRef = ids[0] } : null;
                }
                Program.Log("TS", "tutorial " + save.TutorialRef + " " + save.State + ", next " + (avatar.Tutorial != null ? avatar.Tutorial.TutorialRef : 0));
                return new TutorialSaveAck { Result = TutorialSaveResult.Success };
            case ThemeShopTutorialBuyReq buy:
            {
                // The theme shop lesson's pick: a ticket of the pick's kind is spent, and its
                // RewardQty items of its group's set come in.
                QuavaRix.Blueprint.ThemeShopPick pick = tables.ThemeShopPick[buy.ThemeShopPickRef];
                QuavaRix.Blueprint.ThemeShopPickSet set = tables.ThemeShopPickSet.Records.Values.First(s => s.Group == pick.Group);
                return new ThemeShopTutorialBuyAck
                {
                    Result = ThemeShopResult.Ok,
                    TicketChangeList = new List<TicketChangeBase> { Ticket(pick.CostTicketID, -1) },
                    ArtifactChangeList = new List<ArtifactChangeBase> { Artifact(set.RewardID, pick.RewardQty) },
                    PickedSetItemRefList = new List<int> { set.ID },
                };
            }
        }
        return null;
    }

    /// <summary>The avatar takes the gender and the outfit of the registration.</summary>
    private static void Register(AvatarRegisterReq register)
    {
        avatar.Gender = register.Gender;
        avatar.Outfit = register.Outfit;
        if (town.Resident != null)
        {
            town.Resident.Gender = register.Gender;
            town.Resident.Outfit = register.Outfit;
        }
        Program.Log("TS", "registered " + register.Gender + " hair " + register.Outfit.HairRef + " colour " + register.Outfit.HairColorRef + " face " + register.Outfit.FaceRef + " skin " + register.Outfit.SkinColorRef + " body " + register.Outfit.BodyRef + " random " + register.RandomOutfit);
    }
}
