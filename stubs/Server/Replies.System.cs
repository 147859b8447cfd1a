// Stand-in for the game's servers' logic, the system part: the options' saved choices (the town's
// day/night state, the avatar's preferences), kept in the avatar and town in memory.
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
        }
        return null;
    }
}
