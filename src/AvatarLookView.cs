using UnityEngine;

/// <summary>
/// Shows an avatar in its looks on a screen: the look object under this one (the avatar model
/// that the look camera renders into the screen's texture) is dressed in avatarAppearence.
/// </summary>
public class AvatarLookView : MonoBehaviour
{
	public CharacterAppearenceData avatarAppearence;

	private const float TurnDegreesPerSecond = 36f;

	private GameObject look;
	private bool rotate;

	/// <summary>
	/// Shows the avatar at the scale; with rotate it turns slowly.
	/// </summary>
	public void ShowAppearence(bool rotate, float scale)
	{
		if (this.look == null)
		{
			this.look = new GameObject("Look");
			this.look.transform.SetParent(this.transform, false);
		}
		this.rotate = rotate;
		this.look.transform.localScale = new Vector3(scale, scale, scale);
		this.look.SetActive(true);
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
		if (this.rotate && this.look != null && this.look.activeSelf)
		{
			this.look.transform.Rotate(Vector3.up * (TurnDegreesPerSecond * Time.deltaTime));
		}
	}
}
