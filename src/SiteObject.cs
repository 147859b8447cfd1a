using System.Collections;
using UnityEngine;

/// <summary>
/// A closed site: a plot of wild land that blocks its cells until the town opens it. Its model
/// loads when it starts; opening it raises dust over its area and fades the model away.
/// </summary>
[RequireComponent(typeof(TraitTouchable))]
public class SiteObject : FieldObject
{
	const float FadeSpeed = 1f;

	string modelName;
	GameObject modelObject;

	/// <summary>
	/// The site's table record and model; the model is what the object loads.
	/// </summary>
	public void SetResourceInfo(int refID, string resName)
	{
		modelName = resName;
	}

	void Start()
	{
		modelObject = ResourceHelper.CreateWildObject(-1, modelName, transform);
		ApplyQualitySetting();
	}

	public void OnFreeResource()
	{
		if (modelObject != null)
		{
			ResourceHelper.DestroyWildObject(modelName, modelObject);
			modelObject = null;
		}
	}

	/// <summary>
	/// A site that holds its cells catches touches; an opened one does not.
	/// </summary>
	public void SetGridOccupied()
	{
		SetCollidersEnabled(true);
	}

	public void UnsetGridOccupied()
	{
		SetCollidersEnabled(false);
	}

	void SetCollidersEnabled(bool on)
	{
		foreach (Collider c in GetComponentsInChildren<Collider>(true))
		{
			c.enabled = on;
		}
	}

	/// <summary>
	/// The grass of the site (its child "Grass") shows only when the quality setting wants grass.
	/// </summary>
	public void ApplyQualitySetting()
	{
		QualityController quality = Object.FindObjectOfType(typeof(QualityController)) as QualityController;
		bool grass = quality == null || quality.currentSetting == null || quality.currentSetting.enableGrass;
		GameObject grassObject = GOHelper.FindChild(gameObject, "Grass");
		if (grassObject != null)
		{
			grassObject.SetActive(grass);
		}
	}

	/// <summary>
	/// Raises the dust of an area of that size and fades the site out.
	/// </summary>
	public void OpenSite(int width, int height)
	{
		GameObject dust = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_UnderConstruct_Soil_" + width + "b" + height + "_Doing", GameManager.Scene.FXGroup.transform);
		if (dust != null)
		{
			dust.transform.position = transform.position;
		}
		UnsetGridOccupied();
		StartCoroutine(FadeOut());
	}

	IEnumerator FadeOut()
	{
		GOHelper.EnableAlpha(gameObject, 0);
		float t = 0f;
		while (t < 1f)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * FadeSpeed);
			GOHelper.SetAlpha(gameObject, 1f - t);
			yield return null;
		}
		gameObject.SetActive(false);
	}
}
