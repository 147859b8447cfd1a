using UnityEngine;

/// <summary>
/// The effects of the delivery dragon's model: one set for each of its moves (standing idle,
/// taking off, landing). ActiveVfx shows the sets asked for and hides the others.
/// </summary>
public class TraitDeliveryDragon : MonoBehaviour
{
	public GameObject idleVfx;
	public GameObject startVfx;
	public GameObject endVfx;

	public void ActiveVfx(bool idle, bool start, bool end)
	{
		SetActive(idleVfx, idle);
		SetActive(startVfx, start);
		SetActive(endVfx, end);
	}

	public void ResetVfx()
	{
		ActiveVfx(false, false, false);
	}

	static void SetActive(GameObject vfx, bool active)
	{
		if (vfx != null)
		{
			vfx.SetActive(active);
		}
	}
}
