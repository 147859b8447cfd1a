using UnityEngine;

/// <summary>
/// Shows the fish just caught (or the latest of the keep net) on the "Fishing Result Widget", which
/// reads it from the state; closing the widget goes back to the town mode. A fish ref of 0 means an
/// empty keep net.
/// </summary>
public class UIStateFishingResult : UIStateBase
{
	public const string WidgetID = "Fishing Result Widget";

	private readonly int fishRef;
	private readonly short fishGrade;
	private readonly int fishSize;

	public UIStateFishingResult(int fishRef, short fishGrade, int fishSize)
		: base(UIState.FishingResult)
	{
		this.fishRef = fishRef;
		this.fishGrade = fishGrade;
		this.fishSize = fishSize;
	}

	public int FishRef
	{
		get
		{
			return this.fishRef;
		}
	}

	public short FishGrade
	{
		get
		{
			return this.fishGrade;
		}
	}

	/// <summary>
	/// The size in thousandths of the shown unit.
	/// </summary>
	public int FishSize
	{
		get
		{
			return this.fishSize;
		}
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		ManagerBase<WidgetManager>.Instance.ShowWidget(WidgetID);
	}

	public override void Leave()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget(WidgetID);
		base.Leave();
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}
}
