using UnityEngine;

/// <summary>
/// Shows a resident in its looks on a screen: the look object under this one (the model that the
/// dweller view camera renders into UIManager's dwellerViewRT) is dressed in npcAppearence and
/// turns slowly while shown.
/// </summary>
public class DwellerLookView : MonoBehaviour
{
	public CharacterAppearenceData npcAppearence;

	private const float TurnDegreesPerSecond = 36f;

	private GameObject look;

	public void ShowAppearence()
	{
		if (this.look == null)
		{
			this.look = new GameObject("Look");
			this.look.transform.SetParent(this.transform, false);
		}
		this.look.transform.localRotation = Quaternion.identity;
		this.look.SetActive(this.npcAppearence != null);
	}

	public void HideAppearence()
	{
		if (this.look != null)
		{
			this.look.SetActive(false);
		}
	}

	void Update()
	{
		if (this.look != null && this.look.activeSelf)
		{
			this.look.transform.Rotate(Vector3.up * (TurnDegreesPerSecond * Time.deltaTime));
		}
	}
}
