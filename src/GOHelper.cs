using UnityEngine;

/// <summary>
/// Small helpers on scene objects: components that are added when missing, child lookups,
/// layers, and the fade (alpha) mode of an object's renderers.
/// </summary>
public static class GOHelper
{
	// Material properties read by the game's fade shaders.
	const string AlphaProperty = "_Alpha";
	const string AlphaModeProperty = "_AlphaMode";
	const string QueueOffsetProperty = "_QueueOffset";

	/// <summary>
	/// Returns the object's component of type T, adding one when it has none.
	/// </summary>
	public static T GetComponent<T>(GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component == null)
		{
			component = go.AddComponent<T>();
		}
		return component;
	}

	public static T GetComponentInParent<T>(GameObject go, bool includeInactive) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
			{
				continue;
			}
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches the whole hierarchy under the object, depth first, for a child of that name.
	/// </summary>
	public static GameObject FindChild(GameObject go, string name, bool activeOnly = false)
	{
		return FindChild(go.transform, child => child.name == name, activeOnly);
	}

	public static GameObject FindChildEndsWith(GameObject go, string suffix)
	{
		return FindChild(go.transform, child => child.name.EndsWith(suffix), false);
	}

	static GameObject FindChild(Transform parent, System.Predicate<Transform> match, bool activeOnly)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (activeOnly && !child.gameObject.activeSelf)
			{
				continue;
			}
			if (match(child))
			{
				return child.gameObject;
			}
			GameObject found = FindChild(child, match, activeOnly);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The point at a building's door where characters go in and come out: its "SpawnPoint" child,
	/// or the building itself when it has none.
	/// </summary>
	public static Transform GetBuildingSpawnPoint(this GameObject building)
	{
		GameObject point = FindChild(building, "SpawnPoint");
		return point != null ? point.transform : building.transform;
	}

	public static bool IsActive(Component component)
	{
		return component != null && component.gameObject.activeInHierarchy;
	}

	public static void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>
	/// Switches the object's renderers to the fading mode, fully opaque, with their draw order
	/// moved by queueOffset.
	/// </summary>
	public static void EnableAlpha(GameObject go, int queueOffset)
	{
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
		{
			r.material.SetFloat(AlphaModeProperty, 1f);
			r.material.SetFloat(QueueOffsetProperty, queueOffset);
			r.material.SetFloat(AlphaProperty, 1f);
		}
	}

	public static void SetAlpha(GameObject go, float alpha)
	{
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
		{
			r.material.SetFloat(AlphaProperty, Mathf.Clamp01(alpha));
		}
	}

	public static void DisableAlpha(GameObject go)
	{
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
		{
			r.material.SetFloat(AlphaModeProperty, 0f);
			r.material.SetFloat(QueueOffsetProperty, 0f);
			r.material.SetFloat(AlphaProperty, 1f);
		}
	}
}
