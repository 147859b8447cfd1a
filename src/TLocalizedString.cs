using UnityEngine;

/// <summary>
/// Fills the label on its object with the UI string of stringID in the player's language: at once
/// with UpdateString, else at the end of the frame in which stringID changed.
/// </summary>
public class TLocalizedString : MonoBehaviour
{
	public string stringID;

	private string shownID;

	public void UpdateString()
	{
		this.shownID = this.stringID;
		UILabel label = this.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(this.stringID))
		{
			label.text = StringUtil.GetUIString(this.stringID);
		}
	}

	private void LateUpdate()
	{
		if (this.stringID != this.shownID)
		{
			this.UpdateString();
		}
	}
}
