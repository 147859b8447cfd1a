using UnityEngine;

/// <summary>
/// Reads a text file that ships in the game's Resources.
/// </summary>
public class UnityTextResource
{
	/// <summary>
	/// The text of the resource, or null when there is none of that name.
	/// </summary>
	public string OpenText(string name)
	{
		TextAsset asset = Resources.Load<TextAsset>(name);
		return asset != null ? asset.text : null;
	}
}
