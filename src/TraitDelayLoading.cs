using UnityEngine;

/// <summary>
/// Defers loading an object's model to the resource scheduler: until the model comes, the
/// object's default (stand-by) model shows. The object loads its model in its OnLoadResource.
/// </summary>
public class TraitDelayLoading : MonoBehaviour, IResourceLoadable
{
	Transform defaultModel;
	bool scheduled;

	public void Begin(Transform defaultModel, bool loaded)
	{
		this.defaultModel = defaultModel;
		SetDefaultVisible(!loaded);
		if (!loaded)
		{
			scheduled = true;
			ManagerBase<ResourceManager>.Instance.AddToScheduler(this, gameObject, GetComponentInChildren<TraitVisibility>(), null, ResourceManager.SchedulePolicy.Default);
		}
	}

	public void OnLoadScheduledResource(object userData)
	{
		scheduled = false;
		SendMessage("OnLoadResource");
		SetDefaultVisible(false);
	}

	void SetDefaultVisible(bool visible)
	{
		if (defaultModel != null)
		{
			defaultModel.gameObject.SetActive(visible);
		}
	}

	void OnDestroy()
	{
		if (scheduled)
		{
			ManagerBase<ResourceManager>.Instance.RemoveFromScheduler(this);
		}
	}
}
