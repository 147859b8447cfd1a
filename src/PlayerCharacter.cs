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
	/// Walks to the fishing spot, faces the water and starts casting.
	/// </summary>
	public void DoFishing(CameraController cameraController, Vector3 fishingPos)
	{
		cameraController.SetLookAtTarget(transform);
		MoveTo(MathFunctions.GetLogicPosByPhysicPos(isOutdoor, fishingPos), true, () =>
		{
			ChangeState(new CharacterStatePlayAnim("fishing_casting01", false), true);
		});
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
