using UnityEngine;

/// <summary>
/// Tags a scene object with the world object it shows, so touches and raycasts lead back to the
/// controller that owns it.
/// </summary>
public class Identity : MonoBehaviour
{
	public InstanceID instanceID;
	public int refID;

	/// <summary>
	/// The name the player sees: a character's name from the Npc table; other objects have none.
	/// </summary>
	public string GetUIName()
	{
		QuavaRix.Blueprint.Npc npc = instanceID.idType == IdentifierType.Npc ? BlueprintStorage.Instance.Tables.Npc[refID] : null;
		return npc != null ? npc.L10N().ExtName : string.Empty;
	}
}
