/// <summary>
/// The camera on the player trying clothes.
/// </summary>
public class CameraStateMyCostume : CameraStateBase
{
	public override E_CAMERA_STATE Preset
	{
		get
		{
			return E_CAMERA_STATE.MyCostume;
		}
	}
}
