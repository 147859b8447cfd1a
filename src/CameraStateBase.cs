/// <summary>
/// A way of the town camera, set on the PlayerCamera: each applies its preset of the camera
/// controller (distance, pitch, yaw, look-at offset) when it starts.
/// </summary>
public abstract class CameraStateBase
{
	public abstract E_CAMERA_STATE Preset { get; }

	public virtual void Enter(CameraController controller)
	{
		controller.ApplyPreset(this.Preset);
	}
}
