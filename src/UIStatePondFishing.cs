using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// Fishing in the town's pond during the contest: the player casts at the fishing spot and the
/// server picks the fish that bites. The reel widget ("Pond Fishing Reel Widget") then plays the
/// catch and ends it with Catch or Miss; in auto mode an auto-fishing ticket lands the fish by
/// itself after AutoReelSeconds and the next cast follows. Either way the result goes to the server
/// and the town mode comes back. While a fish is on the line the fishing cannot be cancelled.
/// </summary>
public class UIStatePondFishing : UIStateBase
{
	public const string ReelWidgetID = "Pond Fishing Reel Widget";

	private const float AutoReelSeconds = 3f;

	private readonly GameObject fishingSpot;
	private readonly Vector3 fishSpawnPos;
	private readonly bool sizeUp;
	private bool isAuto;

	private bool hooked;
	private bool isCatched;
	private int fishRef;
	private int fishSize;
	private float biteTime;

	/// <summary>
	/// fishingSpot: the mark where the line goes in, destroyed with the state; fishSpawnPos: where
	/// the fish comes from; sizeUp: the cast asks for a bigger fish; isAuto: an auto-fishing ticket
	/// lands the fish.
	/// </summary>
	public UIStatePondFishing(GameObject fishingSpot, Vector3 fishSpawnPos, bool sizeUp, bool isAuto)
		: base(UIState.PondFishing)
	{
		this.fishingSpot = fishingSpot;
		this.fishSpawnPos = fishSpawnPos;
		this.sizeUp = sizeUp;
		this.isAuto = isAuto;
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		Vector3 spot = this.fishingSpot != null ? this.fishingSpot.transform.position : this.fishSpawnPos;
		GameManager.Scene.CameraController.SetLookAtGround(spot);
		PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		if (player != null)
		{
			player.TurnTo(spot, null, null);
			player.ChangeState(new CharacterStatePlayAnim("fishing_casting01", false), true);
		}
		GameObject hostage = GetUIStateHostage();
		NetworkHelper.SendPondFishingPlayBegin(this.sizeUp ? 1 : 0,
			GOAction<int, int>.New(hostage).OnLive(this.OnBite),
			GOAction.New(hostage).OnLive(() => ManagerBase<UIManager>.Instance.ChangeToBasicState()));
	}

	public override void Leave()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget(ReelWidgetID);
		if (this.fishingSpot != null)
		{
			Object.Destroy(this.fishingSpot);
		}
		base.Leave();
	}

	public override void Update()
	{
		if (this.hooked && this.isAuto && RealTime.time - this.biteTime >= AutoReelSeconds)
		{
			this.Catch();
		}
	}

	public bool GetIsCatched()
	{
		return this.isCatched;
	}

	public bool CanCancelFishing()
	{
		return !this.hooked;
	}

	/// <summary>
	/// Stops auto fishing: a fish on the line gets away, and the town mode comes back.
	/// </summary>
	public void ForceCancelAutoFishing()
	{
		this.isAuto = false;
		if (this.hooked)
		{
			this.Miss();
			return;
		}
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	/// <summary>
	/// The fish on the line is landed.
	/// </summary>
	public void Catch()
	{
		if (!this.hooked)
		{
			return;
		}
		this.hooked = false;
		this.isCatched = true;
		NetworkHelper.SendPondFishingPlayEnd(this.fishRef, this.fishSize, this.PlaySeconds(), 0, this.isAuto ? this.AutoTicketRef() : 0);
		this.Finish();
	}

	/// <summary>
	/// The fish on the line gets away.
	/// </summary>
	public void Miss()
	{
		if (!this.hooked)
		{
			return;
		}
		this.hooked = false;
		NetworkHelper.SendPondFishingPlayMissed(this.fishRef, this.fishSize, this.PlaySeconds(), 0);
		this.Finish();
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}

	private void OnBite(int fishRef, int fishSize)
	{
		this.fishRef = fishRef;
		this.fishSize = fishSize;
		this.hooked = true;
		this.biteTime = RealTime.time;
		if (!this.isAuto)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget(ReelWidgetID);
		}
	}

	private int PlaySeconds()
	{
		return Mathf.RoundToInt(RealTime.time - this.biteTime);
	}

	/// <summary>
	/// The first auto-fishing ticket the player holds.
	/// </summary>
	private int AutoTicketRef()
	{
		List<TicketItemData> found = new List<TicketItemData>();
		ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.PondFishingAuto, found);
		return found.Count > 0 ? found[0].RefID : 0;
	}

	/// <summary>
	/// Back to the town mode; in auto mode the next cast follows while tickets last.
	/// </summary>
	private void Finish()
	{
		bool again = this.isAuto;
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
		FloatingPondMessage notice = ManagerBase<WidgetManager>.Instance.GetWidget<FloatingPondMessage>("Floating Pond Message");
		if (again && notice != null && notice.isAutoMode)
		{
			notice.AutoPondFishing();
		}
	}
}
