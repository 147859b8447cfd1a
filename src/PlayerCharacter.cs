using UnityEngine;

/// <summary>
/// The character the player drives.
/// </summary>
public class PlayerCharacter : AvatarCharacter
{
	/// <summary>
	/// Squared screen distance a touch must move before it counts as dragging the camera.
	/// </summary>
	public const float CameraDragThreshold = 100f;

	private GameObject heldProp;

	public GameObject HeldProp
	{
		get { return heldProp; }
	}

	public bool IsCameraDragging()
	{
		var input = ManagerBase<InputManager>.Instance;
		return input.TouchDragDistance > CameraDragThreshold;
	}

	/// <summary>
	/// Walks to the fishing spot, faces the water and takes out the rod: the fishing rod widget
	/// shows over the fishing target there, its floats ready to be cast.
	/// </summary>
	public void DoFishing(CameraController cameraController, Vector3 fishingPos)
	{
		cameraController.SetLookAtTarget(transform);
		GameObject fishingTarget = ManagerBase<UIManager>.Instance.SetFishingTarget(fishingPos);
		MoveTo(fishingPos, 3f, () =>
		{
			ChangeState(new CharacterStatePlayAnim("fishing_casting01", false), true);
			ManagerBase<WidgetManager>.Instance.ShowWidget("Fishing Rod Widget", fishingTarget.transform);
		}, null);
	}

	/// <summary>
	/// Lets go of a held prop (dropping it at dropPos when one is given) and then runs the action.
	/// </summary>
	public void ReleasePropAndDoAction(Vector3 dropPos, Core.Action action, ReleasePropOptions options)
	{
		if (heldProp != null)
		{
			heldProp.transform.SetParent(null, true);
			if (dropPos != Vector3.zero)
				heldProp.transform.position = dropPos;
			heldProp = null;
		}
		if (action != null)
			action();
	}

	public void HoldProp(GameObject prop)
	{
		heldProp = prop;
	}
}
