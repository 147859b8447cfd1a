using UnityEngine;

/// <summary>
/// The bird that sits on the gacha's nest while the gacha has something to give: it appears on the
/// nest's socket and flies off when it is taken.
/// </summary>
public class CueBirdNest : MonoBehaviour
{
	const string BirdPrefab = "ICON_3D_Bird";

	GameObject bird;

	public bool HasBird()
	{
		return bird != null;
	}

	public void AppearBird(Transform socket)
	{
		if (bird == null)
		{
			bird = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, BirdPrefab, socket);
		}
	}

	public void DisappearBird()
	{
		if (bird != null)
		{
			Destroy(bird);
			bird = null;
		}
	}
}
