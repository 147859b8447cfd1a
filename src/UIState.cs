/// <summary>
/// The modes of the town interface; UIManager runs one UIStateBase at a time and reports its mode.
/// </summary>
public enum UIState
{
	Idle,
	Normal,
	Tutorial,
	Transition,
	Cinematic,
	GUIView,
	FullScreenView,
	Dialog,
	SelectMultiTarget,
	PlaceOutdoor,
	PlaceOutdoorReady,
	PlaceOutdoorSelect,
	PlaceIndoor,
	PlaceIndoorReady,
	PlaceIndoorSelect,
	PlaceIndoorSelectEtc,
	DisplayFurnitre,
	CropSeed,
	CropHarvest,
	CraftShop,
	ChangeAvatar,
	BeautyShop,
	MyCostume,
	Emotion,
	FocusTargetAndMoveTo,
	FishingFloatThrow,
	FishingResult,
	PondFishing,
}
