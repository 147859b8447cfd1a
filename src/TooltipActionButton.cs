/*
 * Shows a tooltip for a crop or stuff blueprint ID next to a world object. UpdateView stores the
 * target and ID, finds the view root and expands the popup. OnUpdateView tries the crop table
 * first and falls back to the stuff table. The popup hides itself once the target is gone.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;


public class TooltipActionButton: PopupBaseTooltip
{
	Transform target;
	int refID;

	/// <summary>
	/// Vertical offset applied to the crop labels: the time labels move up by it and the
	/// owned-count labels move down by it.
	/// </summary>
	const float fixedHeight = 15f;

	bool labelPosSaved;
	/// <summary>
	/// Original label positions, saved on the first crop refresh so every later refresh offsets
	/// from the same base.
	/// </summary>
	Vector3 timePos, timeTextPos, havePos, haveTextPos;
	
	public void UpdateView(Transform target, int refId)
	{
		this.target = target;
		this.refID = refId;
		
		SetupViewTransform(transform.Find("Child"));
		Expand();
	}
	
	protected override void OnUpdateView()
	{
		QuavaRix.Blueprint.Crop cropRef = BlueprintStorage.Instance.Tables.Crop[refID];
		if(cropRef != null)
		{
			
			viewTransform.Find("Name").GetComponent<UILabel>().text = cropRef.L10N().ExtName;
			
			// Crops are counted in the seed storage, while stuff below is counted in the stuff
			// storage.
			int haveCount = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(cropRef.ID);
			viewTransform.Find("Sub/Have").GetComponent<UILabel>().text = "x" + haveCount.ToString();
			
			
			// CoolTime is taken as minutes; 90 becomes a span of 1 hour 30 minutes before it is
			// formatted.
			System.TimeSpan timeSpan = System.TimeSpan.FromMinutes(cropRef.CoolTime);
			
			viewTransform.Find("Sub/Time").GetComponent<UILabel>().text = StringUtil.GetFullTimeSpanString(timeSpan);
			// The offsets are applied to the original label positions, so a refresh does not move them further.
			if(!labelPosSaved)
			{
				timePos = viewTransform.Find("Sub/Time").localPosition;
				timeTextPos = viewTransform.Find("Sub/TimeText").localPosition;
				havePos = viewTransform.Find("Sub/Have").localPosition;
				haveTextPos = viewTransform.Find("Sub/HaveText").localPosition;
				labelPosSaved = true;
			}
			viewTransform.Find("Sub/Time").localPosition = timePos + new Vector3(0f, fixedHeight, 0f);
			viewTransform.Find("Sub/TimeText").localPosition = timeTextPos + new Vector3(0f, fixedHeight, 0f);
			viewTransform.Find("Sub/Have").localPosition = havePos - new Vector3(0f, fixedHeight, 0f);
			viewTransform.Find("Sub/HaveText").localPosition = haveTextPos - new Vector3(0f, fixedHeight, 0f);
		}
		else
		{
			Stuff stuffRef = BlueprintStorage.Instance.Tables.Stuff[refID];
			// An ID found in neither table leaves the labels and the position untouched.
			if(stuffRef == null)
				return;

			viewTransform.Find("Name").GetComponent<UILabel>().text = stuffRef.L10N().ExtName;
			
			int haveCount = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(stuffRef.ID);
			viewTransform.Find("Sub/Have").GetComponent<UILabel>().text = "x" + haveCount.ToString();
			
			viewTransform.Find("Sub/TimeText").gameObject.SetActive(false);
			viewTransform.Find("Sub/Time").gameObject.SetActive(false);
		}
	
		// Places the tooltip 0.8 world units to the right of the target on every refresh.
		Vector3 targetPos = target.position;
		targetPos.x += 0.8f;

		transform.position = targetPos;
	}
	
	protected override void OnUpdateState()
	{
		if(target == null)
			Hide();
	}
}
