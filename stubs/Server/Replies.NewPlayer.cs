// Stand-in replies of the new player's part: the registered look becomes the avatar's (and its
// resident's), so that the town visit after the registration shows it.
using QuavaRix;

public static partial class Replies
{
    private static object AnswerNewPlayer(ReqBase req)
    {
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
