using System.Collections;
using UnityEngine;

/// <summary>
/// Puffs of dust at a walking character's feet. Each Step names the ground under the feet; on a
/// ground material (the bits under GridAttributes.MatMask) a puff of that material rises every
/// StepInterval seconds, and on none the dust stops.
/// </summary>
public class CharacterFootDust : MonoBehaviour
{
	public const float StepInterval = 0.3f;
	public const float PuffLifeTime = 1f;

	private GridAttributes material = GridAttributes.None;
	private float nextPuffTime;

	public void Step(GridAttributes ground)
	{
		material = ground & GridAttributes.MatMask;
	}

	void Update()
	{
		if (material == GridAttributes.None || Time.time < nextPuffTime)
			return;
		nextPuffTime = Time.time + StepInterval;

		Transform parent = GameManager.Scene != null && GameManager.Scene.FXGroup != null ? GameManager.Scene.FXGroup.transform : null;
		var puff = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_FootDust_" + material.ToString().Substring(3), parent);
		if (puff == null)
			return;
		puff.transform.position = transform.position;
		StartCoroutine(RemoveLater(puff));
	}

	private IEnumerator RemoveLater(GameObject puff)
	{
		yield return new WaitForSeconds(PuffLifeTime);
		Destroy(puff);
	}
}
