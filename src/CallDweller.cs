using System.Collections;
using UnityEngine;

/// <summary>
/// The post in the town where the player calls the dwellers (the Dweller widget opens on a touch).
/// In the player's own town its locator marks it on screen.
/// </summary>
[RequireComponent(typeof(TraitTouchable))]
public class CallDweller : MonoBehaviour
{
	public const string LocatorWidgetID = "CallDweller Locator Widget";

	IEnumerator Start()
	{
		// A tapped post is selected like other world objects: its identity and its action.
		GOHelper.GetComponent<Identity>(gameObject);
		GOHelper.GetComponent<CallDwellerActionSelect>(gameObject);
		// Whose town this is is known once the town is set up, after the scene's objects start.
		while (!GameManager.IsTownConfigured())
			yield return null;
		if (ManagerBase<DataManager>.Instance.IsInMyTown())
			GOHelper.GetComponent<WidgetHolder>(gameObject).Show(LocatorWidgetID);
	}

	void OnDestroy()
	{
		var holder = GetComponent<WidgetHolder>();
		if (holder != null)
			holder.Hide(LocatorWidgetID);
	}
}
