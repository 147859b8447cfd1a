/// <summary>
/// The camera of a room.
/// </summary>
public class CameraStateIndoor : CameraStateBase
{
	public override E_CAMERA_STATE Preset
	{
		get
		{
			return E_CAMERA_STATE.Indoor;
		}
	}
}
