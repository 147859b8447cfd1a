/// <summary>
/// Camera states; None is 0 and every later state numbers on implicitly.
/// </summary>
public enum E_CAMERA_STATE
{
	None = 0,
	SceneChange,
	OutdoorInit,
	Outdoor,
	OutdoorEnter,
	IndoorInit,
	Indoor,
	TownArrive,
	Talk,
	TargetFocus,
	MyCostume,
	MannequinCostume,
	TryOn,
	AvatarMaker,
	BeautyShop,
	Emotion,
	KickAnimal,
	PlayerWork,
}
