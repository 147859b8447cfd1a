/// <summary>
/// Sky states: None is 0, then eight indoor (1–8), eight outdoor (9–16) and eight wizard-house
/// (17–24) weather and time pairs, before explicit jumps to 40 and 50.
/// </summary>
public enum E_SKY_STATE
{
	None = 0,

	// worldmap inside
	Indoor_ClearDay,
	Indoor_ClearNight,
	Indoor_RainyDay,
	Indoor_RainyNight,
	Indoor_SnowyDay,
	Indoor_SnowyNight,
    Indoor_SakuraDay,
    Indoor_SakuraNight,

    // worldmap outside
    Outdoor_ClearDay,
	Outdoor_ClearNight,
	Outdoor_RainyDay,
	Outdoor_RainyNight,
	Outdoor_SnowyDay,
	Outdoor_SnowyNight,
    Outdoor_SakuraDay,
    Outdoor_SakuraNight,

    // wizardhouse
    WizardHouse_ClearDay,
    WizardHouse_ClearNight,
    WizardHouse_RainyDay,
    WizardHouse_RainyNight,
    WizardHouse_SnowyDay,
    WizardHouse_SnowyNight,
    WizardHouse_SakuraDay,
    WizardHouse_SakuraNight,

    // simple studio(only sky box)
    CameraBooth = 40,

    SceneAvatar = 50,

    /// <summary>
    /// Follows SceneAvatar, so Max is 51 rather than the member count of 27.
    /// </summary>
    Max,
}
