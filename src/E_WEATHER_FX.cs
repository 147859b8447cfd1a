/// <summary>
/// Weather effect preset; each weather has a morning, day and night variant.
/// </summary>
public enum E_WEATHER_FX
{
    None = 0,
    ClearMorning,       //화창한 새벽
    ClearDay,           //화창한 오후
    ClearNight,         //화창한 밤
    RainyMorning,       //비 오는 새벽
    RainyDay,           //비 오는 오후
    RainyNight,         //비 오는 밤
    SnowyMorning,       //눈 오는 새벽
    SnowyDay,           //눈 오는 오후
    SnowyNight,         //눈 오는 밤
    SakuraMorning,      //벚꽃 새벽
    SakuraDay,          //벚꽃 오후
    SakuraNight,        //벚꽃 밤
}
