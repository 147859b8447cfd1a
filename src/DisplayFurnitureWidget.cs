using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The furniture shown on a shop's display: its icon and name over the preview; "Back" leaves the
/// preview for the town mode.
/// </summary>
public class DisplayFurnitureWidget : PopupBaseSlideV
{
	public ShopDisplay furnitureDP;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[furnitureDP.refId];
		viewTransform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFurnitureIconTextureById(furnitureDP.refId);
		viewTransform.Find("Name").GetComponent<UILabel>().text = furniture != null ? furniture.L10N().ExtName : string.Empty;
	}

	public void OnClickBack()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.DisplayFurnitre)
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
		else
		{
			Hide();
		}
	}

	void OnNavigateBack()
	{
		OnClickBack();
	}
}
