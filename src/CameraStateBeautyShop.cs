/// <summary>
/// The camera in front of the beauty shop's mirror.
/// </summary>
public class CameraStateBeautyShop : CameraStateBase
{
	public override E_CAMERA_STATE Preset
	{
		get
		{
			return E_CAMERA_STATE.BeautyShop;
		}
	}
}
