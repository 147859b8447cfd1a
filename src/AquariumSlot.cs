/*
 * Fills one aquarium list entry from a fish record. It looks up the fish's blueprint by ref id for
 * the icon, localized name and rarity, shows grade stars, size and hourly coin rate, and wires the
 * sell button to a delegate supplied by the caller.
 */
using UnityEngine;
using QuavaRix;

public class AquariumSlot : MonoBehaviour
{
	public void UpdateSlot(Fish fish, UIScrollView scrollView, EventDelegate onClickSell)
	{
		transform.Find("River/Frame").GetComponent<UIDragScrollView>().scrollView = scrollView;
		transform.Find("Sea/Frame").GetComponent<UIDragScrollView>().scrollView = scrollView;
		QuavaRix.Blueprint.Fish refFish = BlueprintStorage.Instance.Tables.Fish[fish.FishRef];
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFishIconTexture(refFish.Name);
		transform.Find("Name").GetComponent<UILabel>().text = refFish.L10N().ExtName;

		// Grades 1 to 3 turn on that many stars; any other grade leaves the stars as they already
		// were.
		switch (fish.Grade)
		{
			case 1:
				transform.Find("Rate/0").gameObject.SetActive(true);
				transform.Find("Rate/1").gameObject.SetActive(false);
				transform.Find("Rate/2").gameObject.SetActive(false);
				break;
			case 2:
				transform.Find("Rate/0").gameObject.SetActive(true);
				transform.Find("Rate/1").gameObject.SetActive(true);
				transform.Find("Rate/2").gameObject.SetActive(false);
				break;
			case 3:
				transform.Find("Rate/0").gameObject.SetActive(true);
				transform.Find("Rate/1").gameObject.SetActive(true);
				transform.Find("Rate/2").gameObject.SetActive(true);
				break;
		}
		transform.Find("Rate").GetComponent<UIGrid>().Reposition();
		// FishSize is divided by 1000 before formatting, so 2500 becomes 2.5.
		transform.Find("Size").GetComponent<UILabel>().text = StringUtil.GetWeight(fish.FishSize / 1000f);
		transform.Find("Dividend/Value").GetComponent<UILabel>().text = StringUtil.GetUIString("FGB_Rarity" + refFish.FishRarity);
		QuavaRix.Blueprint.FishGrade refGrade = FindFishGrade(fish.FishRef, fish.Grade);
		// CoinPerTime times 60 gives the hourly figure, e.g. 0.5 shows "30 / " plus the hour
		// label; a missing grade record shows 0.
		transform.Find("Fee").GetComponent<UILabel>().text = string.Format("{0:0.#} / {1}",
			refGrade == null ? 0f : refGrade.CoinPerTime * 60f, StringUtil.GetUIString("Time_Hour"));

		UIEventTrigger button = transform.Find("Button").GetComponent<UIEventTrigger>();
		// The first parameter becomes this slot's gameObject, so the handler receives the slot
		// itself.
		onClickSell.parameters[0] = new EventDelegate.Parameter() { obj = this, field = "gameObject" };
		EventDelegate.Set(button.onClick, onClickSell);
		TDoubleClickButton.CheckUpdate(button.gameObject);
	}

	/// <summary>
	/// Linear scan returning the first record matching both fish id and grade, or null.
	/// </summary>
	private QuavaRix.Blueprint.FishGrade FindFishGrade(int refId, short grade)
	{
		foreach (var item in BlueprintStorage.Instance.Tables.FishGrade.Records)
		{
			if (item.Value.FishID == refId && item.Value.Grade == grade)
			{
				return item.Value;
			}
		}
		return null;
	}
}
