using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The 3D preview of a shop's item: the model of the field decoration, furniture or specialty
/// maker is made under "Look" (which the store camera renders into UIManager's propStoreViewRT);
/// furniture and specialty makers turn slowly. Showing another item replaces it.
/// </summary>
public class PropStoreLookView : MonoBehaviour
{
	private const float TurnDegreesPerSecond = 30f;

	private GameObject model;
	private bool rotate;

	/// <summary>
	/// With rotate the decoration turns; without, it keeps facing the camera.
	/// </summary>
	public void ShowPropView(Artifact artifact, bool rotate)
	{
		Show(ResourceHelper.CreateFieldDeco(artifact.BundleNumber, 0, artifact.Exterior, GetLook()), rotate);
	}

	public void ShowFurnitureView(Furniture furniture)
	{
		Show(ResourceHelper.CreateInterior(furniture.BundleNumber, 0, furniture.Name, GetLook()), true);
	}

	public void ShowSpecialtyView(Specialty specialty)
	{
		Show(ResourceHelper.CreateFieldDeco(specialty.BundleNumber, 0, specialty.Exterior, GetLook()), true);
	}

	public void HidePropView()
	{
		if (model != null)
		{
			Destroy(model);
			model = null;
		}
	}

	private Transform GetLook()
	{
		HidePropView();
		return transform.Find("Look");
	}

	private void Show(GameObject model, bool rotate)
	{
		this.model = model;
		this.rotate = rotate;
	}

	void Update()
	{
		if (rotate && model != null)
		{
			model.transform.Rotate(Vector3.up * (TurnDegreesPerSecond * Time.deltaTime));
		}
	}
}
