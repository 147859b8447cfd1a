using UnityEngine;

/// <summary>
/// The round shadow under a character ("Shadow_Character" of the FX bundle): it stays on the
/// ground under the character as it walks or jumps.
/// </summary>
public class CharacterShadow : MonoBehaviour
{
	public const string ShadowPrefab = "Shadow_Character";
	public const float GroundOffset = 0.02f;

	private GameObject shadow;

	/// <summary>
	/// Makes the shadow once; calling it again keeps the one there is.
	/// </summary>
	public void InitShadow()
	{
		if (shadow != null)
			return;
		shadow = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, ShadowPrefab, transform);
		if (shadow == null)
		{
			shadow = new GameObject(ShadowPrefab);
			shadow.transform.SetParent(transform, false);
		}
		shadow.name = "Shadow";
	}

	public void SetVisible(bool visible)
	{
		if (shadow != null)
			shadow.SetActive(visible);
	}

	void LateUpdate()
	{
		if (shadow == null || !shadow.activeSelf)
			return;
		var physical = GetComponent<PhysicalObject>();
		bool outdoor = physical == null || physical.isOutdoor;
		Vector2 logicPos = MathFunctions.GetLogicPosByPhysicPos(outdoor, transform.position);
		Vector3 ground = MathFunctions.GetRayCastPhysicPosByLogicPos(outdoor, logicPos, LayerDef.maskForGroundHeight);
		shadow.transform.position = new Vector3(transform.position.x, ground.y + GroundOffset, transform.position.z);
	}
}
