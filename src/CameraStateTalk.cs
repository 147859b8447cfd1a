/// <summary>
/// The camera closes in on the talking NPC and the player.
/// </summary>
public class CameraStateTalk : CameraStateBase
{
	public override E_CAMERA_STATE Preset
	{
		get
		{
			return E_CAMERA_STATE.Talk;
		}
	}
}
