using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The fish just caught, read from the fishing result state: its picture, name, grade and size.
/// "Button/FilletButton" fillets it into goods; "Button/KeepButton" moves it into the aquarium.
/// Either closes the result and goes back to the town mode. A fish ref of 0 shows the empty net.
/// </summary>
public class FishingResultWidget : PopupBaseType1
{
	private UIStateFishingResult result;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		result = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStateFishingResult;
		bool hasFish = result != null && result.FishRef != 0;
		viewTransform.Find("Fish").gameObject.SetActive(hasFish);
		viewTransform.Find("Empty").gameObject.SetActive(!hasFish);
		viewTransform.Find("Button/FilletButton").gameObject.SetActive(hasFish);
		if (!hasFish)
		{
			return;
		}

		Fish fish = BlueprintStorage.Instance.Tables.Fish[result.FishRef];
		viewTransform.Find("Fish/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFishIconTexture(fish.Name);
		viewTransform.Find("Fish/Name").GetComponent<UILabel>().text = fish.L10N().ExtName;
		viewTransform.Find("Fish/Grade").GetComponent<UISprite>().spriteName = "FishGrade" + result.FishGrade;
		viewTransform.Find("Fish/Size").GetComponent<UILabel>().text = StringUtil.GetWeight(result.FishSize / 1000f);
	}

	public void OnClickFillet()
	{
		if (!IsExpanded() || result == null || result.FishRef == 0)
		{
			return;
		}
		NetworkHelper.SendFishFillet(result.FishRef, result.FishGrade, result.FishSize, 0);
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	/// <summary>
	/// Keeps the fish in the aquarium's tank of its habitat; a full tank answers with the fishing
	/// message.
	/// </summary>
	public void OnClickKeep()
	{
		if (IsExpanded())
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
			if (result != null && result.FishRef != 0)
			{
				NetworkHelper.SendAquariumFishAdd(result.FishRef, result.FishGrade, result.FishSize);
			}
		}
	}

	void OnNavigateBack()
	{
		if (IsExpanded())
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}
}
